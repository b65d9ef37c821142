/*
 * Renders one frame-shop row: frame image, name, payment amount, and three part icons whose on or
 * off sprites follow the Data flags, with a shortage label unless all three parts are held.
 * OnItemShow stores the goods, its frame and the click action, and OnClickButton passes the stored
 * goods to that action.
 */
using System;
using UnityEngine;

/// <summary>
/// 戦車フレーム購入アイテム.
/// </summary>
public class PanzerFrameBuyListItem : ListItemGeneric<PanzerFrameBuyListItem.Data>
{
	[SerializeField]
	[DisplayName("画像")]
	[BeginGroup("戦車")]
	private UITexture m_TexPanzer;

	[SerializeField]
	[DisplayName("名前")]
	[EndGroup]
	private UILabel m_LabelPanzerName;

	[SerializeField]
	[DisplayName("費用[テキスト](UILabel)")]
	[BeginGroup("費用")]
	private UILabel m_LabelCostText;

	[SerializeField]
	[DisplayName("費用[値](UILabel)")]
	[EndGroup]
	private UILabel m_LabelCostValue;


	[SerializeField]
	[DisplayName("必要パーツ(UILabel)")]
	[BeginGroup("必要パーツ")]
	private UILabel m_LabelNeed;

	[SerializeField]
	[DisplayName("武装パーツ(UISprite)")]
	private UISprite m_SpriteWeapon;

	[SerializeField]
	[DisplayName("装甲パーツ(UISprite)")]
	private UISprite m_SpriteArmor;

	[SerializeField]
	[DisplayName("駆動パーツ(UISprite)")]
	[EndGroup]
	private UISprite m_SpriteDrive;

	[SerializeField]
	[DisplayName("パーツ不足(UILabel)")]
	[BeginGroup("パーツ不足")]
	[EndGroup]
	private UILabel m_LabelShortage;
	/// <summary>
	/// Taken in Awake from the shortage label's GameObject so it can be shown or hidden.
	/// </summary>
	private GameObject m_ObjShortage;

	/// <summary>
	/// データ.
	/// </summary>
	public struct Data
	{
		public LantaTec.FrameShopGoodsData data;
		/// <summary>
		/// 武装パーツ.
		/// </summary>
		public bool isPartsWeapon;
		/// <summary>
		/// 装甲パーツ.
		/// </summary>
		public bool isPartsArmor;
		/// <summary>
		/// 構築パーツ.
		/// </summary>
		public bool isPartsDrive;
		/// <summary>
		/// ボタン時アクション.
		/// </summary>
		public Action<LantaTec.FrameShopGoodsData> onClickFunction;
	}

	LantaTec.FrameShopGoodsData m_GoodsData;

	LantaTec.PanzerFrameData m_FrameData;

	Action<LantaTec.FrameShopGoodsData> m_ClickButtonFunction;

	/// <summary>
	/// デフォルトテクスチャ.
	/// </summary>
	private Texture m_DefaultTexture;

	/// <summary>
	///  Awake.
	/// </summary>
	void Awake()
	{
		if (m_LabelShortage != null)
		{
			m_ObjShortage = m_LabelShortage.gameObject;
		}

		if (m_TexPanzer != null)
		{
			// The authored texture is captured once and reapplied on each show before
			// ChangePanzerTexture, so the previous record's image is replaced.
			m_DefaultTexture = m_TexPanzer.mainTexture;
		}
	}

	/// <summary>
	/// Item show.
	/// </summary>
	protected override void OnItemShow(int index, Data item)
	{
		m_GoodsData = item.data;
		m_FrameData = item.data.tank_item;
		m_ClickButtonFunction = item.onClickFunction;

		// With no frame, nothing is updated and the labels keep whatever they showed before.
		if (m_FrameData != null)
        {
			// 画像.

			m_TexPanzer.mainTexture = m_DefaultTexture;
			AppUtil.ChangePanzerTexture(m_TexPanzer, m_FrameData.resource, LantaTec.EPanzerTextureType.eFullLD);

			// 名前.
			UILabelExtension.SafeText(m_LabelPanzerName, m_FrameData.short_name);

			// 費用表示.
			if (m_GoodsData.pay_item != null)
			{
				UILabelExtension.SafeText(m_LabelCostText, DrariLia.TextData.GetText("Panzer", 83001));
				// Cost text is only written when there is a pay item; otherwise earlier values
				// remain.
				UILabelExtension.SafeText(m_LabelCostValue, m_GoodsData.pay_item.num.ToString());
			}

			// 不足しているパーツ表示.
			UILabelExtension.SafeText(m_LabelNeed, DrariLia.TextData.GetText("Panzer", 83002));

			if (m_SpriteWeapon != null)
			{
				// A true flag uses the normal sprite, a false one the "_off" sprite.
				m_SpriteWeapon.spriteName = item.isPartsWeapon ? "mrk_icon_parts_turret" : "mrk_icon_parts_turret_off";
			}
			if (m_SpriteArmor != null)
			{
				m_SpriteArmor.spriteName = item.isPartsArmor ? "mrk_icon_parts_armor" : "mrk_icon_parts_armor_off";
			}
			if (m_SpriteDrive != null)
			{
				m_SpriteDrive.spriteName = item.isPartsDrive ? "mrk_icon_parts_drive" : "mrk_icon_parts_drive_off";
			}
			// The shortage label is shown if any flag is false, e.g. weapon and armor held but
			// drive missing.
			if (item.isPartsWeapon && item.isPartsArmor && item.isPartsDrive)
			{
				m_ObjShortage.SafeActive(false);
				UILabelExtension.SafeText(m_LabelShortage, string.Empty);
			}
			else
			{
				m_ObjShortage.SafeActive(true);
				UILabelExtension.SafeText(m_LabelShortage, DrariLia.TextData.GetText("Panzer", 83003));
			}
		}
    }

	/// <summary>
	/// Item hide.
	/// </summary>
	protected override void OnItemHide(int index, Data item)
	{
		// Nothing.
	}

	/// <summary>
	/// Item release.
	/// </summary>
	protected override void OnItemRelease(int index, Data item)
	{
		// Nothing.
	}

	/// <summary>
	/// ボタン.
	/// </summary>
	public void OnClickButton()
	{
		if (m_ClickButtonFunction != null)
		{
			// Passes the goods stored by the last OnItemShow, not the Data record.
			m_ClickButtonFunction.Invoke(m_GoodsData);
		}
	}
}
