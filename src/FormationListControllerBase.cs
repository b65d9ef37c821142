/*
 * Common base for the formation lists. Subclasses supply the sort choices, the stored sort type
 * and the re-sort, while this base shows the sort name, runs the shared sort window and marks
 * characters seated in any platoon. Requests go through RequestLocked, which locks scene input.
 * Each response callback must then pass through GetResponse, which unlocks input and returns the
 * typed data only when both the transport and the server report success.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// 編成の一覧 (生徒・戦車・パーツの一覧と育成素材の選択) の共通部分: 並び、空の時の文字、並び替えウィンドウ、
/// 小隊に編成中の生徒の印と、初回に作って使い回すダイアログ.
/// </summary>
public abstract class FormationListControllerBase : AppWindowBase
{
	[SerializeField, DisplayName("ListItemAdapter")]
	protected ListItemAdapter m_Adapter;

	[SerializeField, DisplayName("ソートボタンラベル")]
	protected UILabel m_LabelSortButton;

	[SerializeField, DisplayName("Nothing(GameObject)")]
	protected GameObject m_ObjNothing;

	protected UILabel m_LabelNothing;

	protected FormationScene.FormationServerData m_ServerData;
	protected FormationScene.FormationCtrlParam m_CtrlParam;

	private CmnSortController m_CtrlSort;

	/// <summary>
	/// 並び順の選択肢.
	/// </summary>
	protected abstract ESortTypeParam[] SortTypes { get; }

	/// <summary>
	/// 今の並び順 (RuntimeData に残る).
	/// </summary>
	protected abstract int SortType { get; set; }

	/// <summary>
	/// 並びを今の並び順で並べ直す.
	/// </summary>
	protected abstract void SortList();

	public override void Awake()
	{
		base.Awake();

		if (m_ObjNothing != null)
		{
			// The empty-list label is found under the Nothing object, so it stays null when that
			// object is not assigned.
			m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
		}
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 今の並び順の名前をソートボタンに出す.
	/// </summary>
	protected void ShowSortType()
	{
		m_LabelSortButton.SafeText(CmnSortController.GetSortTypeName(SortType));
	}

	/// <summary>
	/// 並び替え.
	/// </summary>
	public void OnClickButtonSort()
	{
		// The sort window is created once from the CmnSort prefab and reused afterwards; a new
		// half-transparent background is made under its parent on every open.
		if (m_CtrlSort == null)
		{
			FormationScene scene = SceneBase.Instance as FormationScene;
			m_CtrlSort = scene.CreateLinkPrefab("CmnSort").GetComponent<CmnSortController>();
		}
		m_CtrlSort.SetData(null, CmnSortController.GetSortParamButton(SortTypes, SortType), OnClickButtonSortDecide);
		m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), m_CtrlSort.transform.parent.gameObject);
		m_CtrlSort.Open();
	}

	private void OnClickButtonSortDecide(int refine_type, int sort_type)
	{
		// A negative choice, or a choice equal to the current type, changes nothing, so the list
		// is not re-sorted when there is no change.
		if (sort_type < 0 || sort_type == SortType)
		{
			return;
		}
		SortType = sort_type;
		if (m_Adapter != null)
		{
			SortList();
		}
		ShowSortType();
	}

	/// <summary>
	/// 通信: 入力を止めて送る.
	/// </summary>
	protected static void RequestLocked(HttpRequest request, RequestData_Base data, Action<HttpMsgPackRequest> callback)
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.LockInput();

		HttpRequestManager.Request(request, data, callback);
	}

	/// <summary>
	/// 応答: 入力を戻し、成功ならその応答データを返す (失敗なら null).
	/// </summary>
	protected static TData GetResponse<TData>(HttpMsgPackRequest response) where TData : ResponseData_Base, new()
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.UnLockInput();

		if (!response.isSuccess)
		{
			return null;
		}
		TData data = response.GetResponseData<TData>();
		if (data == null || !data.isSuccess)
		{
			return null;
		}
		return data;
	}

	/// <summary>
	/// 小隊に編成中の生徒に印をつける.
	/// </summary>
	protected void SetCharaAffiliationPlatoon()
	{
		// All marks are cleared first, so a character who has left every platoon loses the mark. A
		// seated card_id that is missing from the character table is skipped.
		foreach (CharaData chara in m_ServerData.m_DictChara.Values)
		{
			chara.IsAffiliationPlatoon = false;
		}
		foreach (PlatoonData platoon in m_ServerData.m_DictPlatoon.Values)
		{
			foreach (TeamData team in platoon.teamArray)
			{
				if (team == null || team.charaArray == null)
				{
					continue;
				}
				foreach (TeamCharaData seat in team.charaArray)
				{
					if (seat != null && seat.data != null && m_ServerData.m_DictChara.ContainsKey(seat.data.card_id))
					{
						m_ServerData.m_DictChara[seat.data.card_id].IsAffiliationPlatoon = true;
					}
				}
			}
		}
	}
}
