/*
 * Shows the user level before and after the battle, with rows for the new maximum stamina, a full
 * stamina recovery and the new friend limit. The stamina and friend rows are shown only when that
 * limit rose. It plays the achievement sound, and in tutorial 1090 it plays step 3 and points an
 * arrow at the first child button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaTec;
using DrariLia;
using GcLibExtension;

/// <summary>
/// ユーザー情報ウィンドウ用コントローラ
/// </summary>
public class ResultUserLevelUpController : AppWindowBase , IWindowController
{
    /// <summary>
    /// 前回のレベルラベル
    /// </summary>
    [SerializeField]
    [DisplayName("前回のレベル")]
    private UILabel m_PreLevelLavel = null ;

    /// <summary>
    /// 現在のレベルラベル
    /// </summary>
    [SerializeField]
    [DisplayName("現在のレベル")]
    private UILabel m_LevelLavel = null ;

    /// <summary>
    /// グリッド
    /// </summary>
    [SerializeField]
    [DisplayName("グリッド")]
    private UIGrid m_Grid = null ;

    /// <summary>
    /// 最大弾薬
    /// </summary>
    [SerializeField]
    [DisplayName("最大弾薬")]
    private UILabel m_StaminaLavel = null ;

    /// <summary>
    /// 弾薬全回復
    /// </summary>
    [SerializeField]
    [DisplayName("弾薬全回復")]
    private UILabel m_StaminaRecoverLavel = null ;

    /// <summary>
    /// 最大FRIEND
    /// </summary>
    [SerializeField]
    [DisplayName("最大フレンド")]
    private UILabel m_FriendLavel = null ;

    // リザルトシーン.
    private ResultScene m_Result = null ;
	
    // 初期化済みフラグ.
    private bool m_Initialized = false ;




    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        // m_Result is cached on the first call only.
        if (!m_Initialized) {
            // 自画面の参照を取っておく.
            m_Result = SceneBase.Instance as ResultScene ;
        }
        m_Initialized = true ;
    }

    /// <summary>
    /// 表示データを設定する
    /// </summary>
    public void SetData()
    {
        Init();

        SettingMenu() ;

        // Unlike the other result controllers, CommonData is not null-checked here, so it and both
        // user data entries must be set.
        UserLevelData beforeData = m_Result.CommonData.before_user_data ;
        UserLevelData afterData = m_Result.CommonData.after_user_data ;

        m_PreLevelLavel.SafeText(beforeData.level.ToString()) ;
        m_LevelLavel.SafeText(afterData.level.ToString()) ;


        // The stamina and friend texts are formatted with the after-battle maximums.
        string strStamina       = CMNUtil.StrFormat(TextData.GetText("Result", 59020), afterData.stamina_max.ToString()) ;
        string strStaminaRecver = TextData.GetText("Result", 59021) ;
        string strFriend        = CMNUtil.StrFormat(TextData.GetText("Result", 59022), afterData.friend_max.ToString()) ;

        // A white tint leaves the inline [414141FF]…[-] colour code in the text unaltered.
        m_StaminaLavel.color = Color.white ;
        m_StaminaRecoverLavel.color = Color.white ;
        m_FriendLavel.color = Color.white ;

        m_StaminaLavel.SafeText("[414141FF]" + strStamina + "[-]") ;
        m_StaminaRecoverLavel.SafeText("[414141FF]" + strStaminaRecver + "[-]") ;
        m_FriendLavel.SafeText("[414141FF]" + strFriend + "[-]") ;

        // A row appears only when its maximum rose, for example stamina 100 to 105. The recovery
        // row always stays.
        m_StaminaLavel.gameObject.SafeActive(beforeData.stamina_max < afterData.stamina_max) ;
        m_FriendLavel.gameObject.SafeActive(beforeData.friend_max < afterData.friend_max) ;

        // The grid is repositioned after the rows are toggled, so hidden rows leave no gaps.
        m_Grid.Reposition() ;


        // The sound plays only when "achievement" is found as SE data.
        var SeData = SoundManager.GetSoundData("achievement", SoundType.SE);
        if (SeData != null) {
            SoundPlayer.PlaySe(SeData.clip, SeData.volume, false, 128);
        }
        
        // チュートリアルなら再生を開始する.
        if( AppUtil.IsNeedTutorial(1090) )
        {
            StartCoroutine(PlayTutorial());
        }
    }

    /// <summary>
    /// 有効化
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true) ;
    }

    /// <summary>
    /// 無効化
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false) ;
    }

    /// <summary>
    /// 次画面へ
    /// </summary>
    public void OnPressNextButton()
    {
        m_Result.OpenNextMenu();
    }



    /// <summary>
    /// チュートリアル再生
    /// </summary>
    private IEnumerator PlayTutorial()
    {
        // 初期化.
        TutorialManager mng = TutorialManager.Load();
        
        // 挨拶が始まるまで待つ.
        yield return StartCoroutine(mng.Play("battle_second_result_3"));

        // 次へボタンの位置に矢印を表示する.
        UIButton btn = GetComponentInChildren<UIButton>();
        // The arrow goes on the first UIButton among the children, and no arrow is shown if there
        // is none.
        if (null != btn) {
            mng.DisplayClickArrow(btn.gameObject, TutorialTapArrow.EType.eLeft) ;
        }
    }
}
