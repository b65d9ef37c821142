/*
 * Exposes Battle.Group's Left and Right values as constants under lowercase side names.
 */
namespace LantaTec
{
	/// <summary>
	/// 戦車の陣営(Battle.Group)の別名.
	/// </summary>
	public static class EBattlePanzerGroup
	{
		public const global::Battle.Group left = global::Battle.Group.Left;		// 左(プレイヤー側)
		public const global::Battle.Group right = global::Battle.Group.Right;	// 右
	}
}
