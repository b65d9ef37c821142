/*
 * Holds battle voice-line ids as int constants in the 103xx range, grouped by event. No constant
 * uses 10306 or 10322 to 10329. As consts, they are inlined into callers at compile time.
 */
using UnityEngine;

public class VoiceType
{
	public const int BATTLE_INSTRUCT_NORMAL = 10301;				// バトル指示/通常
	public const int BATTLE_INSTRUCT_SUPERIOR = 10302;				// バトル指示/優位
	public const int BATTLE_INSTRUCT_INFERIOR = 10303;				// バトル指示/劣勢
	public const int BATTLE_START_ACTION = 10304;					// バトル開始/はじめる
	public const int BATTLE_LEADER_SKILL = 10305;					// バトル開始/リーダースキル
	
	public const int BATTLE_PANZER_DESTROY_MY =10307;				// 戦車撃破/自分撃破
	public const int BATTLE_PANZER_DESTROY_OP =10308;				// 戦車撃破/相手撃破
	public const int BATTLE_PANZER_DESTROY_TEAM =10309;				// 戦車撃破/味方撃破
	public const int BATTLE_ATTACK = 10310;							// バトル攻撃
	public const int BATTLE_DAMAGE = 10311;							// バトルダメージ
	
	public const int BATTLE_SMALL_DESTROY = 10312;					// 大ダメージ
	public const int BATTLE_MEDIUM_DESTROY = 10313;					// 中ダメージ
	public const int BATTLE_EVADE = 10314;							// バトル回避
	public const int BATTLE_RETIRE = 10315;							// バトル撤退
	public const int BATTLE_WIN = 10316;							// バトル勝利
	
	public const int BATTLE_CONTINUE = 10317;						// バトル連戦
	public const int BATTLE_LOSE = 10318;							// バトル敗北
	public const int BATTLE_APPEAR_HALFWAY = 10319;					// 戦車途中参加
	public const int BATTLE_LEAVE_HALFWAY = 10320;					// 戦車撤退
	public const int BATTLE_LAST_ATTACK = 10321;					// バトル会心の一撃

	/// <summary>
	/// Five team-skill ids, 10330 to 10334, one for each name suffix, with no trailing comments.
	/// </summary>
	public const int BATTLE_TEAM_SKILL_CAPTAIN = 10330;
	public const int BATTLE_TEAM_SKILL_OPERATOR = 10331;
	public const int BATTLE_TEAM_SKILL_GUNNER = 10332;
	public const int BATTLE_TEAM_SKILL_CHARGER = 10333;
	public const int BATTLE_TEAM_SKILL_DRIVER = 10334;
}
