/*
 * Runs a login stamp screen that shows a character texture, plays a login voice and waits for a
 * single tap. SetData reads the scene's login bonus data, OnCreateStamp fills each stamp icon as
 * it is created, and Update passes the first tap after the open animation to the ScreenTapFunc
 * callback.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

public class MypageLoginStampController : WindowBase, IWindowController
{
    #region SERIALIZE FIELDS

    [SerializeField, DisplayName("生徒のテクスチャ")]
    UITexture m_CharaTex;

    [SerializeField, DisplayName("画面タップラベル")]
    UILabel m_MessageLabel;

    #endregion

    #region Private Members

    /// <summary>
    /// クリックフラグ
    /// </summary>
    private bool m_Clicked = false;

    /// <summary>
    /// 画面タップ時の処理
    /// </summary>
    private System.Action m_ScreenTabFunc;

    #endregion

    #region Public Properties

    /// <summary>
    /// Update reads this on the first tap, so it has to be assigned before the player can tap; a
    /// later assignment misses that single call.
    /// </summary>
    public System.Action ScreenTapFunc { get { return m_ScreenTabFunc; } set { m_ScreenTabFunc = value; } }

    #endregion

    #region Public Method

    private void Update()
    {
        // クリック済みなら何もしない
        if (m_Clicked)
        {
            // m_Clicked is set after the first tap and is not cleared anywhere in this class, so
            // the callback fires at most once per instance.
            return;
        }

        // 開く閉じるアニメーション中
        if (m_Opening || m_Closing)
        {
            // Taps during the opening or closing animation are ignored and do not use up the
            // single tap.
            return;
        }

        // クリック検出
        if (Input.GetMouseButtonDown(0))
        {
            if(m_ScreenTabFunc != null)
            {
                m_ScreenTabFunc();
            }

            m_Clicked = true;
        }
    }

    /// <summary>
    /// ログインボーナス設定
    /// </summary>
    public void SetData()
    {
        // シーン取得
        MypageScene mypage = SceneBase.Instance as MypageScene;

        // The voice and the character texture are set only when the bonus data carries voice info;
        // the tap message below is set either way.
        if (mypage.loginBonusData != null && mypage.loginBonusData.voice != null)
        {
            // 生徒の音声を再生
            if (mypage.m_SceneParam.m_LoginVoice != null && mypage.m_SceneParam.m_LoginVoice.voice_list != null)
            {
                mypage.m_SceneParam.m_LoginVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eMypageLogin, -1, true);
            }

            // 生徒の着せ替えチェック
            AppUtil.ChangeCharaTexture(m_CharaTex, mypage.loginBonusData.voice.chara_resource,
                ECharaTextureType.eFull, mypage.loginBonusData.voice.chara_resource_type);
        }

        // 画面をタップしよう
        m_MessageLabel.SafeText(TextData.GetText("Mypage", 30300));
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
    /// ログインスタンプ作成時処理
    /// </summary>
    public void OnCreateStamp(LinkPrefab.SendParam _param)
    {
        MypageScene mypage = SceneBase.Instance as MypageScene;

        // Without bonus data or a stamp list the created icon is left as it is.
        if (mypage.loginBonusData == null || mypage.loginBonusData.login_stamp_list == null)
        {
            return;
        }

        MypageLoginStampIcon item = _param.gmo.GetComponent<MypageLoginStampIcon>();
        // _param.number is the 1-based stamp position, so stamp 1 reads list entry 0 and only its
        // first reward is used.
        ItemData itemData = mypage.loginBonusData.login_stamp_list[_param.number - 1].reward[0];
        // The icon also receives the current stamp count and the maximum count along with its own
        // number.
        item.SetData(_param.number, mypage.loginBonusData.login_stamp_num, mypage.loginBonusData.login_stamp_num_max, itemData);
    }

    #endregion
}
