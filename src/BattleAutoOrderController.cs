/*
 * Runs the battle auto-order panel: SetData fills a list adapter with one item per panzer and
 * wires each item's order, icon and message callbacks back to this controller. It also builds a
 * speech-balloon pool. Clicking an item's order button moves a child order-select window next to
 * that item and opens it. The window's selection callback writes the chosen strategy to both the
 * panzer and the item. The window is closed when the action phase starts, the enemy list is
 * clicked, or the map is dragged or released. Balloons need SetData to have run first, because the
 * pool and the set of panzers showing a balloon are created there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

using Battle;
using Battle.UI;

public class BattleAutoOrderController : WindowBase, IWindowController
{
	public delegate void OnClickCharaIconDelegate();

    [DisplayName("左軍用セリフふきだしプレハブ")]
    [DisallowNullOrEmpty]
    public GameObject leftMessageBallonPrefab;
    [DisplayName("右軍用セリフふきだしプレハブ")]
    [DisallowNullOrEmpty]
    public GameObject rightMessageBallonPrefab;
	/// <summary>
	/// Caps how many balloons show at once and sets the pool's initial size; with 0, no balloon
	/// ever shows, because a count of 0 already meets the limit.
	/// </summary>
	[DisplayName("セリフふきだしの同時表示最大数")]
	[IntClamp(min = 0)]
	public int messageBallonMax = 3;

	[DisplayName("ListItemAdapter")]
	[SerializeField]
	private ListItemAdapter m_ListItemAdapter;

	[DisplayName("スクロールボタンオブジェクト(root)")]
	[SerializeField]
	private GameObject m_ScrollButtonObj;
	[DisplayName("上スクロールボタンオブジェクト")]
	[SerializeField]
	private GameObject m_ScrollButtonUp;
	[DisplayName("下スクロールボタンオブジェクト")]
	[SerializeField]
	private GameObject m_ScrollButtonDown;
	[DisplayName("スクロール用UIPanel")]
	[SerializeField]
	private UIPanel m_ScrollPanel;

	/// <summary>
	/// Both Y limits are in the local space of the order-select window's parent, since the clamped
	/// position is assigned as that window's localPosition.
	/// </summary>
	[SerializeField]
	[DisplayName("作戦リストY座標上限")]
	private float m_OrderListMaxPosY;
	[SerializeField]
	[DisplayName("作戦リストY座標下限")]
	private float m_OrderListMinPosY;

	private BattleAutoOrderSelectWindow					m_OrderSelectWindow;
	private ObjectPool<BattleMessageBalloonController>	m_MessageBalloonPool;
	/// <summary>
	/// Holds each panzer that currently has a balloon showing, so a panzer gets at most one balloon
	/// at a time.
	/// </summary>
	private HashSet<BattlePanzer>						m_CurrentMessagePanzer;
	private OnClickCharaIconDelegate					m_OnClickCharaIcon;

	//===========================================================================
	public event OnClickCharaIconDelegate onClickCharaIcon
	{
		add { m_OnClickCharaIcon += value; }
		remove { m_OnClickCharaIcon -= value; }
	}

	//===========================================================================
	public GameObject firstIconObj
	{
		get
		{
			// Returns null while the list has no items, for example before SetData has run or when
			// it was given an empty list.
			if (0 < m_ListItemAdapter.ItemCount)
			{
				Transform trans = m_ListItemAdapter.GetObject(0);
				return trans.gameObject;
			}

			return null;
		}
	}

//-----------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();

		// The select window is found among the children and hidden at startup; it is opened only
		// when an item's order button is clicked.
		m_OrderSelectWindow = GetComponentInChildren<BattleAutoOrderSelectWindow>();
		if (null != m_OrderSelectWindow)
		{
			m_OrderSelectWindow.gameObject.SetActive(false);
		}
	}

//-----------------------------------------------------------------------
	public override void Start()
	{
		base.Start();

		// マップがタッチされた時の通知を受け取る
		StartCoroutine(YieldWaitStart());
	}

//-----------------------------------------------------------------------
	private IEnumerator YieldWaitStart()
	{
		// Checks once per frame until the battle map control exists, then subscribes so map drags
		// can close the select window.
		while (null == BattleManager.mapControl)
			yield return 0;
		BattleManager.mapControl.m_ClickEvent += this.OnNotifySelectMap;
	}

//-----------------------------------------------------------------------
	public void Enable()
	{
		gameObject.SetActive(true);
	}

//-----------------------------------------------------------------------
	public void Disable()
	{
		gameObject.SetActive(false);
	}

//-----------------------------------------------------------------------
	public void Repaint()
	{
		if (null != m_ListItemAdapter)
		{
			m_ListItemAdapter.Refresh();
		}
	}

//-----------------------------------------------------------------------
	public void SetData(List<BattlePanzer> panzerList)
	{
		if (null != m_ListItemAdapter)
		{
			int count = panzerList.Count;
			// With an empty list nothing is rebuilt: the adapter keeps its previous items and the
			// balloon pool and panzer set stay as they were.
			if (0 < count)
			{
				var listItemData = new BattleAutoOrderListItem.Data[count];
				for (int i = 0; i < count; ++i)
				{
					listItemData[i].panzer = panzerList[i];
					listItemData[i].clickOrderSelectDelegate = OnClickOrderButton;
					listItemData[i].clickCharaIconDelegate = OnClickCharaButton;
					listItemData[i].showMessageDelegate = this.OnShowMessageBalloon;
				}

				m_ListItemAdapter.Create<BattleAutoOrderListItem.Data>(listItemData);

				// セリフふきだし作成
				var balloonPrefab = (int)panzerList[0].group == 0 ? leftMessageBallonPrefab : rightMessageBallonPrefab;
				// Each non-empty SetData call replaces the pool and the set of panzers showing a
				// balloon.
				m_MessageBalloonPool = new ObjectPool<BattleMessageBalloonController>();
				m_MessageBalloonPool.Initialize(balloonPrefab, this.messageBallonMax);
				m_CurrentMessagePanzer = new HashSet<BattlePanzer>();
			}
		}
	}

//-----------------------------------------------------------------------
	void Update()
	{
	}

//-----------------------------------------------------------------------
	public void OperationPhaseStart()
	{
		// 全ての行動可能印を出す
		foreach (BattleAutoOrderListItem item in m_ListItemAdapter.Behaviours)
		{
			item.needOrderMark = true;
		}
	}

//-----------------------------------------------------------------------
	public void ActionPhaseStart()
	{
		// 全ての行動可能印を消す
		foreach (BattleAutoOrderListItem item in m_ListItemAdapter.Behaviours)
		{
			item.needOrderMark = false;
		}

		// 行動開始したら、作戦選択が開いてたら閉じる
		if (m_OrderSelectWindow.IsOpen)
		{
			m_OrderSelectWindow.Close();
		}
	}

//-----------------------------------------------------------------------
	private void OnClickOrderButton(BattleAutoOrderListItem item, BattlePanzer target)
	{
		if (null != m_OrderSelectWindow)
		{
			// 作戦選択ウインドウを開く
			Transform tr = item.orderSelectWindowPosition;
			if (null != tr)
			{
				// Moves the item's anchor into world space, then into the select window's parent
				// space; for example, an anchor that lands at y 500 with a max of 300 puts the
				// window at y 300.
				Vector3 pos = tr.parent.TransformPoint(tr.localPosition);
				pos = m_OrderSelectWindow.transform.parent.InverseTransformPoint(pos);
				if (pos.y > m_OrderListMaxPosY)
				{
					pos.y = m_OrderListMaxPosY;
				}
				else if (pos.y < m_OrderListMinPosY)
				{
					pos.y = m_OrderListMinPosY;
				}

				// A second click on the same item finds the window already open at that exact
				// spot, so it closes instead. Two items whose positions clamp to the same point
				// also count as the same.
				if (Mathf.Approximately(Vector3.Distance(m_OrderSelectWindow.transform.localPosition, pos), 0) && m_OrderSelectWindow.IsOpen)
				{
					//同じリスト上のアイテムだったらウィンドウを消して終わる
					m_OrderSelectWindow.Close();
					return;
				}
				m_OrderSelectWindow.transform.localPosition = pos;
			}

			// 使用済みの作戦の行を無効化する
			m_OrderSelectWindow.DisableListItem(target.selectStrategyType);

			// 作戦選択時の処理代入
			m_OrderSelectWindow.onSelectDelegate = (type) =>
			{
				// フォーカス
				if (StrategyType.Nothing == type)
				{
					BattleManager.selection = target;
				}
				else
				{
					BattleManager.selection = null;
				}
				BattleManager.focus = target;

				target.selectStrategyType = type;
				item.orderLabel = type;
				item.needOrderMark = (StrategyType.Nothing == type);
				
				// チュートリアル
				CMNBehaviour<BattleManager>.Instance.PlayTutorial(2003);
				CMNBehaviour<BattleManager>.Instance.PlayTutorial(3003);
			};

			// 作戦選択ウインドウを開く
			if (!m_OrderSelectWindow.IsOpen)
			{
				m_OrderSelectWindow.Open();
			}
		}
	}

//-----------------------------------------------------------------------
	private void OnClickCharaButton(BattleAutoOrderListItem item, BattlePanzer target)
	{
		// The item and target are not passed on; subscribers get no arguments.
		if (m_OnClickCharaIcon != null)
		{
			m_OnClickCharaIcon();
		}
	}

//-----------------------------------------------------------------------
	public void OnClickEnemyList()
	{
		if (null != m_OrderSelectWindow)
		{
			if (m_OrderSelectWindow.IsOpen)
			{
				// 作戦選択ウインドウが開いてたら閉じる
				m_OrderSelectWindow.Close();
			}
		}
	}

//-----------------------------------------------------------------------
	private void OnNotifySelectMap(object sender, MEMapControl.ClickEventArgs args)
	{
		// ドラッグまたはドラッグ終了の場合
		if (args.isDrag || args.isRelease)
		{
			if (null != m_OrderSelectWindow)
			{
				// 作戦選択ウインドウが開いてたら閉じる
				if (m_OrderSelectWindow.IsOpen && !m_OrderSelectWindow.IsClosing)
				{
					m_OrderSelectWindow.Close();
				}
			}
		}
	}

//-----------------------------------------------------------------------
	private void OnShowMessageBalloon(Transform parent, BattlePanzer target, string msg)
	{
		// スクロールパネルの可視範囲外なら表示しない
		if (!m_ScrollPanel.IsVisible(parent.parent.position))
		{
			return;
		}

		// 同時に表示できる数を超えていたら表示しない
		if (m_CurrentMessagePanzer.Count >= this.messageBallonMax)
		{
			return;
		}

		// すでに表示中ならば表示しない（Addで既に表示中かどうかが取れるようになってる）
		if (m_CurrentMessagePanzer.Add(target) == false)
		{
			return;
		}

		var balloon = m_MessageBalloonPool.Get(transform);
		StartCoroutine(ShowMessageSequence(balloon, parent, target, msg));
	}

//-----------------------------------------------------------------------
	private IEnumerator ShowMessageSequence(BattleMessageBalloonController balloon, Transform parent, BattlePanzer target, string msg)
	{
		// Waits for the balloon's Open coroutine to finish, then returns the balloon to the pool
		// and frees the panzer's slot so it can show a balloon again.
		yield return StartCoroutine(balloon.Open(msg, parent));
		m_MessageBalloonPool.Pool(balloon);
		m_CurrentMessagePanzer.Remove(target);
	}
}
