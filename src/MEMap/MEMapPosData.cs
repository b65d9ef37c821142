namespace MEMap
{
	/// <summary>
	/// 戦車1台の初期配置. panzerId が10000未満は味方、10000以上は敵 (MEMapControl).
	/// </summary>
	public class MEMapPosData
	{
		/** 戦車の配置番号 */
		public int panzerId;

		/** 配置ヘックス */
		public Vector2i hex;

		/** 初期向き (Battle.Direction) */
		public int dir;
	}
}
