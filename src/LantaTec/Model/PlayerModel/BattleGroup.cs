/*
 * Lets player-model code name the two sides through constants equal to the Battle.Group values.
 */
namespace LantaTec.Model.PlayerModel
{
	/// <summary>
	/// プレイヤーの陣営(Battle.Group)の別名.
	/// </summary>
	public static class BattleGroup
	{
		public const global::Battle.Group LEFT = global::Battle.Group.Left;		// 左
		public const global::Battle.Group RIGHT = global::Battle.Group.Right;	// 右
	}
}
