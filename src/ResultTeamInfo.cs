/*
 * Shows one team's result entry. SetData sets the team name label, the leader or non-leader
 * objects, the team or empty-slot objects and the tank icon, and it queues each character whose
 * level rose. The caller then plays the queued level-ups one at a time by calling PlayAnim,
 * waiting on IsLevelUpPlaying, and then calling NextAnim until IsLevelUpEnd is true. A click
 * passes the before and after teams to m_ClickFunc. When the team is not enabled, the level-up
 * properties report that everything is finished, and clicks are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

public class ResultTeamInfo : CMNBehaviour {

    [BeginGroup("チーム"), DisplayName("隊長車")]
    [SerializeField]
    bool m_IsLeader = false;
    [DisplayName("チーム名表示用ラベル")]
    [SerializeField]
    UILabel m_TeamNameLabel;
    [DisplayName("チーム番号"), SerializeField, EndGroup]
    int m_TeamNum;
    [BeginGroup("戦車"), DisplayName("戦車情報"), SerializeField, EndGroup]
    PanzerIcon m_Panzer;
    [BeginGroup("キャラ"), DisplayName("レベルアップ"), SerializeField, EndGroup]
    ResultLevelUpIcon m_LevelUp;

    [BeginGroup("表示切替関連"), DisplayName("チームあり")]
    [SerializeField]
    GameObject m_ExistObj;
    [DisplayName("チームなし"), SerializeField]
    GameObject m_NothingObj;
    [DisplayName("隊長車"), SerializeField]
    GameObject m_LeaderObj;
    [DisplayName("隊長車以外"), SerializeField, EndGroup]
    GameObject m_OtherObj;
    bool m_TeamEnable = false;

    public System.Action<TeamData, TeamData> m_ClickFunc;
    TeamData m_beforeTeam;
    TeamData m_afterTeam;
    List<TeamCharaData> m_LevelUpCharaList;
    int m_LevelUpIndex = 0;

    public int TeamNo { get { return m_TeamNum; } }
    public bool IsLevelUpReady
    {
        get
        {
            // A disabled team has nothing to animate, so it counts as ready.
            if (!m_TeamEnable) return true;
            return m_LevelUp == null || !m_LevelUp.IsPlaying;
        }
    }
    public bool IsLevelUpPlaying
    {
        get
        {
            if (!m_TeamEnable) return false;
            return m_LevelUp != null && m_LevelUp.IsPlaying;
        }
    }
    public bool IsLevelUpEnd
    {
        get
        {
            if (!m_TeamEnable) return true;
            // The list only exists after SetData has run with both teams set; for example, with 2
            // queued characters this becomes true after NextAnim has been called twice.
            return m_LevelUpCharaList.Count <= m_LevelUpIndex;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetData(TeamData _beforeTeam, TeamData _afterTeam, StageData _stage, bool _leader)
    {
        m_IsLeader = _leader;

        m_beforeTeam = _beforeTeam;
        m_afterTeam = _afterTeam;

        m_TeamNum = _afterTeam.team_no;
        AppUtil.DispTeamName(m_TeamNameLabel, m_TeamNum);

        m_LeaderObj.SetActive(m_IsLeader);
        m_OtherObj.SetActive(!m_IsLeader);

        // Whether the team is shown is judged on the before-battle team; the after team is checked
        // below only to switch the tank texture.
        m_TeamEnable = StageSelectUtil.CheckTeam(m_beforeTeam, true, _stage);
        m_ExistObj.SetActive(m_TeamEnable);
        m_NothingObj.SetActive(!m_TeamEnable);

        if (!m_TeamEnable) return;
        
        m_Panzer.SetData(m_afterTeam.panzer.data, EPanzerTextureType.eFullLD);
        if (_stage != null)
        {
            bool booster_enable = StageSelectUtil.CheckTeam(m_afterTeam, true, _stage);
            m_Panzer.SetActivePanzerTexture(booster_enable);
        }

        m_LevelUp.SetData();
        if (m_beforeTeam != null && m_afterTeam != null)
        {
            m_LevelUpCharaList = new List<TeamCharaData>();
            // Only the slots present in both arrays are compared, so extra slots in the longer
            // array are ignored.
            int len = System.Math.Min(m_beforeTeam.charaArray.Length, m_afterTeam.charaArray.Length);
            for (int i = 0; i < len; i++)
            {
                // A slot is queued only if its level rose, for example from 4 before to 5 after;
                // the after-battle entry is the one stored, for the animation.
                if (m_beforeTeam.charaArray[i] != null
                    && m_afterTeam.charaArray[i] != null
                    && m_beforeTeam.charaArray[i].data != null
                    && m_afterTeam.charaArray[i].data != null
                    && m_beforeTeam.charaArray[i].data.Level < m_afterTeam.charaArray[i].data.Level)
                {
                    m_LevelUpCharaList.Add(m_afterTeam.charaArray[i]);
                }
            }
        }
    }
    public TeamCharaData PlayAnim()
    {
        // Returns null once every queued character has played, or when there is no list or icon to
        // animate.
        if(m_LevelUpCharaList == null || m_LevelUpCharaList.Count <= m_LevelUpIndex || m_LevelUp == null) return null;
        TeamCharaData chara = m_LevelUpCharaList[m_LevelUpIndex];
        // The seat is matched by position_no against the character's seat_type; Array.Find yields
        // null when no seat matches.
        SeatData seat = System.Array.Find(m_afterTeam.panzer.data.SeatArray, x => x.position_no == chara.seat_type);
        m_LevelUp.PlayAnim(chara, seat);
        return m_LevelUpCharaList[m_LevelUpIndex];
    }

    public void NextAnim()
    {
        // This does no bounds check; PlayAnim and IsLevelUpEnd compare the index with the list
        // size.
        m_LevelUpIndex++;
    }

    void OnClick()
    {
        // Clicks on an empty team slot do nothing.
        if (!m_TeamEnable) return;
        if (m_ClickFunc != null) m_ClickFunc(m_beforeTeam, m_afterTeam);
    }
}
