using System;

namespace LantaTec
{
	/// <summary>
	/// ショップでのキャラ所持数と上限(保管拡張で上限が増える).
	/// </summary>
	[Serializable]
	public class ShopCardManageData : CardManageData
	{
	}
}
