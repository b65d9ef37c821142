/// <summary>
/// バトル定数データ (バトル初期化レスポンスで受け取り、BattleConst.Initialize に渡す)
/// 率・係数は1000分率、時間は秒.
/// </summary>
[System.Serializable]
public class BattleConstValueData
{
	/** 最低ダメージ */
	public int damage_min;

	/** 最低命中率 */
	public int hit_rate_min;

	/** 1回の攻撃の最低ウェイト(ミリ秒) */
	public int attack_interval_min;

	/** 攻撃所要時間計算の基準値 */
	public int attack_interval_base_value;

	/** クリティカル発生率 */
	public int critical_hit_rate;

	/** クリティカル増加ダメージ率 */
	public int critical_hit_add_damage_rate;

	/** ダメージ変化量 最小 */
	public int damage_random_rate_min;

	/** ダメージ変化量 最大 */
	public int damage_random_rate_max;

	/** 命中率計算補正値1 */
	public int hitrate_calc_adjust1;

	/** 命中率計算補正値2 */
	public int hitrate_calc_adjust2;

	/** ダメージ計算補正値1 */
	public int damage_calc_adjust1;

	/** ダメージ計算補正値2 */
	public int damage_calc_adjust2;

	/** 優勢BGM判定比率 */
	public int superior_bgm_situation_rate;

	/** 劣勢BGM判定比率 */
	public int inferior_bgm_situation_rate;

	/** 準備完了確認のポーリング間隔(秒) */
	public float ready_polling_interval_sec;

	/** 準備完了待ちを致命的とみなす秒 */
	public float fatal_wait_ready_interval_sec;

	/** コマンド受信確認のポーリング間隔(秒) */
	public float command_polling_interval_sec;

	/** コマンド受信待ちを致命的とみなす秒 */
	public float fatal_wait_command_interval_sec;

	/** ターン終了待ちポーリング間隔(秒) */
	public float turn_finish_polling_interval_sec;

	/** ターン終了待ちを致命的とみなす秒 */
	public float fatal_wait_turn_finish_interval_sec;

	/** アプリが停止しているとみなす秒 */
	public float fatal_interval_app_suspend_sec;

	/** 命中率攻撃係数テーブル */
	public BattleConstValueTableData[] hitrate_attack_coefficient;

	/** 命中率防御係数テーブル */
	public BattleConstValueTableData[] hitrate_defense_coefficient;

	/** ダメージ攻撃係数テーブル */
	public BattleConstValueTableData[] damage_attack_coefficient;

	/** ダメージ防御係数テーブル */
	public BattleConstValueTableData[] damage_defense_coefficient;

	/** ダメージ変動値テーブル */
	public BattleConstValueTableData[] damage_floating_value;
}
