/*
 * Frame purchase dialog that shows one of three panels: a buy confirmation, an error panel, or a
 * purchase result. SetData picks buy or error from the player's money against the price and three
 * part-ownership flags, and stores the price in m_Price. SetResultData switches to the result
 * panel without touching m_Price. Either button passes 1 (decide) or 0 (cancel) with the stored
 * price to the DecideButtonFunction callback, then closes the window. SetData should therefore run
 * before a button is pressed, or the callback receives 0 or a price from an earlier call.
 */
using DrariLia;
using LantaTec;
using System;
using UnityEngine;

/// <summary>フレーム購入画面</summary>
public class PanzerWindowFrameBuyDialog : WindowBase
{
	#region 構造体

	/// <summary>標準情報表示</summary>
	[System.Serializable]
	public struct GroupLabel
	{
		public UILabel m_LabelTitle;
		public UILabel m_LabelValue;

		public void SetData(string title, int value)
		{
			// The int overload only converts the value with ToString and reuses the string
			// version.
			SetData(title, value.ToString());
		}

		public void SetData(string title, string value)
		{
			m_LabelTitle.SafeText(title);
			m_LabelValue.SafeText(value);
		}
	}

	/// <summary>パーツ購入情報</summary>
	[System.Serializable]
	public class DisplayInformation
	{
		[DisplayName("メイン(GameObject)")]
		[SerializeField] protected GameObject m_ObjMain;
		[DisplayName("メッセージ")]
		[SerializeField] protected UILabel m_LabelAttention;
		[DisplayName("決定ボタン")]
		[SerializeField] protected UILabel m_LabelDecide;
		[DisplayName("キャンセルボタン")]
		[SerializeField] protected UILabel m_LabelCancel;

		public void Enable()
		{
			m_ObjMain.SafeActive(true);
		}

		public void Disable()
		{
			m_ObjMain.SafeActive(false);
		}

		public void SetButtonLabel(string decide, string cancel)
		{
			m_LabelDecide.SafeText(decide);
			m_LabelCancel.SafeText(cancel);
		}

		public void SetAttentionLabel(string message)
		{
			if (m_LabelAttention != null)
				m_LabelAttention.SafeText(message);
		}
	}

	/// <summary>パーツ購入情報</summary>
	[System.Serializable]
	public class BuyInformation : DisplayInformation
	{
		[DisplayName("搭乗人数")]
		[SerializeField] protected GroupLabel m_GroupSeatCount;
		[DisplayName("コスト")]
		[SerializeField] protected GroupLabel m_GroupCost;
		[DisplayName("耐久")]
		[SerializeField] protected GroupLabel m_GroupHP;
		[DisplayName("購入金額")]
		[SerializeField] protected GroupLabel m_GroupPrice;
		[DisplayName("所持資金")]
		[SerializeField] protected GroupLabel m_GroupHand;

		public void SetData(int seat_count, int cost, int hp, int price, int money)
		{
			// Each row takes its title from the "Panzer" text table; the price and money rows here
			// use different text entries than the same rows in ErrorInformation.
			m_GroupSeatCount.SetData(TextData.GetText("Panzer", 83107), seat_count);
			m_GroupCost.SetData(TextData.GetText("Panzer", 83108), cost);
			m_GroupHP.SetData(TextData.GetText("Panzer", 83111), hp);
			m_GroupPrice.SetData(TextData.GetText("Panzer", 83109), price);
			m_GroupHand.SetData(TextData.GetText("Panzer", 83110), money);
		}
	}

	/// <summary>パーツ購入情報</summary>
	[System.Serializable]
	public class ErrorInformation : DisplayInformation
	{
		[DisplayName("搭乗人数")]
		[SerializeField] protected GroupLabel m_GroupSeatCount;
		[DisplayName("コスト")]
		[SerializeField] protected GroupLabel m_GroupCost;
		[DisplayName("耐久")]
		[SerializeField] protected GroupLabel m_GroupHP;
		[DisplayName("資金不足")]
		[SerializeField] protected UILabel m_LabelShortageMoney;
		[DisplayName("購入金額")]
		[SerializeField] protected GroupLabel m_GroupPrice;
		[DisplayName("所持資金")]
		[SerializeField] protected GroupLabel m_GroupHand;
		[DisplayName("パーツ不足")]
		[SerializeField] protected GroupLabel m_GroupShortageParts;

		public void SetData(int seat_count, int cost, int hp, int price, int money, bool isPartsWeapon, bool isPartsArmor, bool isPartsDrive)
		{
			// The money shortage message appears only when money is strictly below price;
			// otherwise it is cleared, so an error shown only for missing parts has no money
			// message.
			if (money < price)
			{
				m_LabelShortageMoney.SafeText(TextData.GetText("Panzer", 83100));
			}
			else
			{
				m_LabelShortageMoney.SafeText(string.Empty);
			}

			m_GroupSeatCount.SetData(TextData.GetText("Panzer", 83107), seat_count);
			m_GroupCost.SetData(TextData.GetText("Panzer", 83108), cost);
			m_GroupHP.SetData(TextData.GetText("Panzer", 83111), hp);
			m_GroupPrice.SetData(TextData.GetText("Panzer", 83101), price);
			m_GroupHand.SetData(TextData.GetText("Panzer", 83102), money);

			//パーツ不足の有無
			if (isPartsWeapon && isPartsArmor && isPartsDrive)
			{
				// Both title and value are cleared when no part is missing, so the row shows
				// nothing when the error comes from money alone.
				m_GroupShortageParts.SetData(string.Empty, string.Empty);
			}
			else
			{
				//不足パーツリストを作る。
				string shortageParts = string.Empty;
				// Missing parts are joined in weapon, armor, drive order. For example, with weapon
				// present and armor and drive missing, this adds nothing, then armor's text, then
				// a comma and drive's text; a comma is added only once the string is non-empty, so
				// there is never a leading comma.
				shortageParts += isPartsWeapon ? string.Empty : TextData.GetText("Panzer", 83103);
				if (!isPartsArmor)
				{
					if (!string.IsNullOrEmpty(shortageParts))
					{
						shortageParts += ",";
					}
					shortageParts += TextData.GetText("Panzer", 83104);
				}
				if (!isPartsDrive)
				{
					if (!string.IsNullOrEmpty(shortageParts))
					{
						shortageParts += ",";
					}
					shortageParts += TextData.GetText("Panzer", 83105);
				}

				//不足パーツを表示
				m_GroupShortageParts.SetData(TextData.GetText("Panzer", 83106), shortageParts);
			}
		}
	}

	#endregion

	[DisplayName("タイトル")]
	[SerializeField] private UILabel m_LabelTitle;
	[DisplayName("画像")]
	[BeginGroup("戦車")]
	[SerializeField] private UITexture m_TexPanzer;
	[EndGroup]
	[DisplayName("名前")]
	[SerializeField] private UILabel m_LabelPanzerName;
	[DisplayName("購入時情報")]
	[SerializeField] private BuyInformation m_InfoBuy;
	[DisplayName("購入結果時情報")]
	[SerializeField] private DisplayInformation m_InfoResult;
	[DisplayName("エラー情報")]
	[SerializeField] private ErrorInformation m_InfoError;

	private PanzerFrameData m_FrameData;

	System.Action<int, int> m_DecideButtonFunction;
	/// <summary>
	/// Write-only; the dialog only invokes the callback from its button handlers.
	/// </summary>
	public System.Action<int, int> DecideButtonFunction
	{
		set
		{
			m_DecideButtonFunction = value;
		}
	}

	int m_Price;

	/// <summary>
	/// Null data returns before anything changes, leaving whatever the dialog showed before.
	/// </summary>
	public void SetData(FrameShopGoodsData data, int game_money, bool isPartsWeapon, bool isPartsArmor, bool isPartsDrive)
	{
		if (data == null)
		{
			return;
		}

		m_FrameData = data.tank_item;
		// The result panel is hidden first because only SetResultData shows it.
		m_InfoResult.Disable();

		// The price comes from pay_item.num and is later passed to the callback by both buttons.
		m_Price = data.pay_item.num;

		m_LabelTitle.SafeText(TextData.GetText("Panzer", 83000));

		//購入するか確認
		if (game_money >= m_Price && isPartsWeapon && isPartsArmor && isPartsDrive)
		{
			m_InfoBuy.Enable();
			m_InfoError.Disable();

			//ボタン隔たりに設定
			m_InfoBuy.SetButtonLabel(TextData.GetText("System", 10101), TextData.GetText("System", 10102));
			m_InfoBuy.SetAttentionLabel(TextData.GetText("Formation", 60600));
			//現在の値を設定
			m_InfoBuy.SetData(m_FrameData.crew.Length, m_FrameData.cost, m_FrameData.hp, m_Price, game_money);
		}
		else
		{
			m_InfoBuy.Disable();
			m_InfoError.Enable();

			//ボタンなし隔たりに設定
			m_InfoError.SetButtonLabel(TextData.GetText("System", 10105), string.Empty);
			m_InfoError.SetAttentionLabel(TextData.GetText("Formation", 60602));
			//現在の値を不足ファーツを確認して設定
			m_InfoError.SetData(m_FrameData.crew.Length, m_FrameData.cost, m_FrameData.hp, m_Price, game_money, isPartsWeapon, isPartsArmor, isPartsDrive);
		}
		
		// Image and name are set after either branch, so both panels show the same tank.
		AppUtil.ChangePanzerTexture(m_TexPanzer, m_FrameData.resource, EPanzerTextureType.eFullLD);
		m_LabelPanzerName.SafeText(m_FrameData.name);
	}

	public void SetResultData(PanzerFrameData data)
	{
		if (data == null)
		{
			return;
		}

		// Replaces the frame data but not m_Price, so the buttons still report the price from the
		// last SetData call.
		m_FrameData = data;

		//リザルト結果は常に購入できた表示
		m_InfoResult.SetButtonLabel(TextData.GetText("System", 10114), TextData.GetText("System", 10115));
		m_InfoResult.SetAttentionLabel(TextData.GetText("Formation", 60601));
		m_InfoResult.Enable();
		m_InfoError.Disable();
		m_InfoBuy.Disable();

		AppUtil.ChangePanzerTexture(m_TexPanzer, m_FrameData.resource, EPanzerTextureType.eFullLD);
		m_LabelPanzerName.SafeText(m_FrameData.name);
	}

	#region イベント

	public void OnClickButtonDecide()
	{
		if (m_DecideButtonFunction != null)
			m_DecideButtonFunction(1, m_Price);

		Close(false);
	}

	public void OnClickButtonCancel()
	{
		if (m_DecideButtonFunction != null)
			m_DecideButtonFunction(0, m_Price);

		Close(false);
	}

	#endregion
}
