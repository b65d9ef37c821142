/*
 * Shows the event ranking as a list and switches between a total list and a local list, both held
 * in the scene's server data. SetData sets the title, the switch-button label and the footer from
 * the current type, rebuilds the list items, and then scrolls toward the player's own row.
 * OnClickSwitchButton toggles the type and calls SetData again. The local list is shown first.
 */
using DrariLia;
using System.Collections;
using UnityEngine;
using LantaTec;

public class PvpMenuEventRankingController : AppWindowBase, IWindowController
{
	// 種類
	public enum EType
	{
		eTotal = 0,
		eLocal,
	}
	[SerializeField, DisplayName("情報切り替えボタンのラベル")]
	private UILabel m_ButtonLabel;
	[SerializeField, DisplayName("表示物なし")]
	private UILabel m_NonItemLabel;
	[SerializeField, DisplayName("画面下のラベル")]
	private UILabel m_TelopLabel;

	private ListItemAdapter m_ListItem;
	/// <summary>
	/// Makes Init look up the list adapter only once.
	/// </summary>
	private bool m_Initialized;
	// 現在表示している情報種類
	private EType m_Type = EType.eLocal;


	//--------------------------------------------------------
	/*
		private member
	 */


	private void Init()
	{
		// The flag is set even when no adapter is found, so a missing adapter stays null on every
		// later call.
		if (!m_Initialized)
		{
			m_ListItem = gameObject.GetComponentInChildren<ListItemAdapter>();
		}
		m_Initialized = true;
	}

	/*
		public member
	 */

	public void SetData()
	{
		// シーン取得
		PvpMenuScene Self = SceneBase.Instance as PvpMenuScene;

		// タイトル
		int titleId = (m_Type == EType.eLocal) ? 181320 : 181321;
		int buttonId = (m_Type == EType.eLocal) ? 181323 : 181322;
		m_MenuData.text = TextData.GetText("PvpMenu", titleId);
		m_ButtonLabel.SafeText(TextData.GetText("PvpMenu", buttonId));
		SettingMenu();

		// 画面下ラベル
		string msg = "PvpMenu";
		PvSEventData info = Self.m_ServerData.m_PvSEventData;
		// 日曜日「開催時間があと」、通常時「開催時間が終了まで」
		int telopId = (info.current_schedule_type == 3) ? 181335 : 181334;
		m_TelopLabel.text = TextData.GetText(msg, telopId);

		// 初期化
		Init();

		// リストアイテムが無ければ終了
		if (m_ListItem == null)
		{
			return;
		}

		// すでに生成されていればクリアする
		m_ListItem.Clear();

		// ランキングリストを切り替え
		PvSUserData[] rankList = (m_Type == EType.eTotal) ?
			Self.m_ServerData.m_PvSTotalRankList : Self.m_ServerData.m_PvSLocalRankList;

		if (m_NonItemLabel != null)
		{
			// The empty-list message is shown for a null or empty list and cleared otherwise.
			m_NonItemLabel.SafeText((rankList != null && rankList.Length > 0) ? string.Empty : TextData.GetText("PvpMenu", 181333)); // 表示物なし
		}

		if (rankList == null)
		{
			return;
		}

		// ランキングデータ作成
		int max = rankList.Length;
		// A value of -1 means the player isn't in the list, and yieldScroll then skips scrolling.
		int scrollIndex = -1;
		PvpMenuEventRankingItem.Data[] datas = new PvpMenuEventRankingItem.Data[max];
		for (int i = 0; i < max; i++)
		{
			PvSUserData d = rankList[i];
			PvpMenuEventRankingItem.Data data;
			data.user = d;
			data.clickFunc = null;

			// If several rows matched the user ID, the last one would decide the scroll position.
			if (d.user_id == (int)RuntimeData.UserId)
			{
				scrollIndex = i;	// 自分の位置
			}
			datas[i] = data;
		}

		// アイテムを生成
		m_ListItem.Create<PvpMenuEventRankingItem.Data>(datas, null);

		// 自分の位置に移動
		StartCoroutine(yieldScroll(scrollIndex));
	}

	// スクロール
	public IEnumerator yieldScroll(int _index)
	{
		// 生成後に移動
		yield return new WaitForSeconds(0.3f);

		if(_index >= 0 && m_Type == EType.eLocal)
		{
			// スムーズにスクロール
			m_ListItem.SmoothScroll(_index - m_ListItem.LinePerPage / 2);
		}
	}

	// 切り替えボタン
	public void OnClickSwitchButton()
	{
		// 切り替える
		if(m_Type == EType.eTotal)
		{
			m_Type = EType.eLocal;
		}
		else
		{
			m_Type = EType.eTotal;
		}

		// データ更新
		SetData();
	}

	//--------------------------------------------------------

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
