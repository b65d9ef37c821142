/*
 * Shows one tank entry in the formation tank list and ranks entries for sorting. OnItemShow copies
 * the tank, platoon and callbacks from Data into fields, marks the tank as placed when it matches
 * item.tank_id or a team of the platoon, then fills the sort label and icon and sets the cursor.
 * ChangeSortParam and Compare both read the sort kind from
 * RuntimeData.FormationPanzerSortTypePanzer, so the shown value and the order follow one setting.
 * A tap calls the click callback and then rewrites the selected flag of every adapter entry so
 * that only this index stays selected.
 */
using UnityEngine;
using LantaTec;

/// <summary>
/// 編成シーンの戦車選択リストのアイテムクラス.
/// </summary>
public class FormationPanzerCompositionListItem : ListItemGeneric<FormationPanzerCompositionListItem.Data>
{
    /// <summary>アイテム情報. </summary>
    public struct Data
    {
        /// <summary>隊.</summary>
        public PlatoonData platoonData;

        /// <summary>戦車データ. </summary>
        public PanzerData  data;

        /// <summary>戦車ID. </summary>
        public int         tank_id;

        /// <summary>選択中か. </summary>
        public bool        selected;

        /// <summary>ボタンタップ時のコールバック. </summary>
        public System.Action<PanzerData> onClickButton;

        /// <summary>長押し時のコールバック. </summary>
        public System.Action<PanzerData> onLongPress;
    }

    /// <summary>リストアイテムinfo. </summary>
    private int itemId;

    /// <summary>戦車アイコン. </summary>
    [SerializeField]
    [DisplayName("戦車")]
    private PanzerIcon m_PanzerIcon;

    /// <summary>選択中カーソル. </summary>
    [SerializeField]
    [DisplayName("選択中カーソル")]
    private GameObject m_ObjSelect;

    ///<summary> ソート時のパラメータ表示ラベル</summary>
    [DisplayName("ソート時パラメータ")]
    [SerializeField] private UILabel m_LabelSortParam;

    ///<summary> ソート時の地形適正アイコン</summary>
    [DisplayName("ソート時地形適正アイコン")]
    [SerializeField] private UISprite m_AptitudeIcon;

    /// <summary>編成中文言. </summary>
    [SerializeField]
    [DisplayName("編成中文言")]
    private UILabel m_LabelAlready;

    /// <summary>選択ボタン. </summary>
    [SerializeField]
    [DisplayName("選択ボタン")]
    public UIButton m_ButtonSelect;

    /// <summary>隊. </summary>
    private PlatoonData m_PlatoonData;

    /// <summary>戦車データ. </summary>
    private PanzerData m_PanzerData;

    /// <summary>タップ時の通念. </summary>
    private System.Action<PanzerData> m_FuncClickButton;

    /// <summary>長押し時の通念. </summary>
    private System.Action<PanzerData> m_FuncLongPress;

    /// <summary>
    ///  初期化.
    /// </summary>
    private void Awake()
    {
        // Hides the cursor until OnItemShow applies item.selected, so a new item starts
        // unselected.
        m_ObjSelect.SafeActive(false);
    }

    /// <summary>
    /// ソート変更に伴うリストアイテムのパラメータ変更.
    /// </summary>
    private void ChangeSortParam()
    {
        // The sort kind is a shared runtime setting, not stored per item, and is cast the same way
        // in Compare.
        var type = (ESortTypePanzer)RuntimeData.FormationPanzerSortTypePanzer;
        // Both start empty, so eDate, unlisted kinds, and aptitude kinds where the tank lacks the
        // aptitude clear the label and the icon.
        string param_name = string.Empty;
        string terrain_aptitude = string.Empty;

        switch (type)
        {
            case ESortTypePanzer.eDate:
            {
                break;
            }

            case ESortTypePanzer.eRank:
            {
                // Each stat case builds "text:value" from a Common text entry and the stat. Rank
                // alone goes through AppUtil.ConvertRankPanzer instead of showing the raw number.
                param_name = DrariLia.TextData.GetText("Common", 21108) + ":" + AppUtil.ConvertRankPanzer(m_PanzerData.Rank);
                break;
            }

            case ESortTypePanzer.eCost:
            {
                param_name = DrariLia.TextData.GetText("Common", 21111) + ":" + m_PanzerData.Cost;
                break;
            }

            case ESortTypePanzer.eAttack:
            {
                param_name     = DrariLia.TextData.GetText("Common", 21100) + ":" + m_PanzerData.Attack;
                break;
            }

            case ESortTypePanzer.eEvade:
            {
                param_name     = DrariLia.TextData.GetText("Common", 21102) + ":" + m_PanzerData.Evade;
                break;
            }

            case ESortTypePanzer.eDefense:
            {
                param_name     = DrariLia.TextData.GetText("Common", 21101) + ":" + m_PanzerData.Defense;
                break;
            }

            case ESortTypePanzer.eLoadSpeed:
            {
                param_name     = DrariLia.TextData.GetText("Common", 21105) + ":" + m_PanzerData.LoadSpeed;
                break;
            }

            case ESortTypePanzer.eMove:
            {
                param_name = DrariLia.TextData.GetText("Common", 21104) + ":" + m_PanzerData.Move;
                break;
            }

            case ESortTypePanzer.eAptitudeUneven:
            {
                // Aptitude cases set only the icon sprite name and leave the label empty; without
                // the aptitude the sprite name stays empty.
                if(m_PanzerData.IsAptitude(EAptitude.eUneven)) { terrain_aptitude = "mrk_land_rough"; }
                break;
            }

            case ESortTypePanzer.eAptitudeSnowField:
            {
                if(m_PanzerData.IsAptitude(EAptitude.eSnowfield)) { terrain_aptitude = "mrk_land_snow"; }
                break;
            }

            case ESortTypePanzer.eAptitudeWaterSide:
            {
                if(m_PanzerData.IsAptitude(EAptitude.eWaterside)) { terrain_aptitude = "mrk_land_water"; }
                break;
            }

            case ESortTypePanzer.eAptitudeSands:
            {
                if(m_PanzerData.IsAptitude(EAptitude.eSands)) { terrain_aptitude = "mrk_land_sand"; }
                break;
            }

            // Kinds with no case here, such as eHp and eModelID, which Compare does sort by, show
            // no label and no icon.
            default:
            {
                break;
            }
        }

        m_LabelSortParam.SafeText(param_name);
        // m_AptitudeIcon is dereferenced directly, unlike the label, so it must be assigned in the
        // inspector.
        m_AptitudeIcon.spriteName = terrain_aptitude;
    }

    /// <summary>
    /// リストアイテムの表示処理.
    /// </summary>
    /// <param name="index">インデックス. </param>
    /// <param name="item">アイテム情報. </param>
    protected override void OnItemShow(int index, Data item)
    {
        // The index is kept so SelectedItem can tell which adapter entry is this one.
        itemId            = index;
        m_PlatoonData     = item.platoonData;
        m_PanzerData      = item.data;
        m_FuncClickButton = item.onClickButton;
        m_FuncLongPress   = item.onLongPress;

        // ボタン有効化
        if(m_ButtonSelect != null) { m_ButtonSelect.isEnabled = true; }

        // Cleared first so "already placed" text set by an earlier OnItemShow on this object does
        // not carry over.
        m_LabelAlready.SafeText(string.Empty);

        // 編成中か.
        if(item.tank_id == m_PanzerData.tank_id)
        {
            // item.tank_id matching this tank means it is the tank in the slot being edited; its
            // button is disabled so it cannot be picked again.
            m_LabelAlready.SafeText("編成中");

            // ボタン無効化
            if(m_ButtonSelect != null) { m_ButtonSelect.isEnabled = false; }
        }
        else if(m_PlatoonData != null)
        {
            // Scans the platoon's teams for the one that holds this tank; empty teams or teams
            // without tank data are skipped.
            for(int i = 0; i < m_PlatoonData.teamArray.Length; i++)
            {
                TeamData team = m_PlatoonData.teamArray[i];
                if(team != null && team.panzer != null && team.panzer.data != null)
                {
                    if(team.panzer.data.tank_id == m_PanzerData.tank_id)
                    {
                        if(team.No == 1)
                        {
                            // Team No 1 gets a fixed Common text, while every other team number
                            // gets its team name from AppUtil.DispTeamName.
                            m_LabelAlready.SafeText(DrariLia.TextData.GetText("Common", 21500));

                            // 隊長以外のボタンタップを無効化
                            if(item.tank_id <= 0)
                            {
                                // The leader's tank is locked only when item.tank_id is zero or
                                // negative; with a positive item.tank_id its button stays enabled.
                                if(m_ButtonSelect != null) { m_ButtonSelect.isEnabled = false; }
                            }
                        }
                        else
                        {
                            AppUtil.DispTeamName(m_LabelAlready, team.No);
                        }

                        // Stops at the first team holding this tank, so the label shows that team
                        // alone.
                        break;
                    }
                }
            }
        }

        // パラメータ表示
        if(m_PanzerData == null)
        {
            // Without tank data the label is cleared and ChangeSortParam, which reads the tank's
            // stats, is skipped; the aptitude icon keeps its previous sprite.
            m_LabelSortParam.SafeText(string.Empty);
        }
        else
        {
            ChangeSortParam();
        }

        if(m_PanzerIcon != null) { m_PanzerIcon.SetData(m_PanzerData, EPanzerTextureType.eFullLD); }

        // The cursor follows the flag from Data, which SelectedItem rewrites for all entries.
        m_ObjSelect.SafeActive(item.selected);
    }

    /// <summary>
    /// リストアイテムの非表示時処理.
    /// </summary>
    /// <param name="index">インデックス. </param>
    /// <param name="item">アイテム情報. </param>
    protected override void OnItemHide(int index, Data item)
    {
    }

    /// <summary>
    /// リストアイテムの破棄時処理.
    /// </summary>
    /// <param name="index">インデックス. </param>
    /// <param name="item">アイテム情報. </param>
    protected override void OnItemRelease(int index, Data item)
    {
    }

    /// <summary>
    /// 選択中アイテムの切り替え.
    /// </summary>
    private void SelectedItem()
    {
        // Walks every adapter entry and sets selected only for itemId. For example, tapping index
        // 3 of 5 leaves entry 3 true and entries 0, 1, 2 and 4 false.
        for(int i = 0, max = parentAdapter.ItemCount; i < max; ++i)
        {
            // Data is a struct, so this is a copy; changing it alone has no effect.
            var data    = (Data)parentAdapter[i];
            data.selected = i == itemId;
            // Writing the modified copy back is what stores the new flag in the adapter.
            parentAdapter[i] = data;
        }
    }

    #region view obj event

    /// <summary>
    /// ボタンの選択通知.
    /// </summary>
    public void OnClickButton()
    {
        if(m_FuncClickButton != null)
        {
            // The callback receives this item's tank data, which may be null if the entry had
            // none.
            m_FuncClickButton(m_PanzerData);
        }

        // The cursor is shown on this object at once, before SelectedItem updates the adapter
        // entries.
        m_ObjSelect.SafeActive(true);

        // 選択切り替え
        SelectedItem();
    }

    /// <summary>
    /// ロングプレス.
    /// </summary>
    private void OnLongPress()
    {
        if(m_FuncLongPress != null)
        {
            // Invoked only when a long-press callback was supplied.
            m_FuncLongPress(m_PanzerData);
        }
    }

    #endregion

    #region listener

    /// <summary>
    /// ソート用の比較.
    /// </summary>
    /// <param name="x">比較するアイテム情報. </param>
    /// <param name="y">比較するアイテム情報. </param>
    public static int Compare(Data x, Data y)
    {
        // 隊データがあるかどうか
        if(x.data == null || y.data == null)
        {
            // Returns -1 whichever side lacks data, so swapping the arguments gives the same
            // result.
            return -1;
        }

        int x_value = 0;
        int y_value = 0;

        // Read per comparison, so the order follows whatever sort kind is current.
        var type = (ESortTypePanzer)RuntimeData.FormationPanzerSortTypePanzer;

        // When false the order is descending, larger values first; when true it is ascending.
        bool reverse = false;

        switch(type)
        {
            case ESortTypePanzer.eDate:
            {
                // eDate orders by tank_id, larger ids first.
                x_value = x.data.tank_id;
                y_value = y.data.tank_id;
                break;
            }

            case ESortTypePanzer.eRank:
            {
                x_value = x.data.Rank;
                y_value = y.data.Rank;
                break;
            }

            case ESortTypePanzer.eCost:
            {
                x_value = x.data.Cost;
                y_value = y.data.Cost;
                break;
            }

            case ESortTypePanzer.eHp:
            {
                x_value = x.data.MaxHp;
                y_value = y.data.MaxHp;
                break;
            }

            case ESortTypePanzer.eAttack:
            {
                x_value = x.data.Attack;
                y_value = y.data.Attack;
                break;
            }

            case ESortTypePanzer.eDefense:
            {
                x_value = x.data.Defense;
                y_value = y.data.Defense;
                break;
            }

            case ESortTypePanzer.eLoadSpeed:
            {
                x_value = x.data.LoadSpeed;
                y_value = y.data.LoadSpeed;
                break;
            }

            case ESortTypePanzer.eEvade:
            {
                x_value = x.data.Evade;
                y_value = y.data.Evade;
                break;
            }

            case ESortTypePanzer.eMove:
            {
                x_value = x.data.Move;
                y_value = y.data.Move;
                break;
            }

            case ESortTypePanzer.eAptitudeUneven:
            {
                // A tank with the aptitude gets a nonzero bit and one without gets int.MaxValue.
                // With the ascending order, holders sort first: x with Uneven has 1, y without has
                // int.MaxValue, so 1 < int.MaxValue and Compare returns -1.
                if(x.data.IsAptitude(EAptitude.eUneven)) { x_value |= 1; }
                if(y.data.IsAptitude(EAptitude.eUneven)) { y_value |= 1; }

                if(x_value == 0)
                {
                    x_value = int.MaxValue;
                }

                if(y_value == 0)
                {
                    y_value = int.MaxValue;
                }

                reverse = true;
                break;
            }

            case ESortTypePanzer.eAptitudeSnowField:
            {
                // The bit differs per terrain (4 here), but only its comparison with int.MaxValue
                // matters within one case.
                if(x.data.IsAptitude(EAptitude.eSnowfield)) { x_value |= 4; }
                if(y.data.IsAptitude(EAptitude.eSnowfield)) { y_value |= 4; }

                if(x_value == 0)
                {
                    x_value = int.MaxValue;
                }

                if(y_value == 0)
                {
                    y_value = int.MaxValue;
                }

                reverse = true;
                break;
            }

            case ESortTypePanzer.eAptitudeWaterSide:
            {
                if(x.data.IsAptitude(EAptitude.eWaterside)) { x_value |= 2; }
                if(y.data.IsAptitude(EAptitude.eWaterside)) { y_value |= 2; }

                if(x_value == 0)
                {
                    x_value = int.MaxValue;
                }

                if(y_value == 0)
                {
                    y_value = int.MaxValue;
                }

                reverse = true;
                break;
            }

            case ESortTypePanzer.eAptitudeSands:
            {
                if(x.data.IsAptitude(EAptitude.eSands)) { x_value |= 8; }
                if(y.data.IsAptitude(EAptitude.eSands)) { y_value |= 8; }

                if(x_value == 0)
                {
                    x_value = int.MaxValue;
                }

                if(y_value == 0)
                {
                    y_value = int.MaxValue;
                }

                reverse = true;
                break;
            }

            case ESortTypePanzer.eModelID:
            {
                // Model ids sort ascending, unlike the stat kinds.
                x_value = x.data.model_id;
                y_value = y.data.model_id;
                reverse = true;
                break;
            }
        }

        // サブソート
        if(x_value == y_value)
        {
            // Ties, including unlisted kinds where both values stay 0, fall back to item_id and
            // then tank_id, in the same direction as the main key.
            x_value = x.data.item_id;
            y_value = y.data.item_id;

            if(x_value == y_value)
            {
                x_value = x.data.tank_id;
                y_value = y.data.tank_id;
            }
        }

        if(reverse)
        {
            // Ascending: the smaller value returns -1 and is placed first.
            if(x_value < y_value) { return -1; }
            if(x_value > y_value) { return 1;  }
        }
        else
        {
            // Descending: the larger value returns -1 and is placed first, e.g. Attack 120 before
            // 90.
            if(x_value < y_value) { return 1;  }
            if(x_value > y_value) { return -1; }
        }

        // Zero only when the key, item_id and tank_id are all equal.
        return 0;
    }

    #endregion
}
