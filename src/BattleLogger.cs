/*
 * Static holder for per-battle debug logs: a current BattleLog plus a list of earlier ones. Clear
 * resets both. Write returns false whether or not a log is passed. Begin and the Put methods take
 * no action, so no log data is produced through them.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;
using Battle;

/// <summary>.
/// バトル用デバッグロガー.
/// </summary>.
public static class BattleLogger
{
	#region 定数定義
	/// <summary>
	/// BATTLE_LOG_MAX is a public constant set to 5.
	/// </summary>
	public const int BATTLE_LOG_MAX = 5;	// 最大保存数.
	#endregion

	#region ローカル変数
	public static readonly Color DefaultColor = new Color(0.706f,0.706f,0.706f);
	public enum LogType
	{
		None = 0,
	}

	/// <summary>
	/// Each log entry keeps its type, display colour and text, and the private setters fix them
	/// after construction.
	/// </summary>
	public class LogData
	{
		public LogData(LogType type, Color color ,string message){
			this.type = type;
			this.color = color;
			this.message = message;
		}
		public LogType type { get; private set; }
		public Color color { get; private set; }
		public string message { get; private set; }
	}

	public class BattleLog
	{
		public BattleLog(int battleId)
		{
			this.battleId = battleId;
			logs = new List<LogData>();
		}
		public int battleId { get; private set; }
		public List<LogData> logs { get; private set; }
		public void Add(LogData log)
		{
			logs.Add(log);
		}
	}
	private static BattleLog _currentData = null;
	private static List<BattleLog> _logData = new List<BattleLog>();
	/// <summary>
	/// Exposes the internal list itself rather than a copy.
	/// </summary>
	public static List<BattleLog> data { get{ return _logData; } }
	#endregion


	#region 静的メソッド群
	
	/// <summary>.
	/// ログデータを削除.
	/// </summary>.
	public static void Clear()
	{
		_currentData = null;
		_logData.Clear();
	}
	
	/// <summary>.
	/// ログデータを保存.
	/// </summary>.
	public static bool Write()
	{
		// Passes the current log, which is null after Clear.
		return Write(_currentData);
	}
	public static bool Write(BattleLog data)
	{
		return (false);
	}

	/// <summary>.
	/// ログデータ作成開始
	/// </summary>
	public static void Begin(int battleId,BattleEntryUserData leftUser,BattleEntryUserData rightUser)
	{
	}
	
	#region Log content
	public static void PutTurnStartLog(int turn)
	{
	}
	
	#region Panzer Log
	
	public static void PutAttackDamageLog(BattlePanzer atacker,BattlePanzer target,int damage,bool critical)
	{
	}

	public static void PutAttackMissLog(BattlePanzer atacker,BattlePanzer target)
	{
	}
	public static void PutDestroyLog(BattlePanzer target)
	{
	}
	#endregion

	#endregion

	#region private CMNメソッド群
	
	private static string GetGroupName(BattlePanzer target)
	{
		if(null == target)
		{
			return string.Empty;
		}
		// A null target gives an empty string; Left gives "[L]" and any other group gives "[R]".
		return (target.group == Group.Left) ? "[L]" : "[R]";
	}
	#endregion
	#endregion
}
