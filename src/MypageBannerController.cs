/*
 * Fills a list adapter with one item per banner. Each item is wired to a click handler that moves
 * to the banner's scene, passing a numeric param as the menu ID.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// マイページのバナー一覧. バナーを押すとそのバナーの行き先 (シーン名と、メニュー番号の param) へ移る.
/// </summary>
public class MypageBannerController : CMNBehaviour
{
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter = null;

	/// <summary>
	/// バナーを並べる. null なら空にする.
	/// </summary>
	public void SetData(BannerData[] bannerData)
	{
		if (m_Adapter == null)
		{
			return;
		}
		if (bannerData == null)
		{
			m_Adapter.Clear();
			return;
		}
		MypageBannerItem.Data[] datas = new MypageBannerItem.Data[bannerData.Length];
		for (int i = 0; i < bannerData.Length; i++)
		{
			// Data is a struct, so its fields are assigned in place inside the array.
			datas[i].data = bannerData[i];
			datas[i].onClickFunction = OnClickBanner;
		}
		m_Adapter.Create<MypageBannerItem.Data>(datas);
	}

	/// <summary>
	/// バナーが押された: 行き先のシーンへ. param が数字ならそのメニューを開く.
	/// 行き先の無いバナーは何もしない.
	/// </summary>
	private void OnClickBanner(BannerData banner)
	{
		if (banner == null || string.IsNullOrEmpty(banner.scene_name))
		{
			return;
		}
		AppScene scene = SceneBase.Instance as AppScene;
		// Clicks that arrive while scene input is locked are ignored.
		if (scene == null || scene.IsLockInput)
		{
			return;
		}
		int menuId;
		AppScene.SceneParam param = new AppScene.SceneParam();
		// An empty or non-numeric param leaves the default SceneParam.
		if (!string.IsNullOrEmpty(banner.param) && int.TryParse(banner.param, out menuId))
		{
			param = new AppScene.SceneParam(menuId, null);
		}
		scene.ChangeScene(banner.scene_name, param, true, true);
	}
}
