/*
 * Save data for a battle in progress: the battle id, the current turn, the leader skill gauge
 * stage, the app version, and the panzer state for each side. PanzerData takes its values from a
 * live BattlePanzer through a write-only setter.
 */
using System.Collections.Generic;

using Battle;

public class SDBattleData : SaveDataBase
{
	public class PanzerData
	{
		public uint user_id;		// ユーザーID
		public int panzer_id;	// 戦車ID
		public Vector2i current_pos;	// 現在位置
		public int current_dir;	// 現在向き
		public int current_hp;	// 現在HP
		public int defeat_turn;	// 最新の撃破地点のターン数(1〜)
		public int defeat_frame;	// 最新の撃破地点のフレーム数
		public int defeat_count;	// 前回の撃破数
		public int attack_frame;	// 最新攻撃したフレーム数

		/// <summary>
		/// Copies the BattlePanzer's user, id, position, direction, HP, defeat count and last
		/// attack frame. The direction is stored as an int. defeat_turn and defeat_frame are not
		/// set here, so they keep whatever was assigned to them separately.
		/// </summary>
		public BattlePanzer data { set {
			this.user_id = value.userID;
			this.panzer_id = value.panzerID;
			this.current_pos = value.currentPos;
			this.current_dir = (int)value.currentDirection;
			this.current_hp = value.parameter.currentLife;
			this.defeat_count = value.defeatNum;
			this.attack_frame = value.lastAttackFrame;
		} }
	}

	public bool			isContinue;
	public int			battleId;			// バトルID
	public int			currentTurn;		// 現在のターン数(1〜)
	public int			leaderSkillGaugeCount;	// 現在のリーダースキルゲージの段階
	public string		appVersion = string.Empty;
												// アプリバージョン

	public List<PanzerData>		leftPanzerList = new List<PanzerData>();
	public List<PanzerData>		rightPanzerList = new List<PanzerData>();
}
