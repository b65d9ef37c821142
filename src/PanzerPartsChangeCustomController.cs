/*
 * Builds the window where one tank's part in a single category (weapon, armor or drive) is swapped
 * or removed, and sends the change to the server. SetData stores the formation data and control
 * parameters, fills the list through CreateList and shows the current part's stats through
 * InitSelectMenu. Clicking a list item records m_SelectPartsId and refreshes the before-to-after
 * preview through SetSelectMenu. The decide button checks platoon membership and equipped state,
 * may open a caution or confirmation dialog, and then Request sends either an equip or a remove
 * call. Each response unlocks input, patches the shared m_ServerData dictionaries in place and
 * calls ChangeBackHistory. SetData must run before any button handler, because all of them read
 * m_ServerData and m_CtrlParam.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LantaTec;
using DrariLia;

public class PanzerPartsChangeCustomController : AppWindowBase, IWindowController
{
	#region SerializeField
	[SerializeField]
	[DisplayName("ListItemAdapter")]
	ListItemAdapter	m_Adapter;

	[SerializeField]
	[DisplayName("表示情報切り替えボタン")]
	CycleButton		m_ButtonDispInfo;

	[SerializeField]
	[DisplayName("ソートボタンラベル")]
	UILabel			m_LabelSortButton;

	[SerializeField]
	[DisplayName("Nothing(GameObject)")]
	GameObject		m_ObjNothing;
	/// <summary>
	/// Not serialized; Awake fills it from the first UILabel under m_ObjNothing, so it stays null
	/// when m_ObjNothing is unset.
	/// </summary>
	UILabel			m_LabelNothing;

	[SerializeField]
	[DisplayName("左上")]
	[BeginGroup("フッター")]
	DisplayObjectChange	m_ChangeLT;

	[SerializeField]
	[DisplayName("左下")]
	DisplayObjectChange	m_ChangeLB;

	[SerializeField]
	[DisplayName("右上")]
	DisplayObjectChange	m_ChangeRT;

	[SerializeField]
	[DisplayName("右下")]
	DisplayObjectChange	m_ChangeRB;

	[SerializeField]
	[DisplayName("決定ボタン")]
	[EndGroup]
	UIButton			m_ButtonDecide;

	/// <summary>
	/// These terrain-aptitude fields are public and so are serialized by Unity without
	/// SerializeField; the group is shown only for the drive category.
	/// </summary>
	[DisplayName("地形適正")]//地形適正
	public GameObject		m_ObjLand;

	[DisplayName("地形適正(タイトル)")]//地形適正(タイトル)
	public UILabel			m_LabelTitleAptitude;

	[DisplayName("地形適正(前)")]//地形適正(前)
	public DisplayAptitude	m_BeforeAptitude;

	[DisplayName("地形適正(後)")]//地形適正(後)
	public DisplayAptitude	m_AfterAptitude;

	[DisplayName("地形適正(矢印)")]//地形適正(矢印)
	public UILabel			m_LabelArrowAptitude;
	#endregion SerializeField

	/// <summary>
	/// Shared dictionaries of tanks and parts; the response handlers edit the objects in them in
	/// place.
	/// </summary>
	FormationScene.FormationServerData	m_ServerData;
	/// <summary>
	/// Holds the target tank, its current part and the category; SetData copies the first two into
	/// the fields below.
	/// </summary>
	FormationScene.FormationCtrlParam	m_CtrlParam;
	PanzerData							m_PanzerData;
	PanzerPartsData						m_PartsData;
	/// <summary>
	/// Always set to eRemodel by SetData and copied into every list row.
	/// </summary>
	PanzerPartsCatalogListItem.EDispMode	m_DispMode;

	/// <summary>
	/// Set by each list click and read later by OnClickButtonDecide and Request; a value of 0 or
	/// less takes the removal path.
	/// </summary>
	int								m_SelectPartsId;

	/// <summary>
	/// Both dialogs are created on first use and then reused for every later open.
	/// </summary>
	AppDialog						m_DialogCaution;
	AppDialog						m_DialogConfirmation;

	/// <summary>
	/// Created from the "CmnSort" link prefab on the first sort click and kept for reuse.
	/// </summary>
	CmnSortController				m_CtrlSort;

	ItemCategory					m_ItemCategory;

	#region oveewrite
	public override void Awake()
	{
		// Builds three cycle entries with types 0, 1 and 2, labelled by formatting the numbers 1,
		// 2 and 3 into one text template; for example i = 0 gives type 0 with label number "1".
		base.Awake ();

		if( m_ButtonDispInfo != null ) {
			int num = 3;
			CycleButton.CycleData[] data = new CycleButton.CycleData[num];
			for( int i = 0; i < num; i++ ) {
				int no = i + 1;
				data[ i ] .type = i;
				data[ i ] .name = CMNUtil.StrFormat( TextData.GetText("Common", 20001), no.ToString() );
			}
			m_ButtonDispInfo.SetData( data );
			// The chosen entry's type is forwarded to the list rows as a display-info mode through
			// OnClickButtonChangeInfo.
			m_ButtonDispInfo.OnChanged	+= OnClickButtonChangeInfo;
		}

		if( m_ObjNothing != null ) {
			m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
		}
	}
	#endregion oveewrite

	public void Enable()
	{
		gameObject.SetActive( true );
	}

	public void Disable()
	{
		gameObject.SetActive( false );
	}

	public void SetData( FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam )
	{
		// The fields are assigned before CreateList and InitSelectMenu run, because both read
		// m_PartsData, m_PanzerData and m_CtrlParam.
		SettingMenu();

		m_ServerData				= serverData;
		m_CtrlParam					= ctrlParam;
		m_DispMode					= PanzerPartsCatalogListItem.EDispMode.eRemodel;
		m_PanzerData				= m_CtrlParam.m_PanzerData;
		m_PartsData					= m_CtrlParam.m_PartsData;
		m_ItemCategory				= ctrlParam.m_ItemCategory;

		CreateList( m_ItemCategory );

		InitSelectMenu( m_CtrlParam.m_PartsData );

		// The decide button stays disabled until a list click reports a selection.
		if( m_ButtonDecide != null ) {
			m_ButtonDecide.isEnabled	= false;
		}

		// The sort label reflects the sort type kept in RuntimeData, so a choice made earlier
		// carries over to this window.
		UILabelExtension.SafeText( m_LabelSortButton, GetSortTypeName( RuntimeData.PartsChangeSortTypeParam ) );
	}

	#region private;
	/// <summary>
	/// Rebuilds the list: one leading removal row, then every part matching the category that fits
	/// this tank's model, is not equipped and is not the part already fitted.
	/// </summary>
	void CreateList( ItemCategory category )
	{
		if( m_Adapter != null ) {
			// いったん、すべて削除
			m_Adapter.Clear ();

			List<PanzerPartsData>	partsList = new List<PanzerPartsData> ();

						// The null entry becomes the removal row and is always first in partsList,
						// so cn is at least 1.
						partsList.Add( null );
			// With no current part, id is -1, so no part is excluded by id and the removal row is
			// inactive.
			int		id		= ( m_PartsData == null )? -1 : m_PartsData.parts_id;

			int		model_id = ( m_PanzerData == null )? -1 : m_PanzerData.model_id;

			// Dictionary order does not matter here, because the adapter orders the rows with
			// PanzerPartsCatalogListItem.Compare.
			foreach( KeyValuePair<int, PanzerPartsData> parts in m_ServerData.m_DictParts ) {

				PanzerPartsData		data	= parts.Value;
				if( category == ItemCategory.All || category == (ItemCategory)data.category ) {
					// Example: a tank of model 5 with part 12 fitted lists an unequipped model-5
					// part 30, but skips part 12 and any part already on a tank.
					if( model_id == data.model_id && !data.IsEquip && id != data.parts_id ) {
						partsList.Add( parts.Value );
					}
				}
			}

			int		cn		= partsList.Count;
			if( cn > 0 ) {
				PanzerPartsCatalogListItem.Data[] listData		= new PanzerPartsCatalogListItem.Data[cn];
				for( int i = 0; i < cn; i++ ) {

					if( partsList[i] == null ) {
						listData[i].remove		= true;
						// The removal row is clickable only when a real part (id above 0) is
						// currently fitted.
						listData[i].remove_active = id > 0;
					}
					else {
						listData[ i ].remove	= false;
					}
					listData[ i ].mode			= m_DispMode;
					listData[ i ].data			= partsList[ i ];
					listData[ i ].onClickFunction			= OnClickButtonListItem;
					listData[ i ].onClickFunctionAttackRange= OnClickButtonAttackRange;
					listData[ i ].selected		= false;
				}

				m_Adapter.Create( listData, PanzerPartsCatalogListItem.Compare );
				m_ObjNothing.SafeActive( false );
			}
			else {
				m_ObjNothing.SafeActive( true );
				UILabelExtension.SafeText( m_LabelNothing, TextData.GetText( "Panzer", 81106 ) );
			}
		}
	}

	void InitSelectMenu( PanzerPartsData before )
	{
		// Shows the current part's values before anything is picked; a missing part shows 0 in the
		// same slots. Categories outside the three cases leave the footer unchanged.
		ItemCategory		category	= m_CtrlParam.m_ItemCategory;
		m_ObjLand.SafeActive( category == ItemCategory.ePartsDrive );
		UILabelExtension.SafeText( m_LabelTitleAptitude, TextData.GetText("Common", 21107) );

		if( before == null ) {
			// Weapon uses three stat slots (LT, LB, RT); armor and drive use only LT and RT and
			// blank the others.
			switch( category ) {
			case ItemCategory.ePartsWeapon:
				m_ChangeLT.SetTitleValue( TextData.GetText("Common", 21203), 0 );
				m_ChangeLB.SetTitleValue( TextData.GetText("Common", 21206), 0 );
				m_ChangeRT.SetTitleValue( TextData.GetText("Common", 21208), 0 );
				m_ChangeRB.SetTitleValue( string.Empty, string.Empty );
				break;

			case ItemCategory.ePartsArmor:
				m_ChangeLT.SetTitleValue( TextData.GetText("Common", 21209), 0 );
				m_ChangeLB.SetTitleValue( string.Empty, string.Empty );
				m_ChangeRT.SetTitleValue( TextData.GetText("Common", 21204), 0 );
				m_ChangeRB.SetTitleValue( string.Empty, string.Empty );
				break;

			case ItemCategory.ePartsDrive:
				m_ChangeLT.SetTitleValue( TextData.GetText("Common", 21205), 0 );
				m_ChangeLB.SetTitleValue( string.Empty, string.Empty );
				m_ChangeRT.SetTitleValue( TextData.GetText("Common", 21207), 0 );
				m_ChangeRB.SetTitleValue( string.Empty, string.Empty );

				// For drive, the before side shows empty aptitudes and the after side and arrow
				// are cleared until a selection is made.
				m_BeforeAptitude.SetData( false, false, false, false, true );
				m_AfterAptitude.SetData( false, false, false, false, false );
				UILabelExtension.SafeText( m_LabelArrowAptitude, string.Empty );
				break;
			}
		}
		else {
			switch( category ) {
			case ItemCategory.ePartsWeapon:
				m_ChangeLT.SetTitleValue( TextData.GetText("Common", 21203), before.Attack );
				m_ChangeLB.SetTitleValue( TextData.GetText("Common", 21206), before.Hit );
				m_ChangeRT.SetTitleValue( TextData.GetText("Common", 21208), before.LoadSpeed );
				m_ChangeRB.SetTitleValue( string.Empty, string.Empty );
				break;

			case ItemCategory.ePartsArmor:
				m_ChangeLT.SetTitleValue( TextData.GetText("Common", 21209), before.Hp );
				m_ChangeLB.SetTitleValue( string.Empty, string.Empty );
				m_ChangeRT.SetTitleValue( TextData.GetText("Common", 21204), before.Defense );
				m_ChangeRB.SetTitleValue( string.Empty, string.Empty );
				break;

			case ItemCategory.ePartsDrive:
				m_ChangeLT.SetTitleValue( TextData.GetText("Common", 21205), before.Evade );
				m_ChangeLB.SetTitleValue( string.Empty, string.Empty );
				m_ChangeRT.SetTitleValue( TextData.GetText("Common", 21207), before.MovingForce );
				m_ChangeRB.SetTitleValue( string.Empty, string.Empty );

				m_BeforeAptitude.SetData( before.aptitude_uneven, before.aptitude_snowfield, before.aptitude_waterside, before.aptitude_sands, true );
				m_AfterAptitude.SetData( false, false, false, false, false );
				UILabelExtension.SafeText( m_LabelArrowAptitude, string.Empty );
				break;
			}
		}
	}

	/// <summary>
	/// Fills the footer with before-to-after pairs, using 0 for a missing side. When both sides are
	/// null, nothing is updated. A null after means the removal row or an unknown id was picked.
	/// </summary>
	void SetSelectMenu( PanzerPartsData before, PanzerPartsData after )
	{
		ItemCategory		category	= m_CtrlParam.m_ItemCategory;
		m_ObjLand.SafeActive( category == ItemCategory.ePartsDrive );

		if( after == null ) {
			if( before == null ) {
			}
			else {
				switch( category ) {
				case ItemCategory.ePartsWeapon:
					// Example: removing a weapon with Attack 120 shows 120 → 0 in the top-left
					// slot.
					m_ChangeLT.SetTitleChangeValue( TextData.GetText("Common", 21203), before.Attack, 0, "→" );
					m_ChangeLB.SetTitleChangeValue( TextData.GetText("Common", 21206), before.Hit, 0, "→" );
					m_ChangeRT.SetTitleChangeValue( TextData.GetText("Common", 21208), before.LoadSpeed, 0, "→" );
					m_ChangeRB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					break;

				case ItemCategory.ePartsArmor:
					m_ChangeLT.SetTitleChangeValue( TextData.GetText("Common", 21209), before.Hp, 0, "→" );
					m_ChangeLB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					m_ChangeRT.SetTitleChangeValue( TextData.GetText("Common", 21204), before.Defense, 0, "→" );
					m_ChangeRB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					break;

				case ItemCategory.ePartsDrive:
					m_ChangeLT.SetTitleChangeValue( TextData.GetText("Common", 21205), before.Evade, 0, "→" );
					m_ChangeLB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					m_ChangeRT.SetTitleChangeValue( TextData.GetText("Common", 21207), before.MovingForce, 0, "→" );
					m_ChangeRB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );

					// Removing a drive shows its aptitudes on the before side and an all-false set
					// on the after side.
					m_BeforeAptitude.SetData( before.aptitude_uneven, before.aptitude_snowfield, before.aptitude_waterside, before.aptitude_sands, true );
					m_AfterAptitude.SetData( false, false, false, false, true );
					UILabelExtension.SafeText( m_LabelArrowAptitude, "→" );
					break;
				}
			}
		}
		else {
			if( before == null ) {
				switch( category ) {
				case ItemCategory.ePartsWeapon:
					m_ChangeLT.SetTitleChangeValue( TextData.GetText("Common", 21203), 0, after.Attack, "→" );
					m_ChangeLB.SetTitleChangeValue( TextData.GetText("Common", 21206), 0, after.Hit, "→" );
					m_ChangeRT.SetTitleChangeValue( TextData.GetText("Common", 21208), 0, after.LoadSpeed, "→" );
					m_ChangeRB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					break;

				case ItemCategory.ePartsArmor:
					m_ChangeLT.SetTitleChangeValue( TextData.GetText("Common", 21209), 0, after.Hp, "→" );
					m_ChangeLB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					m_ChangeRT.SetTitleChangeValue( TextData.GetText("Common", 21204), 0, after.Defense, "→" );
					m_ChangeRB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					break;

				case ItemCategory.ePartsDrive:
					m_ChangeLT.SetTitleChangeValue( TextData.GetText("Common", 21205), 0, after.Evade, "→" );
					m_ChangeLB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					m_ChangeRT.SetTitleChangeValue( TextData.GetText("Common", 21207), 0, after.MovingForce, "→" );
					m_ChangeRB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );

					// Fitting a drive to an empty slot shows an all-false before set against the
					// new part's aptitudes.
					m_BeforeAptitude.SetData( false, false, false, false, true );
					m_AfterAptitude.SetData( after.aptitude_uneven, after.aptitude_snowfield, after.aptitude_waterside, after.aptitude_sands, true );
					UILabelExtension.SafeText( m_LabelArrowAptitude, "→" );
					break;
				}
			}
			else {
				switch( category ) {
				case ItemCategory.ePartsWeapon:
					m_ChangeLT.SetTitleChangeValue( TextData.GetText("Common", 21203), before.Attack, after.Attack, "→" );
					m_ChangeLB.SetTitleChangeValue( TextData.GetText("Common", 21206), before.Hit, after.Hit, "→" );
					m_ChangeRT.SetTitleChangeValue( TextData.GetText("Common", 21208), before.LoadSpeed, after.LoadSpeed, "→" );
					m_ChangeRB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					break;

				case ItemCategory.ePartsArmor:
					m_ChangeLT.SetTitleChangeValue( TextData.GetText("Common", 21209), before.Hp, after.Hp, "→" );
					m_ChangeLB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					m_ChangeRT.SetTitleChangeValue( TextData.GetText("Common", 21204), before.Defense, after.Defense, "→" );
					m_ChangeRB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					break;

				case ItemCategory.ePartsDrive:
					m_ChangeLT.SetTitleChangeValue( TextData.GetText("Common", 21205), before.Evade, after.Evade, "→" );
					m_ChangeLB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );
					m_ChangeRT.SetTitleChangeValue( TextData.GetText("Common", 21207), before.MovingForce, after.MovingForce, "→" );
					m_ChangeRB.SetTitleChangeValue( string.Empty, string.Empty, string.Empty, string.Empty );

					m_BeforeAptitude.SetData( before.aptitude_uneven, before.aptitude_snowfield, before.aptitude_waterside, before.aptitude_sands, true );
					m_AfterAptitude.SetData( after.aptitude_uneven, after.aptitude_snowfield, after.aptitude_waterside, after.aptitude_sands, true );
					UILabelExtension.SafeText( m_LabelArrowAptitude, "→" );
					break;
				}
			}
		}
	}
	#endregion private

	#region private Button

	/// <summary>
	/// Called by a list row. An id not found in m_DictParts leaves partsData null, so the preview
	/// shows a removal. The return value is always 0.
	/// </summary>
	int OnClickButtonListItem( int parts_id, bool select )
	{
		m_SelectPartsId	= parts_id;

		PanzerPartsData	partsData	= null;
		if( m_ServerData.m_DictParts.ContainsKey( parts_id ) ) {
			partsData	= m_ServerData.m_DictParts[ parts_id ];
		}

		// The preview compares against the part in m_CtrlParam, the same part shown by
		// InitSelectMenu.
		SetSelectMenu( m_CtrlParam.m_PartsData, partsData );

		if( m_ButtonDecide != null ) {
			// The decide button follows the row's select flag, so deselecting a row disables it
			// again.
			m_ButtonDecide.isEnabled	= select;
		}

		return 0;
	}

	void OnClickButtonChangeInfo( CycleButton.CycleData data )
	{
		// BroadcastMessage reaches every component on this object and its children;
		// DontRequireReceiver prevents an error when none handles ChangeDispInfo.
		gameObject.BroadcastMessage( "ChangeDispInfo", (PanzerPartsCatalogListItem.EDispInfo)data.type, SendMessageOptions.DontRequireReceiver );
	}

	/// <summary>
	/// Chooses between a caution dialog, a confirmation dialog and a direct request. Only the
	/// direct path calls Request here; the confirmation path calls it later from
	/// OnClickDialogButtonConfirmation.
	/// </summary>
	public void OnClickButtonDecide()
	{
		if( m_PanzerData == null ) {
			//デバッグ用
			CMNDebug.Log( "No PanzerData" );
			return;
		}

		bool	sendflag		= false;

		int		id				= m_SelectPartsId;

		// A removal (id 0 or less) from a tank in a platoon is refused with the caution dialog.
		if( m_PanzerData.IsAffiliationPlatoon && id <= 0 ) {//部隊所属中
			OpenDialogCaution();
		}
		else {
			PanzerPartsData		partsData	= null;
			if( m_ServerData.m_DictParts.ContainsKey( id ) ) {
				partsData	= m_ServerData.m_DictParts[ id ];
				if( partsData.IsEquip ) {//装着中のパーツならダイアログ
					// This check runs only when this tank's slot is empty; then a part taken from
					// a tank in a platoon is refused, and the return skips the confirmation
					// dialog.
					if( m_PartsData == null && m_ServerData.m_DictPanzer.ContainsKey( partsData.equip_tank_id ) ) {//交換時に交換先の戦車が部隊所属中ならエラーダイアログ
						PanzerData	panzerData	= m_ServerData.m_DictPanzer[ partsData.equip_tank_id ];
						if( panzerData != null && panzerData.IsAffiliationPlatoon ) {
							OpenDialogCaution();
							return;
						}
					}
					OpenDialogConfirmation();
				}
				else {
					sendflag			= true;
				}
			}
			else {
				// An id missing from m_DictParts also sends directly; Request then treats ids of 0
				// or less as a removal.
				sendflag				= true;
			}

			// 直送信
			if( sendflag ) {
				Request();
			}
		}
	}

	void OnClickButtonAttackRange( string attack_range, string model_resource )
	{
		// Forwards the row's attack-range data to the current FormationScene, which shows it.
		FormationScene	scene	= DrariLia.SceneBase.Instance as FormationScene;
		scene.OpenAttackRange( attack_range, model_resource );
	}
	#endregion private Button

	#region Button sort

	/// <summary>
	/// Opens the shared sort window with the current sort type preselected and no refine settings.
	/// </summary>
	public void OnClickButtonSort()
	{
		GameObject	gmo		= null;

		if( m_CtrlSort == null ) {
			FormationScene	scene	= DrariLia.SceneBase.Instance as FormationScene;
			gmo		= scene.CreateLinkPrefab( "CmnSort" );
			m_CtrlSort	= gmo.GetComponent<CmnSortController>();
		}
		else {
			gmo		= m_CtrlSort.gameObject;
		}

		// The dimmed background is created under the sort window's parent on every open, as
		// half-transparent black (alpha 0.5).
		GameObject	parent	= gmo.transform.parent.gameObject;

		m_CtrlSort.SetData( null, GetSortParamButton( RuntimeData.PartsChangeSortTypeParam ), OnClickButtonSortDecide );

		m_CtrlSort.BackGround	= AppUtil.CreateBackGround( new Color( 0.0f, 0.0f, 0.0f, 0.5f ), parent );

		m_CtrlSort.Open();
	}

	void OnClickButtonSortDecide( int refine_type, int sort_type )//セッティング無視
	{
		// refine_type is not used. The sort type is saved to RuntimeData, so it persists beyond
		// this window.
		int		oldType				= RuntimeData.PartsChangeSortTypeParam;
		RuntimeData.PartsChangeSortTypeParam = sort_type;

		// The list is re-sorted only when the type actually changed, but the label is refreshed
		// either way.
		if( oldType != sort_type ) {
			if( m_Adapter != null ) {
				m_Adapter.Sort<PanzerPartsCatalogListItem.Data>( PanzerPartsCatalogListItem.Compare );
			}
		}
		UILabelExtension.SafeText( m_LabelSortButton, GetSortTypeName( RuntimeData.PartsChangeSortTypeParam ) );
	}

	SortParam[] GetSortParamButton( int type )
	{
		// Four fixed options: date ascending and descending, rank ascending and descending. The
		// one whose type matches is marked selected; an unknown type leaves all four unselected.
		const int	num	= 4;
		SortParam[]	param	= new SortParam[num];
		param[ 0 ]	= new SortParam( (int)ESortTypeParam.eDateUp, TextData.GetText( "Common", 23122 ) );
		param[ 1 ]	= new SortParam( (int)ESortTypeParam.eDateDown, TextData.GetText( "Common", 23123 ) );
		param[ 2 ]	= new SortParam( (int)ESortTypeParam.eRankUp, TextData.GetText( "Common", 23133 ) );
		param[ 3 ]	= new SortParam( (int)ESortTypeParam.eRankDown, TextData.GetText( "Common", 23134 ) );

		for( int i = 0; i < num; i++ ) {
			if( param[ i ].type == type ) {
				param[ i ].select	= true;
				break;
			}
		}

		return param;
	}
	string GetSortTypeName( int type )
	{
		string			sortTypeStr		= string.Empty;

		// Unknown types give an empty label. These text ids differ from the ones used for the
		// option list in GetSortParamButton.
		switch( (ESortTypeParam)type ) {
		case ESortTypeParam.eDateUp:	sortTypeStr = TextData.GetText( "Common", 23322 );	break;
		case ESortTypeParam.eDateDown:	sortTypeStr = TextData.GetText( "Common", 23323 );	break;
		case ESortTypeParam.eRankUp:	sortTypeStr = TextData.GetText( "Common", 23340 );	break;
		case ESortTypeParam.eRankDown:	sortTypeStr = TextData.GetText( "Common", 23341 );	break;
		}

		return sortTypeStr;
	}
	#endregion Button sort

	#region dialog

	/// <summary>
	/// 警告ダイアログを開く
	/// </summary>
	void OpenDialogCaution()
	{
		// The dialog is placed under the UI camera's "Panel" child, or gets a null parent when
		// there is no UI camera. It is an OK-only dialog.
		if( m_DialogCaution == null ) {
			Camera	uiCamera	= DrariLia.SceneBase.Instance.UICamera();

			m_DialogCaution	= AppDialog.CreateDialog(
				AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "CautionDialog",
				( uiCamera != null )? uiCamera.transform.Find( "Panel" ) : null
			);
		}

		string			title	= "警告";
		string			message	= "編成中の戦車からパーツを取り外すことは出来ません。";
		string			caution	= "パーツの交換は可能です。";

		// The fixed title and texts are set again on every open, with no extra transform.
		m_DialogCaution.SetData( title, message, caution, null );
		m_DialogCaution.SetButtonText( TextData.GetText("System", 10101), null );
		m_DialogCaution.Open();
	}

	/// <summary>
	/// 確認ダイアログを開く
	/// </summary>
	void OpenDialogConfirmation()
	{
		// A yes/no dialog, created under the same "Panel" parent rule as the caution dialog.
		if( m_DialogConfirmation == null ) {
			Camera	uiCamera	= DrariLia.SceneBase.Instance.UICamera();

			m_DialogConfirmation	= AppDialog.CreateDialog(
				AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo",
				( uiCamera != null )? uiCamera.transform.Find( "Panel" ) : null
			);
		}

		string			title		= "<パーツ交換>";
		string			message		= "他の戦車に装備されたパーツです。\n交換しますか？";

		m_DialogConfirmation.SetData( title, message, (Transform)null );
		// The callback is set again on every open, so a reused dialog always routes to this
		// window.
		m_DialogConfirmation.ButtonFunction	= OnClickDialogButtonConfirmation;
		m_DialogConfirmation.Open();
	}

	/// <summary>
	/// 確認ダイアログのボタンが押された
	/// </summary>
	/// <param name="result">0:Cancel, 1:OK</param>
	void OnClickDialogButtonConfirmation( int result )
	{
		// Only result 1 sends the request; 0 closes without any change.
		if( result == 1 ) {// OK
			Request();
		}
		else if( result == 0 ) {
			//Cancel
		}
	}
	#endregion dialog

	#region HTTP REQUEST
	void Request()
	{
		// A selected id of 0 or less means the removal row, so the currently fitted part is
		// removed; otherwise the selected part is equipped to this tank.
		int				selectId		= m_SelectPartsId;

		if( selectId <= 0 ) {
			RequestRemoveParts( m_CtrlParam.m_PanzerData.tank_id, m_PartsData.parts_id );
		}
		else {
			RequestEquipParts( m_CtrlParam.m_PanzerData.tank_id, selectId );
		}
	}

	// 戦車にパーツを装備する
	void RequestEquipParts( int tank_id, int parts_id )
	{
		// Input stays locked until ResponseEquipParts unlocks it; the request carries a
		// one-element parts array.
		FormationScene	scene	= DrariLia.SceneBase.Instance as FormationScene;
		scene.LockInput();

		RequestData_FormationEquipParts	reqData = new RequestData_FormationEquipParts();
		reqData.tank_id			= tank_id;
		reqData.partsIDArray	= new int[ 1 ];
		reqData.partsIDArray[ 0 ]	= parts_id;
		HttpRequestManager.Request( HttpRequestDefine.FORMATION_EQUIP_PARTS, reqData, ResponseEquipParts );
	}

	void ResponseEquipParts( HttpMsgPackRequest response )
	{
		FormationScene			scene		= DrariLia.SceneBase.Instance as FormationScene;
		// Input is unlocked before the result is checked, so a failed call does not leave the
		// scene locked.
		scene.UnLockInput();

		if( response.isSuccess ) {
			ResponseData_FormationEquipParts		data	= response.GetResponseData<ResponseData_FormationEquipParts>();
			if( data != null && data.isSuccess ) {
				PanzerData		panzerData				= null;
				PanzerData		otherPanzerData			= null;

				// Local data is patched from the server's reply and not from the local selection:
				// the tank id and part ids come from the response.
				if( m_ServerData.m_DictPanzer.ContainsKey( data.tank_id ) ) {
					panzerData	= m_ServerData.m_DictPanzer[ data.tank_id ];
				}

				if( panzerData != null ) {
					// サーバーから返ってきたパーツＩＤ分ループ
					foreach( int id in data.partsIDArray ) {
						PanzerPartsData		partsData			= null;
						if( m_ServerData.m_DictParts.ContainsKey( id ) ) {
							partsData		= m_ServerData.m_DictParts[ id ];
						}

						if( partsData != null ) {
							// パーツは別の戦車に装着中か
							if( partsData.IsEquip && m_ServerData.m_DictPanzer.ContainsKey( partsData.equip_tank_id ) ) {
								// 装着中の戦車のデータを保持しておく
								otherPanzerData	= m_ServerData.m_DictPanzer[ partsData.equip_tank_id ];
							}

							// パーツに装着戦車ＩＤを登録
							partsData.Equip( data.tank_id );

							// =====排他処理=====
							// 装着されているパーツが存在していたら、その戦車IDを削除
							PanzerPartsData		before	= panzerData.EquipParts( partsData );
							// The part that was replaced is moved to the tank the new part came
							// from, which makes a swap. Example: tank A has W1 and tank B has W2;
							// equipping W2 on A gives B W1.
							if( before != null ) {
								before.UnEquip();
								if( otherPanzerData != null ) {
									before.Equip( otherPanzerData.tank_id );
									otherPanzerData.EquipParts( before );
								}
							}
						}
					}
				}
				// ここでデータ更新。再取得
				scene.ChangeBackHistory( true );
			}
		}
	}

	// 戦車から装着中のパーツを削除する
	void RequestRemoveParts( int tank_id, int parts_id )
	{
		// Same locking and one-element array pattern as RequestEquipParts.
		FormationScene	scene	= DrariLia.SceneBase.Instance as FormationScene;
		scene.LockInput();

		RequestData_FormationRemoveParts	reqData = new RequestData_FormationRemoveParts();
		reqData.tank_id			= tank_id;
		reqData.partsIDArray	= new int[ 1 ];
		reqData.partsIDArray[ 0 ]	= parts_id;

		HttpRequestManager.Request( HttpRequestDefine.FORMATION_REMOVE_PARTS, reqData, ResponseRemoveParts );
	}

	void ResponseRemoveParts( HttpMsgPackRequest response )
	{
		FormationScene			scene		= DrariLia.SceneBase.Instance as FormationScene;
		// As with equip, unlocking comes first, whatever the outcome.
		scene.UnLockInput();

		if( response.isSuccess ) {
			ResponseData_FormationRemoveParts		data	= response.GetResponseData<ResponseData_FormationRemoveParts>();
			if( data != null && data.isSuccess ) {
				PanzerData		panzerData				= null;

				if( m_ServerData.m_DictPanzer.ContainsKey( data.tank_id ) ) {
					panzerData	= m_ServerData.m_DictPanzer[ data.tank_id ];
				}

				if( panzerData != null ) {
					// サーバーから返ってきたパーツＩＤ分ループ
					foreach( int id in data.partsIDArray ) {
						if( m_ServerData.m_DictParts.ContainsKey( id ) ) {
							// パーツが存在していたら、装着している戦車IDを０にする
							PanzerPartsData		partsData		= m_ServerData.m_DictParts[ id ];
							if( partsData != null ) {
								partsData.UnEquip();
							}
						}

						// 全パーツのＩＤをチェックして該当したら装着していたパーツを削除する
						if( panzerData.parts_id_weapon == id ) {
							panzerData.UnEquipParts( ItemCategory.ePartsWeapon );
						}
						else if( panzerData.parts_id_armor == id ) {
							panzerData.UnEquipParts( ItemCategory.ePartsArmor );
						}
						else if( panzerData.parts_id_drive == id ) {
							panzerData.UnEquipParts( ItemCategory.ePartsDrive );
						}
					}
				}

				// ここでデータ更新。再取得
				scene.ChangeBackHistory( true );
			}
		}
	}
	#endregion HTTP REQUEST
	public void CreateUpObj( LinkPrefab.SendParam _prm )
	{
		// Receives an object spawned by a LinkPrefab, hides it and stores it as the up object of
		// the footer group chosen by its number. An unmatched number leaves the object hidden and
		// unstored.
		_prm.gmo.SetActive( false );

		DisplayObjectChange Obj		= GetObjGroup( _prm.number );
		if( Obj != null ) {
			Obj.m_ObjUp		=	_prm.gmo;
		}
	}

	public void CreateDownObj( LinkPrefab.SendParam _prm )
	{
		// Same as CreateUpObj, but stores the object as the group's down object.
		_prm.gmo.SetActive( false );

		DisplayObjectChange Obj		= GetObjGroup( _prm.number );
		if( Obj != null ) {
			Obj.m_ObjDown		=	_prm.gmo;
		}
	}

	/// <summary>
	/// LinkPrefab.SendParamのnumberがグループのどれに関係あるか調べる
	/// </summary>
	DisplayObjectChange GetObjGroup( int _num )
	{
		// Mapping: 1 is bottom-left, 2 is top-left, 3 is bottom-right, 4 is top-right; any other
		// number gives null.
		switch( _num ) {
		case 1:		return m_ChangeLB;
		case 2:		return m_ChangeLT;
		case 3:		return m_ChangeRB;
		case 4:		return m_ChangeRT;
		}

		return null;
	}
}
