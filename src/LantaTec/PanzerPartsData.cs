using UnityEngine;
using System;

namespace LantaTec {
    //=========================================================================
    // 戦車パーツデータ
    //=========================================================================
    [Serializable]
    public class PanzerPartsData : ItemData
	{
		/// <summary>
		/// A single tank part. Its stats are summed into PanzerData, and equip_tank_id records the
		/// tank it is on.
		/// </summary>
		public int 		parts_id;				// ID
		public int 		model_id;				// モデルID
		public int 		hp;						// HP
		public int 		attack;					// 攻撃力
		public int 		defense;				// 防御力
		public int 		hit;					// 命中力
		public int 		evade;					// 回避力
		public int 		load_speed;				// 装填速度
		public int 		attack_range_id;		// 射程ID
		public string 	attack_range;			// 射程
		public int 		moving_force;			// 移動力
		public int 		turn_speed;				// 旋回速度
		public bool 	aptitude_uneven;		// 適正地形：不整地
		public bool 	aptitude_snowfield;		// 適正地形：雪原
		public bool 	aptitude_waterside;		// 適正地形：水辺
		public bool 	aptitude_sands;			// 適正地形：荒野
        public int      sell_price;             // 売却金額
        public bool		protect;				// 保護
        public string   model_resource;         // モデルリソース名
        public string   classification;        // パーツ分類名
        /// <summary>
        /// 0 means unequipped. See IsEquip.
        /// </summary>
        public int equip_tank_id = 0;

		public PanzerPartsData(){ 
			model_id 		= 0;
            protect         = false;
            equip_tank_id = 0;

        }

		/// <summary>
		/// Builds a part with only its id set, and unequipped.
		/// </summary>
		public PanzerPartsData( int _parts_id ) {
			parts_id 		= _parts_id;
            protect         = false;
            equip_tank_id = 0;
        }
		
		/// <summary>
		/// パーツ名
		/// </summary>
		public string Name { get { return name; } }
		
		/// <summary>
		/// パーツ略称
		/// </summary>
		public string ShortName { get { return short_name; } }

		/// <summary>
		/// 体力
		/// </summary>
		public int Hp { get{ return hp; } }
		
		/// <summary>
		/// 攻撃力
		/// </summary>
		public int Attack { get{ return attack; } }
		
		/// <summary>
		/// 防御力
		/// </summary>
		public int Defense { get{ return defense; } }
		
		/// <summary>
		/// 命中力
		/// </summary>
		public int Hit { get{ return hit; } }

		/// <summary>
		/// 回避力
		/// </summary>
		public int Evade { get{ return evade; } }
		
		/// <summary>
		/// 装填速度
		/// </summary>
		public int LoadSpeed { get{ return load_speed; } }
		
		/// <summary>
		/// 移動量
		/// </summary>
		public int MovingForce { get{ return moving_force; } }
		
		/// <summary>
		/// 稀少度
		/// </summary>
        public int Rank { get { return AppUtil.PanzerRank(rarity); } }
		
		/// <summary>
		/// パーツ種別
		/// </summary>
        public int PartsType { get { return category; } }
		
		/// <summary>
		/// 射程表示
		/// </summary>
        public string AttackRange { get { return attack_range; } }
        public string ModelResource { get { return model_resource; } }
        
        //---------------------------------
        // 保護
        //---------------------------------
        public bool IsProtect { 
            get{ return protect; }
            set{ protect = value; }
        }

        /// <summary>
        /// Any positive tank id counts as equipped.
        /// </summary>
        public bool IsEquip => equip_tank_id > 0;

        public void Equip(int tank_id)
        {
            // Sets only this side. PanzerData.EquipParts must be called separately to fit the part
            // into the tank.
            equip_tank_id = tank_id;
        }

        public void UnEquip()
        {
            equip_tank_id = 0;
        }
    }
}
