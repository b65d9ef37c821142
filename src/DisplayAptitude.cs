/*
 * Shows four terrain aptitude icons. One visible flag shows or hides all four together, and each
 * icon's own flag picks the bright or the dark color.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// 地形適性の表示. 凹凸地・雪原・水場・砂地のアイコンを、得意なら明るく、そうでなければ暗く出す.
/// </summary>
public class DisplayAptitude : CMNBehaviour
{
	[SerializeField, DisplayName("凹凸地"), BeginGroup("アイコン")]
	private UISprite m_IconUneven = null;
	[SerializeField, DisplayName("雪原")]
	private UISprite m_IconSnowfield = null;
	[SerializeField, DisplayName("水場")]
	private UISprite m_IconWaterside = null;
	[SerializeField, DisplayName("砂地"), EndGroup]
	private UISprite m_IconSands = null;

	[SerializeField, DisplayName("得意の色")]
	private Color m_EnableColor = Color.white;
	[SerializeField, DisplayName("不得意の色")]
	private Color m_DisableColor = Color.gray;

	/// <summary>
	/// 適性を設定する.
	/// </summary>
	/// <param name="visible">false ならアイコンを全部隠す (表示するものが無い時).</param>
	public void SetData(bool uneven, bool snowfield, bool waterside, bool sands, bool visible)
	{
		SetIcon(m_IconUneven, uneven, visible);
		SetIcon(m_IconSnowfield, snowfield, visible);
		SetIcon(m_IconWaterside, waterside, visible);
		SetIcon(m_IconSands, sands, visible);
	}

	/// <summary>
	/// An icon left unassigned in the inspector is skipped, so the other icons are still set.
	/// </summary>
	private void SetIcon(UISprite icon, bool enable, bool visible)
	{
		if (icon == null)
		{
			return;
		}
		icon.gameObject.SetActive(visible);
		// The color is set even when the icon is hidden, so the icon already has the right tint
		// when it is shown again.
		icon.color = enable ? m_EnableColor : m_DisableColor;
	}
}
