using System;
using GcLibExtension;

namespace LantaTec
{
	/// <summary>
	/// リザルトの共通データ: 獲得物、レベル変化、連れて行ったフレンド.
	/// beforePlatoonData / afterPlatoonData はクライアントが受信後に組み立てて入れる.
	/// </summary>
	[Serializable]
	public class ResultCMNData
	{
		public int						result_type;		// ルームタイプ(Battle.RoomType)
		public int						select_platoon_no;	// 出撃した小隊番号
		public int						user_exp;			// 獲得ユーザー経験値
		public int						chara_exp;			// 獲得キャラ経験値
		public int						money;				// 獲得軍資金
		public int						friend_point;		// 獲得フレンドポイント
		public DropItemData[]			get_item;			// 獲得アイテム
		public UserLevelData			before_user_data;	// 戦闘前のユーザーレベル
		public UserLevelData			after_user_data;	// 戦闘後のユーザーレベル
		public FriendProfileInfoData	friend_data;		// 連れて行ったフレンド(いなければ null)
		public CharaData[]				diff_expert_data;	// 錬度の変化したキャラ

		public PlatoonData				beforePlatoonData;	// 戦闘前の小隊(クライアントで設定)
		public PlatoonData				afterPlatoonData;	// 戦闘後の小隊(クライアントで設定)

		/// <summary>
		/// フレンド画面を出せるか(フレンドを連れて行った).
		/// </summary>
		public bool IsEnableFriend { get { return friend_data != null; } }

		/// <summary>
		/// 小隊の貢献画面を出せるか(戦闘前後の小隊がある).
		/// </summary>
		public bool IsEnablePlatoon { get { return beforePlatoonData != null && afterPlatoonData != null; } }

		/// <summary>
		/// ユーザーレベルが上がったか.
		/// </summary>
		public bool IsUserLevelUp
		{
			get { return before_user_data != null && after_user_data != null && before_user_data.level < after_user_data.level; }
		}
	}
}
