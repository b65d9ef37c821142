/*
 * Pans and zooms a hex map drawn with NGUI, and turns pointer input into hex-level click events. A
 * map object's uniform local scale sets the zoom. The camera's local position holds the view
 * centre already multiplied by that scale, so position setters take unscaled map units and each
 * scale change first divides the old position back out. Press, Drag and DoubleClick only raise
 * flags; Update reads them once per frame, handles two-finger pinch, raises the click event and
 * clears them. Scale arguments are normalized from 0 to 1 between the minimum and maximum scale.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using DrariLia;

public class MEMapControl : CEIBehaviour
{
	// 操作カメラ
	[SerializeField]
	[DisplayNameAttribute("表示カメラ")]
	private CMNUIDraggableCamera m_MapCamera;
	// マップ操作オブジェクト
	[SerializeField]
	[DisplayNameAttribute("マップ操作オブジェクト")]
	private GameObject m_ObjCtrlMap;
	// 背景テクスチャ
	[SerializeField]
	[DisplayNameAttribute("背景テクスチャ")]
	private UITexture m_BGTexture;
	// スケール最小
	[SerializeField]
	[DisplayNameAttribute("スケール最小")]
	private float m_LimmitMinScale = 0.25f;
	// スケール最大
	[SerializeField]
	[DisplayNameAttribute("スケール最大")]
	private float m_LimmitMaxScale = 1.0f;
	// 最小スケールを画面サイズ以下にはしない
	[SerializeField]
	[DisplayNameAttribute("最小スケールを画面サイズ以下にはしない")]
	private bool m_FitMinimumScaleEnable = false;
	// defaultスケール
	[SerializeField]
	[DisplayNameAttribute("defaultスケール")]
	private float m_DefaultScale = 1.0f;
	// ヘックスサイズ
	[SerializeField]
	[DisplayNameAttribute("ヘックスサイズ")]
	private float m_HexSize = 64.0f;
	// ヘックス表示オブジェクト
	[SerializeField]
	[DisplayNameAttribute("ヘックス表示オブジェクト")]
	private GameObject m_ObjHex;
	// ヘックスオフセット値
	[SerializeField]
	[DisplayNameAttribute("ヘックスオフセット値")]
	private Vector2 m_HexOffset = new Vector2(16,8);
	// 戦車ルートオブジェクト
	[DisplayNameAttribute("戦車ルートオブジェクト")]
	public Transform panzerRootTransform;
	// ゴースト戦車ルートオブジェクト
	[DisplayNameAttribute("ゴースト戦車ルートオブジェクト")]
	public Transform ghostPanzerRootTransform;
	// ボイスルートオブジェクト
	[DisplayNameAttribute("ボイスルートオブジェクト")]
	public Transform voiceRootTransform;
	// ドラッグカメラコンポーネント
	[SerializeField]
	[DisplayNameAttribute("ドラッグカメラコンポーネント")]
	public CMNUIDragCamera m_DragCamera;

	// スクロールパネル
	private UIPanel m_UIPanel = null;
	// 押した時
	private bool m_Press = false;
	// ドラッグ
	private bool m_Drag = false;
	// ドラッグ中
	private bool m_Dragging = false;
	// 離した
	private bool m_Release = false;
	// ダブルクリック
	private bool m_DoubleClick = false;
	/// <summary>
	/// Whether the previous frame saw a non-zero drag; a touch after a frame without dragging
	/// cancels camera momentum.
	/// </summary>
	private bool preDragging = false;
	// スクロール位置移動
	private bool m_MovingEnable = false;
	/// <summary>
	/// Caller callback for SetMoving, run by MovingFinished once the spring arrives.
	/// </summary>
	SpringPosition.OnFinished m_MovingFinishedFunc = null;
	// ピンチ処理
	private float m_preDist = 0.0f;
	/// <summary>
	/// Map scale captured on the first pinch frame; later frames scale this fixed baseline by the
	/// finger-distance ratio, so the ratio is not compounded frame to frame.
	/// </summary>
	private Vector2 m_preMapScale = Vector2.zero;
	// スケール移動
	private bool m_MovingScaleEnable = false;
	private bool m_prePinch = false;
	private Vector2i m_HexNum;
	private Vector2 m_OldClickPos;
	/// <summary>
	/// While true, SetScrollEnable ignores requests, which keeps the drag camera locked during a
	/// pinch.
	/// </summary>
	private bool m_ScrollLock = false;
	/// <summary>
	/// Unscaled view centre held during a scale tween and re-applied each frame, so the same map
	/// point stays centred.
	/// </summary>
	private Vector2 m_MovingScalePosition = Vector2.zero;
	private bool m_PinchEnable = true;
	
	// マップデータ
	private MEMap.MEMapData m_MapData = null;
	private MEMap.MEMapFirstPositionData m_PosData = null;
	/// <summary>
	/// Last spring started by SetMoving; SetScale and SetPinch retarget it while it is still
	/// enabled.
	/// </summary>
	private SpringPosition m_SpringPos;
	/// <summary>
	/// Click event payload: the hex under the pointer, the pointer movement since the last frame
	/// (vec), its angle in degrees (dir), and that frame's input flags.
	/// </summary>
	public class ClickEventArgs : System.EventArgs
	{
		public Vector2i hex;
		public Vector2 vec;
		public float dir;
		public bool isPress;
		public bool isDrag;
		public bool isRelease;
		public bool isDoubleClick;
	}
	public class ScaleEventArgs : System.EventArgs
	{
		public float scale;
	}
	public delegate void ClickEventHandler(object sender,ClickEventArgs e);
	public delegate void ScaleEventHandler(object sender,ScaleEventArgs e);
	public event ClickEventHandler m_ClickEvent;
	public event ScaleEventHandler m_ScaleEvent;
	
	public float HexSize
	{
		get{ return m_HexSize;}
	}
	public bool isPress
	{
		get{ return m_Press;}
	}
	public bool isDrag
	{
		get{ return m_Drag;}
	}
	public bool isDragging
	{
		get{ return m_Dragging;}
	}
	public bool isRelease
	{
		get{ return m_Release;}
	}
	public bool isDoubleClick
	{
		get{ return m_DoubleClick;}
	}

	protected virtual void OnClickEvent(ClickEventArgs e)
	{
		if(m_ClickEvent != null)
		{
			m_ClickEvent(this,e);
		}
	}
	protected virtual void OnScaleEvent(ScaleEventArgs e)
	{
		if(m_ScaleEvent != null)
		{
			m_ScaleEvent(this,e);
		}
	}
	
	#region イベント
	public void Awake()
	{
		m_UIPanel = GetComponent<UIPanel>();
	}
	public void Start()
	{
		// カメラ初期位置
		if(m_MapCamera != null)
		{
			// The panel fills the screen, and the start position is half the screen size in
			// unscaled map units; it is applied before SetScale, which then rescales it.
			SetScrollSize(new Vector2(Screen.width,Screen.height));
			SetPosition(new Vector2(Screen.width/2f,Screen.height/2f));
			SetScale(GetDefaultScale());
		}
	}
	#endregion
	#region 情報取得、設定
	public void SetData(MEMap.MEMapData mapData,MEMap.MEMapFirstPositionData posData)
	{
		m_MapData = mapData;
		m_PosData = posData;
	}
	public MEMap.MEMapData GetMapData()
	{
		return m_MapData;
	}
	public MEMap.MEMapHex GetHexInfo(Vector2i hex)
	{
		MEMap.MEMapHex res = m_MapData.GetHexInfo(hex);
		return res;
	}
	public MEMap.MEMapFirstPositionData GetPosData()
	{
		return m_PosData;
	}
	/// <summary>
	/// Splits start positions by panzerId: ids below 10000 go here and the rest go to
	/// GetEnemyPosData. m_PosData must be set through SetData first.
	/// </summary>
	public List<MEMap.MEMapPosData> GetPlayerPosData()
	{
		List<MEMap.MEMapPosData> res = new List<MEMap.MEMapPosData>();
		foreach(MEMap.MEMapPosData data in m_PosData.pos)
		{
			if(data.panzerId < 10000)
			{
				res.Add(data);
			}
		}
		return res;
	}
	public List<MEMap.MEMapPosData> GetEnemyPosData()
	{
		List<MEMap.MEMapPosData> res = new List<MEMap.MEMapPosData>();
		foreach(MEMap.MEMapPosData data in m_PosData.pos)
		{
			if(data.panzerId >= 10000)
			{
				res.Add(data);
			}
		}
		return res;
	}
	/// <summary>
	/// Each input method only raises a flag; Update clears them at the end of the frame, so they
	/// describe a single frame of input.
	/// </summary>
	public void Press(bool isPressed)
	{
		if(isPressed)
		{
			m_Press = true;
		}
		else
		{
			m_Release = true;
		}
	}
	public void Drag(Vector2 delta)
	{
		m_Drag = true;
		// m_Drag records any drag call, while m_Dragging is true only for a non-zero delta.
		m_Dragging = delta.sqrMagnitude > 0;
	}
	public void DoubleClick()
	{
		m_DoubleClick = true;
	}
	public void Update()
	{
		// While a TweenScale runs, the view is re-centred every frame. Returning early skips the
		// pinch, click dispatch and flag reset, so flags raised meanwhile survive until the tween
		// ends.
		if(m_MovingScaleEnable)
		{
			// 入力防止のためコールする
			if(m_MovingEnable)
			{
				// A spring move running at the same time shifts the camera, so the stored centre
				// is refreshed with the current scale divided out.
				Vector2 mapPos = GetPosition();
				m_MovingScalePosition = new Vector2(mapPos.x * (1.0f /m_ObjCtrlMap.transform.localScale.x),mapPos.y * (1.0f /m_ObjCtrlMap.transform.localScale.y));
			}
			SetPosition(m_MovingScalePosition);
			return;
		}
		else if(Input.touchCount == 2 && m_PinchEnable)
		{
			// ピンチ
			SetScrollEnable(false);
			LockScroll();
			float dist = Vector2.Distance(Input.GetTouch(0).position,Input.GetTouch(1).position);
			if(!m_prePinch)
			{
				m_preDist = dist;
				m_prePinch = true;
				m_preMapScale = GetScale();
			}
			else
			{
				// 画面サイズで拡縮値を求める
				float pinch = dist/ m_preDist;
				SetPinch(pinch);
				m_prePinch = true;
			}
			// Tap and drag flags are cleared, so a pinch never also counts as a click or a drag.
			m_Drag = false;
			m_Dragging = false;
			m_Press = false;
			m_Release = false;
			m_DoubleClick = false;
		}
		else
		{
			if(m_MapCamera != null && !preDragging && Input.touchCount > 0)
			{
				// 慣性移動を0にする
				m_MapCamera.RemoveMomentum();
			}

			if(IsLockScroll())
			{
				UnlockScroll();
				SetScrollEnable(true);
			}
			if(m_MapCamera != null)
			{
				m_MapCamera.SetPressed(m_Press || m_Drag);
			}
			// Reset so the next pinch records a fresh baseline distance and scale.
			m_prePinch = false;
			m_preDist = 0f;
		}
		bool isMouse = false;
		Vector2 clickPos = CMNScreen.GetInputClickPosition(ref isMouse);
		if(isMouse)
		{
			ClickEventArgs e = new ClickEventArgs();
			e.hex = GetScreenPos2Hex(clickPos);
			e.isPress = m_Press;
			e.isDrag = m_Drag;
			e.isRelease = m_Release;
			e.isDoubleClick = m_DoubleClick;
			e.vec = clickPos - m_OldClickPos;
		
			// After conversion Atan2 yields -180 to 180 degrees, and negatives are wrapped into 0
			// to 360: a vector of (0,-1) gives -90, then 270.
			float atan = (float)Math.Atan2((double)e.vec.y,(double)e.vec.x);
			e.dir = atan*180f/Mathf.PI;
			if(e.dir < 0)
			{
				e.dir += 360f;
			}
			OnClickEvent(e);

			// ダブルクリックでズームをデフォルトに戻す
			if(m_DoubleClick)
			{
				// A double click animates back to the default scale over 0.2 seconds.
				SetMovingScale(GetDefaultScale(),0.2f);
			}
		}
		m_OldClickPos = clickPos;
		// Saved before the reset below for the next frame's momentum check.
		preDragging = isDragging;
		m_Press = false;
		m_Drag = false;
		m_Dragging = false;
		m_Release = false;
		m_DoubleClick = false;
	}
	public void ChangeBG(Texture2D tex,Vector2i hexNum)
	{
		if(m_BGTexture == null)
		{
			return;
		}
		SceneBase.Instance.SetTexture(m_BGTexture.gameObject,tex);
		if(tex != null)
		{
			m_BGTexture.SetDimensions(tex.width,tex.height);
		}
		m_HexNum = hexNum;

		if(m_ObjHex != null)
		{
			UITexture hexTex = m_ObjHex.gameObject.GetComponent<UITexture>();
			// Rows overlap by a quarter hex, so each row adds three quarters of a hex in height.
			float hexY = (m_HexSize - m_HexSize/4.0f);
			// The overlay spans every hex plus the offset and the odd rows' half-hex shift: with
			// size 64, offset (16,8) and 10 by 8 hexes it is 688 by 408. The UV rect takes that
			// many pixels of a texture treated as 2048 square, so the pattern is cropped rather
			// than stretched.
			int width = (int)(hexNum.x * m_HexSize + m_HexOffset.x + m_HexSize/2.0f);
			int height = (int)(hexNum.y * hexY + m_HexOffset.y + m_HexSize/4.0f);
			hexTex.SetDimensions(width,height);
			hexTex.uvRect = new Rect(0,0,width/2048.0f,height/2048.0f);
		}
		// 最小拡大率を画面サイズにあわせる
		m_LimmitMinScale = GetMinimumScale();
	}

	public Vector2i GetMapSize()
	{
		if(m_BGTexture != null)
		{
			return new Vector2i(m_BGTexture.width,m_BGTexture.height);
		}
		return new Vector2i(0,0);
	}
	public Vector2i GetHexNum()
	{
		return m_HexNum;
	}
	public void SetHexEnable(bool enable)
	{
		if(m_ObjHex != null)
		{
			m_ObjHex.SetActive(enable);
		}
	}

	public void SetScrollEnable(bool enable)
	{
		if(m_ScrollLock)
		{
			CMNDebug.Log("スクロール許可/非許可の操作はロックされています。");
			return;
		}
		if(enable)
		{
			if(m_DragCamera != null)
			{
				m_DragCamera.UnlockScroll();
			}
		}
		else
		{
			if(m_DragCamera != null)
			{
				m_DragCamera.LockScroll();
			}
		}
	}
	public void LockScroll()
	{
		m_ScrollLock = true;
	}
	public void UnlockScroll()
	{
		m_ScrollLock = false;
	}
	public bool IsLockScroll()
	{
		return m_ScrollLock;
	}
	public void SetPinchEnable(bool enable)
	{
		m_PinchEnable = enable;
	}
	public bool IsPinch()
	{
		return m_PinchEnable;
	}
	public void SetScrollSize(Vector2 size)
	{
		if(m_UIPanel != null)
		{
			m_UIPanel.SetRect(0,0,size.x,size.y);
		}
	}
	public Vector2 GetScrollSize()
	{
		// World-space bounds of all widgets under this transform, not the panel rect set by
		// SetScrollSize.
		return NGUIMath.CalculateAbsoluteWidgetBounds(transform.transform).size;
	}
	/// <summary>
	/// pos is in unscaled map units; it is clamped when fitting is on, then multiplied by the
	/// current scale for the camera.
	/// </summary>
	public void SetPosition(Vector2 pos,bool limitCheck = true)
	{
		// 位置補正
		if(m_FitMinimumScaleEnable && limitCheck)
		{
			pos = CalcLimitPos(pos);
		}
		if(m_MapCamera != null)
		{
			m_MapCamera.transform.localPosition = new Vector3(pos.x * GetScale().x,pos.y * GetScale().y,m_MapCamera.transform.localPosition.z);
		}
	}

	public void SetMoving(Vector2 pos,float speed = 8.0f,SpringPosition.OnFinished finishedFunc = null,bool resetEnable = true,bool limitCheck = true)
	{
		if(m_MapCamera == null)
		{
			return;
		}
		// 慣性移動を0にする
		m_MapCamera.currentMomentum = Vector3.zero;

		// 移動を強制的に反映させる
		// 最初に戻す
		SpringPosition sp = m_MapCamera.GetComponent<SpringPosition>();
		if(resetEnable && sp != null)
		{
			sp.enabled = false;
		}

		// 位置補正
		if(m_FitMinimumScaleEnable && limitCheck)
		{
			pos = CalcLimitPos(pos);
		}
		m_MovingEnable = true;
		m_MovingFinishedFunc = finishedFunc;

		// The spring target is in camera space, so the unscaled position is multiplied by the
		// scale.
		pos = new Vector3(pos.x * GetScale().x,pos.y * GetScale().y);
		sp = SpringPosition.Begin(m_MapCamera.gameObject,pos,speed);
		sp.ignoreTimeScale = true;
		sp.worldSpace = false;
		// MovingFinished clears m_MovingEnable before calling the caller's callback.
		sp.onFinished = MovingFinished;
		m_SpringPos = sp;
		// 移動中に入力を防止するため
		m_DragCamera.MovingEnable();
	}
	private void MovingFinished()
	{
		m_MovingEnable = false;
		if(m_MovingFinishedFunc != null)
		{
			m_MovingFinishedFunc();
		}
	}
	
	public void SetMovingScale(float value,float duration = 8.0f)
	{
		if(m_MapCamera == null)
		{
			return;
		}
		TweenScale ts = m_MapCamera.GetComponent<TweenScale>();
		if(ts != null)
		{
			ts.enabled = false;
		}
		m_MovingScaleEnable = true;
		Vector2 mapPos = GetPosition();
		// The centre is divided by the current scale here, re-applied each frame by Update, and
		// applied once more by MovingScaleFinished.
		m_MovingScalePosition = new Vector2(mapPos.x * (1.0f /m_ObjCtrlMap.transform.localScale.x),mapPos.y * (1.0f /m_ObjCtrlMap.transform.localScale.y));
		float scale = CalcScale(value);
		ts = TweenScale.Begin(m_ObjCtrlMap,duration,new Vector3(scale,scale,1));
		ts.ignoreTimeScale = true;
		ts.SetOnFinished(MovingScaleFinished);
	}
	private void MovingScaleFinished()
	{
		m_MovingScaleEnable = false;
		Vector2 pos = m_MovingScalePosition;
		SetPosition(new Vector2(pos.x,pos.y));
	}

	/// <summary>
	/// Returns the scaled camera position, so callers divide by the scale before passing it to
	/// SetPosition.
	/// </summary>
	public Vector2 GetPosition()
	{
		if(m_MapCamera != null)
		{
			return m_MapCamera.transform.localPosition;
		}
		return Vector2.zero;
	}
	/// <summary>
	/// 最小スケールを取得する
	/// 画面サイズ以下にはしない
	/// </summary>
	/// <returns>The minimum scale.</returns>
	public float GetMinimumScale()
	{
		// Raises the configured minimum until the scaled texture covers the UI root's minimum
		// width and active height: a 2048-wide texture under a 1024-wide root needs at least 0.5.
		float minScale = m_LimmitMinScale;
		if(m_BGTexture == null)
		{
			return minScale;
		}

		UIRoot root = SceneBase.Instance.m_UIRoot;
		if(minScale < (float)root.minimumWidth/(float)m_BGTexture.width)
		{
			minScale = (float)root.minimumWidth/(float)m_BGTexture.width;
		}
		if(minScale < (float)root.activeHeight/(float)m_BGTexture.height)
		{
			minScale = (float)root.activeHeight/(float)m_BGTexture.height;
		}

		return minScale;
	}
	public float CalcScale(float value)
	{
		// 0.0f~1.0fよりスケールを計算する
		if(m_ObjCtrlMap == null)
		{
			return GetDefaultScale();
		}
		// Linear mapping from 0–1: with limits 0.25 and 1.0, a value of 0.5 gives 0.625;
		// out-of-range values are clamped next.
		float scale = m_LimmitMinScale + (m_LimmitMaxScale - m_LimmitMinScale) * value;
		return CalcLimitScale(scale);
	}
	public float CalcLimitScale(float scale)
	{
		// The maximum is applied last, so it wins if the fitted minimum exceeds it.
		if(m_FitMinimumScaleEnable)
		{
			float minScale = GetMinimumScale();
			if(scale < minScale)
			{
				scale = minScale;
			}
		}
		if(scale < m_LimmitMinScale)
		{
			scale = m_LimmitMinScale;
		}
		if(scale > m_LimmitMaxScale)
		{
			scale = m_LimmitMaxScale;
		}
		return scale;
	}
	public void SetScale(float value)
	{
		// 0.0f~1.0fより設定する
		if(m_ObjCtrlMap == null)
		{
			return;
		}
		float scale = CalcScale(value);
		Vector2 oldScale = GetScale();
		// Dividing by the old scale and re-applying at the new scale keeps the view centred on the
		// same map point.
		Vector2 mapPos = GetPosition();
		// スケールを元に戻す
		mapPos = new Vector2(mapPos.x * (1.0f /m_ObjCtrlMap.transform.localScale.x),mapPos.y * (1.0f /m_ObjCtrlMap.transform.localScale.y));
		m_ObjCtrlMap.transform.localScale = new Vector2(scale,scale);
		// 列位置修正
		SetPosition(new Vector2(mapPos.x,mapPos.y));

		// 移動中であればターゲットを補正する
		if(m_SpringPos != null && m_SpringPos.enabled)
		{
			// A running spring keeps aiming at the same map point: its target is divided by the
			// old scale, clamped, then multiplied by the new scale.
			Vector3 target = m_SpringPos.target;
			target = new Vector3(target.x / oldScale.x,target.y / oldScale.y);
			if(m_FitMinimumScaleEnable)
			{
				target = CalcLimitPos(target);
			}

			target = new Vector3(target.x * GetScale().x,target.y * GetScale().y);
			m_SpringPos.target = target;
		}

		// スケールイベント
		ScaleEventArgs e = new ScaleEventArgs();
		e.scale = scale;
		OnScaleEvent(e);
	}
	public void SetPinch(float scale)
	{
		// 0.0f~1.0fより設定する
		if(m_ObjCtrlMap == null)
		{
			return;
		}
		Vector2 mapPos = GetPosition();
		// スケールを元に戻す
		mapPos = new Vector2(mapPos.x * (1.0f /m_ObjCtrlMap.transform.localScale.x),mapPos.y * (1.0f /m_ObjCtrlMap.transform.localScale.y));
		Vector2 oldScale = GetScale();
		m_ObjCtrlMap.transform.localScale = new Vector2(CalcLimitScale(m_preMapScale.x * scale),CalcLimitScale(m_preMapScale.y * scale));
		// 列位置修正
		SetPosition(new Vector2(mapPos.x,mapPos.y));

		// 移動中であればターゲットを補正する
		if(m_SpringPos != null && m_SpringPos.enabled)
		{
			Vector3 target = m_SpringPos.target;
			target = new Vector3(target.x / oldScale.x,target.y / oldScale.y);
			if(m_FitMinimumScaleEnable)
			{
				target = CalcLimitPos(target);
			}

			target = new Vector3(target.x * GetScale().x,target.y * GetScale().y);
			m_SpringPos.target = target;
		}

		// スケールイベント
		ScaleEventArgs e = new ScaleEventArgs();
		// Unlike SetScale, the event carries the pinch ratio passed in, not the resulting scale.
		e.scale = scale;
		OnScaleEvent(e);
	}

	public Vector2 CalcLimitPos(Vector2 pos)
	{
		if(m_ObjCtrlMap == null)
		{
			return pos;
		}
		if(m_BGTexture == null)
		{
			return pos;
		}

		UIRoot root = SceneBase.Instance.m_UIRoot;
		float mapScaleX = m_ObjCtrlMap.transform.localScale.x;
		// Half the root's width and height in unscaled units, both using the x scale. With
		// minimumWidth 1024 and scale 0.5, width is 1024, so the centre stays at least 1024 units
		// from either texture edge.
		float width = root.minimumWidth / 2 * (1.0f /mapScaleX);
		float height = root.activeHeight / 2 * (1.0f /mapScaleX);
		
		if(pos.x > m_BGTexture.width - width)
		{
			pos.x = m_BGTexture.width - width;
		}
		if(pos.y > m_BGTexture.height - height)
		{
			pos.y = m_BGTexture.height - height;
		}

		// Lower bounds come after upper ones, so when the texture is smaller than the view, the
		// lower bound wins.
		if(pos.x < width)
		{
			pos.x = width;
		}
		if(pos.y < height)
		{
			pos.y = height;
		}
		return pos;
	}
	
	public Vector2 GetScale()
	{
		if(m_ObjCtrlMap != null)
		{
			return m_ObjCtrlMap.transform.localScale;
		}
		return Vector2.one;
	}
	public float GetDefaultScale()
	{
		// Inverse of CalcScale: a default of 1.0 with limits 0.25 and 1.0 gives (1 - 0.25) / 0.75
		// = 1.
		return (m_DefaultScale - m_LimmitMinScale) / (m_LimmitMaxScale - m_LimmitMinScale);
	}
	public float GetMapScale()
	{
		return (GetScale().x - m_LimmitMinScale) / (m_LimmitMaxScale - m_LimmitMinScale);
	}
	
	
	public Vector2 GetHex2Pos(Vector2i hex)
	{
		Vector2 offset = Vector2.zero;
		if(hex.y%2 != 0)
		{
			// ヘックス2行目はずらす
			offset.x = m_HexSize/2.0f;
		}
		float hexY = (m_HexSize - m_HexSize/4.0f);
		// Hex centre: hex (2,1) with size 64 and offset (16,8) gives x = 128+32+32+16 = 208 and y
		// = 48+32+8 = 88.
		return new Vector2(hex.x * m_HexSize + m_HexSize/2.0f + offset.x + m_HexOffset.x,hex.y * hexY + m_HexSize/2.0f + offset.y + m_HexOffset.y);
	}
	public Vector2i GetPos2Hex(Vector2 pos)
	{
		Vector2i res = new Vector2i();
		float hexY = (m_HexSize - m_HexSize/4.0f);
		// Truncation inverts GetHex2Pos: for (208,88) the row is 80/48 = 1, which is odd, so the
		// column is recomputed without the half-hex shift as 160/64 = 2.
		res.x = (int)((pos.x - m_HexOffset.x)/ m_HexSize);
		res.y = (int)((pos.y - m_HexOffset.y)/ hexY);
		if(res.y%2 != 0)
		{
			res.x = (int)((pos.x - m_HexOffset.x - m_HexSize/2.0f)/ m_HexSize);
		}
		return res;
	}
	public Vector2 GetScreenPos2Pos(Vector2 pos)
	{
		float pixel = UIRoot.GetPixelSizeAdjustment(gameObject);
		// Adds the camera position in pixels and subtracts the screen centre, then divides by the
		// scale and converts with the pixel adjustment. With adjustment 1, scale 0.5, the camera
		// at (400,300) and an 800 by 600 screen, a click at (500,300) maps to (1000,600).
		pos += GetPosition() * (1.0f / pixel) - new Vector2(Screen.width/2.0f,Screen.height/2.0f);
		Vector2 scale = GetScale();
		pos = new Vector2(pos.x * (1.0f/scale.x),pos.y *( 1.0f/scale.y));
		pos.x *= pixel;
		pos.y *= pixel;
		return pos;
	}
	public Vector2i GetScreenPos2Hex(Vector2 pos)
	{
		return GetPos2Hex(GetScreenPos2Pos(pos));
	}
	#endregion
}
