/*
 * Shows direction-arrow buttons that follow a world object on screen and report which direction
 * was chosen. Open stores the target and callback, and LateUpdate moves the window over the target
 * each frame. A click on an arrow or on the window calls the callback if one matches and then
 * closes, which clears the target and callback.
 */
using UnityEngine;
using DrariLia;
using Battle;

public class BattleCourceArrowController : WindowBase, IWindowController
{
	[System.Serializable]
	private class DirectionData
	{
		[DisplayName("ボタンオブジェクト")]
		public GameObject buttonGameObject;
		[DisplayName("方向")]
		public Direction dir;
	}

	public delegate void SelectArrowCallback(Direction dir);

	[SerializeField, DisplayName("ボタンと方向の対応データ")]
	private DirectionData[] m_DirectionData = new DirectionData[0];

	private Transform m_TargetTransform;
	private SelectArrowCallback m_SelectArrowCallback;
	private Camera m_UICamera;
	private Camera m_BGCamera;

	public override void Start()
	{
		base.Start();

		SceneBase scene = SceneBase.Instance;
		m_UICamera = scene.UICamera();
		m_BGCamera = scene.BGCamera();
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void Open(Transform target, SelectArrowCallback callback)
	{
		// Fetches the cameras here in case Open runs before Start has filled them.
		if(null == m_UICamera || null == m_BGCamera){
			SceneBase scene = SceneBase.Instance;
			m_UICamera = scene.UICamera();
			m_BGCamera = scene.BGCamera();
		}

		m_TargetTransform = target;
		m_SelectArrowCallback = callback;
		base.Open();
	}

	public override void Close(bool deleteEnable = false)
	{
		// Clearing the target stops LateUpdate from following, and clearing the callback stops a
		// late click from firing it.
		m_TargetTransform = null;
		m_SelectArrowCallback = null;
		base.Close(deleteEnable);
	}

	void LateUpdate()
	{
		if(null != m_TargetTransform){
			Vector3 target = m_TargetTransform.transform.position;
			target = m_BGCamera.WorldToScreenPoint(target);
			target = m_UICamera.ScreenToWorldPoint(target);
			transform.position = target;
		}
	}

	public void OnClickButtonArrow(GameObject go)
	{
		// Find returns null when no entry matches the clicked object. The window still closes in
		// that case.
		DirectionData data = System.Array.Find(m_DirectionData, x => x.buttonGameObject == go);
		if(data != null && m_SelectArrowCallback != null){
			m_SelectArrowCallback(data.dir);
		}

		if(!IsClosing){
			Close();
		}
	}

	void OnClick()
	{
		if(!IsClosing){
			Close();
		}
	}

}
