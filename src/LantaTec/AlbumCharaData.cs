using System;

namespace LantaTec
{
	/// <summary>
	/// アルバム(図鑑)のキャラクターデータ. 未所持のキャラも含む.
	/// CharaData の基底で、キャラカードもアイテムの一種(category = ItemCategory.eChara).
	/// </summary>
	[Serializable]
	public class AlbumCharaData : ItemData
	{
		public int		character_id;			// キャラクターID
		public int		level;					// レベル
		public string	voice_resource;			// ボイスリスト名
		public bool		registered;				// アルバム登録済みか
		public bool		new_registered;			// 新規登録(New表示)
		// プロフィール
		public int		school_id;				// 学校ID
		public string	school_name;			// 学校名
		public int		height;					// 身長
		public string	blood_type;				// 血液型
		public string	home_city;				// 出身地
		public string	favorite_tank;			// 好きな戦車
		// 錬度(エキスパート)
		public int		expert_level;			// 錬度レベル
		public int		expert_level_before;	// 戦闘前の錬度レベル
		public int		expert_level_max;		// 錬度レベル最大
		public int		expert_point;			// 錬度ポイント
		public int		expert_point_next;		// 次の錬度レベルに必要な錬度ポイント
		public string	expert_name;			// 錬度の名称
		public string	expert_resource;		// 錬度演出のキャラリソース
		public string	expert_resource_type;	// 錬度演出のキャラリソースタイプ
		public int		expert_attack;			// 錬度による攻撃の増加値
		public int		expert_defense;			// 錬度による防御の増加値
		public int		expert_evade;			// 錬度による回避の増加値
		public int		expert_hit;				// 錬度による命中の増加値
		public int		expert_load_speed;		// 錬度による装填の増加値

		public bool IsNewRegistration { get { return new_registered; } }
		public int ExpertAttack { get { return expert_attack; } }
		public int ExpertDefense { get { return expert_defense; } }
		public int ExpertEvade { get { return expert_evade; } }
		public int ExpertHit { get { return expert_hit; } }
		public int ExpertLoadSpeed { get { return expert_load_speed; } }

		/// <summary>
		/// 次の錬度レベルまでの残りポイント. 最大レベルでは0.
		/// </summary>
		public int RestExpertPoint
		{
			get
			{
				if (expert_level >= expert_level_max)
				{
					return 0;
				}
				int rest = expert_point_next - expert_point;
				return rest > 0 ? rest : 0;
			}
		}
	}
}
