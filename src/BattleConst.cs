/*
 * Holds battle tuning values as static properties copied from BattleConstValueData by Initialize.
 * It also keeps that data on the singleton instance so the coefficient getters can search its
 * range tables. Initialize must run before any coefficient getter, because those getters read
 * Instance.m_Data without a null check.
 */
using UnityEngine;
using DrariLia;

//-----------------------------------------------------------------------------.
// バトル用定数.
//-----------------------------------------------------------------------------.
public class BattleConst : DrariLia.CMNBehaviour<BattleConst>
{
	// データ.
	private BattleConstValueData	m_Data	= null;

	// プロパティ.
	public static int		DAMAGE_MIN					{ get; private set; }	// 最低ダメージ.
	/// <summary>
	/// Each of these properties keeps its previous value, or 0 if never set, until Initialize
	/// receives non-null data.
	/// </summary>
	public static int		HIT_RATE_MIN				{ get; private set; }	// 最低命中率.

	public static int		ATTACK_INTERVAL_MIN			{ get; private set; }	// 1回の攻撃の最低ウェイト.
	public static int		ATTACK_INTERVAL_BASE_VALUE	{ get; private set; }	// 所要時間計算の基準値.
	
	public static int		CRITICAL_HIT_RATE			{ get; private set; }	// クリティカル発生率.
	public static int		CRITICAL_HIT_ADD_DAMAGE_RATE{ get; private set; }	// クリティカル増加ダメージ率.

	/// <summary>
	/// Min and max form the range for the damage variation, and both are copied as given.
	/// </summary>
	public static int		DAMAGE_RANDOM_RATE_MIN		{ get; private set; }	// ダメージ変化量.
	public static int		DAMAGE_RANDOM_RATE_MAX		{ get; private set; }
	
	/// <summary>
	/// The two adjustment values are copied from the data without any range check.
	/// </summary>
	public static int		HITRATE_CALC_ADJUST1		{ get; private set; }	// 命中率計算補正値.
	public static int		HITRATE_CALC_ADJUST2		{ get; private set; }
	
	public static int		DAMAGE_CALC_ADJUST1			{ get; private set; }	// ダメージ計算補正値.
	public static int		DAMAGE_CALC_ADJUST2			{ get; private set; }
	
	public static int		SUPERIOR_BGM_SITUATION_RATE	{ get; private set; }	// 優勢BGM判定比率.
	public static int		INFERIOR_BGM_SITUATION_RATE	{ get; private set; }	// 劣勢BGM判定比率.

	/// <summary>
	/// These intervals are in seconds as floats, unlike the integer rates above.
	/// </summary>
	public static float		READY_POLLING_INTERVAL_SEC			{ get; private set; }	// 準備完了確認のポーリング間隔(秒).
	public static float		FATAL_WAIT_READY_INTERVAL_SEC		{ get; private set; }	// 準備完了待ち致命的に待つとき(秒).
	public static float		COMMAND_POLLING_INTERVAL_SEC		{ get; private set; }	// コマンド受信確認のポーリング間隔(秒).
	public static float		FATAL_WAIT_COMMAND_INTERVAL_SEC		{ get; private set; }	// コマンド受信待ち致命的に待つとき(秒).
	public static float		TURN_FINISH_POLLING_INTERVAL_SEC	{ get; private set; }	// ターン終了待ちポーリング間隔(秒).
	public static float		FATAL_WAIT_TURN_FINISH_INTERVAL_SEC	{ get; private set; }	// ターン終了待ち致命的に待つとき(秒).
	public static float		FATAL_INTERVAL_APP_SUSPEND_SEC		{ get; private set; }	// アプリが停止しているとみなす待ち秒.

	/// <summary>.
	/// 設定されている値を初期化.
	/// </summary>.
	public static void Initialize(BattleConstValueData data)
	{
		// Null data is ignored, so earlier values and the stored table data stay in place.
		if (data == null) return;
		// The table getters below look values up in this stored object.
		Instance.m_Data = data;
		DAMAGE_MIN				= data.damage_min;
		HIT_RATE_MIN			= data.hit_rate_min;
		ATTACK_INTERVAL_MIN		= data.attack_interval_min;
		ATTACK_INTERVAL_BASE_VALUE	= data.attack_interval_base_value;
		CRITICAL_HIT_RATE		= data.critical_hit_rate;
		CRITICAL_HIT_ADD_DAMAGE_RATE	= data.critical_hit_add_damage_rate;
		DAMAGE_RANDOM_RATE_MIN	= data.damage_random_rate_min;
		DAMAGE_RANDOM_RATE_MAX	= data.damage_random_rate_max;
		HITRATE_CALC_ADJUST1	= data.hitrate_calc_adjust1;
		HITRATE_CALC_ADJUST2	= data.hitrate_calc_adjust2;
		DAMAGE_CALC_ADJUST1		= data.damage_calc_adjust1;
		DAMAGE_CALC_ADJUST2		= data.damage_calc_adjust2;
		SUPERIOR_BGM_SITUATION_RATE	= data.superior_bgm_situation_rate;
		INFERIOR_BGM_SITUATION_RATE	= data.inferior_bgm_situation_rate;
		READY_POLLING_INTERVAL_SEC	= data.ready_polling_interval_sec;
		FATAL_WAIT_READY_INTERVAL_SEC	= data.fatal_wait_ready_interval_sec;
		COMMAND_POLLING_INTERVAL_SEC	= data.command_polling_interval_sec;
		FATAL_WAIT_COMMAND_INTERVAL_SEC	= data.fatal_wait_command_interval_sec;
		TURN_FINISH_POLLING_INTERVAL_SEC	= data.turn_finish_polling_interval_sec;
		FATAL_WAIT_TURN_FINISH_INTERVAL_SEC	= data.fatal_wait_turn_finish_interval_sec;
		FATAL_INTERVAL_APP_SUSPEND_SEC	= data.fatal_interval_app_suspend_sec;
	}

	
	#region :: 静的メソッド群
	/// <summary>.
	/// 命中率攻撃係数を取得.
	/// 命中率 = 攻撃側の器用さ * 命中率攻撃係数 / (命中率防御係数 * 防御側の回避 + 命中率攻撃係数 * 攻撃側の器用さ).
	/// </summary>.
	public static int GetHitRateAttackCoefficient(int attackerDexterity)
	{
		// The dexterity value selects a row of hitrate_attack_coefficient by range.
		return GetValueFromTable(attackerDexterity, Instance.m_Data.hitrate_attack_coefficient);
	}

	/// <summary>.
	/// 命中率防御係数を取得.
	/// 命中率 = 攻撃側の器用さ * 命中率攻撃係数 / (命中率防御係数 * 防御側の回避 + 命中率攻撃係数 * 攻撃側の器用さ).
	/// </summary>.
	public static int GetHitRateDefenseCoefficient(int defenseAgility)
	{
		// The defender's agility value selects a row of hitrate_defense_coefficient by range.
		return GetValueFromTable(defenseAgility, Instance.m_Data.hitrate_defense_coefficient);
	}

	/// <summary>.
	/// 攻撃側攻撃力係数を取得.
	/// ダメージ = (攻撃側攻撃力 * ダメージ攻撃係数 - 防御側防御力 * ダメージ防御係数) * ダメージ変動値.
	/// </summary>.
	public static int GetDamageAttackCoefficient(int attackerAttack)
	{
		// The attacker's attack value selects a row of damage_attack_coefficient by range.
		return GetValueFromTable(attackerAttack, Instance.m_Data.damage_attack_coefficient);
	}

	/// <summary>.
	/// ダメージ防御係数を取得.
	/// ダメージ = (攻撃側攻撃力 * ダメージ攻撃係数 - 防御側防御力 * ダメージ防御係数) * ダメージ変動値.
	/// </summary>.
	public static int GetDamageDefenceCoefficient(int defenderDefence)
	{
		// The defender's defence value selects a row of damage_defense_coefficient by range.
		return GetValueFromTable(defenderDefence, Instance.m_Data.damage_defense_coefficient);
	}

	/// <summary>.
	/// ダメージ変動値を取得.
	/// ダメージ = (攻撃側攻撃力 * ダメージ攻撃係数 - 防御側防御力 * ダメージ防御係数) * ダメージ変動値.
	/// </summary>.
	public static int GetDamageFloatingValue(int value)
	{
		// The argument selects a row of damage_floating_value by range, just like the other table
		// lookups.
		return GetValueFromTable(value, Instance.m_Data.damage_floating_value);
	}
	
	/// <summary>.
	/// テーブルから指定範囲内の値を取得.
	/// </summary>.
	private static int GetValueFromTable(int baseVal, BattleConstValueTableData[] table)
	{
		// Rows are checked in array order and the first row whose inclusive min..max range
		// contains baseVal wins. With rows 0..49→3 and 50..99→5, a value of 50 gives 5.
		foreach (BattleConstValueTableData d in table) {
			if (d.min <= baseVal && baseVal <= d.max) {
				return d.value;
			}
		}
		// A value outside every range falls through to 0; with the rows above, 120 gives 0.
		return 0;
	}

	#endregion
}
