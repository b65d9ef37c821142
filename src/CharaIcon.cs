/*
 * Drives one character slot icon in the lobby and fleet formation UI. Awake caches the buttons,
 * lock toggle, empty-label and original texture from the serialized objects, so it must run before
 * any SetData call. The SetData overloads store the seat, character and callbacks, then show
 * either the empty panel or the status panel with name, level, stars and icon texture.
 * OnClickButton, OnToggleChangeValue and OnLongPress read that stored state and forward it to
 * whichever callbacks the last SetData call supplied.
 */
using UnityEngine;
using System;

/// <summary>
/// ロビー用のキャラアイコンクラス.
/// </summary>
public class CharaIcon : DrariLia.CMNBehaviour
{
	[SerializeField][DisplayName("ButtonChara")]
	private GameObject m_ObjChara = null;
	[SerializeField][DisplayName("Empty")]
	private GameObject m_ObjEmpty = null;
	[SerializeField][DisplayName("Status")]
	private GameObject m_ObjStatus = null;

	[DisplayName("ロックボタン")][SerializeField]
	private GameObject m_ObjLock = null;

	[DisplayName("キャラテクスチャ")][SerializeField]
	private UITexture  m_TexChara = null;
	/// <summary>
	/// キャラテクスチャ操作用プロパティ.
	/// </summary>
	/// <value>The icon texture.</value>
	public UITexture IconTexture{
		get{ return m_TexChara; }
	}

	[DisplayName("ポジション名ラベル")][SerializeField]
	private UILabel    m_LabelPositionName = null;
	[SerializeField][DisplayName("キャラ名ラベル")]
	private UILabel    m_LabelCharaName		= null;
	[DisplayName("レベル")][SerializeField]
		private LantaTec.DisplayObjectGroup  m_GroupLevel	= null;
	[SerializeField][DisplayName("星")]
	private GameObject[] m_StarList				= null;

	/// <summary>
	/// Filled only in Awake from the serialized objects; each stays null when its object is
	/// unassigned, and SetData then skips it.
	/// </summary>
	private UIButton    m_ButtonChara			= null;
	private UIButton    m_ButtonEmpty			= null;
	private UIButton    m_ButtonStatus			= null;
	private UILabel     m_LabelEmpty			= null;

	private UIToggle    m_ToggleLock			= null;

	/// <summary>
	/// Shared between the SetData overloads and the event handlers, so a handler always reports
	/// what the most recent SetData call stored.
	/// </summary>
	private LantaTec.ESeatType		m_SeatType;
	private LantaTec.SeatData			m_SeatData;
	private LantaTec.CharaData		m_CharaData;
	/// <summary>
	/// A null click callback disables all three buttons in SetData and makes OnClickButton do
	/// nothing.
	/// </summary>
	private Action<LantaTec.SeatData , LantaTec.CharaData>     m_ClickButtonFunction;
	private Action<LantaTec.ESeatType,bool>  m_ToggleChangeValueFunction;
	private Action<LantaTec.CharaData> m_LongPressFunction;

	/// <summary>
	/// デフォルトのテクスチャ.
	/// </summary>
	private Texture m_DefaultTexture;

	/// <summary>
	/// Every lookup is guarded, so an icon prefab missing any of these objects still initialises.
	/// </summary>
	private void Awake()
	{
		if (m_ObjChara != null)
		{
			m_ButtonChara = m_ObjChara.GetComponent<UIButton>();
		}
		if (m_ObjEmpty != null)
		{
			m_LabelEmpty = m_ObjEmpty.GetComponentInChildren<UILabel>();
			m_ButtonEmpty= m_ObjEmpty.GetComponent<UIButton>();
		}
		if (m_ObjStatus != null)
		{
			m_ButtonStatus = m_ObjStatus.GetComponent<UIButton>();
		}
		if (m_ObjLock != null)
		{
			m_ToggleLock = m_ObjLock.GetComponent<UIToggle>();
		}
		// デフォルトのテクスチャを覚えておく.
		if( m_TexChara != null)
		{
			// Captured once here so SetData can restore it before loading each character's icon.
			m_DefaultTexture = m_TexChara.mainTexture;
		}
	}

	/// <summary>
	/// Enable this instance.
	/// </summary>
	public void Enable()
	{
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// Disable this instance.
	/// </summary>
	public void Disable()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the data.
	/// 艦隊編成シーン用のアイコン表示のセット
	/// </summary>
	/// <param name="seat">Seat.</param>
	/// <param name="team_chara">キャラ情報</param>
	/// <param name="btnFunc">ボタンイベント</param>
	/// <param name="toggleFunc">トグル変更イベント</param>
	/// <param name="longpressFunc">長押しイベント</param>
	public void SetData( LantaTec.SeatData seat , LantaTec.TeamCharaData team_chara , Action<LantaTec.SeatData , LantaTec.CharaData>  btnFunc, Action<LantaTec.ESeatType, bool> toggleFunc, Action<LantaTec.CharaData> longpressFunc=null )
	{
		// A null team_chara becomes a null character, which the three-argument SetData shows as an
		// empty slot.
		LantaTec.CharaData chara = ( team_chara != null ) ? team_chara.data : null;
		// 艦隊編集シーンなので必ずシートデータがきます
		SetData( seat, chara, btnFunc );
		m_ToggleChangeValueFunction = toggleFunc;
		m_LongPressFunction = longpressFunc;
		// 選択されていてかつ艦隊編集シーンなのでロック機能が使えます
		if( m_ToggleChangeValueFunction != null && chara != null )
		{
			// The lock is shown only when both a toggle callback and a character exist; for
			// example, an empty slot with a toggle callback hides it.
			GameObjectExtension.SafeActive(m_ObjLock, true);
		}
		else
		{
			GameObjectExtension.SafeActive(m_ObjLock, false);
		}
		// トグルのセット
		if (team_chara != null && m_ToggleLock != null)
		{
			// The toggle is left unchanged when team_chara is null, so an empty slot keeps the
			// value from its previous use.
			m_ToggleLock.value = team_chara.lock_recommend;
		}

	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="type">Seat type.</param>
	/// <param name="team_chara">キャラ情報</param>
	/// <param name="btnFunc">ボタンイベント</param>
	/// <param name="toggleFunc">トグル変更イベント</param>
	/// <param name="longpressFunc">長押しイベント</param>
	public void SetData(LantaTec.ESeatType type, LantaTec.TeamCharaData team_chara , Action<LantaTec.SeatData , LantaTec.CharaData>  btnFunc, Action<LantaTec.ESeatType, bool> toggleFunc, Action<LantaTec.CharaData> longpressFunc=null )
	{
		// Same flow as the SeatData overload, but the seat comes from the type alone, so
		// m_SeatData is not touched here.
		LantaTec.CharaData chara = ( team_chara != null ) ? team_chara.data : null;
		SetData( type, chara, btnFunc );
		m_ToggleChangeValueFunction = toggleFunc;
		m_LongPressFunction = longpressFunc;
		// 選択されていてかつ艦隊編集シーンなのでロック機能が使えます
		if( m_ToggleChangeValueFunction != null && chara != null )
		{
			GameObjectExtension.SafeActive(m_ObjLock, true);
		}
		else
		{
			GameObjectExtension.SafeActive(m_ObjLock, false);
		}
		// トグルのセット
		if (team_chara != null && m_ToggleLock != null)
		{
			m_ToggleLock.value = team_chara.lock_recommend;
		}
		
	}

	/// <summary>
	/// キャラ表示情報セット.
	/// リーダー.
	/// </summary>
	public void SetData( LantaTec.SeatData seat , LantaTec.CharaData data , System.Action<LantaTec.SeatData,LantaTec.CharaData>  btnFunc=null)
	{
		Enable();

		m_SeatData			= seat;
		// The seat type is the raw position_no cast to the enum; position_no 2 becomes the enum
		// member whose value is 2.
		m_SeatType			= (LantaTec.ESeatType)seat.position_no;
		m_CharaData			= data;
		m_ClickButtonFunction = btnFunc;
		// ボタン機能が無いとボタン非アクティブ化
		if (m_ButtonChara!=null) {
			// With btnFunc null, the character, empty and status buttons are all disabled
			// together.
			m_ButtonChara.isEnabled	= (m_ClickButtonFunction != null) ? true : false; 
		}
		if (m_ButtonEmpty!=null) {
			m_ButtonEmpty.isEnabled	= (m_ClickButtonFunction != null) ? true : false; 
		}
		if (m_ButtonStatus!=null) {
			m_ButtonStatus.isEnabled= (m_ClickButtonFunction != null) ? true : false;
		}

		AppUtil.SetPanzerPositionName(m_LabelPositionName, (LantaTec.ESeatType)seat.position_no, seat.position_name);

		// A character_id of 0 or less counts as empty just like null data, so a placeholder record
		// with id 0 shows the empty panel.
		if (m_CharaData == null || m_CharaData.character_id <= 0)
		{
			GameObjectExtension.SafeActive( m_ObjStatus	, false );
			GameObjectExtension.SafeActive( m_ObjEmpty	, true );

			// The seat's indispensable flag decides the label here, whereas the seat-type overload
			// decides it by type.
			if(seat.indispensable)
			{
				m_LabelEmpty.SafeText("必須");
			}
			else
			{
				m_LabelEmpty.SafeText("配置可");
			}
		}
		else
		{
			GameObjectExtension.SafeActive( m_ObjStatus	, true );
			GameObjectExtension.SafeActive( m_ObjEmpty	, false );

			m_LabelCharaName.SafeText( data.name );

			m_GroupLevel.SetTitleValue("Lv.",data.level);

			if (m_StarList != null && m_StarList.Length > 0)
			{
				for (int i=0;i < m_StarList.Length ; i++)
				{
					if (m_StarList[i] != null)
					{
						// Star i is lit when rarity exceeds i; with rarity 3 and five stars, stars
						// 0 to 2 are active and 3 and 4 are hidden.
						m_StarList[i].SetActive( (data.rarity > i) );
					}
				}

			}

			// Resetting to the texture captured in Awake first means a reused icon starts from the
			// default image rather than the previous character's.
			m_TexChara.mainTexture = m_DefaultTexture;
			// キャラの情報が取得できているならアイコンを変更する
			AppUtil.ChangeCharaTexture(m_TexChara, m_CharaData.resource, LantaTec.ECharaTextureType.eFIconL, m_CharaData.resource_type);
		}
	}

	/// <summary>
	/// キャラ表示情報セット.
	/// パーツ.
	/// </summary>
	public void SetData( LantaTec.ESeatType type , LantaTec.CharaData data , System.Action<LantaTec.SeatData,LantaTec.CharaData>  btnFunc=null)
	{
		Enable();

		m_SeatType			= type;
		m_CharaData			= data;
		m_ClickButtonFunction = btnFunc;
		// ボタン機能が無いとボタン非アクティブ化
		if (m_ButtonChara!=null) {
			m_ButtonChara.isEnabled	= (m_ClickButtonFunction != null) ? true : false; 
		}
		if (m_ButtonEmpty!=null) {
			m_ButtonEmpty.isEnabled	= (m_ClickButtonFunction != null) ? true : false; 
		}
		if (m_ButtonStatus!=null) {
			m_ButtonStatus.isEnabled= (m_ClickButtonFunction != null) ? true : false;
		}

		// No seat data exists in this path, so the label gets the seat type with an empty position
		// name.
		AppUtil.SetPanzerPositionName(m_LabelPositionName, type, string.Empty);

		if (m_CharaData == null || m_CharaData.character_id <= 0)
		{
			GameObjectExtension.SafeActive( m_ObjStatus	, false );
			GameObjectExtension.SafeActive( m_ObjEmpty	, true );

			// Captain, gunner and driver are labelled as required; every other seat type is
			// labelled as placeable.
			switch(type)
			{
			case LantaTec.ESeatType.eCaptain:	// キャプテンはいないとだめです
				m_LabelEmpty.SafeText("必須");
				break;
			case LantaTec.ESeatType.eGunner:	// 砲撃手もいないとだめです
				m_LabelEmpty.SafeText("必須");
				break;
			case LantaTec.ESeatType.eDriver:	// 運転手もいないとだめです
				m_LabelEmpty.SafeText("必須");
				break;
			default: // それ以外はいなくても大丈夫です　のでいないときは配置できます。
				m_LabelEmpty.SafeText("配置可");
				break;
			}
		}
		else
		{
			GameObjectExtension.SafeActive( m_ObjStatus	, true );
			GameObjectExtension.SafeActive( m_ObjEmpty	, false );

			m_LabelCharaName.SafeText( data.name );

			m_GroupLevel.SetTitleValue("Lv.",data.level);

			// Unlike the SeatData overload, this path does not update the rarity stars, so they
			// keep whatever state they had before.
			m_TexChara.mainTexture = m_DefaultTexture;

			// キャラの情報が取得できているならアイコンを変更する
			AppUtil.ChangeCharaTexture(m_TexChara, m_CharaData.resource, LantaTec.ECharaTextureType.eFIconL, m_CharaData.resource_type);
		}
	}

	/// <summary>
	/// ボタンが押された時
	/// </summary>
	public void OnClickButton()
	{
		if( m_ClickButtonFunction != null )
		{
			// m_SeatData is null when only the seat-type overload has ever been used on this icon.
			if( m_SeatData == null)
			{
				// 艦長などの都合上 SeatData に対応できない時用の仕様
				// （ダイアログでの操作中など）
				LantaTec.SeatData seat = new LantaTec.SeatData();
				// The temporary seat carries only the position number, round-tripped from
				// m_SeatType, so callbacks get a consistent seat shape.
				seat.position_no =(int) m_SeatType;
				m_ClickButtonFunction( seat , m_CharaData );
			}
			else
			{
				m_ClickButtonFunction( m_SeatData , m_CharaData );
			}
		}
	}

	/// <summary>
	/// 長押し押された時
	/// </summary>
	private void OnLongPress()
	{
		if( m_LongPressFunction != null )
		{
			// Passes the stored character, which may be null for an empty slot.
			m_LongPressFunction( m_CharaData );
		}
	}

	/// <summary>
	/// トグルが変更された時
	/// </summary>
	public void OnToggleChangeValue()
	{
		if( m_ToggleChangeValueFunction != null )
		{
			// Sends the seat type with the toggle's current value, which SetData initialised from
			// lock_recommend.
			m_ToggleChangeValueFunction( m_SeatType, m_ToggleLock.value );
		}
	}
}
