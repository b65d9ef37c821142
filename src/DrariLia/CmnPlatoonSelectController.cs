/*
 * Lets the player choose which platoon to send out. SetData stores the platoon list, the formation
 * setting, the open type, the stage and the cost limit, builds one tab per non-null platoon, then
 * shows the setting's selected platoon. A tab click calls ShowPlatoon, which refreshes the tab
 * states, the cost and condition labels and the team display, and enables Decide only when the
 * platoon passes the check. Decide sends the shown platoon number, locks input and sets
 * m_Requesting; on success the response writes that number into the setting, calls UpdateFunc and
 * closes. While a request is pending or the window is closing, the button and tab handlers return
 * at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LantaTec;

namespace DrariLia
{
	/// <summary>
	/// 出撃する小隊の選択ウィンドウ. 小隊ごとのタブで見る小隊を切り替え、決定で出撃する小隊をサーバーに送る.
	/// タブは m_TabTemplate を複製して "Tab&lt;小隊番号&gt;"、チームの表示は m_TeamInfoTemplate を複製して "Team&lt;番号&gt;" と名付ける.
	/// </summary>
	public class CmnPlatoonSelectController : WindowBase
	{
		/// <summary>
		/// どこから開いたか (確認する出撃条件が変わる).
		/// </summary>
		public enum EType
		{
			ePvE,	// クエスト: 戦車の状態・搭乗制限・出撃できる戦車も確認する
			ePvP,	// 対人戦
			ePvS,	// 公式戦 (コスト上限あり)
		}

		[SerializeField, DisplayName("タブの雛形")]
		private CmnPlatoonSelectTab m_TabTemplate = null;
		[SerializeField, DisplayName("チーム表示の雛形")]
		private CmnPlatoonSelectTeamInfo m_TeamInfoTemplate = null;
		[SerializeField, DisplayName("コスト")]
		private UILabel m_LabelCost = null;
		[SerializeField, DisplayName("出撃できない理由")]
		private UILabel m_LabelCondition = null;

		[SerializeField, DisplayName("決定ボタン"), BeginGroup("ボタン")]
		private UIButton m_ButtonDecide = null;
		[SerializeField, DisplayName("出撃制限ボタン")]
		private UIButton m_ButtonLeft = null;
		[SerializeField, DisplayName("閉じるボタン"), EndGroup]
		private UIButton m_ButtonClose = null;

		private PlatoonData[] m_PlatoonList = null;
		private FormationServerSetting m_Setting = null;
		/// <summary>
		/// Only ePvE changes behaviour here: it passes true as the PvE flag to StageSelectUtil and
		/// CmnPlatoonInfo, while ePvP and ePvS behave alike and differ only by the cost limit the
		/// caller passes.
		/// </summary>
		private EType m_Type = EType.ePvE;
		private StageData m_Stage = null;
		/// <summary>
		/// Zero or less shows the cost alone; with a limit the label reads cost/limit, e.g. cost 12
		/// and limit 20 show "12/20".
		/// </summary>
		private int m_CostLimit = 0;
		/// <summary>
		/// Holds a platoon_no, not an array index; it is 0 when no platoon can be shown.
		/// </summary>
		private int m_ShowPlatoonNo = 0;		// 表示している小隊
		/// <summary>
		/// Set just before the request is sent and cleared first thing in the response.
		/// </summary>
		private bool m_Requesting = false;		// 送信中

		private List<CmnPlatoonSelectTab> m_Tabs = new List<CmnPlatoonSelectTab>();
		private List<CmnPlatoonSelectTeamInfo> m_TeamInfos = new List<CmnPlatoonSelectTeamInfo>();

		private Action m_UpdateFunc = null;
		private Action<PlatoonData> m_LeftButtonFunc = null;

		/// <summary>
		/// 出撃する小隊が変わった時の処理.
		/// </summary>
		public Action UpdateFunc
		{
			set { m_UpdateFunc = value; }
		}

		/// <summary>
		/// 出撃制限ボタンの処理. 表示している小隊を渡す. 設定しなければボタンを出さない.
		/// </summary>
		public Action<PlatoonData> LeftButtonFunc
		{
			set
			{
				m_LeftButtonFunc = value;
				if (m_ButtonLeft != null)
				{
					m_ButtonLeft.gameObject.SetActive(value != null);
				}
			}
		}

		public override void Awake()
		{
			base.Awake();
			// The templates stay hidden so that only their clones appear; CreateTabs activates
			// each clone it uses.
			if (m_TabTemplate != null)
			{
				m_TabTemplate.gameObject.SetActive(false);
			}
			if (m_TeamInfoTemplate != null)
			{
				m_TeamInfoTemplate.gameObject.SetActive(false);
			}
			AddClick(m_ButtonDecide, OnClickButtonDecide);
			AddClick(m_ButtonLeft, OnClickButtonLeft);
			AddClick(m_ButtonClose, OnClickButtonClose);
			// Applies the setter's visibility rule again, so the button is shown or hidden
			// correctly whether LeftButtonFunc was set before or after Awake.
			if (m_ButtonLeft != null)
			{
				m_ButtonLeft.gameObject.SetActive(m_LeftButtonFunc != null);
			}
		}

		private static void AddClick(UIButton button, EventDelegate.Callback callback)
		{
			if (button != null)
			{
				EventDelegate.Add(button.onClick, new EventDelegate(callback));
			}
		}

		/// <summary>
		/// 小隊の一覧を設定する. 最初は出撃する小隊を表示する.
		/// </summary>
		/// <param name="parent">開いたウィンドウ (このウィンドウを同じレイヤーに出す).</param>
		/// <param name="platoonList">小隊の一覧.</param>
		/// <param name="setting">編成の設定. 決定すると select_platoon_no を書き換える.</param>
		/// <param name="type">どこから開いたか.</param>
		/// <param name="stage">出撃するステージ (クエストのみ).</param>
		/// <param name="costLimit">コスト上限 (0 以下で制限なし).</param>
		public void SetData(GameObject parent, PlatoonData[] platoonList, FormationServerSetting setting, EType type, StageData stage = null, int costLimit = 0)
		{
			if (parent != null)
			{
				gameObject.SetLayer(parent.layer);
			}
			m_PlatoonList = platoonList;
			m_Setting = setting;
			m_Type = type;
			m_Stage = stage;
			m_CostLimit = costLimit;

			// Tabs must exist before ShowPlatoon, because it marks tabs active by comparing their
			// m_platoonNum, which tab.SetData assigns.
			CreateTabs();
			// With no setting, 0 is passed, and ShowPlatoon falls back to the first non-null
			// platoon unless some platoon has number 0.
			ShowPlatoon(setting != null ? setting.select_platoon_no : 0);
		}

		/// <summary>
		/// 小隊ごとのタブを作る (前に作ったタブは使い回し、余りは隠す).
		/// </summary>
		private void CreateTabs()
		{
			// Index of the next tab to reuse; null platoons are skipped without using up a tab.
			int count = 0;
			if (m_PlatoonList != null && m_TabTemplate != null)
			{
				foreach (PlatoonData platoon in m_PlatoonList)
				{
					if (platoon == null)
					{
						continue;
					}
					// A clone is made only when every existing tab is in use, e.g. a second
					// SetData with 3 platoons after one with 5 reuses the first 3 tabs and hides
					// the other 2.
					if (m_Tabs.Count <= count)
					{
						GameObject obj = CMNUtil.InstantiatePrefub(m_TabTemplate.gameObject, "Tab" + platoon.platoon_no, m_TabTemplate.transform.parent);
						m_Tabs.Add(obj.GetComponent<CmnPlatoonSelectTab>());
					}
					CmnPlatoonSelectTab tab = m_Tabs[count++];
					// A reused tab may still carry the name of the platoon it showed before.
					tab.gameObject.name = "Tab" + platoon.platoon_no;
					tab.gameObject.SetActive(true);
					tab.SetData(platoon.platoon_no, OnClickTab);
					tab.SetCondition(CheckPlatoon(platoon));
				}
			}
			for (int i = count; i < m_Tabs.Count; i++)
			{
				m_Tabs[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 小隊が出撃できるか (開いた場所の条件で).
		/// </summary>
		private bool CheckPlatoon(PlatoonData platoon)
		{
			return StageSelectUtil.CheckPlatoon(platoon, m_Type == EType.ePvE, m_Stage, m_CostLimit);
		}

		/// <summary>
		/// 表示している小隊.
		/// </summary>
		private PlatoonData ShowPlatoonData
		{
			get
			{
				if (m_PlatoonList == null)
				{
					return null;
				}
				// Matches by platoon_no; if two platoons share a number, the first one wins.
				return Array.Find(m_PlatoonList, x => x != null && x.platoon_no == m_ShowPlatoonNo);
			}
		}

		/// <summary>
		/// 小隊を表示する. 一覧に無い番号なら先頭の小隊.
		/// </summary>
		private void ShowPlatoon(int platoonNo)
		{
			m_ShowPlatoonNo = platoonNo;
			PlatoonData platoon = ShowPlatoonData;
			// Falls back to the first non-null platoon, e.g. number 3 with platoons [1, 2] shows
			// 1; an empty or all-null list leaves number 0 and clears the labels.
			if (platoon == null && m_PlatoonList != null)
			{
				platoon = Array.Find(m_PlatoonList, x => x != null);
				m_ShowPlatoonNo = (platoon != null) ? platoon.platoon_no : 0;
			}

			foreach (CmnPlatoonSelectTab tab in m_Tabs)
			{
				tab.SetStatus(tab.m_platoonNum == m_ShowPlatoonNo ? CmnPlatoonSelectTab.Status.ACTIVE : CmnPlatoonSelectTab.Status.PASSIVE);
			}

			bool pveCheck = m_Type == EType.ePvE;
			if (platoon != null)
			{
				m_LabelCost.SafeText(m_CostLimit > 0 ? platoon.Cost + "/" + m_CostLimit : platoon.Cost.ToString());
				m_LabelCondition.SafeText(StageSelectUtil.GetPlatoonSelectConditionText(platoon, pveCheck, m_Stage, m_CostLimit));
			}
			else
			{
				m_LabelCost.SafeText(string.Empty);
				m_LabelCondition.SafeText(string.Empty);
			}
			CmnPlatoonInfo.SetTeams(m_TeamInfoTemplate, m_TeamInfos, platoon, pveCheck, m_Stage);

			// 出撃できない小隊は決定できない
			if (m_ButtonDecide != null)
			{
				// Decide is enabled only when there is a platoon and it passes the same check the
				// tab shows.
				m_ButtonDecide.isEnabled = platoon != null && CheckPlatoon(platoon);
			}
		}

		/// <summary>
		/// タブが押された: その小隊を表示する.
		/// </summary>
		public void OnClickTab(int platoonNo)
		{
			// Tab changes are blocked while a request is pending, so m_ShowPlatoonNo still names
			// the requested platoon when the response arrives.
			if (m_Requesting || m_Closing)
			{
				return;
			}
			ShowPlatoon(platoonNo);
		}

		/// <summary>
		/// 決定: 表示している小隊を出撃する小隊にする. 今と同じなら閉じるだけ.
		/// </summary>
		public void OnClickButtonDecide()
		{
			if (m_Requesting || m_Closing)
			{
				return;
			}
			PlatoonData platoon = ShowPlatoonData;
			// The check is repeated here rather than relying only on the button's isEnabled.
			if (platoon == null || !CheckPlatoon(platoon))
			{
				return;
			}
			// With no setting, or with the platoon already selected, the window closes without a
			// request and UpdateFunc is not called.
			if (m_Setting == null || m_Setting.select_platoon_no == platoon.platoon_no)
			{
				Close();
				return;
			}

			// A new setting is sent instead of editing m_Setting, so m_Setting keeps the old
			// number until the server confirms; friend_platoon_no is copied over unchanged.
			RequestData_CommonPlatoonSelect request = new RequestData_CommonPlatoonSelect();
			request.setting = new FormationServerSetting();
			request.setting.select_platoon_no = platoon.platoon_no;
			request.setting.friend_platoon_no = m_Setting.friend_platoon_no;

			// The flag and the input lock are set before Request, so a second Decide cannot send a
			// duplicate.
			m_Requesting = true;
			AppScene scene = SceneBase.Instance as AppScene;
			if (scene != null)
			{
				scene.LockInput();
			}
			HttpRequestManager.Request(HttpRequestDefine.COMMON_PLATOON_SELECT, request, ResponsePlatoonSelect);
		}

		/// <summary>
		/// 小隊選択の応答: 成功したら設定を書き換えて知らせ、閉じる. 失敗なら開いたまま.
		/// </summary>
		private void ResponsePlatoonSelect(HttpMsgPackRequest response)
		{
			// Input is unlocked before the success checks, so after a failure the window stays
			// open and usable.
			m_Requesting = false;
			AppScene scene = SceneBase.Instance as AppScene;
			if (scene != null)
			{
				scene.UnLockInput();
			}
			if (!response.isSuccess)
			{
				return;
			}
			ResponseData_CommonPlatoonSelect data = response.GetResponseData<ResponseData_CommonPlatoonSelect>();
			if (data == null || !data.isSuccess)
			{
				return;
			}

			// m_ShowPlatoonNo still equals the requested platoon, because tab clicks were ignored
			// while m_Requesting was set.
			m_Setting.select_platoon_no = m_ShowPlatoonNo;
			// Called after the setting has been updated, so the callback sees the new selection.
			if (m_UpdateFunc != null)
			{
				m_UpdateFunc();
			}
			Close();
		}

		/// <summary>
		/// 出撃制限ボタン: 表示している小隊を渡す.
		/// </summary>
		public void OnClickButtonLeft()
		{
			if (m_Requesting || m_Closing)
			{
				return;
			}
			if (m_LeftButtonFunc != null)
			{
				// Passes null when no platoon is shown.
				m_LeftButtonFunc(ShowPlatoonData);
			}
		}

		/// <summary>
		/// 閉じるボタン.
		/// </summary>
		public void OnClickButtonClose()
		{
			if (m_Requesting || m_Closing)
			{
				return;
			}
			Close();
		}
	}
}
