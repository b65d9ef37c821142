/*
 * Shows the result of a team skill strengthening for ctrlParam.m_CharaData: title, full image,
 * skill name and effect, level, experience gauge, message and two buttons. Awake labels the
 * buttons once. SetData stores both parameters, points the header back button at this window, and
 * fills the display, comparing the stored before-level and before-exp with the character's current
 * values. The decide and continue handlers remove Formation history entries before opening the
 * next menu. Decide opens menu 4 and continue reopens menu 5 with refreshed character data. Both
 * then close this window.
 */
using System;
using UnityEngine;

/// <summary>
/// スキル強化結果画面コントローラー.
/// </summary>
public class CharaSkillUpResultController :
    AppWindowBase,
    IWindowController
{
    //============================================================
    // 構造体
    //============================================================
    /// <summary>
    /// タイトルラベルと値ラベルのセット
    /// </summary>
    [System.Serializable]
    private struct GroupLabel
    {
        [DisplayName("タイトル")]
        public UILabel m_LabelTitle;    // タイトル（ex.姓名）

        [DisplayName("値")]
        public UILabel m_LabelValue;    // 値（ex.由比ヶ浜結衣）

        /// <summary>
        /// データ設定（int専用）
        /// </summary>
        /// <param name="title">タイトル文字列</param>
        /// <param name="value">int値</param>
        public void SetData(string title, int value)
        {
            // The int overload only converts the value to its decimal string and uses the string
            // version.
            SetData(title, value.ToString());
        }

        /// <summary>
        /// データ設定
        /// </summary>
        /// <param name="title">タイトル文字列</param>
        /// <param name="value">値文字列</param>
        public void SetData(string title, string value)
        {
            UILabelExtension.SafeText(m_LabelTitle, title);
            // Both labels are rewritten on each call, so a row never keeps text from an earlier
            // result.
            UILabelExtension.SafeText(m_LabelValue, value);
        }
    }

    //============================================================
    // serialize
    //============================================================
    [SerializeField][DisplayName("タイトル")]
    private UILabel m_LabelTitle = null;

    /// <summary>
    /// Holds the message built in SetData, which depends on whether the level rose.
    /// </summary>
    [SerializeField][DisplayName("メッセージ")]
    private UILabel m_LabelMessage = null;

    [SerializeField][DisplayName("生徒画像")]
    private UITexture m_TexChara = null;

    //------------------------------
    // スキル情報
    [SerializeField][DisplayName("スキル名")]
    private GroupLabel m_GroupSkillName = new GroupLabel();

    [SerializeField][DisplayName("スキル効果")]
    private GroupLabel m_GroupSkillEffect = new GroupLabel();

    [SerializeField][DisplayName("スキルLv")]
    private GroupLabel m_GroupSkillLevel = new GroupLabel();

    /// <summary>
    /// Gets the before-exp, the exp gained, the level's range and the level-up flag, so it can show
    /// the gain in one update.
    /// </summary>
    [SerializeField][DisplayName("経験値")]
    private ExpGauge m_GaugeExp = null;

    [SerializeField][DisplayName("閉じるボタン")]
    private UIButton m_ButtonDecide = null;

    /// <summary>
    /// Its text is set once in Awake rather than in SetData.
    /// </summary>
    [SerializeField][DisplayName("閉じるボタンラベル")]
    private UILabel m_LabelButtonDecide = null;

    /// <summary>
    /// Enabled only when the after-level data has a nonzero exp_to.
    /// </summary>
    [SerializeField][DisplayName("続けて強化ボタン")]
    private UIButton m_ButtonContinue = null;

    [SerializeField][DisplayName("続けて強化ボタンラベル")]
    private UILabel m_LabelButtonContinue = null;

    //============================================================
    // データメンバ
    //============================================================
    private FormationScene.FormationServerData m_ServerData = null; // 編成画面サーバーデータ
    /// <summary>
    /// Read by both button handlers, so SetData must have run before any button is pressed.
    /// </summary>
    private FormationScene.FormationCtrlParam m_CtrlParam = null;   // 編成画面コントローラーパラメータ

    //============================================================
    // MonoBehaviour
    //============================================================
    public override void Awake()
    {
        // The base Awake runs first, then both button labels get fixed text. They never change per
        // result.
        base.Awake();

        // 閉じる
        UILabelExtension.SafeText(
            m_LabelButtonDecide, DrariLia.TextData.GetText("System", 10105));

        // 次へ
        UILabelExtension.SafeText(
            m_LabelButtonContinue, DrariLia.TextData.GetText("Chara", 71111));
    }

    //============================================================
    // interface IWindowController
    //============================================================
    // 有効化
    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    // 無効化
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    //============================================================
    // public
    //============================================================
    /// <summary>
    /// コントローラーの受け渡しデータ設定
    /// </summary>
    /// <param name="serverData">サーバー受け渡しデータ</param>
    /// <param name="ctrlParam">コントローラ受け渡しデータ</param>
    public void SetData(
        FormationScene.FormationServerData serverData, 
        FormationScene.FormationCtrlParam ctrlParam)
    {
        //============================================================
        // initialize
        //============================================================
        // メニュー共通初期化
        //---
        SettingMenu();
        
        //============================================================
        // データ設定
        //============================================================
        m_ServerData = serverData;
        // Replaces the header back action with OnClickButtonBack, which goes back one history step
        // instead of following the decide path.
        m_CtrlParam = ctrlParam;

        //------------------------------
        DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.ButtonBackFunction = 
            new System.Action(OnClickButtonBack);

        //------------------------------
        // 表示用データ保存
        //---
        LantaTec.CharaData chara = ctrlParam.m_CharaData;
        // Gives the exp_from and exp_to bounds used by the gauge and the continue button.
        LantaTec.LevelData levelData = ctrlParam.m_AfterSkillLevelData;
        
        // Without character data, the parameters and back action stay set, but every label keeps
        // its previous text.
        if (chara == null){ return; }
        
        // This one flag picks the level's color, the gauge's level-up mode and the message text.
        bool isLevelUp = false;

        //------------------------------
        // タイトル
        //---
        UILabelExtension.SafeText(
            m_LabelTitle, 
            DrariLia.TextData.GetText("Chara", 71110));

        // 生徒画像
        //---
        AppUtil.ChangeCharaTexture(
            m_TexChara, 
            chara, 
            LantaTec.ECharaTextureType.eFull);

        // スキル名
        //---
        m_GroupSkillName.SetData(
            DrariLia.TextData.GetText("Chara", 71103),
            chara.TeamSkill.Name);
        
        // スキル効果
        //---
        m_GroupSkillEffect.SetData(
            DrariLia.TextData.GetText("Chara", 71104),
            chara.TeamSkill.Description);
        
        // スキルレベル
        //---
        string skillLevel = string.Empty;
        // A level-up needs level data and a current team_skill_level above the stored
        // before-level. For example, before 2 and now 3 gives true, while before 3 and now 3 gives
        // false.
        if(levelData != null && 
           m_CtrlParam.m_BeforeSkillLevel < chara.team_skill_level)
        {
            isLevelUp = true;
            // NGUI color tags show the new level in red, then switch back to white for the "/max"
            // that follows.
            skillLevel = string.Format("[FF0000]{0}[FFFFFF]", chara.team_skill_level);
        }
        // Without a level-up, the level shown comes from chara.TeamSkill.level, not
        // team_skill_level.
        if(!isLevelUp) skillLevel = chara.TeamSkill.level.ToString();

        // The result reads like "3/10": the current level, a slash, then TeamSkill.max_level.
        m_GroupSkillLevel.SetData(
            DrariLia.TextData.GetText("Chara", 71105),
            skillLevel + "/" + chara.TeamSkill.max_level);
        
        // 経験値ゲージ
        //---
        if(m_GaugeExp != null)
        {
            int before = m_CtrlParam.m_BeforeSkillExp;
            // The gain is the current exp minus the stored before-exp. For example, 120 before and
            // 200 now gives plus = 80.
            int plus   = chara.team_skill_exp - 
                         m_CtrlParam.m_BeforeSkillExp;

            m_GaugeExp.SetData(
                before, plus, 
                levelData.exp_from, 
                levelData.exp_to,
                isLevelUp,
                DrariLia.TextData.GetText("Chara", 71106));
        }

        // メッセージ
        //---
        string message = string.Empty;
        if (isLevelUp)
        {
            message += DrariLia.TextData.GetText("Chara", 71107);

            // A first level-up from 0 appends a second text on a new line after the level-up text.
            if (m_CtrlParam.m_BeforeSkillLevel == 0)
            {
                message += "\n";
                message += DrariLia.TextData.GetText("Chara", 71108);                
            }
        }
        else
        {
            // Used for every result without a level-up, including when level data is null.
            message += DrariLia.TextData.GetText("Chara", 71109);
        }

        UILabelExtension.SafeText(m_LabelMessage, message);
        
        // ボタン
        //---
        m_ButtonDecide.isEnabled = true;

        // The continue button is enabled only when exp_to is nonzero. With 0, only the decide
        // button can be pressed.
        UIButtonExtension.SetEnableAll(
            m_ButtonContinue, (levelData.exp_to != 0));

        // 一番最後に表示した生徒のデータも更新する.
        if (m_CtrlParam.m_DetailChara != null && 
            m_CtrlParam.m_DetailChara.card_id == chara.card_id &&
            m_ServerData.m_DictChara.ContainsKey(chara.card_id))
        {
            // If the last detail-viewed student is this card, it is replaced with the server
            // dictionary's entry so that view stays in step with the new skill values.
            m_CtrlParam.m_DetailChara =
                m_ServerData.m_DictChara[chara.card_id];
        }
    }

    //============================================================
    // callback
    //============================================================
    // OKボタン押下
    public void OnClickButtonDecide()
    {
        AppScene scene = DrariLia.SceneBase.Instance as AppScene;

        // パラメータ変化履歴を削除.
        scene.DeleteHistory("Formation", 5);  // スキル強化開始画面
        // Removing screens 5, 3 and 2 first means the move to screen 4 leaves none of the
        // strengthening steps in the Formation history.
        scene.DeleteHistory("Formation", 3);  // 強化確認画面
        scene.DeleteHistory("Formation", 2);  // 強化合成リスト

        // 強化解説画面へ遷移する.
        if (scene.IsHistory("Formation", 4))
        {
            // 履歴位置変更, アニメーションなし.
            scene.OpenMenuAnimWait(4, null, false, true);
        }
        else
        {
            // 取得済みの画面がなかったら次の画面へ.
            scene.OpenMenuAnimWait(4, null, true, true);
        }
        
        // 結果画面を閉じる.
        Close();
    }
    
    // 戻るボタン
    private void OnClickButtonBack()
    {
        // 強化解説画面へ遷移する.
        DrariLia.SceneBase.Instance.ChangeBackHistory(true);
    }

    // ContinueSkillボタン押下
    public void OnClickButtonContinue()
    {
        AppScene scene = DrariLia.SceneBase.Instance as AppScene;

        // パラメータ変化履歴を削除.
        scene.DeleteHistory("Formation", 5);  // スキル強化開始画面
        // Unlike decide, this keeps entry 3 and only drops the start screen and the material list
        // before reopening the start screen.
        scene.DeleteHistory("Formation", 2);  // 強化合成リスト

        // 強化対象の生徒データを最新のものに更新する.
        int card = m_CtrlParam.m_CharaData.card_id;
        if (m_ServerData.m_DictChara.ContainsKey(card))
        {
            // The start screen then works from the server's updated entry, so the next
            // strengthening starts from the new level and exp.
            m_CtrlParam.m_CharaData = m_ServerData.m_DictChara[card];
        }

        // Reopens the start screen for the same card, with the character data refreshed just
        // above.
        scene.OpenMenuAnimWait(5,       // スキル強化開始画面
                               true,    // 履歴の履歴位置変更.
                               true);   // animationあり.
        // The window closes only after the next menu has been requested, matching the order in
        // OnClickButtonDecide.
        Close();
    }
}
