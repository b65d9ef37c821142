/*
 * Fills a unit status panel with a character's name and level and six team stats, each either as a
 * single value or as a before→after pair. SetData picks the display mode from whether the after
 * data is given. CreateUpObj and CreateDownObj take spawned indicator objects, hide them, and
 * store them as the up or down marker on the stat group that GetObjGroup picks by number, so those
 * markers are in place for the change display.
 */
using UnityEngine;
using LantaTec;			// 表示物グループ

// ユニットステータス表示クラス
public class FormationCharaCompositionInfo : DrariLia.CMNBehaviour {
    public UILabel              m_FullName;         //!< キャラ名

    public DisplayObjectGroup   m_GroupLevel;       //!< キャラレベル
    [DisplayName("攻撃[Attack]")]    [SerializeField]    public DisplayObjectChange  m_GroupAttack;      //!< ステータス攻撃
    [DisplayName("装甲[Armor]")]     [SerializeField]    private DisplayObjectChange  m_GroupArmor;       //!< ステータス装甲
    [DisplayName("装填速度[Charge]")]  [SerializeField]    private DisplayObjectChange  m_GroupCharge;      //!< ステータス装填速度
    [DisplayName("照準[Sight]")]    [SerializeField]    private DisplayObjectChange  m_GroupSight;       //!< ステータス命中
    [DisplayName("機動[Mobile]")]   [SerializeField]    private DisplayObjectChange  m_GroupMobile;      //!< ステータス機動
    [DisplayName("移動[Move]")]    [SerializeField]    private DisplayObjectChange  m_GroupMove;        //!< ステータス移動

    // キャラデータに合わせて、ステータス表示をセットする
    // chara:基本ステ－タスを入れる前提
    public void SetData(CharaData chara,TeamData before,TeamData after = null) {
		// This fallback text stands in for both the name and the level when chara is null; the
		// stat rows have no such fallback.
		string txtNormal = DrariLia.TextData.GetText("Common", 20002);
        // キャラ名
        m_FullName.SafeText(chara!=null?chara.name:txtNormal);
        // キャラレベル
        m_GroupLevel.SetTitleValue("Lv.", chara!=null?chara.level.ToString():txtNormal);
        // before is read in both branches, so it must be non-null; only after decides the mode,
        // and a null after shows single values.
        if (after == null) {
            // ステータス表示
			m_GroupAttack.SetTitleValue(DrariLia.TextData.GetText("Common", 21401), before.Attack);
			m_GroupArmor.SetTitleValue(DrariLia.TextData.GetText("Common", 21402), before.Defense);
			m_GroupCharge.SetTitleValue(DrariLia.TextData.GetText("Common", 21406), before.LoadSpeed);
			m_GroupSight.SetTitleValue(DrariLia.TextData.GetText("Common", 21404), before.Hit);
			m_GroupMobile.SetTitleValue(DrariLia.TextData.GetText("Common", 21403), before.Evade);
			m_GroupMove.SetTitleValue(DrariLia.TextData.GetText("Common", 21405), before.Move);
		}
		else {
			// 変更前→変更後で表示
			m_GroupAttack.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21401), before.Attack,after.Attack, "→");
			m_GroupArmor.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21402), before.Defense,after.Defense, "→");
			m_GroupCharge.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21406), before.LoadSpeed,after.LoadSpeed, "→");
			m_GroupSight.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21404), before.Hit,after.Hit, "→");
			m_GroupMobile.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21403), before.Evade,after.Evade, "→");
			m_GroupMove.SetTitleChangeValue(DrariLia.TextData.GetText("Common", 21405), before.Move,after.Move, "→");
		}
    }

    // 上昇オブジェクト生成
    public void CreateUpObj(LinkPrefab.SendParam _prm) {
        // The object is hidden before lookup, so a number with no matching group leaves it
        // inactive and unattached.
        _prm.gmo.SetActive(false);
        DisplayObjectChange c = GetObjGroup(_prm.number);
        if (c != null)
            c.m_ObjUp = _prm.gmo;
    }

    // 下降オブジェクト生成
    public void CreateDownObj(LinkPrefab.SendParam _prm) {
        _prm.gmo.SetActive(false);
        DisplayObjectChange c = GetObjGroup(_prm.number);
        if (c != null)
            c.m_ObjDown = _prm.gmo;
    }

    /// <summary>
    /// 表示物グループ取得
    /// </summary>
    DisplayObjectChange GetObjGroup(int _num) {
        // Numbers follow their own order, not the field order: for example 2 is Sight and 3 is
        // Armor; anything outside 1–6 yields null.
        switch(_num) {
        case 1: return m_GroupAttack;       //!< ステータス攻撃
        case 2: return m_GroupSight;        //!< ステータス命中
        case 3: return m_GroupArmor;        //!< ステータス装甲
        case 4: return m_GroupMove;         //!< ステータス移動
        case 5: return m_GroupMobile;       //!< ステータス機動
        case 6: return m_GroupCharge;       //!< ステータス装填速度
        }
        return null;
    }
}
