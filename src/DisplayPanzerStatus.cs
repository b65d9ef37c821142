/*
 * Fills a tank status panel from one or two PanzerData values, showing either a single set of
 * stats or a before-to-after comparison. SetData picks one of four layouts by which arguments are
 * null. With both null, each row shows the status heading text in place of a value. With only
 * after, each row shows that text leading to after's values. With only before, rows show plain
 * values, and with both they show paired values and an arrow. CreateUpObj and CreateDownObj are
 * separate callbacks that hide a spawned up or down marker and hand it to the stat display chosen
 * by GetObjGroup.
 */
using UnityEngine;
using DrariLia;
using CrypData;
using GarviToCS;

//
// ステータスエリア表示
//
public class DisplayPanzerStatus : CMNBehaviour
{
  // PanzerIcon
  [DisplayName("PanzerIcon")] public PanzerIcon     m_PanzerIcon;
	// ランク
	[DisplayName("ランク")] public LantaTec.DisplayObjectChange m_ChangeRank;
	// 耐久力
	[DisplayName("耐久力")] public LantaTec.DisplayObjectGroup m_GroupEndurance;
	// 耐久力
	[DisplayName("耐久力")] public LantaTec.DisplayObjectChange m_ChangeEndurance;
	// コスト
	[DisplayName("コスト")] public LantaTec.DisplayObjectChange m_ChangeCost;
	// 攻撃
	[DisplayName("攻撃")] public LantaTec.DisplayObjectChange m_ChangeAttack;
	// 装甲
	[DisplayName("装甲")] public LantaTec.DisplayObjectChange m_ChangeArmor;
	// 装填速度
	[DisplayName("装填速度")] public LantaTec.DisplayObjectChange m_ChangeCharge;
	// 照準
	[DisplayName("照準")] public LantaTec.DisplayObjectChange m_ChangeSight;
	// 機動
	[DisplayName("機動")] public LantaTec.DisplayObjectChange m_ChangeMobile;
	// 移動
	[DisplayName("移動")] public LantaTec.DisplayObjectChange m_ChangeMove;
	// 地形適性（タイトル）
	[DisplayName("地形適正(タイトル)")] public UILabel m_LabelTitleAptitude;
	// 地形適性（前）
	[DisplayName("地形適正(前)")] public DisplayAptitude m_BeforeAptitude;
	// 地形適性（後）
	[DisplayName("地形適正(後)")] public DisplayAptitude m_AfterAptitude;
	// 地形適性（矢印）
	[DisplayName("地形適正(矢印)")] public UILabel m_LabelArrowAptitude;

	// データ設定
	public void SetData( LantaTec.PanzerData           before
                     , LantaTec.PanzerData           after  = null)
	{
		// The icon is the only display reference null-checked in this method, and it always
		// receives before, even on the after-only path where before is null.
		if( m_PanzerIcon != null) m_PanzerIcon.SetData( before, LantaTec.EPanzerTextureType.eFullLD);

		// タイトルテキスト
		string titleStatus   = DrariLia.TextData.GetText("Common",20002);
		// Every label comes from the Common text table by ID. titleStatus, fetched just above,
		// also fills the value slot whenever before is null.
		string titleRank     = DrariLia.TextData.GetText("Common",21110);
		string titleCost     = DrariLia.TextData.GetText("Common",21111);
		string titleEndurance= DrariLia.TextData.GetText("Common",21106);
		string titleAttack   = DrariLia.TextData.GetText("Common",21100);
		string titleArmor    = DrariLia.TextData.GetText("Common",21101);
		string titleMobile   = DrariLia.TextData.GetText("Common",21102);
		string titleSight    = DrariLia.TextData.GetText("Common",21103);
		string titleMove     = DrariLia.TextData.GetText("Common",21104);
		string titleCharge   = DrariLia.TextData.GetText("Common",21105);
		// The aptitude title is set on every path. When after is null, the after aptitude display
		// gets all-false flags and the arrow label is cleared. Otherwise it gets after's four
		// terrain flags and a "→" arrow. The fifth argument is false only for the after display
		// with no after. The before display gets false flags when before is null and before's
		// flags otherwise.
		string titleAptitude = DrariLia.TextData.GetText("Common",21107);
		// 地形適正タイトルテキスト
		m_LabelTitleAptitude.SafeText( titleAptitude);

		// パンツァー前後揃っているかどうか
		if( before == null){
			//----------------------------------------------------------

			if( after == null){
				// ランク
				m_ChangeRank.     SetTitleValue( titleRank, titleStatus);
				// コスト
				m_ChangeCost.     SetTitleValue( titleCost, titleStatus);
				// 耐久力
				if( m_GroupEndurance.m_ObjTitle != null){
					// Endurance uses the group display when its title object is assigned,
					// otherwise the change display when that one's title is assigned. With
					// neither, endurance is left untouched. m_GroupEndurance itself must be
					// non-null for this check.
					m_GroupEndurance.SetTitleValue( titleEndurance, titleStatus);
				}else if( m_ChangeEndurance.m_ObjTitle != null){
					// Reached only when the group has no title object, so m_ChangeEndurance must
					// then be assigned.
					m_ChangeEndurance.SetTitleValue( titleEndurance, titleStatus);
				}
				// 攻撃
				m_ChangeAttack.   SetTitleValue( titleAttack, titleStatus);
				// 装甲
				m_ChangeArmor.    SetTitleValue( titleArmor, titleStatus);
				// 機動
				m_ChangeMobile.   SetTitleValue( titleMobile, titleStatus);
				// 照準
				m_ChangeSight.    SetTitleValue( titleSight, titleStatus);
				// 移動
				m_ChangeMove.     SetTitleValue( titleMove, titleStatus);
				// 装填速度
				m_ChangeCharge.   SetTitleValue( titleCharge, titleStatus);
				// 地形適正
				m_AfterAptitude.  SetData( false, false, false, false, false);
				// 地形適正矢印
				m_LabelArrowAptitude.SafeText( string.Empty);
			}else{
				// ランク
				m_ChangeRank.     SetTitleChangeValue( titleRank, titleStatus, AppUtil.ConvertRankPanzer( after.Rank), "→");
				// コスト
				m_ChangeCost.     SetTitleChangeValue( titleCost, titleStatus, after.Cost, "→");
				// 耐久力
				if( m_GroupEndurance.m_ObjTitle != null){
					// The group form takes a max and a current value, here after's MaxHp and Hp,
					// and has no slot for the status text.
					m_GroupEndurance. SetTitleMaxValue( titleEndurance, after.MaxHp, after.Hp);
				}else if( m_ChangeEndurance.m_ObjTitle != null){
					// The change form shows MaxHp only; current Hp is not displayed on this path.
					m_ChangeEndurance.SetTitleChangeValue( titleEndurance, titleStatus, after.MaxHp, "→");
				}
				// 攻撃
				m_ChangeAttack.   SetTitleChangeValue( titleAttack, titleStatus, after.Attack, "→");
				// 装甲
				m_ChangeArmor.    SetTitleChangeValue( titleArmor, titleStatus, after.Defense, "→");
				// 機動
				m_ChangeMobile.   SetTitleChangeValue( titleMobile, titleStatus, after.Evade, "→");
				// 照準
				m_ChangeSight.    SetTitleChangeValue( titleSight, titleStatus, after.Hit, "→");
				// 移動
				m_ChangeMove.     SetTitleChangeValue( titleMove, titleStatus, after.Move, "→");
				// 装填速度
				m_ChangeCharge.   SetTitleChangeValue( titleCharge, titleStatus, after.LoadSpeed, "→");
				// 地形適正
				m_AfterAptitude.  SetData( after.IsAptitude( LantaTec.EAptitude.eUneven),
                                   after.IsAptitude( LantaTec.EAptitude.eSnowfield),
                                   after.IsAptitude( LantaTec.EAptitude.eWaterside),
                                   after.IsAptitude( LantaTec.EAptitude.eSands),
                                   true);
				// 地形適正矢印
				m_LabelArrowAptitude.SafeText( "→");
			}

			// 地形適正
			m_BeforeAptitude.SetData( false, false, false, false, true);

			//----------------------------------------------------------
		}else{
			//----------------------------------------------------------

			if( after == null){
				// ランク
				m_ChangeRank.     SetTitleValue( titleRank, AppUtil.ConvertRankPanzer( before.Rank));
				// コスト
				m_ChangeCost.     SetTitleValue( titleCost, before.Cost);
				// 耐久力
				if( m_GroupEndurance.m_ObjTitle != null){
					// Max comes before current: a tank with Hp 80 of MaxHp 120 is passed as 120,
					// then 80.
					m_GroupEndurance. SetTitleMaxValue( titleEndurance, before.MaxHp, before.Hp);
				}else if( m_ChangeEndurance.m_ObjTitle != null){
					// Without the group display, only MaxHp is shown.
					m_ChangeEndurance.SetTitleValue( titleEndurance, before.MaxHp);
				}
				// 攻撃
				m_ChangeAttack.   SetTitleValue( titleAttack, before.Attack);
				// 装甲
				m_ChangeArmor.    SetTitleValue( titleArmor, before.Defense);
				// 機動
				m_ChangeMobile.   SetTitleValue( titleMobile, before.Evade);
				// 照準
				m_ChangeSight.    SetTitleValue( titleSight, before.Hit);
				// 移動
				m_ChangeMove.     SetTitleValue( titleMove, before.Move);
				// 装填速度
				m_ChangeCharge.   SetTitleValue( titleCharge, before.LoadSpeed);
				// 地形適正
				m_AfterAptitude.  SetData( false, false, false, false, false);
				// 地形適正矢印
				m_LabelArrowAptitude.SafeText( string.Empty);
			}else{
				// ランク
				m_ChangeRank.     SetTitleChangeValue( titleRank, AppUtil.ConvertRankPanzer( before.Rank), AppUtil.ConvertRankPanzer( after.Rank), "→");
				// コスト
				m_ChangeCost.     SetTitleChangeValue( titleCost, before.Cost, after.Cost, "→");
				// 耐久力
				if( m_GroupEndurance.m_ObjTitle != null){
					// Even with both tanks present, the group form receives only before's values,
					// so endurance shows no before-to-after change on this path.
					m_GroupEndurance. SetTitleMaxValue( titleEndurance, before.MaxHp, before.Hp);
				}else if( m_ChangeEndurance.m_ObjTitle != null){
					// The change form pairs the two MaxHp values, for example 120 before and 150
					// after, joined by the arrow text.
					m_ChangeEndurance.SetTitleChangeValue( titleEndurance, before.MaxHp, after.MaxHp, "→");
				}
				// 攻撃
				m_ChangeAttack.   SetTitleChangeValue( titleAttack, before.Attack, after.Attack, "→");
				// 装甲
				m_ChangeArmor.    SetTitleChangeValue( titleArmor, before.Defense, after.Defense, "→");
				// 機動
				m_ChangeMobile.   SetTitleChangeValue( titleMobile, before.Evade, after.Evade, "→");
				// 照準
				m_ChangeSight.    SetTitleChangeValue( titleSight, before.Hit, after.Hit, "→");
				// 移動
				m_ChangeMove.     SetTitleChangeValue( titleMove, before.Move, after.Move, "→");
				// 装填速度
				m_ChangeCharge.   SetTitleChangeValue( titleCharge, before.LoadSpeed, after.LoadSpeed, "→");
				// 地形適正
				m_AfterAptitude.  SetData( after.IsAptitude( LantaTec.EAptitude.eUneven),
                                   after.IsAptitude( LantaTec.EAptitude.eSnowfield),
                                   after.IsAptitude( LantaTec.EAptitude.eWaterside),
                                   after.IsAptitude( LantaTec.EAptitude.eSands),
                                   true);
				// 地形適正矢印
				m_LabelArrowAptitude.SafeText( "→");
			}

			// 地形適正
			m_BeforeAptitude.SetData( before.IsAptitude( LantaTec.EAptitude.eUneven),
			                          before.IsAptitude( LantaTec.EAptitude.eSnowfield),
			                          before.IsAptitude( LantaTec.EAptitude.eWaterside),
			                          before.IsAptitude( LantaTec.EAptitude.eSands),
			                          true);

			//----------------------------------------------------------
		}
    
	}
  
  
	// UP ステータスアイコンを作成
	public void CreateUpObj( LinkPrefab.SendParam _prm)
	{
		// アクティブを非表示
		_prm.gmo.SetActive( false);

		// 各グループ毎にわける
		LantaTec.DisplayObjectChange group = GetObjGroup( _prm.number);
		// Numbers with no matching stat return null, leaving the marker inactive and unstored.
		if( group != null){
			// A later marker with the same number replaces this reference, and the earlier object
			// simply stays inactive.
			group.m_ObjUp = _prm.gmo;
		}
	}

	// DOWN ステータスアイコンを作成
	public void CreateDownObj( LinkPrefab.SendParam _prm)
	{
		// アクティブを非表示
		_prm.gmo.SetActive( false);

		// 各グループ毎にわける
		LantaTec.DisplayObjectChange group = GetObjGroup( _prm.number);
		// Same mapping and null handling as the up marker, stored as the down object instead.
		if( group != null){
			group.m_ObjDown = _prm.gmo;
		}
	}

	// ステータス毎により作成したオブジェクト
	private LantaTec.DisplayObjectChange GetObjGroup( int _num)
	{
		// Maps a prefab number to a stat display: 1 attack, 2 charge, 3 sight, 4 mobile, 5 armor,
		// 6 move. Rank, cost and endurance have no number, so they never receive up or down
		// markers.
		switch( _num){
		case 1 :
			return m_ChangeAttack;
		case 2 :
			return m_ChangeCharge;
		case 3 :
			return m_ChangeSight;
		case 4 :
			return m_ChangeMobile;
		case 5 :
			return m_ChangeArmor;
		case 6 :
			return m_ChangeMove;
	  }
		// Any other value, such as 0 or 7, falls through to null.
		return null;
	}
}
