/*
 * Fills one team slot of a platoon selection screen from a TeamData: the team name, the leader
 * background and label, the flag marker and, for a complete team, its tank, its first character
 * and a cannot-sortie mark. All of this work happens in SetData; Start and Update are empty.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

public class CmnPlatoonSelectTeamInfo : CMNBehaviour
{

    [SerializeField, DisplayName("隊長車"), BeginGroup("チーム")]
    private bool m_IsLeader = false;

    [SerializeField, DisplayName("フラッグ車")]
    private bool m_IsFlag = false;

    [SerializeField, DisplayName("チーム名表示用ラベル")]
    private UILabel m_TeamNameLabel;
    
    [SerializeField, DisplayName("チーム番号"), EndGroup]
    public int m_TeamNum = 0;

    [SerializeField, DisplayName("戦車情報"), BeginGroup("戦車"),EndGroup]
    private PanzerIcon m_Panzer;

    [SerializeField, DisplayName("キャラ情報"), BeginGroup("キャラ"), EndGroup]
    private CharaIcon m_Chara;

    [SerializeField, DisplayName("編成済み"), BeginGroup("表示切替関連")]
    private GameObject m_ExistObj;

    [SerializeField, DisplayName("未編成"), EndGroup]
    private GameObject m_NothingObj;

    [SerializeField, DisplayName("フラッグ"), BeginGroup("その他")]
    private GameObject m_FlagObj;

	[SerializeField, DisplayName("隊長車ラベル")]
	private GameObject m_LeaderLabelObj;

	[SerializeField, DisplayName("隊長車背景")]
	private GameObject m_RedBG;
	
	[SerializeField, DisplayName("隊長車以外背景"), EndGroup]
	private GameObject m_BlueBG;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetData(TeamData _team, bool _pveCheck, StageData _stage, bool _leader)
    {
        
		m_IsLeader = _leader;

		AppUtil.DispTeamName(m_TeamNameLabel, m_TeamNum );

		m_RedBG.SetActive(m_IsLeader);
		m_BlueBG.SetActive(!m_IsLeader);
		m_LeaderLabelObj.SetActive( m_IsLeader );

        TeamData team = _team;

		// The flag shows only for a flag team, and then only when _pveCheck is false, no stage is
		// given, or the stage's rule_type is 1; for example, a flag team with _pveCheck true on a
		// stage with rule_type 2 shows no flag.
		m_IsFlag = team.Flag && ((_pveCheck == false) || (_stage == null || _stage.rule_type == 1));

        m_FlagObj.SetActive(m_IsFlag);

        bool exist = StageSelectUtil.IsTeamComplete(team);

        m_ExistObj.SetActive(exist);
        m_NothingObj.SetActive(!exist);

        // For an incomplete team only the not-formed object is shown, and the tank and character
        // views keep whatever they showed before.
        if (!exist) return;

        // Outside the PvE check the tank data is set to full HP and marked out of the warehouse
        // before it is displayed.
        if (!_pveCheck)
        {           
            team.panzer.data.hp_current = team.panzer.data.MaxHp;
            team.panzer.data.in_warehouse = false;
        }

        m_Panzer.SetData(team.panzer.data, EPanzerTextureType.eFullLD);

        m_Panzer.SetActivePanzerTexture(StageSelectUtil.CheckTeam(team, _pveCheck, _stage));

        // Picks the crew seat whose position_no equals the first character's seat_type; if no seat
        // matches, Array.Find returns the element type's default value.
        SeatData seat = Array.Find(_team.panzer.data.crew, (x) => { return x.position_no == _team.charaArray[0].seat_type; });
        m_Chara.SetData(seat, team.charaArray[0].data, null);

        // The cannot-sortie mark shows when the boarding check returns true or the tank is not
        // available for the stage.
        bool canNotSally = StageSelectUtil.CheckBoarding(team, _stage) || !StageSelectUtil.CheckPanzerAvailable(team.panzer.data, _stage);
        m_Panzer.SetVisibleCanNotSally(canNotSally);
    }
}
