/*
 * Holds player parameters received from the server. Init must run on receipt, because it stamps
 * data_get_time and clamps the stamina and experience fields. NextRecoverTime then derives the
 * live countdown to the next stamina recovery from the time elapsed since that stamp. The stamina
 * count itself is not advanced here.
 */
using System;
using UnityEngine;

namespace LantaTec
{
	/// <summary>
	/// プレイヤーのパラメータ(レベル・経験値・スタミナ・所持金).
	/// スタミナは stamina_recover_interval 秒ごとに stamina_recover_value ずつ stamina_max まで回復する.
	/// stamina_recover_next はデータ取得時点での次の回復までの秒数で、取得時刻(data_get_time)からの経過で減る.
	/// </summary>
	[Serializable]
	public class UserParamData
	{
		public string	name;						// ユーザー名
		public int		level;						// レベル
		public int		exp;						// 経験値
		public int		exp_from;					// 現在レベルの開始経験値
		public int		exp_to;						// 次のレベルの経験値
		public int		stamina;					// スタミナ(弾薬)
		public int		stamina_max;				// スタミナ最大
		public int		stamina_recover_interval;	// スタミナ回復間隔(秒)
		public int		stamina_recover_value;		// 1回の回復量
		public int		stamina_recover_next;		// 次の回復までの秒数(取得時点)
		public int		game_money;					// ゲーム内通貨(軍資金)
		public int		real_money;					// 課金通貨(戦車の魂)
		public int		data_get_time;				// データを取得した時刻(Time.realtimeSinceStartup の秒)

		/// <summary>
		/// 受信したデータを補正し、取得時刻を記録する.
		/// 値の範囲を整え、満タンなら次の回復は1間隔分とする.
		/// </summary>
		public void Init()
		{
			// Truncated to whole seconds; NextRecoverTime subtracts from the same truncated clock.
			data_get_time = (int)Time.realtimeSinceStartup;

			if (stamina_max < 0)
			{
				stamina_max = 0;
			}
			if (stamina < 0)
			{
				stamina = 0;
			}
			if (stamina_recover_interval < 0)
			{
				stamina_recover_interval = 0;
			}
			// Runs after the interval is fixed, so the countdown ends up within 0..interval.
			if (stamina_recover_next < 0 || stamina_recover_next > stamina_recover_interval)
			{
				stamina_recover_next = stamina_recover_interval;
			}
			// When stamina is full, the countdown is reset to one full interval.
			if (stamina >= stamina_max)
			{
				stamina_recover_next = stamina_recover_interval;
			}
			if (exp_to < exp_from)
			{
				exp_to = exp_from;
			}
		}

		/// <summary>
		/// 次のスタミナ回復までの残り秒数.
		/// 取得時からの経過が1間隔を超えていれば、その後の間隔の中での残りとなる.
		/// 例: 次の回復まで100秒、間隔300秒で、取得から250秒経っていれば 300-(150%300) = 150秒.
		/// </summary>
		public int NextRecoverTime
		{
			get
			{
				int elapsed = (int)Time.realtimeSinceStartup - data_get_time;
				if (elapsed < 0)
				{
					elapsed = 0;
				}
				int rest = stamina_recover_next - elapsed;
				// With no positive interval there is no cycle to wrap into, so the result stops at
				// 0.
				if (rest > 0 || stamina_recover_interval <= 0)
				{
					return rest > 0 ? rest : 0;
				}
				int over = -rest;
				return stamina_recover_interval - (over % stamina_recover_interval);
			}
		}
	}
}
