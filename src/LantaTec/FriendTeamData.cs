using System;

namespace LantaTec
{
	/// <summary>
	/// クエストに連れて行けるフレンド(協力要請者)と、その貸し出し小隊の戦車.
	/// name_model 等の表示用項目は受信後に platoon_data の先頭から設定する.
	/// </summary>
	[Serializable]
	public class FriendTeamData : FriendProfileData
	{
		public bool					is_friend;				// フレンド登録済みか
		public int					aquire_friend_point;	// 連れて行くと得られるフレンドポイント
		public string				name_model;				// 戦車名
		public BattlePanzerData[]	platoon_data;			// 貸し出し小隊の戦車(乗員つき)
	}
}
