/*
 * Converts battle map coordinates onto a minimap whose size is taken from the background sprite.
 * Initialize stores the map and camera sizes and the map scale, sizes the view area rectangle, and
 * subscribes to map scale events so the rectangle can be resized. CreateIcon instantiates icons
 * under the icon parent and subscribes to their position and destroy notifications. Those handlers
 * convert an icon's position, or unsubscribe from it and destroy it. Initialize must come first,
 * because the map sizes are used as divisors.
 */
using UnityEngine;
using LantaTec;

/// <summary>
/// バトルミニマップ用コントローラ
/// </summary>
public class BattleMinimapController : WindowBase, IWindowController
{
    #region パブリック設定項目

    [SerializeField]
    [DisplayName("表示エリアスプライト")]
    private UISprite m_ViewAreaSprite;

    [Tooltip("このスプライトサイズをミニマップサイズとする")]
    [SerializeField]
    [DisplayName("BGスプライト")]
    private UISprite m_BGSprite;

    [SerializeField]
    [DisplayName("アイコンの親Transform")]
	private Transform m_IconParent;

	[DisallowNullOrEmpty]
	[SerializeField]
	[DisplayName("アイコンプレハブ")]
	private GameObject m_IconPrefab;
	#endregion

	/// <summary>
	/// These stay 0 until Initialize runs, and the map width and height divide every position
	/// conversion.
	/// </summary>
	private float m_MapWidth;
	private float m_MapHeight;
	private float m_CameraWidth;
	private float m_CameraHeight;
	private float m_MapScale;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize( float mapWidth, float mapHeight, float cameraWidth, float cameraHeight , float mapScale )
	{
		m_MapWidth = mapWidth;
		m_MapHeight = mapHeight;
		m_CameraWidth = cameraWidth;
		m_CameraHeight = cameraHeight;
		m_MapScale = mapScale;

		// Sizes the view area as soon as the dimensions are known.
		SetViewAreaSize();

		// イベントハンドラ登録
		BattleManager.mapControl.m_ScaleEvent += OnChangeMapScale;
	}

	#region メニュー操作[WindowBase]

	/// <summary>
	/// ウィンドウ表示
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive( true );
	}

	/// <summary>
	/// ウィンドウ非表示
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive( false );
	}
	#endregion

	/// <summary>
	/// 表示エリア位置設定
	/// </summary>
	public void SetViewAreaPosition( Vector2 mapPos )
	{
		// マップの位置を0～1の位置に
		float x = mapPos.x / m_MapWidth;
		// A position is first normalised to 0..1. For example, x 250 on a 1000-wide map gives
		// 0.25.
		float z = mapPos.y / m_MapHeight;

		// ミニマップサイズに換算
        mapPos.x = m_BGSprite.width  * x / m_MapScale;
        mapPos.y = m_BGSprite.height * z / m_MapScale;

		m_ViewAreaSprite.transform.localPosition = mapPos;
	}

	/// <summary>
	/// マップ上にアイコンを生成し、そのスクリプト取得
	/// </summary>
	/// <param name="group">アイコンの種類</param>
	public BattleMinimapIcon CreateIcon( Battle.Group group )
	{
		// ミニマップ上にアイコン生成
		var obj = CMNUtil.InstantiatePrefub( m_IconPrefab, m_IconPrefab.name );
		// After reparenting, the prefab's local position and scale are copied so the icon keeps
		// the prefab's layout under the new parent.
		obj.transform.parent = m_IconParent;
		obj.transform.localPosition = m_IconPrefab.transform.localPosition;
		obj.transform.localScale = m_IconPrefab.transform.localScale;

		// アイコンスクリプトを渡す
		var script = obj.GetComponent<BattleMinimapIcon>();
		
		script.group = group;
		// These subscriptions are removed again in OnNotifyDestroyIcon.
		script.notifyChangePosition += OnNotifySetIconPosition;
		script.notifyDestroy += OnNotifyDestroyIcon;
		return script;
	}

	/// <summary>
	/// 表示エリアサイズ設定
	/// </summary>
	private void SetViewAreaSize()
	{
		// カメラサイズからバトルマップとの比率を出し、その比率からミニマップのサイズを出す
		float x = m_CameraWidth / m_MapWidth;
		float z = m_CameraHeight / m_MapHeight;
		// A camera 500 wide on a 1000-wide map is a ratio of 0.5. With a 200-wide background and a
		// scale of 2, the rectangle is 50 wide, truncated to an int.
		m_ViewAreaSprite.width =  ( int )( m_BGSprite.width * x / m_MapScale );
        m_ViewAreaSprite.height = (int)(m_BGSprite.height * z / m_MapScale);
	}

	/// <summary>
	/// アイコンの位置設定
	/// </summary>
	private void OnNotifySetIconPosition( BattleMinimapIcon target, Vector3 originalPos )
	{
		// マップの位置を0～1の位置に
		float x = originalPos.x / m_MapWidth;
		// Icons are not divided by m_MapScale. On a 1000-wide map with a 200-wide background, x
		// 250 gives 50 at any scale.
		float z = originalPos.y / m_MapHeight;

		// ミニマップサイズに換算
		originalPos.x = m_BGSprite.width * x;
		originalPos.y = m_BGSprite.height * z;

		target.transform.localPosition = originalPos;
	}

	/// <summary>
	/// アイコンの破棄
	/// </summary>
	private void OnNotifyDestroyIcon( BattleMinimapIcon target )
	{
		// The handlers are detached before the icon is destroyed.
		target.notifyChangePosition -= OnNotifySetIconPosition;	// イベントハンドラ削除
		target.notifyDestroy -= OnNotifyDestroyIcon;
		Destroy( target.gameObject );	// 破棄
	}

	/// <summary>
	/// マップスケール変更
	/// </summary>
	private void OnChangeMapScale( object sender, MEMapControl.ScaleEventArgs e )
	{
		// Only the rectangle's size is recomputed here. Its position changes on the next
		// SetViewAreaPosition call.
		m_MapScale = e.scale;
		SetViewAreaSize();
	}
}
