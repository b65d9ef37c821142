/*
 * Menu IDs whose values equal the FormationScene.EMenu result menus they open.
 */
namespace DrariLia.Network
{
	/// <summary>
	/// 演出シーンから編成へ戻るときに開くメニュー.
	/// </summary>
	public enum MenuId
	{
		CHARA_SKILLUP = (int)FormationScene.EMenu.eCharaSkillUpResult,
		CHARA_AWAKE = (int)FormationScene.EMenu.eCharaAwakeResult,
	}
}
