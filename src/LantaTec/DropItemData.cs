using System;

namespace LantaTec
{
	/// <summary>
	/// 戦闘で獲得したドロップアイテム.
	/// </summary>
	[Serializable]
	public class DropItemData : ItemData
	{
		public int		container_rarity;	// 入れ物(コンテナ)のレアリティ
	}
}
