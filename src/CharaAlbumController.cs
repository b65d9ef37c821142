/*
 * Shows a character album list that can be narrowed to a single school id, and opens an entry's
 * detail view when it is clicked. SetData stores the scene's server data and control parameters,
 * builds the filter options from m_AlbumSortParam, builds the list, then labels the sort button
 * with the current filter's name. The current filter is not kept in a field: it is read from and
 * written to RuntimeData.AlbumSortTypeRefine. The sort button opens a shared sort window, and that
 * window's decide callback stores the chosen id and rebuilds the list when the id has changed.
 */
using UnityEngine;
using System;
using LantaTec;

// ************************************************************************
/// <summary>
/// キャラ選択
/// </summary>
public class CharaAlbumController : AppWindowBase, IWindowController
{
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter;

	[SerializeField, DisplayName("リストアイテム数")]
	private UILabel m_LabelListItemCount;

	[SerializeField, DisplayName("ソートボタンラベル")]
	private UILabel m_LabelSortButton;

	private FormationScene.FormationServerData m_ServerData;
	private FormationScene.FormationCtrlParam m_CtrlParam;
	private CmnSortController m_CtrlSort;
	/// <summary>
	/// Rebuilt from scratch by CreateSortParamList; GetSortTypeName searches it, so it must be
	/// built before any label lookup.
	/// </summary>
	private System.Collections.Generic.List<SortParam> m_SortParamList;

	public CharaAlbumController ()
	{
	}

	/// <summary>
	/// 有効にする
	/// </summary>
	public void Enable ()
	{
		gameObject.SetActive (true);
	}

	/// <summary>
	/// 無効にする
	/// </summary>
	public void Disable ()
	{
		gameObject.SetActive (false);
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	/// <param name="deleteEnable">If set to <c>true</c> delete enable.</param>
	public override void Close (bool deleteEnable = false)
	{
		base.Close (deleteEnable);
	}

	/// <summary>
	/// データ設定
	/// </summary>
	/// <param name="serverData">Server data.</param>
	/// <param name="ctrlParam">Ctrl parameter.</param>
	public void SetData (FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		// メニューのセットをお願いする
		SettingMenu ();
		// Both fields must be assigned before CreateSortParamList and CreateList run below,
		// because those methods dereference m_ServerData.
		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		// ソートパラメータ作成
		CreateSortParamList (0);

		// 作成
		CreateList (false);

		// ソートボタン
		m_LabelSortButton.SafeText (GetSortTypeName (RuntimeData.AlbumSortTypeRefine));

		// チュートリアル確認
		if (AppUtil.IsNeedTutorial (ETutorial.eAlbum))
		{
			PlayTutorial (ETutorial.eAlbum, "character_album");
		}
	}

	/// <summary>
	/// リストを作成する
	/// </summary>
	/// <param name="clear">If set to <c>true</c> clear.</param>
	private void CreateList (bool clear)
	{
		if (m_Adapter != null)
		{
			if (clear)
			{
				m_Adapter.Clear ();
			}

			// フィルタリング
			var filtered = new System.Collections.Generic.List<AlbumCharaData> ();
			// A value of 0 keeps every entry; any other value keeps only entries whose school_id
			// equals it, e.g. 3 keeps only school_id 3.
			int nType = RuntimeData.AlbumSortTypeRefine;
			if (m_ServerData.m_AlbumArray != null)
			{
				foreach (AlbumCharaData data in m_ServerData.m_AlbumArray)
				{
					if (nType == 0 || (nType != 0 && data.school_id == nType))
					{
						filtered.Add (data);
					}
				}
			}

			// ListItemを作成してアダプターに追加
			int nMax = filtered.Count;
			// When nothing matches, Create is not called. After a clear the adapter is then left
			// empty, and without a clear any existing items remain.
			if (nMax > 0)
			{
				var param = new CharaAlbumListItem.Data[nMax];
				for (int i = 0; i < nMax; ++i)
				{
					param [i].data = filtered [i];
					// Each item calls back with its own AlbumCharaData, which
					// OnClickButtonListItem hands on to the detail menu.
					param [i].onClickFunction = OnClickButtonListItem;
				}
				m_Adapter.Create (param);
			}

			// リストアイテム数
			m_LabelListItemCount.SafeText ("取得生徒人数 " + m_ServerData.m_AlbumNum + "/" + m_ServerData.m_AlbumNumAll);
			filtered.Clear ();
		}
	}

	/// <summary>
	/// リストアイテムボタン
	/// </summary>
	/// <param name="data">Data.</param>
	private void OnClickButtonListItem (AlbumCharaData data)
	{
		// The selected entry goes into the shared control parameters before the detail menu is
		// opened.
		m_CtrlParam.m_AlbumData = data;

		// アルバムウィンドウ
		var scene = DrariLia.SceneBase.Instance as FormationScene;
		scene.OpenMenuAnimWait ((int)FormationScene.eMenu.DetailAlbum);
	}

	/// <summary>
	/// ソートボタン
	/// </summary>
	public void OnClickButtonSort ()
	{
		GameObject obj = null;

		// The sort window is created from the prefab on the first click only and then cached;
		// later clicks reuse the same component.
		if (m_CtrlSort == null)
		{
			var scene = DrariLia.SceneBase.Instance as FormationScene;
			obj = scene.CreateLinkPrefab ("CmnSort");
			m_CtrlSort = obj.GetComponent<CmnSortController> ();
		}
		else
		{
			obj = m_CtrlSort.gameObject;
		}
		GameObject window = obj.transform.parent.gameObject;

		// 設定
		m_CtrlSort.SetData (null, GetSortParamButton (RuntimeData.AlbumSortTypeRefine), OnClickButtonSortDecide);

		// バックグラウンド作成
		m_CtrlSort.BackGround = AppUtil.CreateBackGround (new Color (0.0f, 0.0f, 0.0f, 0.5f), window);

		m_CtrlSort.Open ();
	}

	/// <summary>
	/// ソートボタン表示
	/// </summary>
	/// <param name="refine_type">Refine type.</param>
	/// <param name="sort_type">Sort type.</param>
	private void OnClickButtonSortDecide (int refine_type, int sort_type)
	{
		// refine_type is not used; sort_type becomes the new filter. The list is rebuilt with a
		// clear only when the value changes, but the label is always refreshed.
		int nBackup = RuntimeData.AlbumSortTypeRefine;
		RuntimeData.AlbumSortTypeRefine = sort_type;
		// リストを再生成
		if (nBackup != sort_type)
		{
			CreateList (true);
		}

		// ソートボタン
		m_LabelSortButton.SafeText (GetSortTypeName (RuntimeData.AlbumSortTypeRefine));
	}

	/// <summary>
	/// ソートパラメータのリストを作成する
	/// </summary>
	/// <param name="type">Type.</param>
	private void CreateSortParamList (int type)
	{
		m_SortParamList = new System.Collections.Generic.List<SortParam> ();
		// Null entries are skipped. Each option's type is its school_id, so the filter value
		// compares directly with AlbumCharaData.school_id.
		foreach (var param in m_ServerData.m_AlbumSortParam)
		{
			if (param == null)
			{
				continue;
			}
			var data = new SortParam (param.school_id, param.short_name);
			// Only options whose type equals the argument are marked as selected; SetData passes
			// 0.
			data.select = (data.type == type);
			m_SortParamList.Add (data);
		}
	}

	/// <summary>
	/// ソートパラメータのリストを取得
	/// </summary>
	/// <returns>The sort parameter button.</returns>
	/// <param name="type">Type.</param>
	private SortParam[] GetSortParamButton (int type)
	{
		CreateSortParamList (type);
		return m_SortParamList.ToArray ();
	}

	/// <summary>
	/// ソートタイプの名称を取得
	/// </summary>
	/// <returns>The type name.</returns>
	/// <param name="type">Type.</param>
	private string GetSortTypeName (int type)
	{
		var param = m_SortParamList.Find (x => x.type == type);
		// Returns an empty string when no option has the given type, which leaves the button label
		// blank.
		return param != null ? param.name : string.Empty;
	}
}
