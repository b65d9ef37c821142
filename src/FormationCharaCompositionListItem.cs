/*
 * Renders one row of a scrollable character list: either a remove entry or a character card with
 * name, level, experience, rarity, a stat label chosen by the global sort type, and a streamed
 * texture. OnItemShow copies the row's Data into fields, then scans the platoon's teams to show
 * where this card is seated and whether it may be chosen. The click, remove and long-press
 * handlers read those stored fields, so they rely on OnItemShow having run first. Compare orders
 * rows by the same global sort type that drives the stat label.
 */
using UnityEngine;

/// <summary>
/// P004_編成画面のキャラ合成リストのアイテム.
/// </summary>
public class FormationCharaCompositionListItem : CmnUnloadListItem<FormationCharaCompositionListItem.Data>
{
	/// <summary>
	/// Per-row payload. card_id is the currently chosen card and is compared against each row's
	/// character; removed turns the row into the remove entry.
	/// </summary>
	public struct Data
	{
		public int card_id;
		public LantaTec.PlatoonData platoonData;
		public LantaTec.CharaData data;
		public bool removed;
		public bool selected;
		public System.Action<LantaTec.CharaData, bool> onClickButton;
		public System.Action<LantaTec.CharaData> onLongPress;
	}

	/// <summary>
	/// Index from the last OnItemShow; SelectedItem uses it to mark only this row as selected.
	/// </summary>
	private int itemId;

	[SerializeField, DisplayName("Chara")]
	private GameObject m_ObjChara = null;
	[SerializeField, DisplayName("Remove")]
	private GameObject m_ObjRemove = null;

	/// <summary>
	/// Taken from m_ObjRemove in Awake; stays null if that object has no UIButton.
	/// </summary>
	private UIButton m_ButtonRemove = null;

	// キャラ情報.
	[SerializeField, DisplayName("キャラテクスチャ")]
	private UITexture m_TexChara = null;
	[SerializeField, DisplayName("キャラ名")]
	private UILabel m_LabelName = null;
	[SerializeField, DisplayName("Lv")]
	private LantaTec.DisplayObjectGroup m_GroupLevel = null;
	[SerializeField, DisplayName("Exp")]
	private LantaTec.DisplayObjectGroup m_GroupExp = null;

	// キャラレアリティ、数値等.
	[SerializeField, DisplayName("Rarity")]
	private CharaRarity m_Rariry = null;
	[SerializeField, DisplayName("SortParam")]
	private UILabel m_LabelParam = null;

	// 選択中表示.
	[SerializeField, DisplayName("選択中表示オブジェクト")]
	private GameObject m_ObjSelect = null;
	/// <summary>
	/// 選択ボタン.
	/// </summary>
	[SerializeField, DisplayName("選択ボタン")]
	public UIButton m_ButtonSelect = null;

	// 詳細情報.
	[SerializeField, DisplayName("情報")]
	private Infomation m_Info = null;

	/// <summary>
	/// Copied from the row's Data in OnItemShow and read later by the click and long-press
	/// handlers.
	/// </summary>
	private LantaTec.PlatoonData		m_PlatoonData	= null;
	private LantaTec.CharaData		m_CharaData		= null;

	private System.Action<LantaTec.CharaData, bool>	m_FuncClickButton	= null;
	private System.Action<LantaTec.CharaData>			m_FuncLongPress		= null;

	/// <summary>
	/// Infomation.
	/// </summary>
	[System.Serializable]
	public class Infomation
	{
		public GameObject m_Obj;

		[DisplayName("チーム名")]
		public UILabel m_LabelTeamName;
		[DisplayName("搭乗名")]
		public UILabel m_LabelPositionName;
		[DisplayName("状態")]
		public GameObject m_ObjState;
		public UILabel m_LabelState;

		/// <summary>
		/// Write-only; a null m_Obj makes it a no-op.
		/// </summary>
		public bool enabled
		{
			set
			{
				if(m_Obj != null){
					m_Obj.SafeActive(value );
				}
			}
		}
		
		public void SetTeam(string team_name, string pos_name)
		{
			m_LabelTeamName.SafeText(team_name );
			m_LabelPositionName.SafeText(pos_name );
		}

		public string State
		{
			set
			{
				// Falls back to the label on m_ObjState when none was assigned. A null or empty
				// value hides the state object instead of showing blank text.
				if(m_LabelState == null  &&  m_ObjState != null){
					m_LabelState = m_ObjState.GetComponent<UILabel>();
				}
				if(string.IsNullOrEmpty(value ) ){
					m_ObjState.SafeActive(false );
				} else {
					m_ObjState.SafeActive(true );
					m_LabelState.SafeText(value );
				}
			}
		}
	}
	
	/// <summary>
	/// 起動.
	/// </summary>
	protected override void Awake()
	{
		// The remove object starts hidden, and m_MainTexture is assigned before base.Awake runs.
		if(m_ObjRemove != null){
			m_ButtonRemove = m_ObjRemove.GetComponent<UIButton>();
		}
		m_ObjRemove.SafeActive(false );

		m_MainTexture = m_TexChara;

		base.Awake();
	}

	/// <summary>
	/// 並び順に応じたパラメータ名変更.
	/// </summary>
	private void ChangeSortParam()
	{
		// eDate and eLevel, like any type without a case, leave the label empty. The skill cases
		// append "あり"/"なし" with no colon, unlike the numeric stats.
		LantaTec.ESortTypeChara eSortType = (LantaTec.ESortTypeChara)LantaTec.RuntimeData.FormationCharaSortTypeChara;
		string txt = string.Empty;
		switch(eSortType ){
			case LantaTec.ESortTypeChara.eDate:{
			}break;
			case LantaTec.ESortTypeChara.eLevel:{
			}break;
			case LantaTec.ESortTypeChara.eCost:{
				// Cost.
				txt =  DrariLia.TextData.GetText("Common", 21306) + ":" + m_CharaData.expert_level;
			}break;
			case LantaTec.ESortTypeChara.eAttack:{
				// FireRaito.
				txt = DrariLia.TextData.GetText("Common", 21300 ) + ":" + m_CharaData.Attack;
			}break;
			case LantaTec.ESortTypeChara.eEvade:{
				// Evade.
				txt = DrariLia.TextData.GetText("Common", 21301 ) + ":" + m_CharaData.Evade;
			}break;
			case LantaTec.ESortTypeChara.eHit:{
				// HitRaito.
				txt = DrariLia.TextData.GetText("Common", 21302 ) + ":" + m_CharaData.Hit;
			}break;
			case LantaTec.ESortTypeChara.eDefense:{
				// Defense.
				txt = DrariLia.TextData.GetText("Common", 21304 ) + ":" + m_CharaData.Defense;
			}break;
			case LantaTec.ESortTypeChara.eLoadSpeed:{
				// LoadSpeed.
				txt = DrariLia.TextData.GetText("Common", 21303 ) + ":" + m_CharaData.LoadSpeed;
			}break;
			case LantaTec.ESortTypeChara.eLeaderSkill:{
				// LeaderSkill.
				txt = DrariLia.TextData.GetText("Common", 21309 ) + (m_CharaData.LeaderSkill != null ? "あり" : "なし");
			}break;
			case LantaTec.ESortTypeChara.eTeamSkill:{
				// TeamSkill.
				txt = DrariLia.TextData.GetText("Common", 21311 ) + (m_CharaData.TeamSkill != null ? "あり" : "なし");
			}break;
		}
		m_LabelParam.SafeText( txt );
	}

	/// <summary>
	/// 表示時の処理.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <param name="item">アイテムのデータリスト.</param>
	protected override void OnItemShow( int index, Data item )
	{
		itemId			= index;

		m_PlatoonData	= item.platoonData;
		m_CharaData		= item.data;

		m_FuncClickButton	= item.onClickButton;
		m_FuncLongPress		= item.onLongPress;

		// Remove entry: the character view is hidden, and the remove button is enabled only when
		// card_id > 0, so card_id 0 or -1 disables it.
		if(item.removed ){
			m_ObjRemove.SafeActive(true );
			m_ObjChara.SafeActive(false );
			if(m_ButtonRemove != null ){
				m_ButtonRemove.isEnabled = (item.card_id > 0);
			}
		} else {
			if(m_ButtonSelect != null ){
				m_ButtonSelect.isEnabled = true;
			}

			m_ObjRemove.SafeActive(false );
			m_ObjChara.SafeActive(true );

			// 名前あらためて.
			m_LabelName.SafeText(m_CharaData.name );
		
			// レベル.
			m_GroupLevel.SetTitleValue("Lv.", m_CharaData.Level );
			// 経験値.
			m_GroupExp.SetMaxValue(m_CharaData.ExpNextLevel, m_CharaData.Exp );
		
			// レアリティ.
			m_Rariry.SetRarity( m_CharaData.rarity );
		
			// パラメータ.
			ChangeSortParam();
		
			// OnItemHide builds this same path from item.data, so every texture shown here is
			// released with the matching key.
			string texture_path	= AppUtil.GetPathCharaTexture(m_CharaData.resource, LantaTec.ECharaTextureType.eFull, m_CharaData.resource_type );
			OnItemShowFunc(texture_path );

			// Cleared before the team scan so a reused row does not keep the previous character's
			// state text.
			m_Info.State = string.Empty;

			// 編成済みか.
			bool team_disabled = false;
			bool tools_disabled = false;
			// Null teams or character arrays are skipped. tools_disabled becomes true at the first
			// seat holding this card_id, and both loops stop there.
			foreach(LantaTec.TeamData team_data in	m_PlatoonData.teamArray ){
				if(team_data == null  ||  team_data.charaArray == null ){
					continue;
				}

				LantaTec.PanzerData panzer_data	= team_data.panzer.data;
				foreach(LantaTec.TeamCharaData chara_data in team_data.charaArray ){
					if(chara_data == null  ||  chara_data.data == null ){
						continue;
					}

					LantaTec.SeatData seat_data	= panzer_data != null ? panzer_data.GetSeatData( chara_data.seat_type ) : null;
			
					// 現在編成が同一のキャラクターか.
					if(chara_data.data.card_id == m_CharaData.card_id ){
						tools_disabled = true;

						string team_name = string.Empty;
						if(team_data.IsLeader ){
							// リーダーチーム.
							team_name		= DrariLia.TextData.GetText("Common", 21500 );
						} else {
							// 通常チーム.
							team_name		= "チーム" + team_data.No;
						}
				
						// Only a leader or flagged team, with an indispensable seat, can lock the
						// row, and only when item.card_id < 0.
						if(team_data.IsLeader == true  ||  team_data.Flag == true ){
					    	if(seat_data != null  &&  seat_data.indispensable == true ){
								// 選択不可.
								team_disabled = item.card_id < 0;
							}
						}
				
						// "不明" is shown as the position when the tank has no matching seat data.
						m_Info.SetTeam(team_name, seat_data != null ? seat_data.position_name : "不明"  );
						break;
					}
				}
				if(tools_disabled ){
					break;
				}
			}

			// 選択中.
			if(item.card_id == m_CharaData.card_id ){
				m_Info.enabled = true;
				m_Info.State = DrariLia.TextData.GetText("Common", 20010 );	// 選択中.
				if(m_ButtonSelect != null ){
					m_ButtonSelect.isEnabled = false;
				}
			} else {
				// Applies when the card is not seated in this platoon but FindPlatoonCharacterID
				// still finds its character_id there. The row is locked unless the scene's current
				// character has the same character_id.
				if(tools_disabled == false  &&  AppUtil.FindPlatoonCharacterID(m_PlatoonData, m_CharaData.character_id ) != null ){
					// 他の編成で使用中.
					// ただし、現在選択中のキャラクターとキャラクターIDが同一の場合、選択可能.
				    var scene = DrariLia.SceneBase.Instance as FormationScene;
				    team_disabled = true;
				    if ((scene.m_CtrlParam.m_CharaData != null)&& (scene.m_CtrlParam.m_CharaData.character_id == m_CharaData.character_id))
				    {
				        team_disabled = false;
				    }
				}

				if(team_disabled == true ){
					m_Info.State = "選択不可";
					if(m_ButtonSelect != null ){
						m_ButtonSelect.isEnabled = false;
					}
				}

				// The info panel is shown only when this exact card is seated in the platoon.
				m_Info.enabled = tools_disabled;
			}
		}

		// The highlight follows item.selected on both the remove and the character path.
		m_ObjSelect.SafeActive(item.selected );
	}

	/// <summary>
	/// 非表示時の処理.
	/// </summary>
	/// <param name="index">アイテム配列上のインデックス.</param>
	/// <param name="item">表示しているアイテムのデータ.</param>
	protected override void OnItemHide( int index, Data item )
	{
		// Skipped for rows without character data, because no texture path can be built for them.
		if(item.data != null ){
			string texture_path = AppUtil.GetPathCharaTexture(item.data.resource, LantaTec.ECharaTextureType.eFull, item.data.resource_type );
			OnItemHideFunc(texture_path );
		}
	}

	/// <summary>
	/// 解放する時の処理.
	/// </summary>
	/// <param name="index">アイテム配列のインデックス.</param>
	/// <param name="item">解放したアイテムのデータ.</param>
	protected override void OnItemRelease(int index, Data item )
	{
	}
	
	// 選択中表示有効化.
	private void SelectedItem()
	{
		// Data is a struct, so each copy must be written back into the adapter. With itemId 2 and
		// five rows, only index 2 ends up selected.
		for(int i = 0; i < parentAdapter.ItemCount;i++){
			Data data = (Data)parentAdapter[i];
			data.selected = (i == itemId);
			parentAdapter[i] = data;
		}
	}

	/// <summary>
	/// チーム選択ボタン.
	/// </summary>
	public void OnClickButton()
	{
		SelectedItem();

		if(m_FuncClickButton != null ){
			// false marks a character pick; the remove handler sends null and true instead.
			m_FuncClickButton(m_CharaData, false );
		}
	}

	/// <summary>
	/// チーム解除ボタン.
	/// </summary>
	public void OnClickButtonRemove()
	{
		SelectedItem();

		if(m_FuncClickButton != null ){
			m_FuncClickButton(null, true );
		}
	}

	/// <summary>
	/// 長押しイベント.
	/// </summary>
	private void OnLongPress()
	{
		if(m_FuncLongPress != null ){
			m_FuncLongPress(m_CharaData );
		}
	}

	/// <summary>
	/// 比較.
	/// </summary>
	/// <returns>比較結果.</returns>
	/// <param name="x">比較するアイテム.</param>
	/// <param name="y">比較するアイテム.</param>
	public static int Compare(Data x, Data y)
	{
		// An entry with no character data (the remove entry) sorts before every character.
		if(x.data == null  ||  y.data == null ){
			// x null, y set gives -1 (x first); x set, y null gives +1; both null gives -1+1 = 0.
			return (x.data == null ? -1 : 0) + (y.data == null ? 1 : 0);
		}

		int n1 = 0;
		int n2 = 0;

		// Types without a case here (such as eCost) leave n1 = n2 = 0, so ordering falls through
		// to card_id.
		LantaTec.ESortTypeChara eSortType = (LantaTec.ESortTypeChara)LantaTec.RuntimeData.FormationCharaSortTypeChara;
		switch(eSortType ){
			case LantaTec.ESortTypeChara.eDate:{
				// 取得日(ID順として対応).
				n1 = x.data.card_id;
				n2 = y.data.card_id;
			}break;
			case LantaTec.ESortTypeChara.eLevel:{
				// レベル.
				n1 = x.data.Level;
				n2 = y.data.Level;
			}break;
			case LantaTec.ESortTypeChara.eAttack:{
				// 攻撃力.
				n1 = x.data.Attack;
				n2 = y.data.Attack;
			}break;
			case LantaTec.ESortTypeChara.eEvade:{
				// 回避.
				n1 = x.data.Evade;
				n2 = y.data.Evade;
			}break;
			case LantaTec.ESortTypeChara.eHit:{
				// 命中.
				n1 = x.data.Hit;
				n2 = y.data.Hit;
			}break;
			case LantaTec.ESortTypeChara.eDefense:{
				// 防御.
				n1 = x.data.Defense;
				n2 = y.data.Defense;
			}break;
			case LantaTec.ESortTypeChara.eLoadSpeed:{
				// 射撃間隔.
				n1 = x.data.LoadSpeed;
				n2 = y.data.LoadSpeed;
			}break;
			case LantaTec.ESortTypeChara.eLeaderSkill:{
				// リーダーエンハンス有無.
				n1 = x.data.LeaderSkill != null ? 1 : 0;
				n2 = y.data.LeaderSkill != null ? 1 : 0;
			}break;
			case LantaTec.ESortTypeChara.eTeamSkill:{
				// チームアビリティ有無.
				n1 = x.data.TeamSkill != null ? 1 : 0;
				n2 = y.data.TeamSkill != null ? 1 : 0;
			}break;
		}
		if(n1 == n2 ){
			// カードID.
			n1 = x.data.card_id;
			n2 = y.data.card_id;
			// If card_id also ties, item_id decides, using the same descending rule.
			if(n1 == n2 ){
				n1 = x.data.item_id;
				n2 = y.data.item_id;
			}
			return n1 < n2 ? 1 : n1 > n2 ? -1 : 0;
		}
		// Descending order: n1=5 and n2=3 return -1, so x comes first.
		return n1 < n2 ? 1 : n1 > n2 ? -1 : 0;
	}
}
