/*
 * Forwards NGUI press, double-click and drag callbacks on the map surface to an MEMapControl,
 * which is looked up among the parents in Awake when none is assigned. Drags and long presses made
 * with two or more touches are dropped, so pinch gestures are left to the control's Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MEMapDragMap : CEIBehaviour
{
	// マップコントロール
	[SerializeField]
	[DisplayNameAttribute("マップコントロール")]
	private MEMapControl m_MapCtrl;

	#region イベント
	private void Awake()
	{
		if(m_MapCtrl == null)
		{
			// 親からコンポーネントを探す
			m_MapCtrl = NGUITools.FindInParents<MEMapControl>(gameObject);
		}
	}
	#endregion
	#region イベント
	private void OnPress (bool isPressed)
	{
		if (base.enabled && NGUITools.GetActive(gameObject) && m_MapCtrl != null)
		{
			m_MapCtrl.Press(isPressed);
		}
	}
	
	private void OnDoubleClick()
	{
		if (base.enabled && NGUITools.GetActive(gameObject) && m_MapCtrl != null)
		{
			m_MapCtrl.DoubleClick();
		}
	}

	private void OnDrag (Vector2 delta)
	{
		if(Input.touchCount >= 2)
		{
			return;
		}
		if (base.enabled && NGUITools.GetActive(gameObject) && m_MapCtrl != null)
		{
			m_MapCtrl.Drag(delta);
		}
	}
	private void OnLongPress()
	{
		if(Input.touchCount >= 2)
		{
			return;
		}
		// A long press opens the detail menu for the hex under the pointer, unless its column or
		// row reaches the map data's size.
		Vector2i hex = m_MapCtrl.GetScreenPos2Hex(CMNScreen.GetInputMousePosition());
		Vector2i mapSize = m_MapCtrl.GetMapData().size;
		if(hex.x >= mapSize.x || hex.y >= mapSize.y)
		{
			// はみ出てる
			return;
		}

		BattleManager.Instance.OpenMapDetailMenu(m_MapCtrl.GetHexInfo(hex));
	}
	#endregion
}
