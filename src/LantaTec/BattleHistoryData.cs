using System;

namespace LantaTec
{
	/// <summary>
	/// 対戦履歴1件. result は Battle.ResultType (1=勝利 0=敗北 2=引き分け 3=リタイア).
	/// </summary>
	[Serializable]
	public class BattleHistoryData
	{
		public int				battle_id;				// バトルID
		public int				rival_user_id;			// 対戦相手のユーザーID
		public UserProfileData	rival_profile;			// 対戦相手のプロフィール
		public bool				is_friend;				// 対戦相手がフレンドか
		public int				result;					// 結果
		public int				play_date_timestamp;	// 対戦日時(UNIX時間)
	}
}
