using System;

namespace LantaTec
{
	/// <summary>
	/// ショップでの戦車・パーツ所持数と上限(保管拡張で上限が増える).
	/// </summary>
	[Serializable]
	public class ShopTankManageData : TankManageData
	{
	}
}
