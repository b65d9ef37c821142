using System;

namespace LantaTec
{
	/// <summary>
	/// フレンドのプロフィール. friend_sec はフレンドになってから、last_access_sec は最終ログインからの経過秒.
	/// </summary>
	[Serializable]
	public class FriendProfileData : UserProfileData
	{
		public string	short_name_model;	// 戦車の略称
		public int		friend_sec;			// フレンドになってからの経過秒
		public int		last_access_sec;	// 最終ログインからの経過秒
		public bool		is_read;			// 既読(New表示しない)
	}
}
