/*
 * A list row for one platoon in a formation screen, showing its name, total rank, total cost, a
 * friendly-forces toggle, an AI-type cycle button and a grid of five team slots. Awake wires the
 * grid sort, the friend button components and the AI choices. ReceiveLinkPrefab fills the team
 * slot array, and that must happen before OnItemShow, which writes to every slot without a null
 * check. OnItemShow copies the row's Data callbacks into fields that the click and AI-change
 * handlers later use. The friend handler edits every row through the parent adapter so that only
 * one platoon stays friendly.
 */
using UnityEngine;

/// <summary>
/// 拠点陣形小隊アイテム
/// </summary>
public class FormationPlatoonCustomListItem : ListItemGeneric<FormationPlatoonCustomListItem.Data>
{
   
	/// <summary>
	/// 初期化用データ構造体
	/// </summary>
    public struct Data 
    {
		public string text;
		public bool selected;
        public int no;
        public LantaTec.PlatoonData data;

        /// <summary>
        /// 友軍ボタン押下処理
        /// </summary>
        public System.Action<int> onClickButtonFriendFunction;

        /// <summary>
        /// チームボタン押下処理
        /// </summary>
        public System.Action<int> onClickButtonTeamFunction;

        /// <summary>
        /// 旗ボタン押下処理
        /// </summary>
        public System.Action<int> onClickButtonFlagFunction;

        /// <summary>
        /// AI設定ボタン押下処理
        /// </summary>
        public System.Action onClickButtonChangeAIFunction;

        public System.Action onLongPress;
    };

	//-------------------------------------------------------------------------

	/// <summary> 小隊名 </summary>
	[UnityEngine.SerializeField] 
	[DisplayName("小隊名")]
	private UILabel m_LabelPlatoonName;

    /// <summary>
    /// 合計ランク表示グループ
    /// </summary>
    [DisplayName("総合ランク")]
    [UnityEngine.SerializeField]
    private LantaTec.DisplayObjectGroup m_GroupTotalRank;

	/// <summary> 合計コスト表示グループ </summary>
	[DisplayName("合計コスト")]
    [UnityEngine.SerializeField]
    private LantaTec.DisplayObjectGroup m_GroupTotalCost;

    /// <summary>
    /// 友軍設定ボタン
    /// </summary>
    [DisplayName("友軍ボタン")]
    [UnityEngine.SerializeField]
    private GameObject m_ObjFriend;

    /// <summary>
    /// AI 設定ボタン
    /// </summary>
    [UnityEngine.SerializeField] 
    [DisplayName("CycleButton")]
    private CycleButton m_CycleButton;

    /// <summary>
    /// チームならべかえ用
    /// </summary>
    [UnityEngine.SerializeField] 
    [DisplayName("チーム用UIGrid")]
    private UIGrid m_GirdTeam;
    /// <summary>
    /// Exposes the team grid so outside code can reposition or inspect the five team slots.
    /// </summary>
    public UIGrid TeamGrid { get { return this.m_GirdTeam; } }


    /// <summary>
    /// 友軍ボタン用コールバック
    /// </summary>
    private System.Action<int> m_ButtonFriendFunction;

    /// <summary>
    /// AIボタン用コールバック
    /// </summary>
    private System.Action m_ButtonChageAIFunction;

    /// <summary>
    /// 何個目のアイテムか
    /// </summary>
    private int itemId = 0;

    /// <summary>
    /// Platoon number shown in the name label; it is taken from Data.no on each show.
    /// </summary>
    private int m_PlatoonNo = 0;

    /// <summary>
    /// Shared reference to the shown platoon, and OnChangeAI writes to it directly; it stays null
    /// for an empty platoon.
    /// </summary>
    private LantaTec.PlatoonData m_PlatoonData = null;

    private UIButton m_ButtonFriend = null;
    private UIToggle m_ToggleFriend = null;


    /// <summary>
    /// Picks the key OnSortTeam uses: TempTeamNumber when true, TeamNumber when false.
    /// </summary>
    private bool mode = false;

    /// <summary>
    /// One slot per team, indexed by team number minus one, so slot 0 holds team 1 and slot 4 holds
    /// team 5.
    /// </summary>
    private FormationSimpleTeamInfo[] m_TeamInfoArray = new FormationSimpleTeamInfo[5];

    private void Awake()
    {
        if(m_GirdTeam != null)
        {
            // Reposition calls on the grid will order the team slots through OnSortTeam.
            m_GirdTeam.onCustomSort = this.OnSortTeam;
        }

        if(m_ObjFriend != null)
        {
            // Both components are looked up on the same object, and the friend logic in OnItemShow
            // runs only if both exist.
            m_ButtonFriend = m_ObjFriend.GetComponent<UIButton>();
            m_ToggleFriend = m_ObjFriend.GetComponent<UIToggle>();
        }

        if(m_CycleButton != null)
        {
            m_CycleButton.OnChanged += this.OnChangeAI;

            // Entry i gets type i, so a cycle index maps straight to an EPlatoonAIType value and
            // later to pvp_ai_type.
            int num = 5;
            CycleButton.CycleData[] datas = new CycleButton.CycleData[num];
            for (int i = 0; i < num; i++)
            {
                datas[i].type = i;
                datas[i].name = AppUtil.GetPlatoonAITypeName((LantaTec.EPlatoonAIType)i);
            }

            m_CycleButton.SetData(datas);
        }
    }

    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        FormationSimpleTeamInfo info = param.gmo.GetComponent<FormationSimpleTeamInfo>();
        // Team numbers are 1-based, so number 3 lands in slot 2; any number outside 1 to 5 falls
        // outside the array.
        int index = param.number - 1;
        m_TeamInfoArray[index] = info;
    }

    protected override void OnItemShow(int index, Data item)
    {
        LantaTec.TeamData[] teamDatas = null;
        itemId = index;
        m_ButtonFriendFunction = item.onClickButtonFriendFunction;
        m_ButtonChageAIFunction = item.onClickButtonChangeAIFunction;
        m_PlatoonNo = item.no;

        // Formats the localized template with the platoon number, for example number 2 fills in
        // "2".
        m_LabelPlatoonName.SafeText(CMNUtil.StrFormat(DrariLia.TextData.GetText("Formation", 60100), m_PlatoonNo.ToString()));

        m_PlatoonData = item.data;
        // An empty platoon shows the common placeholder text as its rank and "0" as its cost, and
        // it leaves teamDatas null so every slot is drawn empty.
        if (m_PlatoonData == null)
        {
            m_GroupTotalRank.SetTitleValue(DrariLia.TextData.GetText("Formation", 60101),DrariLia.TextData.GetText("Common",20002));
            m_GroupTotalCost.SetTitleValue(DrariLia.TextData.GetText("Formation", 60102),"0");
        }
        else
        {
            m_LabelPlatoonName.SafeText(CMNUtil.StrFormat(DrariLia.TextData.GetText("Formation", 60100), m_PlatoonNo.ToString()));
            m_GroupTotalRank.SetTitleValue(DrariLia.TextData.GetText("Formation", 60101),
                AppUtil.ConvertRankPlatoon(m_PlatoonData.Rank));
            m_GroupTotalCost.SetTitleValue(DrariLia.TextData.GetText("Formation", 60102),m_PlatoonData.Cost);
            teamDatas = m_PlatoonData.teamArray;
        }

        // Matches teams by their No field, not by array position: a teamArray holding teams No 4
        // and No 2 fills slots 3 and 1, and slots 0, 2 and 4 get the number-only overload.
        for (int i = 0,n = m_TeamInfoArray.Length; i < n; i++)
        {
            int teamNo = i + 1; // 1〜5
            bool find = false;
            if (teamDatas != null)
            {
                foreach(var item2 in teamDatas)
                {
                    if(item2 != null && item2.No == teamNo)
                    {
                        find = true;
                        m_TeamInfoArray[i].SetData(item2, item.onClickButtonTeamFunction, item.onClickButtonFlagFunction, item.onLongPress);
                        m_TeamInfoArray[i].m_FuncDrag = this.OnDragSort;
                        break;
                    }
                }
            }
            if(!find)
            {
                m_TeamInfoArray[i].SetData(teamNo, item.onClickButtonTeamFunction, item.onClickButtonFlagFunction, item.onLongPress);
                // Both branches set the drag callback, so a drag on any slot highlights all of
                // them through OnDragSort.
                m_TeamInfoArray[i].m_FuncDrag = this.OnDragSort;
            }
        }

        if (m_GirdTeam != null)
        {
            // Reorders the grid after the slot data changes, so the sort compares the new team
            // numbers.
            m_GirdTeam.Reposition();
        }

        // 友軍ボタン（スケール製表示は　ListItemGeneric 側で制御してくれる)
        if (m_ToggleFriend != null && m_ButtonFriend != null && m_PlatoonData != null)
        {
            // A platoon that is already friendly shows the toggle on with the button disabled, so
            // a tap can only make a platoon friendly and never clears it.
            m_ToggleFriend.value = m_PlatoonData.FriendlyForces;
            m_ButtonFriend.isEnabled = !m_PlatoonData.FriendlyForces;
        }

        if(m_CycleButton != null && m_PlatoonData != null)
        {
            // Sets the cycle position from the stored AI type, which matches the type-equals-index
            // layout built in Awake.
            m_CycleButton.Index = m_PlatoonData.AIType;
        }
    }
    protected override void OnItemHide(int index, Data item)
    {
       

    }

    protected override void OnItemRelease(int index, Data item)
    {
  
    }

    private void OnClick()
    {
    }

    public void OnClickButtonFriend()
    {
        if(m_ButtonFriendFunction != null)
        {
            // The callback runs first, with this row's index, and only then are the friendly flags
            // rewritten.
            m_ButtonFriendFunction(this.itemId);
        }
           
        // 自身以外

        for(int i = 0,n = this.parentAdapter.ItemCount;i<n;i++)
        {
            // Data is a struct, so the copy is written back through the indexer on the next lines;
            // its data field is a reference, so the flag change also reaches the shared
            // PlatoonData.
            Data tempData = (Data)this.parentAdapter[i];
            if(i == itemId)
            {
                // Marks only this row as friendly and clears every other row, keeping at most one
                // friendly platoon.
                tempData.data.FriendlyForces = true;
            }
            else
            {
                if (tempData.data.FriendlyForces)
                {
                    tempData.data.FriendlyForces = false;
                }
            }
            this.parentAdapter[i] = tempData;
        }
    }

    public int OnSortTeam(Transform a, Transform b)
    {

        FormationSimpleTeamInfo ci1 = a.GetComponent<FormationSimpleTeamInfo>();
        FormationSimpleTeamInfo ci2 = b.GetComponent<FormationSimpleTeamInfo>();

        if (ci1 == null || ci2 == null)
        {
            // Slots without a team component fall back to instance-ID order, so the result stays
            // consistent but does not follow team numbers.
            if (a.GetInstanceID() > b.GetInstanceID())
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
        else
        {
            int num = ci1.TempTeamNumber;
            int num2 = ci2.TempTeamNumber;
            // With mode false the saved TeamNumber decides the order; the temporary number counts
            // only while mode is true.
            if (!mode)
            {
                num = ci1.TeamNumber;
                num2 = ci2.TeamNumber;
            }

            if (num > num2)
            {
                return 1;
            }

            if (num < num2)
            {
                return -1;
            }
            return 0;
        }
    }

    private void ChangeMode(bool flag)
    {
        this.mode = flag;
    }


    private void ExecuteSort(bool flag)
    {
        // Turns mode off before repositioning, so the grid falls back to ordering by saved team
        // numbers.
        ChangeMode(false);
        if (m_GirdTeam != null)
        {
            m_GirdTeam.Reposition();
        }
    }

    /// <summary>
    /// AIのタイプ変更時に呼び出し
    /// </summary>
    /// <param name="data"></param>
    public void OnChangeAI(CycleButton.CycleData data)
    {
        // Stores the chosen type, which is the cycle index from Awake, on the shared platoon
        // before the row's callback is told about the change.
        m_PlatoonData.pvp_ai_type = data.type;

        if (m_ButtonChageAIFunction != null)
        {
            m_ButtonChageAIFunction();
        }

    }

    private void OnDragSort()
    {
        foreach (FormationSimpleTeamInfo item in m_TeamInfoArray)
        {
            if (item != null)
            {
                // Changes the background of every filled slot while a team is being dragged.
                item.ChangeBG(true);
            }
        }
    }
}
