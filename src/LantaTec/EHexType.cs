namespace LantaTec
{
	//! 地形のフラグ(Battle.HexAttributeType と同じ値)
	[System.Flags]
	public enum EHexType
	{
		eUneven	= 0x0001,	// 凹凸地
		eSnow	= 0x0002,	// 雪原
		eWater	= 0x0004,	// 水辺
		eSand	= 0x0008,	// 砂地
	}
}
