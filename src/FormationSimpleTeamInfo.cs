/*
 * Drives one team slot on the formation screen. SetData fills the slot from a TeamData (or only a
 * number) and shows either the empty view or the team view with name, leader label, cost, crew
 * icons, panzer icon and flag toggle. It also works out whether the team can sally. For
 * reordering, ChangeMode(true) copies TeamNumber into a temporary number and enables dragging.
 * OnDragStart, OnDrag and OnDragEnd then swap temporary numbers between slots. FinishSort either
 * commits the temporary number into TeamNumber and TeamData.No or restores the label, then leaves
 * sort mode.
 */
using System;
using UnityEngine;
using LantaTec;
using DrariLia;

/// <summary>
/// 編成画面のチーム情報コンポーネント
/// </summary>
public class FormationSimpleTeamInfo : CMNBehaviour
{
	[DisplayName( "編成前" )]
	[SerializeField]
	private GameObject m_ObjEmpty;

	[DisplayName( "編成前背景" )]
	[SerializeField]
	private GameObject m_ObjEmptyBG;

	[DisplayName( "編成後" )]
	[SerializeField]
	private GameObject m_ObjTeam;

	[DisplayName( "編成後背景" )]
	[SerializeField]
	private GameObject m_ObjTeamBG;
	
	[DisplayName( "DragOver時背景" )]
	[SerializeField]
	private GameObject m_ObjDragOver;

	[DisplayName( "チーム名" )]
	[SerializeField]
	private UILabel m_LabelTeamName;

	[DisplayName( "隊長車" )]
	[SerializeField]
	private UILabel m_LabelCaptain;

	[DisplayName( "戦車" )]
	[SerializeField]
	private PanzerIcon m_PanzerIcon;

	[SerializeField]
	[DisplayName ("戦車画像のボタン")]
	private UIButton m_ButtonPanzer;

	[SerializeField]
	[DisplayName( "コスト" )]
	private DisplayObjectGroup m_GroupCost;

	[SerializeField]
	[DisplayName( "キャラ" )]
	private CharaIcon[] m_CharaIconArray;

	[SerializeField]
	[DisplayName( "フラッグ" )]
	private GameObject m_ObjFlag;

	/// <summary>
	/// Filled in OnDragStart and read again in OnDragEnd, so the same widgets get back the depth
	/// that was added to them.
	/// </summary>
	UIWidget[] m_WidgetArray;

	/// <summary>
	/// The slot's own collider and drag item start disabled in Awake. Only ChangeMode(true) turns
	/// them on, so the slot can be dragged only in sort mode.
	/// </summary>
	private BoxCollider m_DragDropCollider;
	private UIDragDropItem m_DragDropItem;
	/// <summary>タッチ用ID</summary>
	protected int mTouchID = int.MinValue;

	System.Action<int> m_ClickButtonFunction;
	System.Action<int> m_ClickButtonFlagFunction;
	System.Action m_FuncLongPress;
	/// <summary>
	/// Called on every drag move and once more after the drop has been handled.
	/// </summary>
	public System.Action	m_FuncDrag;

	TeamData	m_TeamData;
	/// <summary>
	/// Starts at 1, and a temporary number of 1 is what IsTempLeader treats as the leader.
	/// </summary>
	int	m_TeamNumber = 1;
	UIToggle	m_ToggleFlag;
	BoxCollider m_ColliderFlag;
	/// <summary>
	/// Set only by SetData, so it reads false before the first SetData call.
	/// </summary>
	public bool		IsEmpty
	{
		get{
			return m_Empty;
		}
	}
	public int		TeamNumber
	{
		get{
			return m_TeamNumber;
		}
		// Each assignment redraws the name label, which FinishSort(false) relies on to replace a
		// displayed temporary number.
		set{
			m_TeamNumber = value;
			AppUtil.DispTeamName( this.m_LabelTeamName, m_TeamNumber );
		}
	}

	/// <summary>
	/// Caches the flag toggle and collider, turns dragging off, sets the empty-view text and hides
	/// both views until SetData chooses one.
	/// </summary>
	private	void	Awake()
	{
		if( m_ObjFlag != null )
		{
			m_ToggleFlag   = m_ObjFlag.GetComponent<UIToggle>( );
			m_ColliderFlag = m_ObjFlag.GetComponent<BoxCollider>( );
		}

		m_DragDropCollider = this.gameObject.GetComponent<BoxCollider>();
		if( m_DragDropCollider != null )
		{
			m_DragDropCollider.enabled = false;
		}
		m_DragDropItem = this.gameObject.GetComponent<UIDragDropItem>();
		if( m_DragDropItem != null )
		{
			m_DragDropItem.enabled = false;
		}

		if (m_ObjEmpty != null) {
			var label = m_ObjEmpty.GetComponentInChildren<UILabel> ();
			label.SafeText( TextData.GetText ("Common", 21411) );
		}
		m_ObjEmpty.SafeActive (false);
		m_ObjTeam.SafeActive (false);
	}

	/// <summary>
	/// データの設定
	/// </summary>
	/// <param name="team_no">チーム番号</param>
	public void	SetData( int team_no, System.Action<int> function, System.Action<int> flagFunction, System.Action longpress = null )
	{
		TeamNumber = team_no;

		SetData( null, function, flagFunction, longpress );
	}

	public void	SetData( TeamData data, System.Action<int> function, System.Action<int> flagFunction, System.Action longpress = null )
	{
		m_TeamData = data;
		m_ClickButtonFunction = function;
		m_ClickButtonFlagFunction = flagFunction;
		m_FuncLongPress = longpress;
		if( m_TeamData != null ){
			TeamNumber = m_TeamData.No;
		}
		if( m_ToggleFlag != null ){
			// NGUI toggles that share a non-zero group act as a radio set, so flags are grouped
			// per platoon. optionCanBeNone stays true only while the value is written during
			// setup.
			m_ToggleFlag.group = ( m_TeamData != null ) ? m_TeamData.PlatoonNo : 0;
			m_ToggleFlag.optionCanBeNone = true;
		}
		AppUtil.DispTeamName( m_LabelTeamName, TeamNumber );

		// Recomputed on every call; an empty slot always ends with no crew shortage.
		m_CrewShortage = false;

		m_Empty = false;
		// The slot counts as empty without data, with a number of 0 or less, or with a missing or
		// empty panzer. For example, data with No 3 whose panzer IsEmpty still shows the empty
		// view.
		if( m_TeamData == null || TeamNumber <= 0 ) {
			m_Empty = true;
		} else if( m_TeamData.panzer == null || m_TeamData.panzer.IsEmpty ) {
			m_Empty = true;
		}

		if ( m_Empty )
		{
			m_ObjEmpty.SafeActive (true);
			m_ObjTeam.SafeActive (false);

			m_LabelCaptain.SafeText (string.Empty);
		}
		else
		{
			m_ObjEmpty.SafeActive (false);
			m_ObjTeam.SafeActive (true);

			PanzerData	panzer = m_TeamData.panzer.data;

			// Cleared when a required seat is unfilled or when the panzer is seriously damaged or
			// under repair.
			bool	flagSally = true;
			if( m_TeamData.IsLeader ) {
				m_LabelCaptain.SafeText( TextData.GetText("Common", 21500) );	// 隊長
			} else {
				m_LabelCaptain.SafeText( string.Empty );
			}

			m_GroupCost.SetTitleValue( TextData.GetText("Common", 21410), m_TeamData.Cost );

			int	idx = 0;
			if( panzer != null && panzer.SeatArray != null ) {
				foreach( var seat in panzer.crew )
				{
					// Each crew seat's position_no picks the assigned character by seat type, and
					// icon idx mirrors crew entry idx.
					LantaTec.ESeatType	seatType = ( LantaTec.ESeatType ) seat.position_no;

					TeamCharaData	charaData = AppUtil.SearchTeamChara( m_TeamData.charaArray, seatType );
					if( m_CharaIconArray[ idx ] != null )
					{
						m_CharaIconArray[ idx ].SetData( seat, charaData != null ? charaData.data : null, null );
					}

					// 必須クルーは居ないと出撃出来ない
					if( seat.indispensable ) {
						if( charaData == null || charaData.data == null ) {
							flagSally = false;
							m_CrewShortage = true;
						}
					}

					// 次の座席
					idx++;
				}
			}

			// 余った座席のキャラは全部ディスエイブル
			for( int i = idx, max = m_CharaIconArray.Length; i < max; i++ ) {
				// Icons past the last crew seat are disabled. With 4 seats and 5 icons, idx ends
				// at 4 and only icon 4 is disabled. If there are no seats, every icon is disabled.
				m_CharaIconArray[ i ].Disable();
			}

			if( m_PanzerIcon != null ) {
				m_PanzerIcon.SetData( panzer, EPanzerTextureType.eFullLD );
				
				if( panzer != null ) {
					if( panzer.Status == PanzerStatus.eSerious || panzer.IsRepair ) {
						flagSally = false;
					}
				
					// Shows the cannot-sally marker and dims the panzer texture, but only when
					// panzer data exists.
					m_PanzerIcon.SetVisibleCanNotSally( !flagSally );
					m_PanzerIcon.SetActivePanzerTexture( flagSally );
				}
			}
			if( m_ButtonPanzer != null ) {
				// The panzer image accepts taps only while the panzer is seriously damaged or
				// under repair.
				m_ButtonPanzer.EnabledCollider( false );
				if( panzer != null ) {
					if( panzer.Status == PanzerStatus.eSerious || panzer.IsRepair ) {
						m_ButtonPanzer.EnabledCollider( true );
					}
				}
			}

			// An empty slot leaves the toggle value as it was.
			if( m_ToggleFlag != null ){ m_ToggleFlag.value = m_TeamData.Flag; }
		}

		if( m_ToggleFlag != null ){ m_ToggleFlag.optionCanBeNone = false; }
	}

	/// <summary>
	/// モードの変更
	/// </summary>
	/// <param name="flag">並び替えのときはtrue</param>
	private void ChangeMode(bool flag){
		if (flag) {
			// Swaps act on this copy, so TeamNumber and the team data stay unchanged until
			// FinishSort(true).
			m_TempTeamNumber = m_TeamNumber;
			if (m_DragDropItem != null) {
				m_DragDropItem.enabled = true;
			}
			m_DragDropCollider.enabled = true;
			// The flag cannot be tapped while sorting.
			m_ColliderFlag.enabled = false;
		} else {
			if (m_DragDropItem != null) {
				m_DragDropItem.enabled = false;
			}
			m_DragDropCollider.enabled = false;
			m_ColliderFlag.enabled = true;
		}
	}

	/// <summary>
	/// 並び替えの終了
	/// </summary>
	/// <param name="fix">一時保存の番号を確定するならtrue</param>
	private void FinishSort(bool fix){
		if (fix) {
			// Commits the swapped number to both the component and its TeamData.
			TeamNumber = TempTeamNumber;
			if (m_TeamData != null) {
				m_TeamData.No = TeamNumber;
			}
		} else {
			// Reassigning redraws the label from the committed number in place of the temporary
			// one.
			TeamNumber = TeamNumber;
		}
		ChangeMode(false);
	}

	private void OnDragStart()
	{
		mTouchID = UICamera.currentTouchID;

		m_WidgetArray = gameObject.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in m_WidgetArray)
		{
			// Raised by 10000 so the dragged slot draws above its neighbours; OnDragEnd subtracts
			// the same amount.
			widget.depth += 10000;
		}
		//アイコンがドラッグされているときはUIDraggablePanelがうまく動かないあるあるのでコライダーをoffる
		BoxCollider[] colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider collider in colliders)
		{
			collider.enabled = false;
		}
	}

	/// <summary>
	/// スワップ処理
	/// </summary>
	/// <param name="delta">ドラッグ座標</param>
	private void OnDrag( UnityEngine.Vector2 delta )
	{
		if( !this.enabled ) {
			return;
		}

		if( mTouchID != UICamera.currentTouchID ) {
			return;
		}

		if (m_FuncDrag != null) {
			m_FuncDrag();
		}

		if (UICamera.hoveredObject != null) {
			FormationSimpleTeamInfo hoveredItem = UICamera.hoveredObject.GetComponent<FormationSimpleTeamInfo>();
			if (hoveredItem != null) {
				// The hovered slot is switched to its drag-over background.
				hoveredItem.ChangeBG (false);
			}
		}
	}

	/// <summary>
	/// DragDrop
	/// </summary>
	private void OnDragEnd()
	{
		if( !this.enabled ) {
			return;
		}

		if( mTouchID != UICamera.currentTouchID ) {
			return;
		}

		FormationScene scene = SceneBase.Instance as FormationScene;

		foreach (UIWidget widget in m_WidgetArray)
		{
			widget.depth -= 10000;
		}

		//ドラッグが終わったらアイコンのコライダーをonる
		BoxCollider[] colliders = gameObject.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider collider in colliders)
		{
			collider.enabled = true;
		}

		//スワップ
		if (UICamera.hoveredObject != null) {
			FormationSimpleTeamInfo hoveredItem = UICamera.hoveredObject.GetComponent<FormationSimpleTeamInfo>();
			if (hoveredItem != null) {

				//隊長が空編成と入れ替わろうとしていたら、またはその逆ならばエラーを表示
				if( ( IsTempLeader && ( hoveredItem.IsEmpty || hoveredItem.IsCrewShortage ) ) ||
					( hoveredItem.IsTempLeader && ( IsEmpty || IsCrewShortage ) ) )
				{
					AppDialog diag = scene.OpenErrorDialog();
					if( diag != null ) {
						string title = TextData.GetText( "Formation", 60210 );
						string msg = TextData.GetText( "Formation", 60211 );
						diag.SetData( title, msg, null );
						diag.Open();
					}
				} else {
					// Swapping through the setter redraws both slots' names and leader labels. For
					// example, A at 1 and B at 3 become A at 3 and B at 1, and B now shows the
					// leader label.
					var temp = TempTeamNumber;
					TempTeamNumber = hoveredItem.TempTeamNumber;
					hoveredItem.TempTeamNumber = temp;
				}
			}
		}

		// Called after the swap, so listeners see the new temporary numbers.
		if( m_FuncDrag != null ) {
			m_FuncDrag();
		}
		
		mTouchID = int.MinValue;
	}

	/// <summary>
	/// ボタンが押された
	/// </summary>
	public void OnClickButton()
	{
		if (!this.enabled) {
			return;
		}
		//	コールバック通知
		if (m_ClickButtonFunction != null) {
			// Passes the committed number, not the temporary one.
			m_ClickButtonFunction (m_TeamNumber);	// 編成チーム画面に遷移する処理
		}
	}

	public void OnClickButtonFlag(){
		if (!this.enabled) {
			return;
		}
		//	コールバック通知
		if (m_ClickButtonFlagFunction != null && m_ToggleFlag != null && !m_ToggleFlag.value) {
			m_ClickButtonFlagFunction (m_TeamNumber);	// 出撃チーム変更
		}
	}

	public void OnLongPress()
	{
		if (m_FuncLongPress != null) {
			m_FuncLongPress();
		}
	}

	public void OnToggleValueChange(){
		if (m_TeamData != null && m_ToggleFlag != null) {
			// Keeps the team data's flag in step with the toggle.
			m_TeamData.Flag = m_ToggleFlag.value;
		}
	}

	/// <summary>
	/// True shows the normal background for the current view and hides the drag-over highlight;
	/// false does the reverse. Only the background matching IsEmpty is touched.
	/// </summary>
	public void ChangeBG (bool flag) {
		if (IsEmpty) {
			m_ObjEmptyBG.SafeActive (flag);
		} else {
			m_ObjTeamBG.SafeActive (flag);
		}
		m_ObjDragOver.SafeActive (!flag);
	}

	/// <summary>
	/// Reads 0 until ChangeMode(true) copies TeamNumber in. The setter refreshes both the name and
	/// the leader label.
	/// </summary>
	public int TempTeamNumber {
		get {
			return m_TempTeamNumber;
		}

		set {
			m_TempTeamNumber = value;
			AppUtil.DispTeamName( this.m_LabelTeamName, m_TempTeamNumber );
			if (IsTempLeader) {
				m_LabelCaptain.SafeText (TextData.GetText ("Common", 21500));	// 隊長
			} else {
				m_LabelCaptain.SafeText (string.Empty);
			}
		}
	}

	public bool IsTempLeader{
		get{
			return m_TempTeamNumber == 1;
		}
	}

	int		m_TempTeamNumber;
	bool	m_Empty;
	/// <summary>
	/// Set by SetData when an indispensable seat has no assigned character.
	/// </summary>
	bool	m_CrewShortage;		// クルーの数足りない

	public bool IsCrewShortage {
		get {
			return m_CrewShortage;
		}
	}
}
