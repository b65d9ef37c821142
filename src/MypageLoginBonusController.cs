/*
 * Fills a login bonus window with the reward for the current stamp. It reads the scene's login
 * bonus data, shows the reward's item text and icon, and sets fixed title and notice texts from
 * the Mypage text table. The reward icon comes either from the serialized field or from
 * OnCreateRewardIcon, and SetData fills it only if one of these has supplied it by then.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

public class MypageLoginBonusController : WindowBase, IWindowController
{
    #region SERIALIZE FIELDS

    [SerializeField, DisplayName("報酬アイコン")]
    RewardIcon m_RewardIcon;

    [SerializeField, DisplayName("タイトルラベル")]
    UILabel m_TitleLabel;

    [SerializeField, DisplayName("アイテム名ラベル")]
    UILabel m_ItemNameLabel;

    [SerializeField, DisplayName("注意文言ラベル")]
    UILabel m_MessageLabel;

    #endregion

    #region Private Members

    /// <summary>
    /// マイページシーン
    /// </summary>
    private MypageScene m_Mypage;

    /// <summary>
    /// 初期化フラグ
    /// </summary>
    private bool m_Initialized = false;

    #endregion

    #region Private Method

    // 初期化
    private void Init()
    {
        // The scene lookup happens once; later calls reuse the cached MypageScene even if SetData
        // runs many times.
        if (!m_Initialized)
        {
            m_Mypage = SceneBase.Instance as MypageScene;
        }
        m_Initialized = true;
    }

    #endregion

    #region Public Method

    /// <summary>
    /// データセット
    /// </summary>
    public void SetData()
    {
        Init();

        // Without bonus data or its stamp list, SetData returns early and the labels keep whatever
        // they showed before.
        if (m_Mypage.loginBonusData == null || m_Mypage.loginBonusData.login_stamp_list == null)
        {
            return;
        }

        //------------------------------
        // ログインボーナス報酬取得
        //------------------------------
        int login_stamp_num = m_Mypage.loginBonusData.login_stamp_num;
        // login_stamp_num is used as a 1-based position, so a value of 3 reads list entry 2, and
        // only the first reward of that entry is shown.
        LoginRewardData rewardData = m_Mypage.loginBonusData.login_stamp_list[login_stamp_num - 1].reward[0];
        if (rewardData == null)
        {
            return;
        }

        //------------------------------
        // ログインボーナス報酬セット
        //------------------------------
        if (m_ItemNameLabel != null)
        {
            // The item text goes through AppUtil.CreateGetItemText with false and 0 as passed
            // here; the label is optional and skipped when unassigned.
            m_ItemNameLabel.SafeText(AppUtil.CreateGetItemText(rewardData, false, 0));
        }

        // アイコン設定
        if (m_RewardIcon != null)
        {
            // OnCreateRewardIcon also sets this field, so the icon is filled only if that callback
            // ran before this call or the field was serialized.
            m_RewardIcon.SetData(rewardData);
        }

        // タイトル設定
        m_TitleLabel.SafeText(TextData.GetText("Mypage", 30301));

        // メッセージ設定
        m_MessageLabel.SafeText(TextData.GetText("Mypage", 30302));
    }

    /// <summary>
    /// 表示時処理
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 非表示時処理
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// OKボタン押下
    /// </summary>
    public void OnClickOKButton()
    {
        Close(false);
    }     

    /// <summary>
    /// ログインボーナス報酬アイコン作成時処理
    /// </summary>
    public void OnCreateRewardIcon(LinkPrefab.SendParam _param)
    {
        // Replaces any serialized icon with the RewardIcon component on the created object, so a
        // later SetData fills this one.
        m_RewardIcon = _param.gmo.GetComponent<RewardIcon>();
    }

    #endregion
}
