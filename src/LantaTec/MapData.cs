using System;

namespace LantaTec
{
	/// <summary>
	/// クエストのマップ(エリアの一覧).
	/// </summary>
	[Serializable]
	public class MapData
	{
		public int			map_id;		// マップID
		public AreaData[]	areaArray;	// エリア
	}
}
