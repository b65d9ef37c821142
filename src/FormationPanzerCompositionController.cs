/*
 * Lets the player pick a panzer for the team being edited, from the panzers in the server data.
 * SetData stores the server data and control parameters and marks every panzer already placed in
 * the temporary platoon. It then fills the list adapter through CreateList, which filters by the
 * refine type kept in RuntimeData. Tapping an item compares it in the status display and enables
 * the decide button. Decide writes the choice into the temporary platoon's teams, and back asks
 * for confirmation while a choice is pending. The sort window writes its choices into RuntimeData
 * and rebuilds or re-sorts the list.
 */
using UnityEngine;
using DrariLia;
using LantaTec;
using System;
using System.Collections.Generic;

public class FormationPanzerCompositionController : AppWindowBase, IWindowController
{
							[SerializeField]					[DisplayNameAttribute("ListItemAdapter")]					private ListItemAdapter m_Adapter;
	[DisplayNameAttribute("チーム名")]                                                                                                                                                              [SerializeField]                    private UILabel         m_LabelTeamName;
	[DisplayNameAttribute("フラッグ")]                                                                                                                                                              [SerializeField]                    private GameObject      m_ObjFlag;
							[SerializeField]					[DisplayNameAttribute("DisplayPanzerStatus")]					private DisplayPanzerStatus	m_Status;
	[DisplayNameAttribute("ソートボタンラベル")]                                                                                                                                                    [SerializeField]                    private UILabel         m_LabelSortButton;
	[DisplayNameAttribute("決定ボタン")]                                                                                                                                                            [SerializeField]                    private UIButton        m_ButtonDecide;
	[DisplayNameAttribute("Nothing(GameObject)")]				[SerializeField]					private GameObject	m_ObjNothing;
								/// <summary>
								/// Found in Awake among the children of m_ObjNothing, so it stays
								/// null when that object is not assigned.
								/// </summary>
								private UILabel				m_LabelNothing;
								private FormationScene.FormationServerData	m_ServerData;
								private FormationScene.FormationCtrlParam	m_CtrlParam;
								private CmnSortController                       m_CtrlSort;

								/// <summary>
								/// Panzer data of the team being edited, or null when there is no
								/// team data.
								/// </summary>
								private PanzerData				m_PanzerData;
								/// <summary>
								/// Confirmation dialog, created on the first guarded back press and
								/// reused afterwards.
								/// </summary>
								private AppDialog				m_Dialog;





override public void Awake()
{
	base.Awake();

	if (m_ObjNothing != null) m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
}

public void Enable()
{
	gameObject.SetActive(true);
}

public void Disable()
{
	gameObject.SetActive(false);
}

					/// <summary>
					/// Clears IsAffiliationPlatoon on every panzer, then sets it again for each
					/// non-empty team in the temporary platoon whose tank id is a dictionary key.
					/// The flag therefore follows the platoon being edited. If either input is null
					/// it returns before clearing, so the old flags stay.
					/// </summary>
					private     void SetAffiliationPlatoon()
			{
				if (m_ServerData == null || m_CtrlParam == null) return;
				
											foreach (KeyValuePair<int, PanzerData> panzer in m_ServerData.m_DictPanzer)
				panzer.Value.IsAffiliationPlatoon = false;
				
											PlatoonData platoon = m_CtrlParam.m_PlatoonTempData;
				if (platoon != null)
				{
					foreach (TeamData team in platoon.teamArray)
					{
						if (!team.panzer.IsEmpty)
						{
													int tank_id = team.panzer.TankId;
							if (m_ServerData.m_DictPanzer.ContainsKey(tank_id)) m_ServerData.m_DictPanzer[tank_id].IsAffiliationPlatoon = true;
						}
					}
				}
			}

/// <summary>
/// Server data and parameters must be stored before SetAffiliationPlatoon and CreateList run,
/// because both read them. CreateList reads m_ServerData.m_DictPanzer without a null check.
/// </summary>
public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
{
	SettingMenu();
	// The header's back button is routed to OnClickButtonBack so a pending choice can be confirmed
	// before leaving.
	if (CMNBehaviour<FrontMenu>.Instance != null) CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = OnClickButtonBack;

	m_ServerData = serverData;
	m_CtrlParam  = ctrlParam;

	SetAffiliationPlatoon();

	int		team_no		= m_CtrlParam != null ? m_CtrlParam.m_TeamNo   : 0;
	TeamData	team_data	= m_CtrlParam != null ? m_CtrlParam.m_TeamData : null;
	
	AppUtil.DispTeamName(m_LabelTeamName, team_no);
	m_ObjFlag.SafeActive(team_data != null ? team_data.Flag : false);

	m_PanzerData	= team_data != null ? team_data.panzer.data : null;

	// Passing null as the second panzer shows only the current panzer, with nothing to compare
	// against yet.
	if (m_Status != null) m_Status.SetData(m_PanzerData, null);

		CreateList();

	m_LabelSortButton.SafeText(GetSortTypeName(RuntimeData.FormationPanzerSortTypePanzer));

	// Decide stays disabled until a list item is tapped in OnClickButtonListItem.
	if (m_ButtonDecide != null) m_ButtonDecide.SetEnableAll(false);

	if (AppUtil.IsNeedTutorial(74)) PlayTutorial(74, "formation_panzer");
}


/// <summary>
/// Only panzers with IsOrganization are listed, then the refine type filters them. For example,
/// with three such panzers of which one IsFailure, eMaxHp lists two. eAffiliation drops panzers
/// flagged by SetAffiliationPlatoon, and any other refine value keeps all of them.
/// </summary>
private void CreateList()
{
	if (m_Adapter != null)
	{
		m_Adapter.Clear();
		
		int	refine_type = RuntimeData.FormationPanzerSortTypeRefine;

		List<PanzerData>	list = new List<PanzerData>();
		
		foreach (KeyValuePair<int, PanzerData> temp in m_ServerData.m_DictPanzer)
		{
			PanzerData	data = temp.Value;
			
			if (data.IsOrganization)				// 組織状態のみ
			{
				switch ((ESortTypeRefine)refine_type)
				{
					case ESortTypeRefine.eMaxHp:		// 大破は除く
						if (!data.IsFailure)		list.Add(data);
						break;
					case ESortTypeRefine.eAffiliation:	// 編成中を除く
						if (!data.IsAffiliationPlatoon)	list.Add(data);
						break;
					default:				list.Add(data);
						break;
				}
			}
		}
		int	size	= list.Count;

		if (size > 0)
		{
			// Every item gets the same platoon, callbacks and current tank id (0 when the team has
			// no panzer data), and starts unselected.
			FormationPanzerCompositionListItem.Data[] array = new FormationPanzerCompositionListItem.Data[size];
			
			int	i = 0;
			foreach (PanzerData temp in list)
			{
				array[i].platoonData	= m_CtrlParam.m_PlatoonTempData;
				array[i].data		= temp;
				array[i].onClickButton	= OnClickButtonListItem;
				array[i].onLongPress	= OnLongPressListItem;
				array[i].tank_id	= m_PanzerData != null ? m_PanzerData.tank_id : 0;
				array[i].selected	= false;
				i++;
			}
			m_Adapter.Create <FormationPanzerCompositionListItem.Data>(array, FormationPanzerCompositionListItem.Compare);

			m_ObjNothing.SafeActive(false);
		}
		else
		{
			// With no panzer left after filtering, the adapter stays cleared and a text from the
			// Formation table is shown instead.
			m_ObjNothing.SafeActive(true);
			m_LabelNothing.SafeText(TextData.GetText("Formation", 60500));
		}
	}
}

#region ボタン

/// <summary>
/// Takes the first adapter item whose selected flag is set and marks it as in the platoon. It then
/// looks in the temporary platoon for the team already holding that tank id.
/// </summary>
public void OnClickButtonDecide()
{
	// 選択したパンツァー
	PanzerData	select_panzer = null;
	
	for (int i = 0, size = m_Adapter.ItemCount; i < size; i++)
	{
		FormationPanzerCompositionListItem.Data data = (FormationPanzerCompositionListItem.Data)m_Adapter[i];
		
		if (data.selected)
		{
			select_panzer	= data.data;
			select_panzer.IsAffiliationPlatoon = true;
			break;
		}
	}
	
	TeamData	select      = m_CtrlParam.m_TeamData;

	TeamData	team_temp   = null;
	PlatoonData     platoon_temp    = m_CtrlParam.m_PlatoonTempData;
	
	if (select_panzer != null)
	{
		foreach (TeamData team in platoon_temp.teamArray)
		{
			if (team				!= null &&
			    team.panzer				!= null &&
				team.panzer.data		!= null &&
				team.panzer.data.tank_id	== select_panzer.tank_id)
			{
				team_temp	= team;
				break;
			}
		}
	}
	
	// When the team has a panzer, the two teams swap. For example, editing team 1 with A and
	// choosing B from team 3 leaves team 3 with A and team 1 with B.
	if (m_PanzerData != null)
	{
		if (team_temp != null) team_temp.SetPanzer(m_PanzerData);
													select.SetPanzer(select_panzer);
	}
	else
	{
		// With no panzer data, assignment happens only if the slot is empty. The team that held
		// the chosen panzer is broken up before the panzer moves here.
		if (select.panzer.IsEmpty)
		{
			if (team_temp != null)
							team_temp.BreakUp();
						select.SetPanzer(select_panzer);
		}
	}
			
	// Marks the team as edited before returning through the scene's back history.
	m_CtrlParam.m_EditTeamFlag = true;

	FormationScene	scene = SceneBase.Instance as FormationScene;
	
	scene.ChangeBackHistory(true);
}

/// <summary>
/// The sort window is created from the CmnSort prefab on the first call and reused afterwards. Each
/// open passes options marked with the current RuntimeData choices and creates a half-transparent
/// black background under the window's parent.
/// </summary>
public void OnClickButtonSort()
{
	GameObject	obj	= null;

	if (m_CtrlSort == null)
	{
		FormationScene	scene = SceneBase.Instance as FormationScene;
		obj			= scene.CreateLinkPrefab("CmnSort");
		m_CtrlSort		= obj.GetComponent <CmnSortController>();
	}
	else
	{
		obj			= m_CtrlSort.gameObject;
	}
	
	GameObject	parent		= obj.transform.parent.gameObject;

	m_CtrlSort.SetData  (GetSortParamCheckBox (RuntimeData.FormationPanzerSortTypeRefine),
			     GetSortParamButton   (RuntimeData.FormationPanzerSortTypePanzer),
			     OnClickButtonSortDecide);

	m_CtrlSort.BackGround	= AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), parent);
	m_CtrlSort.Open();
}

/// <summary>
/// The choices are kept in RuntimeData, so they remain set beyond this window. A refine change
/// rebuilds the list, which drops any selection, so decide is disabled again. A change to the sort
/// type alone only re-sorts the existing items. The button label is refreshed in every case.
/// </summary>
void OnClickButtonSortDecide(int refine_type, int sort_type)
{
	int		last_refine = RuntimeData.FormationPanzerSortTypeRefine;
	int		last_sort   = RuntimeData.FormationPanzerSortTypePanzer;
	
	RuntimeData.FormationPanzerSortTypeRefine   = refine_type;
	RuntimeData.FormationPanzerSortTypePanzer   = sort_type;
	
	if (last_refine != refine_type)
	{
		CreateList();
		if (m_ButtonDecide != null) m_ButtonDecide.SetEnableAll(false);
	}
	else if (last_sort != sort_type)
	{
		if (m_Adapter   != null)	m_Adapter.Sort <FormationPanzerCompositionListItem.Data>(FormationPanzerCompositionListItem.Compare);
	}

	m_LabelSortButton.SafeText(GetSortTypeName(RuntimeData.FormationPanzerSortTypePanzer));
}

/// <summary>
/// Shows the current panzer against the tapped one, and enables decide on the first tap.
/// </summary>
public void OnClickButtonListItem(PanzerData data)
{
	if (m_Status != null) m_Status.SetData(m_PanzerData, data);

	if (m_ButtonDecide != null && !m_ButtonDecide.isEnabled)	// 決定ボタン有効化
	{
		m_ButtonDecide.SetEnableAll(true);
	}
}

/// <summary>
/// Hands the pressed panzer to the control parameters, then opens another menu through the scene
/// with those same parameters.
/// </summary>
void OnLongPressListItem(PanzerData data)
{
	m_CtrlParam.SetDetailPanzer(data, 3);

	FormationScene	scene = SceneBase.Instance as FormationScene;
	scene.OpenMenuAnimWait(13, m_CtrlParam, true, true);
}

/// <summary>
/// An enabled decide button means a panzer was picked but not applied, so leaving needs a Yes/No
/// confirmation. Otherwise the header handler is cleared and the scene goes back at once.
/// </summary>
void OnClickButtonBack()
{
	// 決定ボタンが押されて有効の場合、編成画面に戻るなら警告
	if (m_ButtonDecide != null && m_ButtonDecide.isEnabled)
	{
		if (m_Dialog == null)
		{
			// The dialog is parented to the front camera's Panel child, or gets no parent when
			// there is no front camera.
			Camera   camera   = SceneBase.Instance.FrontCamera();
			 m_Dialog = AppDialog.CreateDialog (AppDialog.EDialogSize.eM,
											 AppDialog.EDialogType.eYesNo,
											 "DialogWindowYesNo",
			                           camera != null ? camera.transform.Find("Panel") : null);
		}
		
		string	title		= TextData.GetText("Formation", 60310);
		string	caption		= TextData.GetText("Formation", 60311);

		// Title, caption and callback are set again on each open, because the dialog object is
		// reused.
		m_Dialog.SetData(title, caption, null);
		m_Dialog.ButtonFunction = OnClickDialogButtonBack;
		m_Dialog.Open();	
	}
	else
	{
		CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;
		SceneBase.Instance.ChangeBackHistory(true);
	}
}

/// <summary>
/// Only Yes clears the header handler and goes back; any other result does nothing here.
/// </summary>
void OnClickDialogButtonBack(int result)
{
	if (result == (int)AppDialog.EButton.Yes)
	{
		CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = null;
		SceneBase.Instance.ChangeBackHistory(true);
	}
}

#endregion

#region ソートウィンドウに必要な情報

/// <summary>
/// Builds the three refine options and marks the one whose type equals the argument. A type
/// matching none leaves all of them unmarked.
/// </summary>
public SortParam[] GetSortParamCheckBox(int type)
{
	int 		size        = 3;
	SortParam[]	sort_param  = new SortParam[size];

	sort_param[0] = new SortParam((int)ESortTypeRefine.All,	   TextData.GetText("Common", 23000));
	sort_param[1] = new SortParam((int)ESortTypeRefine.eMaxHp,   TextData.GetText("Common", 23015));
	sort_param[2] = new SortParam((int)ESortTypeRefine.eAffiliation,	TextData.GetText("Common", 23016));
	
	for (int i = 0; i < size; i++)
	{
		if (sort_param[i].type == type)
		{
			sort_param[i].select = true;
			break;
		}
	}
	
	return sort_param;
}

/// <summary>
/// Builds the fourteen sort options and marks the current one in the same way as
/// GetSortParamCheckBox.
/// </summary>
public static SortParam[] GetSortParamButton(int type)
{
		int 		size        = 14;
	SortParam[]	sort_param  = new SortParam[size];
	
	sort_param[ 0] = new SortParam((int)ESortTypePanzer.eDate,            	TextData.GetText("Common", 23100));
	sort_param[ 1] = new SortParam((int)ESortTypePanzer.ePlatoonNo,      	TextData.GetText("Common", 23110));
	sort_param[ 2] = new SortParam((int)ESortTypePanzer.eRank,		TextData.GetText("Common", 23111));	
	sort_param[ 3] = new SortParam((int)ESortTypePanzer.eCost,		TextData.GetText("Common", 23112));
	sort_param[ 4] = new SortParam((int)ESortTypePanzer.eHp,   		TextData.GetText("Common", 23113));
	sort_param[ 5] = new SortParam((int)ESortTypePanzer.eAttack,		TextData.GetText("Common", 23114));
	sort_param[ 6] = new SortParam((int)ESortTypePanzer.eDefense,	TextData.GetText("Common", 23115));
	sort_param[ 7] = new SortParam((int)ESortTypePanzer.eLoadSpeed,	TextData.GetText("Common", 23116));
	sort_param[ 8] = new SortParam((int)ESortTypePanzer.eEvade,		TextData.GetText("Common", 23117));
	sort_param[ 9] = new SortParam((int)ESortTypePanzer.eMove,       	TextData.GetText("Common", 23118));
	sort_param[10] = new SortParam((int)ESortTypePanzer.eAptitudeUneven,	TextData.GetText("Common", 23119));
	sort_param[11] = new SortParam((int)ESortTypePanzer.eAptitudeSnowField,	TextData.GetText("Common", 23120));
	sort_param[12] = new SortParam((int)ESortTypePanzer.eAptitudeWaterSide,	TextData.GetText("Common", 23121));
	sort_param[13] = new SortParam((int)ESortTypePanzer.eModelID,	TextData.GetText("Common", 23136));

	for (int i = 0; i < size; i++)
	{
		if (sort_param[i].type == type)
		{
			sort_param[i].select = true;
			break;
		}
	}
	
	return sort_param;
}

/// <summary>
/// Maps a sort type to its button label. Types without a case, such as ePlatoonNo, return an empty
/// string. eAptitudeSands has a label here, though GetSortParamButton does not offer it.
/// </summary>
public static  string	GetSortTypeName(int type)
{
	string	name	= string.Empty;
	switch ((ESortTypePanzer)type)
	{
		case ESortTypePanzer.eDate:		name	= TextData.GetText("Common", 23300);	break;
		case ESortTypePanzer.eRank:		name	= TextData.GetText("Common", 23310);	break;
		case ESortTypePanzer.eCost:		name	= TextData.GetText("Common", 23311);	break;
		case ESortTypePanzer.eHp:		name	= TextData.GetText("Common", 23312);	break;
		case ESortTypePanzer.eAttack:		name	= TextData.GetText("Common", 23313);	break;
		case ESortTypePanzer.eDefense:		name	= TextData.GetText("Common", 23314);	break;
		case ESortTypePanzer.eLoadSpeed:	name	= TextData.GetText("Common", 23315);	break;
		case ESortTypePanzer.eEvade:		name	= TextData.GetText("Common", 23316);	break;
		case ESortTypePanzer.eMove:		name	= TextData.GetText("Common", 23317);	break;
		case ESortTypePanzer.eAptitudeUneven:	name	= TextData.GetText("Common", 23318);	break;
		case ESortTypePanzer.eAptitudeSnowField:	name	= TextData.GetText("Common", 23319);	break;
		case ESortTypePanzer.eAptitudeWaterSide:	name	= TextData.GetText("Common", 23320);	break;
		case ESortTypePanzer.eAptitudeSands:	name	= TextData.GetText("Common", 23321);	break;
		case ESortTypePanzer.eModelID:		name	= TextData.GetText("Common", 23343);	break;
	}

	return name;
}
#endregion

}
