/*
 * Fills a character detail window from one CharaData and drives its action buttons. Awake caches
 * each button object's UIButton and label once. The public setters then route callbacks, captions
 * and enabled state to those cached parts, and they skip any button that is absent. SetData picks
 * which button set is visible from an eButtonType and writes names, stats, levels, skills and the
 * protect toggle. The held CharaData is shared with the skill-up and awake handlers, which pass it
 * to the formation scene, and with the protect callback, which updates it in place.
 */
using System;
using UnityEngine;
using LantaTec;

/// <summary>
/// 生徒の詳細情報.
/// </summary>
public class CharaDetailInfoController : AppWindowBase, IWindowController
{
    /// <summary>
    /// 2つ表示するステータスをまとめたもの.
    /// </summary>
    [Serializable]
    public struct GroupLabelStatus
    {
        [DisplayName("タイトル")]
        public UILabel m_LabelTitle;
        [DisplayName("値")]
        public UILabel m_LabelValue;
        [DisplayName("錬度増加値")]
        public UILabel m_LabelExpert;
        /// <summary>
        /// Writes title and value, and shows the expert bonus only when it is positive. For
        /// example, expert 5 gives "(+5)", while 0 or a negative value clears the label so no
        /// "(+0)" appears.
        /// </summary>
        public void SetData(
            string title,
            int value,
            int expert)
        {
            m_LabelTitle.SafeText(title);
            m_LabelValue.SafeText(value.ToString());
            if (expert <= 0)
            {
                m_LabelExpert.SafeText(string.Empty);
            }
            else
            {
                m_LabelExpert.SafeText("(+" + expert + ")");
            }
        }
    }
    /// <summary>
    /// 2つ表示するスキルステータスをまとめたもの.
    /// </summary>
    [Serializable]
    public struct GroupLabelSkill
    {
        [DisplayName("タイトル")]
        public UILabel m_LabelTitle;
        [DisplayName("名称")]
        public UILabel m_LabelName;
        [DisplayName("効果")]
        public UILabel m_LabelEffect;
        [DisplayName("レベル")]
        public DisplayObjectGroup m_GroupLevel;
        [DisplayName("経験値")]
        public UILabel m_LabelExp;
        [DisplayName("経験値")]
        public ExpGauge m_GaugeExp;
    }
    /// <summary>
    /// 保護ボタン.
    /// </summary>
    [SerializeField][DisplayName("保護ボタン")]
    private ProtectButton m_Protect;
    /// <summary>
    /// ボタン設置オブジェクト.
    /// </summary>
    public enum eButtonType
    {
        /// <summary>
        /// SetData shows each button object only for its matching value, so eNone leaves all five
        /// button objects hidden.
        /// </summary>
        eNone,
        eOne,// 一つ.
        eTwo,// ２つ.
        eGacha,// ガチャ演出シーン時用
    }
    [SerializeField][DisplayName("1ボタン")]
    private GameObject m_ObjOneButton;
    /// <summary>
    /// Cached in Awake from m_ObjOneButton. It stays null when that object is not assigned, and
    /// then the matching setters do nothing. The same holds for the other cached button and label
    /// fields below.
    /// </summary>
    private UIButton m_ButtonOneButton;
    private UILabel m_LabelOneButton;
    [SerializeField][DisplayName("2ボタン(左)")]
    private GameObject m_ObjTwoButtonLeft;
    private UIButton m_ButtonTwoButtonLeft;
    private UILabel m_LabelTwoButtonLeft;
    [SerializeField][DisplayName("2ボタン(右)")]
    private GameObject m_ObjTwoButtonRight;
    private UIButton m_ButtonTwoButtonRight;
    private UILabel m_LabelTwoButtonRight;
    [SerializeField][DisplayName("2ガチャボタン(左)")]
    private GameObject m_ObjTwoGachaButtonLeft;
    private UIButton m_ButtonTwoGachaButtonLeft;
    private UILabel m_LabelTwoGachaButtonLeft;
    [SerializeField][DisplayName("2ガチャボタン(右)")]
    private GameObject m_ObjTwoGachaButtonRight;
    private UIButton m_ButtonTwoGachaButtonRight;
    private UILabel m_LabelTwoGachaButtonRight;
    [SerializeField][DisplayName("生徒名")]
    private UILabel m_LabelName;
    [SerializeField][DisplayName("生徒画像")]
    private UITexture m_TexChara;
    [SerializeField][DisplayName("レベル")]
    private DisplayObjectGroup m_GroupLevel;
    [SerializeField][DisplayName("経験値")]
    private ExpGauge m_GaugeExp;
    [SerializeField][DisplayName("覚醒")]
    private DisplayObjectGroup m_GroupAwake;
    [SerializeField][BeginGroup("パラメータ")][DisplayName("車長")]
    private GroupLabelStatus m_GroupAttack;
    [SerializeField][DisplayName("操縦手")]
    private GroupLabelStatus m_GroupDefence;
    [SerializeField][DisplayName("通信手")]
    private GroupLabelStatus m_GroupEvade;
    [SerializeField][DisplayName("砲手")]
    private GroupLabelStatus m_GroupHit;
    [SerializeField][DisplayName("装填手"),EndGroup]
    private GroupLabelStatus m_GroupLoadSpeed;
    [SerializeField][DisplayName("レア度")]
    private CharaRarity m_Rarity;
    [SerializeField][DisplayName("錬度")]
    private DisplayObjectGroup m_GroupExpert;
    [SerializeField][BeginGroup("スキル"),DisplayName("チームスキル")]
    private GroupLabelSkill m_GroupTeam;
    [SerializeField][DisplayName("隊長スキル"),EndGroup]
    private GroupLabelSkill m_GroupLeader;
    [SerializeField][DisplayName("Newアイコン")]
    private GameObject m_ObjNewIcon;

    /// <summary>
    /// Uses NGUI EventDelegate.Set, which replaces the button's onClick handlers rather than adding
    /// one, so setting it again leaves only the latest callback.
    /// </summary>
    public EventDelegate.Callback OneButtonFunc
    {
        set
        {
            if (m_ButtonOneButton != null)
            {
                EventDelegate.Set(m_ButtonOneButton.onClick, value);
            }
        }
    }
    public EventDelegate.Callback TwoButtonLFunc
    {
        set
        {
            if (m_ButtonTwoButtonLeft != null)
            {
                EventDelegate.Set(m_ButtonTwoButtonLeft.onClick, value);
            }
        }
    }
    public EventDelegate.Callback TwoButtonRFunc
    {
        set
        {
            if (m_ButtonTwoButtonRight != null)
            {
                EventDelegate.Set(m_ButtonTwoButtonRight.onClick, value);
            }
        }
    }
    public EventDelegate.Callback TwoGachaButtonLFunc
    {
        set
        {
            if (m_ButtonTwoGachaButtonLeft != null)
            {
                EventDelegate.Set(m_ButtonTwoGachaButtonLeft.onClick, value);
            }
        }
    }
    public EventDelegate.Callback TwoGachaButtonRFunc
    {
        set
        {
            if (m_ButtonTwoGachaButtonRight != null)
            {
                EventDelegate.Set(m_ButtonTwoGachaButtonRight.onClick, value);
            }
        }
    }
    public string OneButtonText
    {
        set
        {
            if (m_LabelOneButton != null)
            {
				m_LabelOneButton.SafeText(value);
            }
        }
    }
    public string TwoButtonLText
    {
        set
        {
            if (m_LabelTwoButtonLeft != null)
            {
				m_LabelTwoButtonLeft.SafeText(value);
            }
        }
    }

    public string TwoButtonRText
    {
        set
        {
            if (m_LabelTwoButtonRight != null)
            {
				m_LabelTwoButtonRight.SafeText(value);
            }
        }
    }

    public string TwoGachaButtonLText
    {
        set
        {
            if (m_LabelTwoGachaButtonLeft != null)
            {
				m_LabelTwoGachaButtonLeft.SafeText(value);
            }
        }
    }

    public string TwoGachaButtonRText
    {
        set
        {
            if (m_LabelTwoGachaButtonRight != null)
            {
				m_LabelTwoGachaButtonRight.SafeText(value);
            }
        }
    }

    /// <summary>
    /// SetEnableAll receives the flag directly. SetData overwrites it from skill and awake state,
    /// so a value set before SetData may not last.
    /// </summary>
    public bool OneButtonIsEnable
    {
        set
        {
            if (m_ButtonOneButton != null)
            {
                m_ButtonOneButton.SetEnableAll(value);
            }
        }
    }
    public bool TwoButtonLIsEnable
    {
        set
        {
            if (m_ButtonTwoButtonLeft != null)
            {
                m_ButtonTwoButtonLeft.SetEnableAll(value);
            }
        }
    }
    public bool TwoButtonRIsEnable
    {
        set
        {
            if (m_ButtonTwoButtonRight != null)
            {
                m_ButtonTwoButtonRight.SetEnableAll(value);
            }
        }
    }
    public bool TwoGachaButtonLIsEnable
    {
        set
        {
            if (m_ButtonTwoGachaButtonLeft != null)
            {
                m_ButtonTwoGachaButtonLeft.SetEnableAll(value);
            }
        }
    }
    public bool TwoGachaButtonRIsEnable
    {
        set
        {
            if (m_ButtonTwoGachaButtonRight != null)
            {
                m_ButtonTwoGachaButtonRight.SetEnableAll(value);
            }
        }
    }
    /// <summary>
    /// コントロールの設定情報.
    /// </summary>
    private FormationScene.FormationCtrlParam m_CtrlParam;

    /// <summary>
    /// 生徒ステータスデータ
    /// </summary>
    private CharaData m_CharaData;

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
        if (m_ObjOneButton != null)
        {
            m_ObjOneButton.SafeActive(true);
            // SafeActive(true) runs before the lookups. GetComponentInChildren without
            // includeInactive only finds components on active objects, so the child label of an
            // inactive button would not be found.
            m_ButtonOneButton = m_ObjOneButton.GetComponent<UIButton>();
            m_LabelOneButton = m_ObjOneButton.GetComponentInChildren<UILabel>();
        }
        if (m_ObjTwoButtonLeft != null)
        {
            m_ObjTwoButtonLeft.SafeActive(true);
            m_ButtonTwoButtonLeft = m_ObjTwoButtonLeft.GetComponent<UIButton>();
            m_LabelTwoButtonLeft = m_ObjTwoButtonLeft.GetComponentInChildren<UILabel>();
        }
        if (m_ObjTwoButtonRight != null)
        {
            m_ObjTwoButtonRight.SafeActive(true);
            m_ButtonTwoButtonRight = m_ObjTwoButtonRight.GetComponent<UIButton>();
            m_LabelTwoButtonRight = m_ObjTwoButtonRight.GetComponentInChildren<UILabel>();
        }
        if (m_ObjTwoGachaButtonLeft != null)
        {
            m_ObjTwoGachaButtonLeft.SafeActive(true);
            m_ButtonTwoGachaButtonLeft = m_ObjTwoGachaButtonLeft.GetComponent<UIButton>();
            m_LabelTwoGachaButtonLeft = m_ObjTwoGachaButtonLeft.GetComponentInChildren<UILabel>();
        }
        if (m_ObjTwoGachaButtonRight != null)
        {
            m_ObjTwoGachaButtonRight.SafeActive(true);
            m_ButtonTwoGachaButtonRight = m_ObjTwoGachaButtonRight.GetComponent<UIButton>();
            m_LabelTwoGachaButtonRight = m_ObjTwoGachaButtonRight.GetComponentInChildren<UILabel>();
        }
    }

    /// <summary>
    /// オブジェクト有効.
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// オブジェクト無効.
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// データ設定.
    /// </summary>
    /// <param name="serverData">サーバーデータ.</param>
    /// <param name="ctrlParam">コントロールの設定情報.</param>
    public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
    {
        // The callbacks and captions of the two-button pair are assigned before delegating. The
        // CharaData overload then only decides visibility and enabled state.
        SettingMenu();
        m_CtrlParam = ctrlParam;
        // ボタン.
        TwoButtonLFunc = OnClickButtonSkillUp;
        TwoButtonRFunc = OnClickButtonAwake;
        TwoButtonLText = DrariLia.TextData.GetText("Chara", 71000);
        TwoButtonRText = DrariLia.TextData.GetText("Chara", 72000);
        // The display mode is cast straight to eButtonType, so a mode of 2 selects eTwo and shows
        // the left and right buttons.
        SetData(ctrlParam.m_DetailChara, (eButtonType)ctrlParam.m_DetailCharaDispMode, ctrlParam.m_DetailCharaButtonActive);
    }
    public void SetData(CharaData data, eButtonType type, bool activeButton = false)
    {
        m_CharaData = data;

        // 保護ボタン設定.
        if (m_Protect != null)
        {
            // When activeButton is false, the protect button is disabled, yet its value and
            // callback are still filled from data below.
            if (activeButton)
            {
                m_Protect.Enable();
            }
            else
            {
                m_Protect.Disable();
            }

            if (data != null)
            {
                m_Protect.Value = data.IsProtect;
                // OnToggleChangeLock is registered here, so toggling protect writes back into the
                // CharaData that was just stored.
                m_Protect.SetData(data.category, data.card_id, OnToggleChangeLock);
            }
        }


        // Button visibility is applied before the null check, so a null data still hides or shows
        // the right button set and then returns with the labels left as they were.
        m_ObjOneButton.SafeActive(type == eButtonType.eOne);
        m_ObjTwoButtonLeft.SafeActive(type == eButtonType.eTwo);
        m_ObjTwoButtonRight.SafeActive(type == eButtonType.eTwo);
        m_ObjTwoGachaButtonLeft.SafeActive(type == eButtonType.eGacha);
        m_ObjTwoGachaButtonRight.SafeActive(type == eButtonType.eGacha);
        if (data == null)
        {
            return;
        }
        //-------
        // 名前.
		m_LabelName.SafeText(data.name);
        // 画像
        AppUtil.ChangeCharaTexture(m_TexChara, data.resource, ECharaTextureType.eFull, data.resource_type);
        m_GroupAttack.SetData(
            DrariLia.TextData.GetText("Common", 21300),
            data.Attack,
            data.ExpertAttack
            );
        m_GroupDefence.SetData(
            DrariLia.TextData.GetText("Common", 21304),
            data.Defense,
            data.ExpertDefense
            );
        m_GroupEvade.SetData(
            DrariLia.TextData.GetText("Common", 21301),
            data.Evade,
            data.ExpertEvade
            );
        m_GroupHit.SetData(
            DrariLia.TextData.GetText("Common", 21302),
            data.Hit,
            data.ExpertHit
            );
        m_GroupLoadSpeed.SetData(
            DrariLia.TextData.GetText("Common", 21303),
            data.LoadSpeed,
            data.ExpertLoadSpeed
            );
        m_Rarity.SetRarity(data.rarity);
        //-------
        // レベル値.
        m_GroupLevel.SetTitleMaxValue("Lv:", data.LevelMax, data.Level);
        m_GroupAwake.SetTitleMaxValue(        DrariLia.TextData.GetText("Common", 21310),
            data.AwakeLevelMax, data.AwakeLevel);
        // 経験値。ゲージ設定
        if (data.Level >= data.LevelMax)
        {
            // At or above the max level the gauge gets zero bounds and empty text, in place of the
            // exp_from to exp_to range used below.
            m_GaugeExp.SetData(data.exp, 0, 0, 0, false, string.Empty);
        }
        else
        {
            m_GaugeExp.SetData(data.exp, 0, data.exp_from, data.exp_to, false, DrariLia.TextData.GetText("Chara", 71106));
        }
        //-------
        // 錬度.
        string expertText = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 21312),
            new string[] { data.expert_level.ToString(), data.expert_level_max.ToString(), data.RestExpertPoint.ToString() });
        m_GroupExpert.SetTitleValue(        DrariLia.TextData.GetText("Common", 21306),
            expertText);
        //-------
        // チームスキル.
        m_GroupTeam.m_LabelTitle.SafeText(DrariLia.TextData.GetText("Chara", 71103));
        // Without a team skill, name, effect and both level values show the same placeholder text,
        // and the gauge is zeroed.
        if (data.TeamSkill == null)
        {
			m_GroupTeam.m_LabelName.SafeText(DrariLia.TextData.GetText("Common", 20002));
            m_GroupTeam.m_LabelEffect.SafeText(DrariLia.TextData.GetText("Common", 20002));
            m_GroupTeam.m_GroupLevel.SetTitleMaxValue(DrariLia.TextData.GetText("Common", 21308),
			    DrariLia.TextData.GetText("Common", 20002),
			    DrariLia.TextData.GetText("Common", 20002)
            );
            m_GroupTeam.m_GaugeExp.SetData(0, 0, 0, 0, false, string.Empty);
            // レベル最大ならボタンを押せなくする.
            if (m_ButtonTwoButtonLeft != null)
            {
                // The left button is turned off only when buttons are active. Otherwise its
                // enabled state is left as it was.
                if (activeButton)
                {
                    TwoButtonLIsEnable = false;
                }
            }
        }
        else
        {
            m_GroupTeam.m_LabelName.SafeText(data.TeamSkill.Name);
            m_GroupTeam.m_LabelEffect.SafeText(data.TeamSkill.Description);
            m_GroupTeam.m_GroupLevel.SetTitleMaxValue(DrariLia.TextData.GetText("Common", 21308),
                data.TeamSkill.max_level,
                data.TeamSkill.level
            );
            m_GroupTeam.m_GaugeExp.SetData(data.team_skill_exp, 0, data.team_skill_exp_from, data.team_skill_exp_to, false, DrariLia.TextData.GetText("Chara", 71106));
            // レベル最大ならボタンを押せなくする.
            if (m_ButtonTwoButtonLeft != null)
            {
                if (activeButton)
                {
                    // It is enabled only while the team skill is below its level limit. For
                    // example, when IsLimitLevel is true the skill-up button cannot be pressed.
                    TwoButtonLIsEnable = !data.TeamSkill.IsLimitLevel;
                }
            }
        }
        //-------
        // 隊長スキル.
        m_GroupLeader.m_LabelTitle.SafeText(DrariLia.TextData.GetText("Common", 21309));
        // Only name and effect are filled for the leader skill. Its level group and gauge are
        // never set here.
        if (data.LeaderSkill == null)
        {
            m_GroupLeader.m_LabelName.SafeText(DrariLia.TextData.GetText("Common", 20002));
            m_GroupLeader.m_LabelEffect.SafeText(DrariLia.TextData.GetText("Common", 20002));
        }
        else
        {
            m_GroupLeader.m_LabelName.SafeText(data.LeaderSkill.Name);
            m_GroupLeader.m_LabelEffect.SafeText(data.LeaderSkill.Description);
        }

        // With active buttons the New icon is always hidden, and otherwise it follows
        // IsNewRegistration.
        if (activeButton)
        {
            m_ObjNewIcon.SafeActive(false);
        }
        else
        {
            m_ObjNewIcon.SafeActive(data.IsNewRegistration);
        }

        // 覚醒ボタン.
        if (m_ButtonTwoButtonRight != null)
        {
            // Unlike the skill-up button, this does not depend on activeButton, so it is set
            // whenever the right button exists.
            TwoButtonRIsEnable = !data.IsLimitAwake;
        }
    }

    /// <summary>
    /// ボタンが押されたとき：スキルアップ.
    /// </summary>
    public void OnClickButtonSkillUp()
    {
        // m_CtrlParam is the object stored by the two-argument SetData. Only the character field
        // is replaced before the menu opens.
        m_CtrlParam.m_CharaData = m_CharaData;// 保持しているデータをそのまま送る.
        FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
        // スキルアップを表示.
        scene.OpenMenuAnimWait(5, m_CtrlParam, true, true);
    }

    /// <summary>
    /// ボタンが押されたとき：覚醒.
    /// </summary>
    public void OnClickButtonAwake()
    {
        // This is the same hand-off as the skill-up path. Only the menu number passed to
        // OpenMenuAnimWait differs.
        m_CtrlParam.m_CharaData = m_CharaData;// 保持しているデータをそのまま送る.
        FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
        // 覚醒を表示.
        scene.OpenMenuAnimWait(8, m_CtrlParam, true, true);
    }

    /// <summary>
    /// 保護ボタン操作時のコールバック.
    /// </summary>
    public void OnToggleChangeLock(bool value)
    {
        // A null here means SetData last received null data, so the toggle has nothing to update.
        if(m_CharaData != null)
        {
            m_CharaData.IsProtect = value;
        }
    }
}
