/*
 * Holds one unit's base combat stats and turns them into effective values by adding Buff
 * corrections and a terrain percentage from the current hex. Initialize loads the base values from
 * panzer data. Buffs requested through AddBuff wait in a queue until UpdateBuff hands them to
 * Buff.Apply, which rebuilds every correction from the entries still in effect. CheckEvasion and
 * CalcDamage combine the effective stats of attacker and defender with BattleConst tables and
 * per-mille random rolls. The Buff class keeps the stacked buff entries and decides each turn
 * which of them are still active.
 */
namespace Battle
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	/// <summary>
	/// バトルパラメータ
	/// </summary>
	[System.Serializable]
	[DisplayName("バトルパラメータ")]
	public class BattleParameter
	{
		/// <summary>
		/// 現在HP
		/// </summary>
		[DisplayName("現在HP")]
		[UnityEngine.SerializeField] private int m_Life = 1000;

		/// <summary>
		/// 最大HP
		/// </summary>
		[DisplayName("最大HP")]
		[UnityEngine.SerializeField] private int m_MaxLife = 1000;

		/// <summary>
		/// 攻撃力
		/// </summary>
		[DisplayName("攻撃力")]
		[UnityEngine.SerializeField] private int m_Attack = 1;

		/// <summary>
		/// 防御力
		/// </summary>
		[DisplayName("防御力")]
		[UnityEngine.SerializeField] private int m_Defense = 1;

		/// <summary>
		/// 機動力(回避率)
		/// </summary>
		[DisplayName("機動力(回避率)")]
		[UnityEngine.SerializeField] private int m_Agility = 1;

		/// <summary>
		/// 命中率
		/// </summary>
		[DisplayName("命中率")]
		[UnityEngine.SerializeField] private int m_Dexterity = 1;

		/// <summary>
		/// 移動スピード
		/// </summary>
		[DisplayName("移動スピード")]
		[Tooltip("1秒あたりどれだけ移動するか")]
		[UnityEngine.SerializeField] private int m_MoveSpeedPerSec = 64;

		/// <summary>
		/// 回転スピード
		/// </summary>
		[Tooltip("1秒あたりどれだけ回転するか(度)")]
		[DisplayName("回転スピード")]
		[UnityEngine.SerializeField] private int m_RotateSpeedPerSec = 180;

		/// <summary>
		/// 装填時間
		/// </summary>
		[DisplayName("装填時間(ミリ秒)")]
		[UnityEngine.SerializeField] private int m_AttackInterval = 1500;

		/// <summary>
		/// 地形適正(論理和)
		/// </summary>
		[DisplayName("地形適正(論理和)")]
		[UnityEngine.SerializeField] private int m_HexAttribute = 0;

		/// <summary>
		/// 現在扱われているバフ
		/// </summary>
		private Buff m_Buff = new Buff(int.MaxValue);

		/// <summary>
		/// 遅延付与処理を行うデータ
		/// </summary>
		private List<EffectiveBuffData> m_RerquestBuffList = new List<EffectiveBuffData>();

		/// <summary>
		/// 現在のHP
		/// </summary>
		public int currentLife
		{
			get { return m_Life; }
			set
			{
				m_Life = value;

				// Clamps the stored value into 0..maxLife. For example, 1200 with a max of 1000 is
				// stored as 1000, and -50 is stored as 0.
				if(m_Life > maxLife)
				{
					m_Life = maxLife;
				}
				else if(m_Life < 0)
				{
					m_Life = 0;
				}
			}
		}

		/// <summary>
		/// 最大HP
		/// </summary>
		public int maxLife { get { return m_MaxLife; } }

		/// <summary>
		/// 攻撃力
		/// </summary>
		public int attack {
			get
			{
				// The buff term is the resultValue that Buff.CalcParameter last computed. It stays
				// 0 until the first Apply.
				int val = m_Attack + m_Buff.attack;

				if(null != m_CurrentHexInfo)
				{
					// The hex's prm_ value applies when the unit's aptitude bits overlap the hex
					// type. Otherwise the prm_diff_ value applies.
					int curHexEffectVal = CheckHexAttribute(m_CurrentHexInfo) ? m_CurrentHexInfo.prm_attack : m_CurrentHexInfo.prm_diff_attack;
					if(0 != curHexEffectVal)
					{
						// The terrain percentage scales only the unbuffed base, and the cast
						// truncates. For example, base 200, buff +20 and a hex value of 15 give
						// 220 + 30 = 250.
						val += (int)(m_Attack * (curHexEffectVal / 100.0f));
					}
				}

				// Buffs or terrain can push the sum below zero, so it is floored at 0.
				if(0 > val)
				{
					val = 0;
				}
				return val;
			}
		}

		/// <summary>
		/// 防御力
		/// </summary>
		public int defense {
			get
			{
				// Uses the same base + buff + terrain-percent pattern as attack, with the hex
				// defense values.
				int val = m_Defense + m_Buff.defense;

				if(null != m_CurrentHexInfo)
				{
					int curHexEffectVal = CheckHexAttribute(m_CurrentHexInfo) ? m_CurrentHexInfo.prm_defense : m_CurrentHexInfo.prm_diff_defense;
					if(0 != curHexEffectVal)
					{
						val += (int)(m_Defense * (curHexEffectVal / 100.0f));
					}
				}

				if(0 > val)
				{
					val = 0;
				}
				return val;
			}
		}

		/// <summary>
		/// 機動力(回避率)
		/// </summary>
		public int agility {
			get
			{
				// Uses the same pattern as attack, with the hex mobility values.
				int val = m_Agility + m_Buff.agility;

				if(null != m_CurrentHexInfo)
				{
					int curHexEffectVal = CheckHexAttribute(m_CurrentHexInfo) ? m_CurrentHexInfo.prm_mobile : m_CurrentHexInfo.prm_diff_mobile;
					if(0 != curHexEffectVal)
					{
						val += (int)(m_Agility * (curHexEffectVal / 100.0f));
					}
				}

				if(0 > val)
				{
					val = 0;
				}
				return val;
			}
		}

		/// <summary>
		/// 命中率
		/// </summary>
		public int dexterity {
			get
			{
				// Uses the same pattern as attack, with the hex aim values.
				int val = m_Dexterity + m_Buff.dexterity;

				if(null != m_CurrentHexInfo)
				{
					int curHexEffectVal = CheckHexAttribute(m_CurrentHexInfo) ? m_CurrentHexInfo.prm_aim : m_CurrentHexInfo.prm_diff_aim;
					if(0 != curHexEffectVal)
					{
						val += (int)(m_Dexterity * (curHexEffectVal / 100.0f));
					}
				}

				if(0 > val)
				{
					val = 0;
				}
				return val;
			}
		}

		/// <summary>
		/// 移動スピード(パネルエディタ上の値を返す)
		/// </summary>
		public int viewMoveSpeed
		{
			get
			{
				// Per-second integer form of moveSpeed, using the same pattern as attack. The
				// terrain bonus is taken from the unbuffed per-second base.
				int val = m_MoveSpeedPerSec + m_Buff.moveSpeed;

				if(null != m_CurrentHexInfo)
				{
					int curHexEffectVal = CheckHexAttribute(m_CurrentHexInfo) ? m_CurrentHexInfo.prm_speed : m_CurrentHexInfo.prm_diff_speed;
					if(0 != curHexEffectVal)
					{
						val += (int)(m_MoveSpeedPerSec * (curHexEffectVal / 100.0f));
					}
				}

				if(0 > val)
				{
					val = 0;
				}
				return val;
			}
		}

		/// <summary>
		/// 移動スピード
		/// </summary>
		public float moveSpeed
		{
			get
			{
				int val = m_MoveSpeedPerSec + m_Buff.moveSpeed;

				// Returns 0 before any terrain is looked at, so a positive terrain bonus cannot
				// restore a speed that buffs brought to zero or below.
				if(val <= 0)
				{
					return 0.0f;
				}

				int battleFrame = BattleUtil.MilliSecToBattleFrame(1000);
				// Converts per-second units into per-frame units, rounded to 3 decimals. For
				// example, if one second were 30 frames, 64 would become 2.133.
				float retVal = (float)val / battleFrame;
				retVal = BattleUtil.ToHalfAdjust(retVal, 3);

				if(null == m_CurrentHexInfo)
				{
					return retVal;
				}

				int curHexEffectVal = CheckHexAttribute(m_CurrentHexInfo) ? m_CurrentHexInfo.prm_speed : m_CurrentHexInfo.prm_diff_speed;
				if(0 == curHexEffectVal)
				{
					return retVal;
				}

				// The terrain part is the base per-frame speed times the percentage. It is added
				// to the already rounded value, and the sum is rounded again.
				retVal = BattleUtil.ToHalfAdjust(retVal + (((float)m_MoveSpeedPerSec / battleFrame) * (curHexEffectVal / 100.0f)), 3);
				if(0.0f > retVal)
				{
					return 0.0f;
				}
				return retVal;
			}
		}

		/// <summary>
		/// 移動スピードBASE(パネルエディタ上の値を返す)
		/// </summary>
		public int moveSpeedPerSec
		{
			get
			{
				return m_MoveSpeedPerSec;
			}
		}

		/// <summary>
		/// 回転スピード
		/// </summary>
		public float rotateSpeed
		{
			get
			{
				// Follows the same per-frame conversion as moveSpeed. The terrain lookup uses the
				// hex speed values, not a separate rotation value.
				int val = m_RotateSpeedPerSec + m_Buff.rotateSpeed;

				if(val <= 0)
				{
					return 0.0f;
				}

				int battleFrame = BattleUtil.MilliSecToBattleFrame(1000);
				float retVal = (float)val / battleFrame;
				retVal = BattleUtil.ToHalfAdjust(retVal, 3);

				if(null == m_CurrentHexInfo)
				{
					return retVal;
				}

				int curHexEffectVal = CheckHexAttribute(m_CurrentHexInfo) ? m_CurrentHexInfo.prm_speed : m_CurrentHexInfo.prm_diff_speed;
				if(0 == curHexEffectVal)
				{
					return retVal;
				}

				retVal = BattleUtil.ToHalfAdjust(retVal + (((float)m_RotateSpeedPerSec / battleFrame) * (curHexEffectVal / 100.0f)), 3);
				if(0.0f > retVal)
				{
					return 0.0f;
				}
				return retVal;
			}
		}

		/// <summary>
		/// 回転スピードBASE(パネルエディタ上の値を返す)
		/// </summary>
		public int rotateSpeedPerSec
		{
			get
			{
				return m_RotateSpeedPerSec;
			}
		}

		/// <summary>
		///攻撃間隔
		/// </summary>
		public int attackIntervalFrame
		{
			get
			{
				// The buff term is in milliseconds and is negative for speed-up buffs. The total
				// is clamped to the minimum before it is converted to frames.
				int retVal = m_AttackInterval + m_Buff.attackSpeed;
				if(retVal < BattleConst.ATTACK_INTERVAL_MIN)
				{
					retVal = BattleConst.ATTACK_INTERVAL_MIN;
				}

				return BattleUtil.MilliSecToBattleFrame(retVal);
			}
		}

		/// <summary>
		/// 装填時間(ミリ秒単位)
		/// </summary>
		public int attackIntervalMSec
		{
			get
			{
				// Raw base without buffs. Buff.CalcParameter uses it as the base for the
				// AttackSpeed ratio.
				return m_AttackInterval;
			}
		}

		/// <summary>
		/// 地形属性
		/// </summary>
		public int hexAttribute
		{
			get
			{
				// Combines the unit's own aptitude bits with the attribute bits added by buffs.
				return m_HexAttribute | m_Buff.attribute;
			}
		}

		/// <summary>
		/// 現在いるマス
		/// </summary>
		public MEMap.MEMapHex currentHexInfo
		{
			get
			{
				return m_CurrentHexInfo;
			}
			set
			{
				m_CurrentHexInfo = value;
			}
		}

		/// <summary>
		/// 現在いるマス
		/// </summary>
		private MEMap.MEMapHex m_CurrentHexInfo;

		/// <summary>
		/// 指定したデータで初期化
		/// </summary>
		public void Initialize(BattlePanzerData data)
		{
			m_Life = data.hp_current;
			m_MaxLife = data.hp_max;
			m_Attack = data.attack_total;
			m_Defense = data.defense_total;
			m_Agility = data.evade_total;
			m_Dexterity = data.hit_total;
			m_MoveSpeedPerSec = data.moving_force_total;
			m_RotateSpeedPerSec = data.turn_speed_total;

			// Converts load speed into a reload time in milliseconds. For example, a base value of
			// 3 and a load speed of 2 give 1500 ms.
			m_AttackInterval = (int)((float)BattleConst.ATTACK_INTERVAL_BASE_VALUE / (float)data.load_speed_total * 1000f);
			if(m_AttackInterval < BattleConst.ATTACK_INTERVAL_MIN)
			{
				m_AttackInterval = BattleConst.ATTACK_INTERVAL_MIN;
			}

			// Resets the attribute and then ORs in one terrain flag for each aptitude the data
			// enables.
			m_HexAttribute = 0;
			if(data.aptitude_uneven) m_HexAttribute |= (int)LantaTec.EHexType.eUneven;
			if(data.aptitude_snowfield) m_HexAttribute |= (int)LantaTec.EHexType.eSnow;
			if(data.aptitude_waterside) m_HexAttribute |= (int)LantaTec.EHexType.eWater;
			if(data.aptitude_sands) m_HexAttribute |= (int)LantaTec.EHexType.eSand;
		}

		/// <summary>
		/// 回避したかどうかチェック
		/// </summary>
		public bool CheckEvasion(BattleParameter attacker)
		{
			// チュートリアル中ならハズレない
			if(BattleData.isTutorial)
			{
				// In the tutorial nothing is ever evaded, so every attack hits.
				return false;
			}

			// 計算過程の値を未変換(マジックナンバー)の状態でキャッシュする。
			float hit_rate_adjust_1 = BattleConst.HITRATE_CALC_ADJUST1 / 1000.0f;
			float hit_rate_adjust_2 = BattleConst.HITRATE_CALC_ADJUST2 / 1000.0f;
			// The coefficient tables are looked up with the effective dexterity and agility, so
			// buffs and terrain change the coefficients as well.
			float hit_rate_coefficient_attack = BattleConst.GetHitRateAttackCoefficient(attacker.dexterity) / 1000.0f;
			float hit_rate_coefficient_defense = BattleConst.GetHitRateDefenseCoefficient(agility) / 1000.0f;

			// 回避率相当値を求める(元のアルゴリズムだと、四捨五入前に1000倍している)
			float value = (((attacker.dexterity - agility) * hit_rate_adjust_1) + hit_rate_adjust_2) * hit_rate_coefficient_attack * hit_rate_coefficient_defense;

			// 四捨五入を使って、命中率相当値を求める
			int hitRate = ((int)(value + 0.5f)) * 10;

			// 最低命中率を補正する
			if(hitRate < BattleConst.HIT_RATE_MIN)
			{
				hitRate = BattleConst.HIT_RATE_MIN;
			}

			// 実際に命中したかどうかを行う(drand相当)
			int detH = BattleUtil.RandomRange(1, 1000);

			// Returns true when the attack misses. With a hit rate of 850, only rolls above 850
			// count as an evasion.
			return !(detH <= hitRate);
		}

		/// <summary>
		/// ダメージ量を求める。
		/// </summary>
		public int CalcDamage(BattleParameter attacker, out bool isCritical)
		{
			// 計算過程の値を未変換(マジックナンバー)の状態でキャッシュする。
			float damage_calc_adjust = BattleConst.DAMAGE_CALC_ADJUST1 / 1000.0f;
			// The floating value is looked up by the effective attack-minus-defense gap.
			float floating_value = BattleConst.GetDamageFloatingValue(attacker.attack - defense) / 1000.0f;
			float damage_coefficient_attack = BattleConst.GetDamageAttackCoefficient(attacker.attack) / 1000.0f;
			float damage_coefficient_defence = BattleConst.GetDamageDefenceCoefficient(defense) / 1000.0f;

			// ダメージ量相当値を求める(元のアルゴリズムだと、四捨五入前に1000倍してる)
			float value = ((attacker.attack - defense) * damage_calc_adjust + floating_value) * damage_coefficient_attack * damage_coefficient_defence;

			// ダメージ率を求める(元のアルゴリズムだと、四捨五入前に1000倍してる)
			int damageRate = 1000;
			int retStand = 0;

			// DRAND
			damageRate = BattleUtil.RandomRange(BattleConst.DAMAGE_RANDOM_RATE_MIN, BattleConst.DAMAGE_RANDOM_RATE_MAX);
			retStand = 0;

			// クリティカル補正
			isCritical = (BattleConst.CRITICAL_HIT_RATE >= BattleUtil.RandomRange(1, 1000));
			if(isCritical)
			{
				damageRate += BattleConst.CRITICAL_HIT_ADD_DAMAGE_RATE;
			}

			// ダメージ量を求める
			int damage = (int)((value * (damageRate / 1000.0f)) + 0.5f) + retStand;

			// ダメージ補正(加算乗算)
			damage = attacker.m_Buff.CalcDamageBonus(damage);
			damage = m_Buff.CalcDamageCut(damage);

			// 最低ダメージを補正
			if(damage < BattleConst.DAMAGE_MIN)
			{
				damage = BattleConst.DAMAGE_MIN;
			}

			return damage;
		}

		/// <summary>
		/// 攻撃リクエストに含まれるバフ効果の追加
		/// </summary>
		public void AddBuff(EffectiveBuffData data)
		{
			// Only queues the request. Stats do not change until UpdateBuff runs.
			m_RerquestBuffList.Add(data);
		}

		/// <summary>
		/// m_BuffValをアップデート
		/// </summary>
		public void UpdateBuff(BattlePanzer myself)
		{
			// バフアップデート
			m_Buff.Apply(myself, m_RerquestBuffList);	// 遅延適用しないとダメ
			m_RerquestBuffList.Clear();
		}

		/// <summary>
		/// 地形属性チェック
		/// </summary>
		public bool CheckHexAttribute(MEMap.MEMapHex targetHex)
		{
			// Any single shared bit is enough. The buff-added bits count, because hexAttribute
			// includes them.
			return 0 != (targetHex.type & hexAttribute);
		}
	}

	/// <summary>
	/// 有効バフデータ
	/// </summary>
	public class EffectiveBuffData
	{
		/// <summary>
		/// The public constructor sets skill_id, attacker and param_data. start_turn and
		/// effect_turn must be set by the caller, because Buff.Apply uses them to decide expiry.
		/// </summary>
		public int skill_id;
		public BattlePanzer attacker;
		public int start_turn;
		public int effect_turn;
		public readonly LantaTec.SkillParamData param_data;

		public BuffWork work;

		/// <summary>
		/// デフォルトコンストラクタの使用を禁止する。
		/// </summary>
		private EffectiveBuffData()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EffectiveBuffData(int skill_id, BattlePanzer attacker, LantaTec.SkillParamData data)
		{
			// start_turn and effect_turn stay 0 here. With both at 0, Apply applies the entry once
			// and then drops it for any turn of 0 or more.
			this.skill_id = skill_id;
			this.attacker = attacker;
			param_data = data;
		}
	}

	/// <summary>
	/// バフフラグのレクエスト
	/// </summary>
	public class BuffWork
	{
	}

	/// <summary>
	/// 補正値
	/// </summary>
	public class Buff
	{
		/// <summary>
		/// 比率計算用除算値。
		/// </summary>
		const float RATIO_DIV_VAL = 10000.0f;

		/// <summary>
		/// バフ、デバフの概念ごとの値を格納した構造体。
		/// </summary>
		private struct AdjustParam
		{
			/// <summary>
			/// 絶対値成分。
			/// </summary>
			public int absValue;

			/// <summary>
			/// 比率成分(RATIO_DIV_VAL分率)。
			/// </summary>
			public int ratioValue;

			/// <summary>
			/// 計算用基準値。
			/// 計算内部でのみ使用する計算用値。
			/// </summary>
			public int baseValue;

			/// <summary>
			/// 最終計算結果値。
			/// 計算内部でのみ使用する計算用値。
			/// </summary>
			public int resultValue;
		}

		/// <summary>
		/// 補正値の種別
		/// </summary>
		private enum ParamType
		{
			/// <summary>
			/// Each entry indexes one slot of m_AdjustParams.
			/// </summary>
			Attack,
			Defense,
			Agility,
			Dexterity,
			MoveSpeed,
			RotateSpeed,
			AttackSpeed,
			/// <summary>
			/// DamageUp, DamageDown and Attribute never get a baseValue. They are read directly
			/// through their absValue and ratioValue.
			/// </summary>
			DamageUp,
			DamageDown,
			Attribute,

			/// <summary>
			/// Sets the size of m_AdjustParams, so any new entry must be placed before it.
			/// </summary>
			PARAM_NUM,
		}

		/// <summary>
		/// バフの付与関数の型
		/// </summary>
		private delegate void BuffApplyDelegate(Buff myself, BattlePanzer target, LantaTec.SkillParamData data);

		/// <summary>
		/// パラメータ反映に参照するバフの最大数
		/// </summary>
		private int m_BuffMax;
		/// <summary>
		/// Holds one accumulator for each ParamType. It is rebuilt from zero on every Apply.
		/// </summary>
		private AdjustParam[] m_AdjustParams = new AdjustParam[(int)ParamType.PARAM_NUM];

		/// <summary>
		/// 比較用
		/// </summary>
		private List<EffectiveBuffData> m_CurrentBufData = new List<EffectiveBuffData>();
		/// <summary>
		/// Scratch list used inside Apply. It is emptied at the end of each call.
		/// </summary>
		private List<EffectiveBuffData> m_WorkBufData = new List<EffectiveBuffData>();

		/// <summary>
		/// Static, so every Buff instance shares the one table built on first construction.
		/// </summary>
		private static Dictionary<int, BuffApplyDelegate> s_BuffApplyFuncs = null;

		/// <summary>
		/// デフォルトコンストラクタの使用禁止
		/// </summary>
		private Buff()
		{
		}

		/// <summary>
		/// 有効なバフの最大値の指定付きコンストラクタ
		/// </summary>
		public Buff(int buffMax)
		{
			// Only the newest buffMax entries are applied. BattleParameter passes int.MaxValue,
			// which in practice removes the limit.
			m_BuffMax = buffMax;
			InitBuffApplyFuncs();
		}

		/// <summary>
		/// 攻撃力補正値
		/// </summary>
		public int attack
		{
			get
			{
				// The stat getters return resultValue, which includes the base-scaled ratio part
				// computed in CalcParameter.
				return m_AdjustParams[(int)ParamType.Attack].resultValue;
			}
		}

		/// <summary>
		/// 防御力補正値
		/// </summary>
		public int defense
		{
			get
			{
				return m_AdjustParams[(int)ParamType.Defense].resultValue;
			}
		}

		/// <summary>
		/// 回避力補正値
		/// </summary>
		public int agility
		{
			get
			{
				return m_AdjustParams[(int)ParamType.Agility].resultValue;
			}
		}

		/// <summary>
		/// 命中力補正値
		/// </summary>
		public int dexterity
		{
			get
			{
				return m_AdjustParams[(int)ParamType.Dexterity].resultValue;
			}
		}

		/// <summary>
		/// 機動力補正値
		/// </summary>
		public int moveSpeed
		{
			get
			{
				return m_AdjustParams[(int)ParamType.MoveSpeed].resultValue;
			}
		}

		/// <summary>
		/// 旋回力補正値
		/// </summary>
		public int rotateSpeed
		{
			get
			{
				return m_AdjustParams[(int)ParamType.RotateSpeed].resultValue;
			}
		}

		/// <summary>
		/// 装填時間補正値
		/// </summary>
		public int attackSpeed
		{
			get
			{
				return m_AdjustParams[(int)ParamType.AttackSpeed].resultValue;
			}
		}

		/// <summary>
		/// 地形適正属性
		/// </summary>
		public int attribute
		{
			get
			{
				// Returns absValue because attribute buffs OR bit flags into it and have no ratio
				// part.
				return m_AdjustParams[(int)ParamType.Attribute].absValue;
			}
		}

		/// <summary>
		/// ダメージに補正をかける
		/// </summary>
		public int CalcDamageBonus(int damage)
		{
			int absVal = m_AdjustParams[(int)ParamType.DamageUp].absValue;
			int ratioVal = m_AdjustParams[(int)ParamType.DamageUp].ratioValue;

			// Adds the bonus to the damage without clamping. For example, 200 damage with a ratio
			// of 2000 (20%) gives 200 + 40 = 240.
			int calcRet = damage + CalcParameterCore(damage, absVal, ratioVal);

			return calcRet;
		}

		/// <summary>
		/// ダメージ軽減
		/// </summary>
		public int CalcDamageCut(int damage)
		{
			int absVal = m_AdjustParams[(int)ParamType.DamageDown].absValue;
			int ratioVal = m_AdjustParams[(int)ParamType.DamageDown].ratioValue;

			// DamageDown stores a negative ratio, so this subtracts. For example, 240 with a ratio
			// of -3000 gives 240 - 72 = 168. The result is then floored at 0.
			int calcRet = damage + CalcParameterCore(damage, absVal, ratioVal);

			if(0 > calcRet)
			{
				calcRet = 0;
			}

			return calcRet;
		}

		/// <summary>
		/// バフパラメータを反映する
		/// </summary>
		public void Apply(BattlePanzer myself, List<EffectiveBuffData> buffList)
		{
			int curTurn = BattleData.currentTurn;

			// バフデータにセット
			m_WorkBufData.AddRange(m_CurrentBufData);
			m_WorkBufData.AddRange(buffList);
			m_CurrentBufData.Clear();

			// Every accumulator is reset because the totals are rebuilt from the full entry list
			// on each call.
			Clear();

			int num = m_WorkBufData.Count;
			// Skips older entries above the limit. For example, 7 entries with a limit of 5 start
			// at index 2, and entries 0 and 1 are neither applied nor kept.
			int startIndex = (num > m_BuffMax) ? (num - m_BuffMax) : 0;
			for(int i = startIndex; i < num; ++i)
			{
				ApplyCore(myself, m_WorkBufData[i]);
				
				// An entry is kept only while the next turn is still inside its window. For
				// example, with start 3 and effect 2, turn 3 keeps it (4 < 5), while turn 4
				// applies it once more and then drops it (5 < 5 is false).
				if(curTurn + 1 < m_WorkBufData[i].start_turn + m_WorkBufData[i].effect_turn)
				{
					m_CurrentBufData.Add(m_WorkBufData[i]);
				}
			}

			// Runs only after all entries have added their abs and ratio parts, because the
			// results depend on the totals.
			CalcParameter(myself);

			m_WorkBufData.Clear();
		}

		/// <summary>
		/// クリアする
		/// </summary>
		private void Clear()
		{
			int buffLength = m_AdjustParams.Length;
			for(int i = 0; i < buffLength; i++)
			{
				m_AdjustParams[i].absValue = 0;
				m_AdjustParams[i].ratioValue = 0;
				m_AdjustParams[i].baseValue = 0;
				m_AdjustParams[i].resultValue = 0;
			}
		}

		/// <summary>
		/// バフ効果の最終計算
		/// </summary>
		private void CalcParameter(BattlePanzer myself)
		{
			var prm = myself.parameter;

			// Attack through dexterity use the effective getters, which include terrain. Move,
			// rotate and interval use the raw base properties.
			m_AdjustParams[(int)ParamType.Attack].baseValue = prm.attack;
			m_AdjustParams[(int)ParamType.Defense].baseValue = prm.defense;
			m_AdjustParams[(int)ParamType.Agility].baseValue = prm.agility;
			m_AdjustParams[(int)ParamType.Dexterity].baseValue = prm.dexterity;
			m_AdjustParams[(int)ParamType.MoveSpeed].baseValue = prm.moveSpeedPerSec;
			m_AdjustParams[(int)ParamType.RotateSpeed].baseValue = prm.rotateSpeedPerSec;
			m_AdjustParams[(int)ParamType.AttackSpeed].baseValue = prm.attackIntervalMSec;

			// バフ補正の適用
			int paramMax = (int)ParamType.PARAM_NUM - 1;
			for(int i = 0; i <= paramMax; ++i)
			{
				// result = abs + base × ratio / 10000. For example, a base of 300 with a ratio of
				// 1500 gives abs + 45.
				m_AdjustParams[i].resultValue = CalcParameterCore(m_AdjustParams[i].baseValue, m_AdjustParams[i].absValue, m_AdjustParams[i].ratioValue);
			}
		}

		/// <summary>
		/// バフ効果の計算処理部分、共通部
		/// </summary>
		private int CalcParameterCore(int base_val, int abs_val, int ratio_val)
		{
			// The float cast truncates toward zero, so -45.5 becomes -45.
			return abs_val + (int)((base_val * ratio_val) / RATIO_DIV_VAL);
		}

		/// <summary>
		/// バフ付与を行う関数のテーブルを初期化する。
		/// インスタントの所持のたびに呼びたくない関数だが、複雑さを回避するために妥協。
		/// </summary>
		private void InitBuffApplyFuncs()
		{
			// Built only by the first Buff constructed. Later instances reuse the same table.
			if(null == s_BuffApplyFuncs)
			{
				s_BuffApplyFuncs = new Dictionary<int, BuffApplyDelegate>();
				// Maps each skill attribute id to its handler. The keys must match
				// SkillParamData.param_type values.
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO1] = BuffApply_AttackUp;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO2] = BuffApply_AttackDown;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO3] = BuffApply_DefenseUp;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO4] = BuffApply_DefenseDown;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO5] = BuffApply_AgilityUp;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO6] = BuffApply_AgilityDown;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO7] = BuffApply_DexterityUp;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO8] = BuffApply_DexterityDown;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO9] = BuffApply_MoveSpeedUp;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO10] = BuffApply_MoveSpeedDown;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO11] = BuffApply_AttackSpeedUp;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO12] = BuffApply_AttackSpeedDown;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO13] = BuffApply_DamageUp;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO14] = BuffApply_DamageDown;
				s_BuffApplyFuncs[(int)LantaTec.ESkillAttribute.RADIO15] = BuffApply_AddAttribute;
			}
		}

		/// <summary>
		/// バフ付与、コア部分
		/// </summary>
		private void ApplyCore(BattlePanzer target, EffectiveBuffData data)
		{
			// An unknown param type only logs a warning, so that entry adds nothing to any stat.
			if(s_BuffApplyFuncs.ContainsKey(data.param_data.param_type))
			{
				s_BuffApplyFuncs[data.param_data.param_type](this, target, data.param_data);
			}
			else
			{
				CMNDebug.LogWarning("unknown param type. skill_id=" + data.skill_id + " param_type=" + data.param_data.param_type);
			}
		}

		/// <summary>
		/// 絶対値成分加算処理
		/// </summary>
		private static void AddAbsoluteValue(Buff myself, ParamType type, int value)
		{
			myself.m_AdjustParams[(int)type].absValue += value;
		}

		/// <summary>
		/// 絶対値成分OR操作
		/// </summary>
		private static void OrAbsoluteValue(Buff myself, ParamType type, int value)
		{
			// OR can only add bits. A bit stays set until the next Clear.
			myself.m_AdjustParams[(int)type].absValue |= value;
		}

		/// <summary>
		/// 比率成分加算処理
		/// </summary>
		private static void AddRatioValue(Buff myself, ParamType type, int value)
		{
			// Ratios from several entries add linearly. For example, two +1000 buffs give +2000,
			// which is 20%.
			myself.m_AdjustParams[(int)type].ratioValue += value;
		}

		/// <summary>
		/// バフ付与(攻撃力アップ)
		/// </summary>
		private static void BuffApply_AttackUp(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			// param1 is a ratio in units of 1/10000, so 1500 means 15%.
			AddRatioValue(myself, ParamType.Attack, data.param1);	// param1 = 補正率
		}
		/// <summary>
		/// バフ付与(攻撃力ダウン)
		/// </summary>
		private static void BuffApply_AttackDown(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			AddRatioValue(myself, ParamType.Attack, -data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(防御力アップ)
		/// </summary>
		private static void BuffApply_DefenseUp(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			AddRatioValue(myself, ParamType.Defense, data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(防御力ダウン)
		/// </summary>
		private static void BuffApply_DefenseDown(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			AddRatioValue(myself, ParamType.Defense, -data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(回避率アップ)
		/// </summary>
		private static void BuffApply_AgilityUp(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			AddRatioValue(myself, ParamType.Agility, data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(回避率ダウン)
		/// </summary>
		private static void BuffApply_AgilityDown(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			AddRatioValue(myself, ParamType.Agility, -data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(命中率アップ)
		/// </summary>
		private static void BuffApply_DexterityUp(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			AddRatioValue(myself, ParamType.Dexterity, data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(命中率ダウン)
		/// </summary>
		private static void BuffApply_DexterityDown(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			AddRatioValue(myself, ParamType.Dexterity, -data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(機動力アップ)
		/// </summary>
		private static void BuffApply_MoveSpeedUp(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			// Movement buffs scale rotation speed by the same ratio as movement speed.
			AddRatioValue(myself, ParamType.MoveSpeed, data.param1);	// param1 = 補正率
			AddRatioValue(myself, ParamType.RotateSpeed, data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(機動力ダウン)
		/// </summary>
		private static void BuffApply_MoveSpeedDown(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			AddRatioValue(myself, ParamType.MoveSpeed, -data.param1);	// param1 = 補正率
			AddRatioValue(myself, ParamType.RotateSpeed, -data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(攻撃間隔アップ)
		/// </summary>
		private static void BuffApply_AttackSpeedUp(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			// A shorter interval means faster attacks, so this buff adds a negative ratio. For
			// example, 1500 ms with param1 2000 gives -300, which makes the interval 1200 ms.
			AddRatioValue(myself, ParamType.AttackSpeed, -data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(攻撃間隔ダウン)
		/// </summary>
		private static void BuffApply_AttackSpeedDown(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			AddRatioValue(myself, ParamType.AttackSpeed, data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(ダメージアップ)
		/// </summary>
		private static void BuffApply_DamageUp(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			AddRatioValue(myself, ParamType.DamageUp, data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(ダメージダウン)
		/// </summary>
		private static void BuffApply_DamageDown(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			// Stored as a negative ratio, so CalcDamageCut reduces the damage.
			AddRatioValue(myself, ParamType.DamageDown, -data.param1);	// param1 = 補正率
		}

		/// <summary>
		/// バフ付与(地形属性追加
		/// </summary>
		private static void BuffApply_AddAttribute(Buff myself, BattlePanzer target, LantaTec.SkillParamData data)
		{
			// Here param1 holds terrain bit flags, not a ratio.
			OrAbsoluteValue(myself, ParamType.Attribute, data.param1);
		}
	}
}
