/*
 * Runs the shop scene. Start reads the menu id and control param from the scene parameters,
 * creating the param if none was passed, then starts Create. Create requests the shop init data
 * and waits for it, loads the BGM, and loads the top voice when the server sends one. Only then
 * does it open the requested menu. Each server request follows one pattern: increment
 * m_requestCheck and send. The callback stores the result, writes the response into
 * m_SceneParam.m_Response, and decrements the counter. Purchase callbacks also refresh the cached
 * m_ShopInitData and the panzer soul total in the header.
 */
using UnityEngine;
using System.Collections;
using LantaTec;

public class ShopScene : AppScene
{
	/// <summary>
	/// These values are the int menu ids held in m_MenuId. The Ex entries open the top window and
	/// then act as though the matching top button was pressed.
	/// </summary>
	public enum EMenu
	{
		eTop = 0,
		eList,
		eChargeBullet,
		ePanzerEx,
		ePanzerPartsEx,
		eCharacterEx,
		eRepairEx,
	}

	/// <summary>
	/// Control state shared with the menu windows. m_Response holds the last response from any shop
	/// request, whether it succeeded or failed.
	/// </summary>
	public class ShopCtrlParam : AppScene.CtrlParam
	{
		public HttpMsgPackRequest m_Response;
		public VoiceDataGroup m_TopVoice;
		public bool m_PlayTopVoice;
	}

	public class ShopServerData
	{
		public ResponseData_ShopInit	m_ShopInitData;
		public ShopStoneProduct[] m_ProductList;
        public SceneVoiceData topVoiceData;
	}

	private ShopTopController m_CtrlTop;
	private ShopListController m_CtrlList;

	[HideInInspector]
	public ShopCtrlParam m_SceneParam = new ShopCtrlParam();
	[HideInInspector]
	public ShopServerData	m_ServerData = new ShopServerData();

	protected override void Start()
	{
		base.Start();

		CMNDebug.Log( "Shop Start" );

		m_MenuId = GetSceneParamMenuId();
		// The cast gives null when no param was passed or it has another type. A fresh param is
		// then created and stored back with SetSceneParamCtrl.
		m_SceneParam = ( GetSceneParamCtrl() ) as ShopCtrlParam;
		if( m_SceneParam == null )
		{
			m_SceneParam = new ShopCtrlParam();
			SetSceneParamCtrl( m_SceneParam );
		}

		// History is recorded only when the scene was not reached by going back.
		StartCoroutine( Create( !GetSceneParamBackEnable() ) );
	}

	protected IEnumerator Create( bool historyEnable = true )
	{
		EMenu menu = (EMenu)m_MenuId;

		RequestShopInit();
		// RequestShopInit raises m_requestCheck before RequestWait runs, so the wait covers this
		// request.
		yield return StartCoroutine( RequestWait() );

		AppSystem.Instance.ShowLoading( false );

		yield return StartCoroutine( DrariLia.SoundManager.yieldGetSoundData("everyday_theme", DrariLia.SoundType.BGM, FinishLoadBGM) );

		// The top voice is loaded only when the server sent voice data with a non-empty list
		// resource.
		if( m_ServerData.topVoiceData != null && false == string.IsNullOrEmpty( m_ServerData.topVoiceData.list_resource ) )
		{
			yield return StartCoroutine( this.LoadVoiceList<CommonCharaVoiceList>( m_ServerData.topVoiceData.list_resource, LantaTec.ECharaVoiceType.eCommon, this.gameObject, false ) );
			var voice_list = this.GetLoadVoiceList<CommonCharaVoiceList>();
			if( voice_list != null )
			{
				this.m_SceneParam.m_TopVoice = new VoiceDataGroup()
				{
					voice_data = m_ServerData.topVoiceData,
					voice_list = voice_list,
				};
				// The voice is marked to play only after the voice list has loaded successfully.
				this.m_SceneParam.m_PlayTopVoice = true;
			}
		}

		// The menu opens only after the server data and the voice are ready, so the windows can
		// read m_ServerData when they open.
		OpenMenu( m_MenuId, m_SceneParam, historyEnable );

		AppSystem.Instance.HideLoading();

		StartCoroutine( AfterStart() );
	}

	void FinishLoadBGM( DrariLia.SoundData data )
	{
		DrariLia.BGMPlayer.Play( data );
	}

	public override void OpenMenu( int menuId, CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
	{
        EMenu menu = (EMenu)menuId;
        switch( menu )
        {
            case EMenu.eChargeBullet:
                // The Ex menus skip base.OpenMenu and leave m_PlayTopVoice unchanged.
                AddMenu( OpenTop() );
                m_CtrlTop.OnClickButton_ChargeBullet();
                break;

            case EMenu.ePanzerEx:
                AddMenu( OpenTop() );
                m_CtrlTop.OnClickButton_PanzerEx();
                break;

            case EMenu.ePanzerPartsEx:
                AddMenu( OpenTop() );
                m_CtrlTop.OnClickButton_PanzerPartsEx();
                break;

            case EMenu.eCharacterEx:
                AddMenu( OpenTop() );
                m_CtrlTop.OnClickButton_CharacterEx();
                break;

            case EMenu.eRepairEx:
                AddMenu( OpenTop() );
                m_CtrlTop.OnClickButton_RepairEx();
                break;

            default:
                // Ids other than eTop and eList reach base.OpenMenu but open no window here.
                base.OpenMenu( menuId, ctrlParam, historyEnable, closeEnable );
                menu = (EMenu)menuId;
                switch(menu)
                {
                    case EMenu.eTop:
                        AddMenu(OpenTop());
                        break;
                    case EMenu.eList:
                        AddMenu (OpenList ());
                        break;
                }
                // The flag is cleared after the window's SetData has run. The first top opening
                // from Create can still see true, and later openings see false.
                this.m_SceneParam.m_PlayTopVoice = false;
                break;

        }
	}

	public override void OpenMenu( int menuId, bool historyEnable = true, bool closeEnable = true )
	{
		// Uses the scene's own m_SceneParam as the control param.
		OpenMenu( menuId, m_SceneParam, historyEnable, closeEnable );
	}

	public override void CloseMenu(SceneParam prm)
	{
		base.CloseMenu(prm);
	}

	WindowBase	OpenTop()
	{
		// The window is created once from its LinkPrefab and reused. Open and SetData run on every
		// call. If the prefab lookup fails, this returns null.
		if( m_CtrlTop == null )
		{
			LinkPrefab lp = GetLinkPrefab( "ShopTop" );
			if( lp != null )
			{
				GameObject obj = lp.Create();
				m_CtrlTop = obj.GetComponent<ShopTopController>();
			}
		}
		if( m_CtrlTop != null )
		{
			m_CtrlTop.Open();
			m_CtrlTop.SetData();
		}
		return m_CtrlTop;
	}

	public WindowBase	OpenList()
	{
		if( m_CtrlList == null )
		{
			LinkPrefab lp = GetLinkPrefab( "CmnShopPanzerSoul" );
			if( lp != null )
			{
				GameObject obj = lp.Create();
				m_CtrlList = obj.GetComponent<ShopListController>();
			}
		}
		if( m_CtrlList != null )
		{
			m_CtrlList.Open();
			// The shared list window is opened in SHOP mode with a null second argument.
			m_CtrlList.SetData( ShopListController.SHOP_MODE.SHOP, null );
		}
		return m_CtrlList;
	}

	#region サーバー通信

	private void RequestShopInit()
	{
		// The counter is raised before sending, so a wait that starts right after this call sees
		// the request as pending.
		m_requestCheck++;
		HttpRequestManager.Request( HttpRequestDefine.SHOP_INIT, null, ResponseShopInit );
	}
	private void ResponseShopInit(HttpMsgPackRequest response)
	{
		if( response.isSuccess )
		{
			ResponseData_ShopInit data = response.GetResponseData<ResponseData_ShopInit>();
			
			m_ServerData.m_ShopInitData = data;

			// The user data is corrected before it is handed to the front menu.
			data.user_data.Init();	// データを補正する(クリティカル対策
			FrontMenu.SetUserParam( data.user_data );

            m_ServerData.topVoiceData = data.voice;
            // True only when a voice group already exists from an earlier load. On the first load
            // it is false, and Create sets it after loading the voice.
            m_SceneParam.m_PlayTopVoice = (m_SceneParam.m_TopVoice != null);
        }

		// The response is stored even on failure, so windows can check isSuccess.
		m_SceneParam.m_Response = response;

		m_requestCheck--;
	}

	public void RequestShopUserRecoverStamina()
	{
		m_requestCheck++;
		HttpRequestManager.Request( HttpRequestDefine.SHOP_USER_RECOVER_STAMINA, null, ResponseShopUserRecoverStamina );
	}
	private void ResponseShopUserRecoverStamina(HttpMsgPackRequest response)
	{
		if( response.isSuccess )
		{
			ResponseData_ShopUserRecoverStamina data = response.GetResponseData<ResponseData_ShopUserRecoverStamina>();

			// 仮想通貨データ更新
			m_ServerData.m_ShopInitData.vmoney_data = data.vmoney_data;
			// スタミナ回復
			m_ServerData.m_ShopInitData.user_data.stamina = m_ServerData.m_ShopInitData.user_data.stamina_max;

			UserInfoController ctrl = FrontMenu.GetUserParamController();
			// The header's panzer soul total is updated from the new vmoney total.
			ctrl.SetPanzerSoul( data.vmoney_data.vmoney_total, "panzersoul_consume" );
		}

		m_SceneParam.m_Response = response;

		m_requestCheck--;
	}

	/// <summary>
	/// 戦車在庫追加
	/// </summary>
	public void RequestShopExtendTankInventory()
	{
		m_requestCheck++;
		HttpRequestManager.Request( HttpRequestDefine.SHOP_EXTEND_TANK_INVENTORY, null, ResponseShopExtendTankInventory );
	}
	private void ResponseShopExtendTankInventory(HttpMsgPackRequest response)
	{
		if( response.isSuccess )
		{
			ResponseData_ShopExtendTankInventory data = response.GetResponseData<ResponseData_ShopExtendTankInventory>();

			// 仮想通貨データ更新
			m_ServerData.m_ShopInitData.vmoney_data = data.vmoney_data;
			// 戦車在庫数最大設定
			m_ServerData.m_ShopInitData.tank_manage.tank_num_max = data.tank_num_max_after;

			UserInfoController ctrl = FrontMenu.GetUserParamController ();
			ctrl.SetPanzerSoul (data.vmoney_data.vmoney_total, "panzersoul_consume");
		}

		m_SceneParam.m_Response = response;

		m_requestCheck--;
	}

	/// <summary>
	/// 戦車パーツ在庫追加
	/// </summary>
	public void RequestShopExtendTankPartsInventory()
	{
		m_requestCheck++;
		HttpRequestManager.Request( HttpRequestDefine.SHOP_EXTEND_PARTS_INVENTORY, null, ResponseShopExtendTankPartsInventory );
	}
	private void ResponseShopExtendTankPartsInventory(HttpMsgPackRequest response)
	{
		if( response.isSuccess )
		{
			ResponseData_ShopExtendTankPartsInventory data = response.GetResponseData<ResponseData_ShopExtendTankPartsInventory>();

			// 仮想通貨データ更新
			m_ServerData.m_ShopInitData.vmoney_data = data.vmoney_data;
			// 戦車パーツ在庫数最大設定
			m_ServerData.m_ShopInitData.tank_manage.parts_num_max = data.parts_num_max_after;

			UserInfoController ctrl = FrontMenu.GetUserParamController ();
			ctrl.SetPanzerSoul (data.vmoney_data.vmoney_total, "panzersoul_consume");
		}

		m_SceneParam.m_Response = response;

		m_requestCheck--;
	}

	/// <summary>
	/// 生徒在庫追加
	/// </summary>
	public void RequestShopExtendCharaInventory()
	{
		m_requestCheck++;
		HttpRequestManager.Request( HttpRequestDefine.SHOP_EXTEND_CHARA_INVENTORY, null, ResponseShopExtendCharaInventory );
	}
	private void ResponseShopExtendCharaInventory(HttpMsgPackRequest response)
	{
		if( response.isSuccess )
		{
			ResponseData_ShopExtendCharaInventory data = response.GetResponseData<ResponseData_ShopExtendCharaInventory>();

			// 仮想通貨データ更新
			m_ServerData.m_ShopInitData.vmoney_data = data.vmoney_data;
			// 生徒在庫数最大設定
			m_ServerData.m_ShopInitData.card_manage.card_num_max = data.card_num_max_after;

			UserInfoController ctrl = FrontMenu.GetUserParamController ();
			ctrl.SetPanzerSoul (data.vmoney_data.vmoney_total, "panzersoul_consume");
		}

		m_SceneParam.m_Response = response;

		m_requestCheck--;
	}

	/// <summary>
	/// 修理スロット追加
	/// </summary>
	public void RequestShopExtendTankRepairSlot()
	{
		m_requestCheck++;
		HttpRequestManager.Request( HttpRequestDefine.SHOP_EXTEND_TANK_REPAIR_SLOT, null, ResponseShopExtendTankRepairSlot );
	}
	private void ResponseShopExtendTankRepairSlot(HttpMsgPackRequest response)
	{
		if( response.isSuccess )
		{
			ResponseData_ShopExtendTankRepairSlot data = response.GetResponseData<ResponseData_ShopExtendTankRepairSlot>();

			// 仮想通貨データ更新
			m_ServerData.m_ShopInitData.vmoney_data = data.vmoney_data;
			// 修理スロット数設定
			m_ServerData.m_ShopInitData.tank_repair_num_max = data.tank_repair_num_max;
			// 追加時に必要だった戦車魂
			m_ServerData.m_ShopInitData.tank_repair_extend_vmoney_value = data.tank_repair_extend_vmoney_value;

			UserInfoController ctrl = FrontMenu.GetUserParamController ();
			ctrl.SetPanzerSoul (data.vmoney_data.vmoney_total, "panzersoul_consume");
		}

		m_SceneParam.m_Response = response;

		m_requestCheck--;
	}

	#endregion
}
