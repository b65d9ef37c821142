using System;

namespace LantaTec
{
	/// <summary>
	/// 編成の設定: 出撃に選んでいる小隊とフレンドに貸す小隊.
	/// </summary>
	[Serializable]
	public class FormationServerSetting
	{
		public int		select_platoon_no;		// 出撃する小隊番号
		public int		friend_platoon_no;		// フレンド用の小隊番号
	}
}
