namespace MEMap
{
	/// <summary>
	/// 地形の種類ごとの情報 (マップの各ヘックスは MEMapData.hexIds でこのIDを指す)
	/// prm_ は得意な戦車、prm_diff_ はそれ以外の戦車への補正値(%).
	/// </summary>
	public class MEMapHex
	{
		/** 地形ID */
		public int id;

		/** 地形名 */
		public string name;

		/** 地形タイプ */
		public int type;

		/** 進入不可か */
		public bool no_entry;

		/** 移動速度補正率 (得意なタイプ、0で補正なし、-0.5で半分) */
		public float speed;

		/** 移動速度補正率 (不得意なタイプ) */
		public float diff_speed;

		/** 攻撃力補正 */
		public int prm_attack;

		/** 防御力補正 */
		public int prm_defense;

		/** 速度補正 */
		public int prm_speed;

		/** 機動力補正 */
		public int prm_mobile;

		/** 命中力補正 */
		public int prm_aim;

		/** 攻撃力補正 (不得意) */
		public int prm_diff_attack;

		/** 防御力補正 (不得意) */
		public int prm_diff_defense;

		/** 速度補正 (不得意) */
		public int prm_diff_speed;

		/** 機動力補正 (不得意) */
		public int prm_diff_mobile;

		/** 命中力補正 (不得意) */
		public int prm_diff_aim;
	}
}
