/*
 * Represents one owned tank: the frame data it extends, plus HP, the equipped weapon, armor and
 * drive parts, repair state, and protect and platoon flags. Most combat stats are computed on each
 * read by summing the three parts, with a missing part adding 0, while the Frame properties return
 * the stored base values; only MaxHp adds the frame's base hp. EquipParts and UnEquipParts swap a
 * slot and then set both hp_max and hp_current to the recomputed MaxHp, so any parts change fully
 * heals the tank. Repair timing depends on Init having recorded get_time against the app's real
 * time since startup.
 */
using UnityEngine;
using System;

    
namespace LantaTec {
    //=========================================================================
    // 戦車データ
    //=========================================================================
    [Serializable]
    public class PanzerData : PanzerFrameData {
		public int		tank_id;			// ID
		/// <summary>
		/// Rewritten to equal hp_max by EquipParts and UnEquipParts; Hp and Status read it.
		/// </summary>
		public int		hp_current;			// 現在HP
		/// <summary>
		/// Reset to MaxHp whenever a part is equipped or removed.
		/// </summary>
		public int		hp_max;				// 最大HP
		/// <summary>
		/// The three part ids mirror the part objects below. EquipParts and UnEquipParts update
		/// each id together with its object, and 0 means the slot is empty.
		/// </summary>
		public int		parts_id_weapon;	// 装備中のウエポンパーツID
		public int		parts_id_armor;		// 装備中のアーマーパーツID
		public int		parts_id_drive;		// 装備中のドライブパーツID
		/// <summary>
		/// These are the base values returned by the Frame properties; the plain-named stat
		/// properties ignore them and sum the parts instead.
		/// </summary>
		public int		attack;				// 攻撃力
		public int		defense;			// 防御力
		public int		hit;				// 命中力
		public int		evade;				// 回避力
		public int		load_speed;			// 装填速度
        public bool		protect;			// 保護
		/// <summary>
		/// When true, Status reports repairing or repair complete regardless of HP.
		/// </summary>
		public bool		in_warehouse;		// 修理中
        public bool     new_registered;     // 格納庫制限用New                     
		/// <summary>
		/// Counted from get_time, so RepairTime shrinks as real time passes after Init.
		/// </summary>
		public int		repair_time;		// 次の修理を開始できるまでの時間(秒単位)
		/// <summary>
		/// Returned unchanged by CalcRepairTime.
		/// </summary>
		public int		repair_expected_time;   // 修理にかかる時間

		public PanzerPartsData parts_weapon;	// 武器パーツ
		public PanzerPartsData parts_armor;		// 装甲パーツ
		public PanzerPartsData parts_drive;		// 駆動パーツ
		
		/// <summary>
		/// Whole seconds since app start at the moment Init ran; it stays 0 until then.
		/// </summary>
		public int		get_time;			// 取得した時間
       
        public bool     affiliationPlatoon; // 所属小隊編成化フラグ

        /// <summary>
        /// Placeholder names and country are set so that the name properties return text on a fresh
        /// instance. crew starts as an empty array, so SeatCount returns 0 and GetSeatData returns
        /// null before seats are assigned. No parts are equipped, so every part-summed stat reads
        /// 0.
        /// </summary>
        public PanzerData() {
			tank_id = 0;
            name = "名称未設定";
            short_name = "短縮名未設定";

            // The model names copy the placeholders, so Name and FrameName match until data sets
            // them apart.
            name_model = name; // OP名称変更に伴い追加(2020/3/18)
            short_name_model = short_name;

            made_in = "不明国";
			get_time = 0;
            crew = new SeatData[0];
            affiliationPlatoon = false;

            parts_weapon = null;
			parts_armor = null;
			parts_drive = null;
		}
		
		/// <summary>
		/// 修理時間(秒単位)
		/// </summary>
        public int RepairTime { get { return repair_time - ( (int)Time.realtimeSinceStartup - get_time ); } }
        public bool IsNewRegistration { get{ return new_registered; } }

        /********************************
        // 取得した時間を記録する
        *********************************/
        public void Init()
		{
			// RepairTime measures elapsed time from this stamp. For example, with repair_time 600
			// and Init at 100 seconds, a read at 250 seconds gives 600 - 150 = 450. The value goes
			// negative once the repair is overdue. Because the clock restarts from 0 with the app,
			// a stamp kept from an earlier run makes the elapsed time wrong.
			get_time = (int)Time.realtimeSinceStartup;
		}

		/// <summary>
		/// フレーム名
		/// </summary>
		public string FrameName { get { return name; } }

		/// <summary>
		/// フレーム略称
		/// </summary>
		public string FrameShortName { get { return short_name; } }
		
		/// <summary>
		/// 戦車名
		/// </summary>
		public string Name { get { return name_model; } }
		
		/// <summary>
		/// 戦車略称
		/// </summary>
		public string ShortName { get { return short_name_model; } }
		
		/// <summary>
		/// 製造国
		/// </summary>
		public string MadeIn { get { return made_in; } }

        public int Rank
        {
            get
            {
                // Rank comes from the three parts' rarities alone, with a missing part passed as
                // 0; the frame's own rarity does not take part.
                return AppUtil.CalcPanzerRank(
                    parts_weapon != null ? parts_weapon.rarity : 0,
                    parts_armor != null ? parts_armor.rarity : 0,
                    parts_drive != null ? parts_drive.rarity : 0
                );
	        }
        }
		/// <summary>
		/// コスト
		/// </summary>
        public int Cost { get { return cost; } }
		
		/// <summary>
		/// 体力基本値
		/// </summary>
        public int FrameHp { get { return hp; } }

        /// <summary>
		/// 体力
		/// </summary>
        public int Hp { get { return hp_current; } }

        /// <summary>
		/// 最大体力
		/// </summary>
        public int MaxHp
        {
            get
            {
                // Unlike the other stats, MaxHp starts from the frame's base hp and adds each
                // part's Hp. A frame of 100 with parts of 20 and 30 and no third part gives 150.
                int max = hp;
                max += parts_weapon != null ? parts_weapon.Hp : 0;
                max += parts_armor != null ? parts_armor.Hp : 0;
                max += parts_drive != null ? parts_drive.Hp : 0;

                return max;
            }
        }

		/// <summary>
		/// 攻撃力基本値
		/// </summary>
        public int FrameAttack { get { return attack; } }
		
		/// <summary>
		/// 攻撃力
		/// </summary>
        public int Attack
        {
            get
            {
                // Only the parts are summed and the frame attack is not added, so a tank with no
                // parts reads 0 here while FrameAttack keeps its base value.
                int attack = 0;
                attack += parts_weapon != null ? parts_weapon.Attack : 0;
                attack += parts_armor != null ? parts_armor.Attack : 0;
                attack += parts_drive != null ? parts_drive.Attack : 0;

                return attack;
            }
        }

		/// <summary>
		/// 回避力基本値
		/// </summary>
        public int FrameEvade { get { return evade; } }

		/// <summary>
		/// 回避力
		/// </summary>
        public int Evade
        {
            get
            {
                // Evade is summed from the parts in the same way as Attack, and an empty slot adds
                // 0.
                int evade = 0;
                evade += parts_weapon != null ? parts_weapon.Evade : 0;
                evade += parts_armor != null ? parts_armor.Evade : 0;
                evade += parts_drive != null ? parts_drive.Evade : 0;

                return evade;
            }
        }
		
		/// <summary>
		/// 命中力基本値
		/// </summary>
        public int FrameHit { get { return hit; } }

		/// <summary>
		/// 命中力
		/// </summary>
        public int Hit
        {
            get
            {
                // Hit is a part-only sum like Attack; FrameHit holds the separate base value.
                int hit = 0;
                hit += parts_weapon != null ? parts_weapon.Hit : 0;
                hit += parts_armor != null ? parts_armor.Hit : 0;
                hit += parts_drive != null ? parts_drive.Hit : 0;

                return hit;
            }
        }
		
		/// <summary>
		/// 防御力基本値
		/// </summary>
        public int FrameDefense { get { return defense; } }

		/// <summary>
		/// 防御力
		/// </summary>
        public int Defense
        {
            get
            {
                // Defense is a part-only sum like Attack; FrameDefense holds the separate base
                // value.
                int defense = 0;
                defense += parts_weapon != null ? parts_weapon.Defense : 0;
                defense += parts_armor != null ? parts_armor.Defense : 0;
                defense += parts_drive != null ? parts_drive.Defense : 0;

                return defense;
            }
        }
		
		/// <summary>
		/// 装填速度基本値
		/// </summary>
        public int FrameLoadSpeed { get { return load_speed; } }

		/// <summary>
		/// 装填速度
		/// </summary>
        public int LoadSpeed {
            get {
                // Load speed is the sum of the three parts' values, with no frame base added.
                int load = 0;
                load += parts_weapon != null ? parts_weapon.LoadSpeed : 0;
                load += parts_armor != null ? parts_armor.LoadSpeed : 0;
                load += parts_drive != null ? parts_drive.LoadSpeed : 0;

                return load;
            }
		}

		/// <summary>
		/// 移動値
		/// </summary>
        public int Move
        {
            get
            {
                // Movement has no frame base at all and comes only from the parts' moving force.
                int move = 0;
                move += parts_weapon != null ? parts_weapon.MovingForce : 0;
                move += parts_armor != null ? parts_armor.MovingForce : 0;
                move += parts_drive != null ? parts_drive.MovingForce : 0;

                return move;
            }
        }
		
		/// <summary>
		/// シート収容可能人数
		/// </summary>
        public int SeatCount { get { return crew != null ? crew.Length : 0; } }
		
		/// <summary>
		/// シート配列
		/// </summary>
		public SeatData[] SeatArray { get { return crew; } set { crew = value; } }

        /// <summary>
        /// 地形適正
        /// </summary>
        public bool IsAptitude(EAptitude aptitude)
        {
            // One part with the terrain flag is enough, because the flags are OR-ed together. A
            // value outside the four handled cases, or a tank with no parts, returns false.
            bool ret = false;
            switch (aptitude)
            {
                case EAptitude.eUneven:     //デコボコ
                    {
                        ret |= parts_weapon != null ? parts_weapon.aptitude_uneven : false;
                        ret |= parts_armor != null ? parts_armor.aptitude_uneven : false;
                        ret |= parts_drive != null ? parts_drive.aptitude_uneven : false;
                    }
                    break;
                case EAptitude.eSnowfield:  //雪原
                    {
                        ret |= parts_weapon != null ? parts_weapon.aptitude_snowfield : false;
                        ret |= parts_armor != null ? parts_armor.aptitude_snowfield : false;
                        ret |= parts_drive != null ? parts_drive.aptitude_snowfield : false;
                    }

                    break;
                case EAptitude.eWaterside:  //水辺
                    {
                        ret |= parts_weapon != null ? parts_weapon.aptitude_waterside : false;
                        ret |= parts_armor != null ? parts_armor.aptitude_waterside : false;
                        ret |= parts_drive != null ? parts_drive.aptitude_waterside : false;
                    }
                    break;
                case EAptitude.eSands:      //荒野
                    {
                        ret |= parts_weapon != null ? parts_weapon.aptitude_sands : false;
                        ret |= parts_armor != null ? parts_armor.aptitude_sands : false;
                        ret |= parts_drive != null ? parts_drive.aptitude_sands : false;
                    }
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 射程
        /// </summary>
        public string AttackRange
        {
            get
            {
                // The range comes from the weapon part alone; without a weapon it is an empty
                // string.
                return parts_weapon != null ? parts_weapon.AttackRange : string.Empty;
            }
        }

        //---------------------------------
        // 保護
        //---------------------------------
        public bool IsProtect { 
            get{ return protect; }
            set{ protect = value; }
        }

        //---------------------------------
        // 所属小隊編成化フラグ
        //---------------------------------
        public bool IsAffiliationPlatoon
        {
            get { return affiliationPlatoon; }
            set { affiliationPlatoon = value; }
        }

        //---------------------------------
        // 故障中か
        //---------------------------------
        public bool IsFailure { get { return hp_current < hp_max; } }

        //---------------------------------
        // 戦車状態
        //---------------------------------
        public PanzerStatus Status {
            get
            {
                // The order of checks sets precedence: warehouse state comes first, then HP at or
                // below 0, then full HP, then the ratio bands.
                if( in_warehouse )
                {
                    // While the tank is in the warehouse, it reports repairing as long as
                    // RepairTime is 0 or more, and complete only once the value is negative;
                    // IsCompleteRepair already returns true at 0.
                    return RepairTime >= 0 ? PanzerStatus.eRepairing : PanzerStatus.eRepairComplete;
                }
                
                if( Hp <= 0 )
                {
                    return PanzerStatus.eSerious;
                }

                // The comparison uses the computed MaxHp rather than hp_max; the two agree after
                // any EquipParts or UnEquipParts call.
                if (Hp == MaxHp)
                {
                    return PanzerStatus.eNormal;
                }

                // The ratio is computed in float. Hp 45 of 100 gives 0.45, which falls in the 0.3
                // to 0.5 band and returns eSlight. Hp 20 of 100 gives 0.2 and returns eHalf. A
                // ratio of 0.5 or more falls through to eNormal.
                float BorderHp = (float) Hp / (float)MaxHp;     // その時点での計算しか行わないため小数点以下に注意する

                if ((0.3f <= BorderHp) && (BorderHp < 0.5f))
                {
                    return PanzerStatus.eSlight;
                }

                if (BorderHp < 0.3f)
                {
                    return PanzerStatus.eHalf;
                }
                return PanzerStatus.eNormal;
            }
        }
        
        //---------------------------------
        // 修理中か
        //---------------------------------
        public bool IsRepair { get { return in_warehouse; } }

        //---------------------------------
        // 修理完了か
        //---------------------------------
        public bool IsCompleteRepair { get { return RepairTime <= 0; } }

        /// <summary>
        /// 編成中か
        /// </summary>
        public bool IsOrganization { 
            get
            {
                // All three slots must be filled; a single missing part returns false.
                if (parts_weapon != null &&parts_armor != null && parts_drive != null)
                {
		            return true;
	            }
	            return false;
            }
        }

        //---------------------------------
        // パーツ装備
        //---------------------------------
        public PanzerPartsData EquipParts(PanzerPartsData data) {
	        // The slot is chosen from the part's integer category, compared against the
	        // ItemCategory values cast to int. The part and its id are stored, and the part it
	        // displaced is returned. The result is null if the slot was empty or the category
	        // matches no slot. data is used without a null check.
	        PanzerPartsData preParts = null;
	        switch( data.category ) {
	        case (int)ItemCategory.ePartsWeapon:
		        preParts = parts_weapon;
		        parts_weapon = data;
		        parts_id_weapon = data.parts_id;
		        break;
	        case (int)ItemCategory.ePartsArmor:
		        preParts = parts_armor;
		        parts_armor =  data;
		        parts_id_armor = data.parts_id;
		        break;
	        case (int)ItemCategory.ePartsDrive:
		        preParts = parts_drive;
		        parts_drive = data;
		        parts_id_drive = data.parts_id;
		        break;
	        }

            // This runs even when the category matched no slot. It keeps hp_max in line with MaxHp
            // and refills current HP to the new maximum.
            hp_max = MaxHp;
            hp_current = hp_max;

            return preParts;
        }

        //---------------------------------
        // パーツ解除
        //---------------------------------
        public bool UnEquipParts(ItemCategory category){
	        // Clears the chosen slot and sets its id to 0; an unmatched category changes no slot.
	        switch( category )
            {
	        case ItemCategory.ePartsWeapon:
		        parts_weapon = null;
		        parts_id_weapon = 0;
		        break;
	        case ItemCategory.ePartsArmor:
		        parts_armor = null;
		        parts_id_armor = 0;
		        break;
	        case ItemCategory.ePartsDrive:
		        parts_drive = null;
		        parts_id_drive = 0;
		        break;
	        }
            // Removing a part lowers the maximum by that part's Hp, and current HP is reset to it.
            // At 150, removing a 30 HP armor part leaves 120 for both values. The method returns
            // true in every case.
            hp_max = MaxHp;
            hp_current = hp_max;

	        return true;
        }

        //---------------------------------
        // 修理時間を表示
        //---------------------------------
        public int CalcRepairTime() {
            // No calculation is done; the stored expected repair time is returned as it is.
            return repair_expected_time;
        }
		
		//---------------------------------
		// 席データの獲得処理
		//---------------------------------
		public SeatData GetSeatData(int type ){
			// Returns the first non-null seat whose position_no equals type, or null if none
			// matches. crew is iterated without a null check, so a null assigned through SeatArray
			// must not reach this method.
			foreach(SeatData seat in crew )
			{
				if( seat != null && seat.position_no == type )
				{
					return seat;
				}
			}
			return null;
		}
    }
}
