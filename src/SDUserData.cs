/*
 * Save data for the user profiles stored on the device. The user property and the add and delete
 * methods all work through GetCurrentUserList, which uses only the newer userData list and
 * recreates it if it is null. selectedIdx marks the current profile. Adding a profile moves the
 * selection to the new entry, and deleting one shifts the selection so it stays valid.
 */
using LitJson;

using System.Collections.Generic;

using LantaTec;

public class SDUserData : SaveDataBase
{
	public class UserData					// ユーザー毎の情報
	{
		public UserData()
		{
			this.userID = 0;
			this.passPhrase = string.Empty;
			this.bgmVolume = 1.0f;
			this.seVolume = 1.0f;
			this.voiceVolume = 1.0f;
			this.commentMessage = string.Empty;
			this.effectFlag = true;
			this.tutorialFlags = new Dictionary<string, bool>();
			this.tutorialBattleId = 0;
		}
		public uint userID;				// ユーザーID
		public string passPhrase;		// パスフレーズ
		public float bgmVolume;			// ボリューム設定値
		public float seVolume;
		public float voiceVolume;
		public string commentMessage;		// コメント
		public bool effectFlag;
		public Dictionary<string, bool> tutorialFlags;
		public int tutorialBattleId;	// チュートリアル戦闘ID

		/// <summary>
		/// A type with no recorded flag counts as unread, so this returns true until
		/// SetTutorialReadFlag is called. The key is the type written as decimal text, for example
		/// 3 becomes "3".
		/// </summary>
		public bool IsNeedTutorial( int tutorialType )
		{
			string key = tutorialType.ToString();
			if( this.tutorialFlags.ContainsKey( key ) )
			{
				return !this.tutorialFlags[ key ];
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Sets or adds the flag for this type as read.
		/// </summary>
		public void SetTutorialReadFlag( int tutorialType )
		{
			string key = tutorialType.ToString();
			if( this.tutorialFlags.ContainsKey( key ) )
			{
				this.tutorialFlags[ key ] = true;
			}
			else
			{
				this.tutorialFlags.Add( key, true );
			}
		}

	}

	public class UserDataList
	{
		/// <summary>
		/// Index into userList of the profile returned by the user property.
		/// </summary>
		public int selectedIdx = 0;
		public List<UserData> userList = new List<UserData>();
	}

	public FILE_LIST textFileData;

	// [互換性] 古い形式
	public Dictionary<string, UserDataList> userDataDictionary = new Dictionary<string, UserDataList>();

	// [互換性] 新しい形式
	public UserDataList	userData = new UserDataList();

	/// <summary>
	/// 現在選択中のユーザー
	/// </summary>
	public UserData user
	{
		get
		{
			UserDataList userList = this.GetCurrentUserList();
			// Reading user on an empty list creates a default profile and selects it, so the
			// getter does not fail on an empty list.
			if( userList.userList.Count == 0 )
			{
				// データが無かったら作ってみる
				userList.selectedIdx = 0;
				userList.userList.Add( new UserData() );
			}
			return userList.userList[ userList.selectedIdx ];
		}
	}

	/// <summary>
	/// ユーザーリストを取得する
	/// </summary>
	/// <returns></returns>
	public UserDataList GetCurrentUserList()
	{
		if( null == this.userData )
		{
			// 無いと困るので作る
			this.userData = new UserDataList();
		}
		return this.userData;
	}

	/// <summary>
	/// ユーザーリストにユーザーを追加しつつ、selectedIdxを末尾に移動して返す
	/// </summary>
	/// <returns></returns>
	public UserData AddUserData()
	{
		UserDataList userList = this.GetCurrentUserList();
		int add_idx = userList.userList.Count;
		// The new profile goes at the end, so its index is the count before it is added.
		userList.selectedIdx = add_idx;
		userList.userList.Add( new UserData() );
		return userList.userList[ userList.selectedIdx ];
	}

	/// <summary>
	/// ユーザーデータを index を指定して削除する
	/// </summary>
	public void DeleteUserData( int index )
	{
		UserDataList userList = this.GetCurrentUserList();
		// 選択に影響するIndexの削除だった場合は、Selectedを補正する
		if( index == userList.selectedIdx )
		{
			userList.selectedIdx = 0;	// 一番上に指定しなおす
		}
		else if( index < userList.selectedIdx )
		{
			userList.selectedIdx = userList.selectedIdx-1;	// 指定位置を前に詰める
		}
		// 削除する
		userList.userList.RemoveAt( index );
	}

}
