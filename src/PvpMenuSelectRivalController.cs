/*
 * Lists battle rooms in one of three display modes and reacts to taps on them. SetData stores the
 * mode and room array and fills the ListItemAdapter through CreateList. It shows a mode-specific
 * placeholder when there are no rooms and updates the condition label from the scene's search
 * recruit type. Tapping a room in a rival mode records the choice in PvpMenuCtrlParam and moves to
 * another menu. Tapping an unregistered entry in log mode asks about a friend request, which runs
 * as a coroutine and confirms success with an OK dialog. The condition button opens the shared
 * condition selector in search mode.
 */
using UnityEngine;
using System.Collections;
using DrariLia;

public class PvpMenuSelectRivalController : AppWindowBase, IWindowController
{
	[DisplayName("ListItemAdapter")]					[SerializeField]		private ListItemAdapter			m_Adapter			= null;
	[DisplayName("データがない場合親オブジェクト")]	[SerializeField]		private GameObject				m_objNonData		= null;
	[DisplayName("データがない場合ラベル")]			[SerializeField]		private UILabel					m_uiNonDataText		= null;
	[DisplayName("データがない場合影ラベル")]			[SerializeField]		private UILabel					m_uiNonDataTextShadow		= null;
	[DisplayName("条件設定ボタンオブジェクト")]			[SerializeField]		private GameObject				m_objCondition		= null;
	[DisplayName("条件設定ラベル")]					[SerializeField]		private UILabel				m_uiConditionLabel	= null;


	/// <summary>
	/// Decides both the list item layout and how OnClickButtonListItem reacts.
	/// </summary>
	private PvpMenuUserListItem.EDispMode		m_DispMode		= PvpMenuUserListItem.EDispMode.eLog;
	private BattleRoomData[]						m_RoomList		= null;
	/// <summary>
	/// Index into m_RoomList of the room whose owner the pending friend request targets; set before
	/// the yes/no dialog opens and read after the server replies.
	/// </summary>
	private int									m_RoomIndex_Friend;

	/// <summary>
	/// OK dialog, kept apart from the yes/no dialog in m_Dialog2 so each keeps its own button type;
	/// both are created on first use.
	/// </summary>
	private AppDialog							m_Dialog		= null;
	private AppDialog							m_Dialog2		= null;



	//----------------------------------------------------------------
	// 起動通知.
	//----------------------------------------------------------------
	public void	Enable()
	{
		gameObject.SetActive(true);
	}

	//----------------------------------------------------------------
	// 終了通知.
	//----------------------------------------------------------------
	public void	Disable()
	{
		gameObject.SetActive(false);
	}

	//----------------------------------------------------------------
	/*!
	 *	@brief	初期化
	 */
	//----------------------------------------------------------------
	public void SetData(PvpMenuUserListItem.EDispMode dispMode, BattleRoomData[] roomList)
	{
		switch(dispMode)
		{
		case PvpMenuUserListItem.EDispMode.eRival:
			m_MenuData.text = TextData.GetText("PvpMenu", 180170);
			m_TelopData.text = TextData.GetText("Telop", 300044);

			// The condition button appears only in eRivalCondition.
			m_objCondition.SetActive(false);
			break;
		case PvpMenuUserListItem.EDispMode.eRivalCondition:
			m_MenuData.text = TextData.GetText("PvpMenu", 180170);
			m_TelopData.text = TextData.GetText("Telop", 300042);

			m_objCondition.SetActive(true);
			break;
		// Any unlisted mode is treated like eLog.
		case PvpMenuUserListItem.EDispMode.eLog:
		default:
			m_MenuData.text = TextData.GetText("PvpMenu", 180180);
			m_TelopData.text = TextData.GetText("Telop", 300045);

			m_objCondition.SetActive(false);
			break;
		}

		SettingMenu();

		// Mode and list must be stored before CreateList, which reads both fields.
		m_DispMode	= dispMode;
		m_RoomList	= roomList;
		
		CreateList();

		// A null array and an empty array both count as no data.
		if(m_RoomList == null || m_RoomList.Length <= 0)
		{
			m_objNonData.SetActive(true);

			switch(dispMode)
			{
			case PvpMenuUserListItem.EDispMode.eRival:
			case PvpMenuUserListItem.EDispMode.eRivalCondition:
				UILabelExtension.SafeText(m_uiNonDataText, TextData.GetText("PvpMenu", 180500));
				UILabelExtension.SafeText(m_uiNonDataTextShadow, TextData.GetText("PvpMenu", 180500));
				break;
			case PvpMenuUserListItem.EDispMode.eLog:
			default:
				UILabelExtension.SafeText(m_uiNonDataText, TextData.GetText("PvpMenu", 180501));
				UILabelExtension.SafeText(m_uiNonDataTextShadow, TextData.GetText("PvpMenu", 180501));
				break;
			}
		}
		else
		{
			m_objNonData.SetActive(false);
		}

		// Runs even when the condition button is hidden.
		SetSortText();
	}

	private void CreateList()
	{
		if(m_Adapter != null)
		{
			if(m_RoomList != null)
			{
				int											roomcount		= m_RoomList.Length;
				// One item per room, each carrying the current mode, its room and the shared click
				// handler, which receives the item's id.
				PvpMenuUserListItem.Data[]				data			= new PvpMenuUserListItem.Data[roomcount];
				for(int i=0; i<roomcount; i++)
				{
					data[i].mode			= m_DispMode;
					data[i].roomData		= m_RoomList[i];
					data[i].onClickFunction	= OnClickButtonListItem;
				}

				m_Adapter.Create<PvpMenuUserListItem.Data>(data);
			}
			else
			{
				// A null list clears the items; an empty array goes through Create with zero items
				// instead.
				m_Adapter.Clear();
			}
		}
	}


	//----------------------------------------------------------------
	// リストアイテムが押された.
	//----------------------------------------------------------------
	private void OnClickButtonListItem(int id)
	{
		switch(m_DispMode)
		{
		case PvpMenuUserListItem.EDispMode.eRival:
		case PvpMenuUserListItem.EDispMode.eRivalCondition:
			{
				PvpMenuScene		scene	= SceneBase.Instance as PvpMenuScene;
				// The rival branch looks the room up in the scene's server room list at index id,
				// and a nonzero enemy_id selects the dummy path.
				bool							bDummy	= scene.m_ServerData.m_RoomList[id].enemy_id != 0;
				PvpMenuScene.PvpMenuCtrlParam	cparam	= scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
				if(cparam != null)
				{
					cparam.m_Mode		= bDummy ? PvpMenuScene.EMode.eRivalDummy : PvpMenuScene.EMode.eRivalSelect;
					cparam.m_RoomIndex	= id;
				}

				if(bDummy == true)
				{
					// ダミー戦.
					cparam.m_DummyEnemyId		= scene.m_ServerData.m_RoomList[id].enemy_id;
					cparam.m_CreateRoleType		= scene.m_ServerData.m_RoomList[id].rule_type;
					cparam.m_CreateRecruitType	= scene.m_ServerData.m_RoomList[id].recruit_type;
					cparam.m_Password			= string.Empty;	// 簡易.

					scene.OpenMenuAnimWait(14, false);
				}
				else
				{
					// 実プレイヤー戦.
					scene.OpenMenuAnimWait(6, false);
				}
			}
			break;
		case PvpMenuUserListItem.EDispMode.eLog:
			{
				// Only rooms whose register flag is false offer a friend request; other taps do
				// nothing.
				if(m_RoomList[id].register == false)
				{
					m_RoomIndex_Friend	= id;
					OpenDialogYesNo(TextData.GetText("Friend", 130300), CMNUtil.StrFormat(TextData.GetText("Friend", 130310), m_RoomList[id].owner_profile.name), OnClickButtonRequest);
					
				}
			}
			break;
		}
	}


	//----------------------------------------------------------------
	// フレンド申請ダイアログが押された.
	//----------------------------------------------------------------
	private void OnClickButtonRequest(int result)
	{
		switch(result)
		{
		// Only result 1 starts the request; any other result ends without action.
		case 1:		// はい.
			{
				PvpMenuScene		scene	= SceneBase.Instance as PvpMenuScene;
				if(scene != null)
				{
					StartCoroutine(yieldRequestFriendRequest());
				}
			}
			break;
		default:	// いいえ. or ダイアログ外部が押された.
			{
			}
			break;
		}
	}
	private IEnumerator yieldRequestFriendRequest()
	{
		PvpMenuScene		scene	= SceneBase.Instance as PvpMenuScene;
		if(scene != null)
		{
			scene.RequestFriendSendRequest(m_RoomList[m_RoomIndex_Friend].owner_profile.user_id, m_RoomList[m_RoomIndex_Friend].owner_profile.name);
			// Waits for the scene's request to finish before checking its response.
			yield return StartCoroutine(scene.RequestWait());
			// On a missing or failed response nothing further is shown.
			if(scene.m_ServerData.m_Response != null && scene.m_ServerData.m_Response.isSuccess == true)
			{
				// Pressing this dialog's button opens menu 7 through OnClickButtonRequestOK,
				// whatever result it passes.
				OpenDialog(TextData.GetText("Friend", 130320)
						 , CMNUtil.StrFormat(TextData.GetText("Friend", 130330), m_RoomList[m_RoomIndex_Friend].owner_profile.name)
						 , TextData.GetText("System", 10101)
						 , OnClickButtonRequestOK);
			}
		}
	}

	//----------------------------------------------------------------
	// フレンド申請OKダイアログが押された.
	//----------------------------------------------------------------
	private void OnClickButtonRequestOK(int result)
	{
		AppScene		scene	= SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(7, false);
	}

	//----------------------------------------------------------------
	/*!
	 *	@brief	条件設定ボタンが押された.
	 */
	//----------------------------------------------------------------
	public void OnClickCondition()
	{
		PvpMenuScene		scene	= SceneBase.Instance as PvpMenuScene;
		scene.OpenSelectCondition(TextData.GetText("PvpMenu", 180210), PvpMenuSelectConditionController.EType.eSearch, OnClickConditionOK);
	}
	
	//----------------------------------------------------------------
	/*!
	 *	@brief	条件設定のOKボタンが押された.
	 */
	//----------------------------------------------------------------
	private void OnClickConditionOK()
	{
		// Refreshes the label before moving on, since the selector may have changed the recruit
		// type.
		SetSortText();

		AppScene		scene	= SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(4, false);
	}

	//----------------------------------------------------------------
	/*!
	 *	@brief	条件テキストの更新
	 */
	//----------------------------------------------------------------
	private void SetSortText()
	{
		PvpMenuScene					scene			= SceneBase.Instance as PvpMenuScene;
		PvpMenuScene.PvpMenuCtrlParam	cparam			= scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
		string							str;

		// 0 shows the all text. Type n reads key 180400 + n - 1, e.g. type 3 reads 180402, the
		// same key ReceiveLinkPrefab uses for condition button 2.
		if(cparam.m_RecruitType == 0)
		{
			str	= TextData.GetText("PvpMenu", 180399);
		}
		else
		{
			str	= TextData.GetText("PvpMenu", 180400 + (cparam.m_RecruitType - 1));
		}
		
		UILabelExtension.SafeText(m_uiConditionLabel, str);
	}

	//--------------------------------------------------------------
	/*
	 * ダイアログ開く.
	 */
	//--------------------------------------------------------------
	public AppDialog	OpenDialog(string title, string mess, string buttonText, System.Action<int> func = null)
	{
		if(m_Dialog == null)
		{
			Camera						cam				= SceneBase.Instance.UICamera();
			m_Dialog	= AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogWindowYesNo", (cam != null) ? cam.transform.Find("Panel") : null);
		}
		
		m_Dialog.SetData(title, mess);
		// Assigned on every call, so omitting func clears a callback left from an earlier use.
		m_Dialog.ButtonFunction	= func;
		m_Dialog.SetButtonText(buttonText);

		m_Dialog.Open();

		return m_Dialog;
	}

	/// <summary>
	/// Yes/no counterpart of OpenDialog, built once and reused; it sets no button text.
	/// </summary>
	public AppDialog	OpenDialogYesNo(string title, string mess, System.Action<int> func)
	{
		if(m_Dialog2 == null)
		{
			Camera						cam				= SceneBase.Instance.UICamera();
			m_Dialog2	= AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", (cam != null) ? cam.transform.Find("Panel") : null);
		}
		
		m_Dialog2.SetData(title, mess);
		m_Dialog2.ButtonFunction	= func;

		m_Dialog2.Open();
		
		return m_Dialog2;
	}
}
