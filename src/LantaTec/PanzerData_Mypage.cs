using System;

namespace LantaTec
{
	/// <summary>
	/// マイページに表示する戦車.
	/// </summary>
	[Serializable]
	public class PanzerData_Mypage
	{
		public int		tank_id;			// 戦車ID
		public int		item_id;			// アイテムID
		public string	name_model;			// 戦車名
		public string	short_name_model;	// 戦車略称
		public string	resource;			// リソース名
	}
}
