using System;

namespace LantaTec
{
	/// <summary>
	/// ステージの特殊クリア条件(ミッション)と報酬. mission_no が0ならミッションなし.
	/// next_name はクリア後に挑戦できる次のミッション名.
	/// </summary>
	[Serializable]
	public class MissionData
	{
		public int			mission_no;		// ミッション番号
		public string		name;			// ミッション名
		public string		next_name;		// 次のミッション名
		public string		condition_text;	// 条件の説明
		public ItemData[]	rewardArray;	// 報酬

		/// <summary>
		/// 先頭の報酬. 無ければ null.
		/// </summary>
		public ItemData reward
		{
			get { return (rewardArray != null && rewardArray.Length > 0) ? rewardArray[0] : null; }
		}
	}
}
