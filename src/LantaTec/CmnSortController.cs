/*
 * Window offering a refine list and a sort list, each with one selected row. SetData stores the
 * choices and callback, builds or reuses label rows from the item prefab, and picks the initial
 * selection. Row clicks update the selected index and recolor the rows. Decide maps each index
 * back to its choice's type, closes the window, then calls the callback. Rows persist between
 * SetData calls, so label objects are reused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

namespace LantaTec
{
	/// <summary>
	/// 並び替えウィンドウ. 絞り込み (refine) と並び順 (sort) をそれぞれ一つ選び、決定で呼び出し元に返す.
	/// 選択肢の行はプレハブ "Prefabs/Common/CmnSortItem" から作り、"Refine&lt;番号&gt;" / "Sort&lt;番号&gt;" と名付ける.
	/// </summary>
	public class CmnSortController : WindowBase
	{
		/// <summary>
		/// 選択肢の行のプレハブ.
		/// </summary>
		public const string ITEM_PREFAB_PATH = "Prefabs/Common/CmnSortItem";

		[SerializeField, DisplayName("絞り込みのまとまり"), BeginGroup("絞り込み")]
		private GameObject m_ObjRefine = null;
		[SerializeField, DisplayName("絞り込みのグリッド"), EndGroup]
		private UIGrid m_GridRefine = null;
		[SerializeField, DisplayName("並び順のグリッド")]
		private UIGrid m_GridSort = null;

		[SerializeField, DisplayName("決定ボタン"), BeginGroup("ボタン")]
		private UIButton m_ButtonDecide = null;
		[SerializeField, DisplayName("キャンセルボタン"), EndGroup]
		private UIButton m_ButtonCancel = null;

		[SerializeField, DisplayName("選択中の文字色")]
		private Color m_SelectColor = Color.yellow;
		[SerializeField, DisplayName("未選択の文字色")]
		private Color m_NormalColor = Color.white;

		/// <summary>
		/// Kept until Decide so that the selected indices can be turned back into type values.
		/// </summary>
		private SortParam[] m_RefineParams = null;
		private SortParam[] m_SortParams = null;
		private int m_RefineIndex = -1;		// 選んでいる絞り込み
		private int m_SortIndex = -1;		// 選んでいる並び順
		private List<UILabel> m_RefineItems = new List<UILabel>();
		private List<UILabel> m_SortItems = new List<UILabel>();
		private Action<int, int> m_DecideFunction = null;

		public override void Awake()
		{
			base.Awake();
			if (m_ButtonDecide != null)
			{
				EventDelegate.Add(m_ButtonDecide.onClick, new EventDelegate(OnClickButtonDecide));
			}
			if (m_ButtonCancel != null)
			{
				EventDelegate.Add(m_ButtonCancel.onClick, new EventDelegate(OnClickButtonCancel));
			}
		}

		/// <summary>
		/// 選択肢を設定する. それぞれ select の立っている物を選んだ状態で出す (無ければ先頭).
		/// </summary>
		/// <param name="refineParams">絞り込みの選択肢. null なら絞り込みを出さない.</param>
		/// <param name="sortParams">並び順の選択肢.</param>
		/// <param name="decideFunction">決定時に (絞り込みの type, 並び順の type) を渡す. 選択肢の無い方は -1.</param>
		public void SetData(SortParam[] refineParams, SortParam[] sortParams, Action<int, int> decideFunction)
		{
			m_RefineParams = refineParams;
			m_SortParams = sortParams;
			m_DecideFunction = decideFunction;

			// Hides the refine group for null or empty choices; its rows are still rebuilt below,
			// which hides them all.
			m_ObjRefine.SafeActive(refineParams != null && refineParams.Length > 0);

			m_RefineIndex = CreateItems(m_GridRefine, refineParams, m_RefineItems, "Refine", "OnClickRefine");
			m_SortIndex = CreateItems(m_GridSort, sortParams, m_SortItems, "Sort", "OnClickSort");
			// Both lists are recolored after rebuilding, since reused rows keep their previous
			// colors.
			ShowSelect(m_RefineItems, m_RefineIndex);
			ShowSelect(m_SortItems, m_SortIndex);
		}

		/// <summary>
		/// 選択肢の行を作る (前に作った行は使い回し、余りは隠す). 選んだ状態の番号を返す.
		/// </summary>
		private int CreateItems(UIGrid grid, SortParam[] sortParams, List<UILabel> items, string prefix, string methodName)
		{
			// Null choices count as zero, so every existing row is hidden and -1 is returned.
			int count = (sortParams != null) ? sortParams.Length : 0;
			int select = -1;
			// Without a grid, rows are parented to the window itself and are not repositioned.
			Transform parent = (grid != null) ? grid.transform : transform;

			for (int i = 0; i < count; i++)
			{
				if (items.Count <= i)
				{
					GameObject obj = CMNUtil.InstantiatePrefub(ITEM_PREFAB_PATH, prefix + i, parent);
					if (obj == null)
					{
						// If the prefab cannot be created, no more rows are added; choices from
						// this index on have no row.
						break;
					}
					UIButton button = obj.GetComponent<UIButton>();
					UIButtonParameter parameter = obj.GetComponent<UIButtonParameter>();
					if (parameter == null)
					{
						parameter = obj.AddComponent<UIButtonParameter>();
					}
					// The row index is stored on the button parameter and bound below, so a click
					// calls OnClickRefine or OnClickSort with this index.
					parameter.value = i;

					EventDelegate onClick = new EventDelegate();
					onClick.target = this;
					onClick.methodName = methodName;
					onClick.parameters[0].obj = parameter;
					onClick.parameters[0].field = "value";
					EventDelegate.Add(button.onClick, onClick);

					// The label is expected on the row's root object.
					items.Add(obj.GetComponent<UILabel>());
				}
				items[i].gameObject.SetActive(true);
				items[i].text = sortParams[i].name;
				// The first flagged choice wins: flags false, true, true select index 1; with none
				// flagged, index 0 is chosen below.
				if (sortParams[i].select && select < 0)
				{
					select = i;
				}
			}
			for (int i = count; i < items.Count; i++)
			{
				items[i].gameObject.SetActive(false);
			}
			if (select < 0 && count > 0)
			{
				select = 0;
			}
			if (grid != null)
			{
				grid.Reposition();
			}
			return select;
		}

		/// <summary>
		/// 選んでいる行の文字色を変える.
		/// </summary>
		private void ShowSelect(List<UILabel> items, int select)
		{
			for (int i = 0; i < items.Count; i++)
			{
				items[i].color = (i == select) ? m_SelectColor : m_NormalColor;
			}
		}

		/// <summary>
		/// 絞り込みの行を押した.
		/// </summary>
		public void OnClickRefine(object value)
		{
			// The boxed int comes from the parameter field bound when the row was created.
			m_RefineIndex = (int)value;
			ShowSelect(m_RefineItems, m_RefineIndex);
		}

		/// <summary>
		/// 並び順の行を押した.
		/// </summary>
		public void OnClickSort(object value)
		{
			m_SortIndex = (int)value;
			ShowSelect(m_SortItems, m_SortIndex);
		}

		/// <summary>
		/// 決定: 閉じて選んだ type を返す.
		/// </summary>
		public void OnClickButtonDecide()
		{
			// Clicks are ignored once the window is closing, so the callback cannot fire twice.
			if (m_Closing)
			{
				return;
			}
			// Types are read before Close; a -1 or out-of-range index yields -1.
			int refineType = GetSortType(m_RefineParams, m_RefineIndex);
			int sortType = GetSortType(m_SortParams, m_SortIndex);
			// The callback runs only after Close has started.
			Close();
			if (m_DecideFunction != null)
			{
				m_DecideFunction(refineType, sortType);
			}
		}

		/// <summary>
		/// キャンセル: 何も返さずに閉じる.
		/// </summary>
		public void OnClickButtonCancel()
		{
			if (m_Closing)
			{
				return;
			}
			Close();
		}

		private static int GetSortType(SortParam[] sortParams, int index)
		{
			if (sortParams == null || index < 0 || index >= sortParams.Length)
			{
				return -1;
			}
			return sortParams[index].type;
		}

		/// <summary>
		/// 並び順の選択肢 (今の並び順を選んだ状態).
		/// </summary>
		public static SortParam[] GetSortParamButton(ESortTypeParam[] types, int type)
		{
			// An entry is marked selected when its type equals the current type; if none matches,
			// CreateItems falls back to the first row.
			SortParam[] sort_param = new SortParam[types.Length];
			for (int i = 0; i < types.Length; i++)
			{
				sort_param[i] = new SortParam((int)types[i], GetSortTypeName((int)types[i]));
				sort_param[i].select = ((int)types[i] == type);
			}
			return sort_param;
		}

		/// <summary>
		/// 並び順の名前 (Common 23400 + ESortTypeParam).
		/// </summary>
		public static string GetSortTypeName(int type)
		{
			// For type 3 this reads text id 23403 from the Common table.
			return TextData.GetText("Common", 23400 + type);
		}
	}
}
