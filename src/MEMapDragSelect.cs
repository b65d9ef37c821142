/*
 * Relays drag start, drag end and double click on this object to the nearest MEMapSelect found in
 * its parents, passing its own GameObject as the source.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MEMapDragSelect : CEIBehaviour
{
	private MEMapSelect _MapSelect = null;
	/// <summary>
	/// Resolved from the parents on first use and cached; Start performs the same lookup eagerly.
	/// </summary>
	private MEMapSelect m_MapSelect
	{
		get
		{
			if(_MapSelect == null)
			{
				// マップセレクト
				_MapSelect = NGUITools.FindInParents<MEMapSelect>(gameObject);
			}
			return _MapSelect;
		}
	}
	#region イベント
	private void Awake ()
	{
		
	}
	private void Start()
	{
		if(_MapSelect == null)
		{
			// マップセレクト
			_MapSelect = NGUITools.FindInParents<MEMapSelect>(gameObject);
		}
	}
	#endregion
	#region イベント
	private void OnDragStart()
	{
		if (base.enabled && NGUITools.GetActive(gameObject) && m_MapSelect != null)
		{
			m_MapSelect.DragStart(gameObject);
		}
	}
	private void OnDragEnd()
	{
		if (base.enabled && NGUITools.GetActive(gameObject) && m_MapSelect != null)
		{
			m_MapSelect.DragEnd(gameObject);
		}
	}
	
	private void OnDoubleClick()
	{
		if (base.enabled && NGUITools.GetActive(gameObject) && m_MapSelect != null)
		{
			m_MapSelect.DoubleClick(gameObject);
		}
	}

	private void OnDrag(Vector2 delta){}
	#endregion
}
