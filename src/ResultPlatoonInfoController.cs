/*
 * Runs the result screen's platoon panel: it pairs each registered team view with that team's
 * before and after data, fills the button and message texts, and shows the earned character
 * experience. ClickFunc opens a level-up dialog for one team. The three buttons leave the result
 * scene, and each clears the result history before changing scene. When tutorial 1090 is pending,
 * a coroutine plays tutorial steps 4 and 5 around a reward dialog, marks the tutorial finished and
 * goes to Mypage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using GcLibExtension;

/// <summary>
/// 部隊情報ウィンドウ用コントローラ
/// </summary>
public partial class ResultPlatoonInfoController : AppWindowBase , IWindowController
{
    /// <summary>
    /// 獲得経験値ラベル
    /// </summary>
    [SerializeField]
    [DisplayName("獲得経験値")]
    private UILabel m_CharaExpLabel = null;

    /// <summary>
    /// 左ボタンオジェ
    /// </summary>
    [SerializeField]
    [DisplayName("ボタン(左)オブジェ")]
    private GameObject m_LeftButtonObj = null;

    /// <summary>
    /// 左ボタンラベル
    /// </summary>
    [SerializeField]
    [DisplayName("ボタン(左)ラベル")]
    private UILabel m_LeftButtonLabel = null;

    /// <summary>
    /// 中ボタンオジェ
    /// </summary>
    [SerializeField]
    [DisplayName("ボタン(中)オブジェ")]
    private GameObject m_CenterButtonObj = null;

    /// <summary>
    /// 中ボタンラベル
    /// </summary>
    [SerializeField]
    [DisplayName("ボタン(中)ラベル")]
    private UILabel m_CenterButtonLabel = null;

    /// <summary>
    /// 右ボタンオブジェ
    /// </summary>
    [SerializeField]
    [DisplayName("ボタン(右)オブジェ")]
    private GameObject m_RightButtonObj = null;

    /// <summary>
    /// 右ボタンラベル
    /// </summary>
    [SerializeField]
    [DisplayName("ボタン(右)ラベル")]
    private UILabel m_RightButtonLabel = null;

    /// <summary>
    /// 説明ラベル
    /// </summary>
    [SerializeField]
    [DisplayName("説明ラベル")]
    private UILabel m_MessageLabel = null;



    /// <summary>
    /// リザルトシーン
    /// </summary>
    private ResultScene m_Result = null;

	
    /// <summary>
    /// 初期化済みフラグ
    /// </summary>
    private bool m_Initialized = false;
	
    /// <summary>
    /// While this is true, ClickFunc ignores clicks.
    /// </summary>
    private bool m_IsPlaying = false;



    /// <summary>
    /// キャラクタ詳細ダイアログリンクプレハブ
    /// </summary>
    // キャラクター情報ウィンドウ.
    private GameObject m_CharaInfoDialog = null;

    /// <summary>
    /// キャラクタ詳細ダイアログコントローラ
    /// </summary>
    // キャラクター情報ウィンドウ.
    private ResultCharaLevelUpController m_CharaInfoCtrl = null;

    /// <summary>
    /// チーム情報リスト
    /// </summary>
    private List<ResultTeamInfo> m_TeamList = new List<ResultTeamInfo>();

	
	
    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        // m_Result is resolved only once. If SceneBase.Instance is not a ResultScene, the "as"
        // cast leaves it null.
        if (!m_Initialized) {
            m_Result = SceneBase.Instance as ResultScene;
        }
        m_Initialized = true;
    }

    /// <summary>
    /// 表示データを設定する
    /// </summary>
    public void SetData()
    {
        // Init must run before anything below reads m_Result.
        Init();

        SettingMenu() ;

        // With no CommonData, SettingMenu has already run, but the team views, labels and buttons
        // are left untouched and no coroutine starts.
        if (m_Result.CommonData == null)
            return ;

        // Both platoons go through the same sorting call, so position i in each array is compared
        // as one team.
        LantaTec.TeamData[] beforeTeamDataList = AppUtil.GetSortTeamArray(m_Result.CommonData.beforePlatoonData) ;
        LantaTec.TeamData[] afterTeamDataList  = AppUtil.GetSortTeamArray(m_Result.CommonData.afterPlatoonData) ;

        // The bound is the number of views registered by LinkPrefabTeamListItem, so both sorted
        // arrays need at least that many entries.
        for (int i = 0 ; i < m_TeamList.Count ; i++) {

            LantaTec.TeamData beforeData = beforeTeamDataList[i] ;
            LantaTec.TeamData afterData  = afterTeamDataList[i] ;

            // The leader flag comes from the after-battle data, not the before data.
            m_TeamList[i].SetData(beforeData, afterData, m_Result.SingleData.stage, afterData.IsLeader) ;
        }

        // 続けるボタン生成.
        if (m_LeftButtonLabel != null) {
            // The label texts are ids 59032 to 59035 of the "Result" text table, and each is set
            // only when its label is assigned.
            m_LeftButtonLabel.SafeText(TextData.GetText("Result", 59032)) ;
        }
        if (m_CenterButtonLabel != null) {
            m_CenterButtonLabel.SafeText(TextData.GetText("Result", 59033)) ;
        }
        if (m_RightButtonLabel != null) {
            m_RightButtonLabel.SafeText(TextData.GetText("Result", 59034)) ;
        }
        
        if (m_MessageLabel != null) {
            m_MessageLabel.SafeText(TextData.GetText("Result", 59035)) ;
        }

        // All three buttons start hidden.
        m_LeftButtonObj.SafeActive(false) ;
        m_CenterButtonObj.SafeActive(false) ;
        m_RightButtonObj.SafeActive(false) ;

        StartCoroutine(yieldCheckLevelUp()) ;

        // Unlike the button labels, this label has no null check.
        m_CharaExpLabel.text = m_Result.CommonData.chara_exp.ToString() ;

        // チュートリアルなら再生を開始する.
        if( AppUtil.IsNeedTutorial(1090) )
        {
            // Tutorial 1090 is shared with the other result controllers, and this panel plays its
            // last steps.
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
    /// チーム表示の初期化
    /// </summary>
    public void LinkPrefabTeamListItem(LinkPrefab.SendParam _param)
    {
        // A linked prefab with no ResultTeamInfo component is ignored and never counted.
        ResultTeamInfo ctrl = _param.gmo.GetComponent<ResultTeamInfo>();
        if (ctrl == null) {
            return ;
        }

        // Tapping the team view then calls back into ClickFunc with that team's before and after
        // data.
        ctrl.m_ClickFunc = ClickFunc ;

        // The order of registration sets index i, which SetData pairs with the sorted team arrays.
        m_TeamList.Add(ctrl) ;
    }

    /// <summary>
    /// キャラクタ経験値取得演出
    /// </summary>
    public void ClickFunc(LantaTec.TeamData _beforeTeam, LantaTec.TeamData _afterTeam)
    {
        // Clicks are dropped while this window is opening or closing, or while m_IsPlaying is set.
        if (m_Closing || m_Opening) {
            return ;
        }
        
        if (m_IsPlaying) {
            return ;
        }

        // The dialog is created on the first click and reused for every later one.
        if (m_CharaInfoCtrl == null) {
            // キャラクター情報ウィンドウ.
            m_CharaInfoDialog = m_Result.CreateLinkPrefab("ResultStudentLvUpInfo") ;
            m_CharaInfoCtrl = m_CharaInfoDialog.GetComponent<ResultCharaLevelUpController>() ;
        }

        // The data is set before Open, and a new black background at alpha 0.5 is made each time.
        m_CharaInfoCtrl.SetData(_beforeTeam, _afterTeam) ;
        m_CharaInfoCtrl.BackGround = AppUtil.CreateBackGround(new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.5f), null) ;
        m_CharaInfoCtrl.Open() ;
    }

    /// <summary>
    /// 戻る(クエスト選択に)
    /// </summary>
    public void OnPressContinueButton()
    {
        // 何度も送ると怒られる.
        m_Result.ResultClearHistory() ;

        // A non-permanent stage returns to the "Quest_Limited" scene with limited set to true;
        // otherwise the plain "Quest" scene loads with no parameter.
        if (!m_Result.SingleData.stage.permanent) {
        
            // 期間限定クエストへ戻る.
            QuestScene.QuestCtrlParam param = new QuestScene.QuestCtrlParam() ;
            param.limited = true ;

            AppScene.SceneParam sceneParam = new AppScene.SceneParam(0, param) ;
            SceneBase.Instance.ChangeScene("Quest_Limited", sceneParam, true, true) ;

        } else {
        
            // 通常のクエスト選択へ戻る.
            SceneBase.Instance.ChangeScene("Quest", null, true, false);
        }
    }

    /// <summary>
    /// 戻る(マイページに)
    /// </summary>
    public void OnPressReturnMyPage()
    {
        // Before leaving, the full-size texture of each character in the after-battle platoon is
        // unloaded.
        LantaTec.TeamData[] afterTeam = AppUtil.GetSortTeamArray(m_Result.CommonData.afterPlatoonData) ;
        foreach( LantaTec.TeamData teamData in afterTeam )
        {
            foreach( LantaTec.TeamCharaData charaData in teamData.charaArray )
            {
                // Empty slots, or slots with no character data, are skipped.
                if( charaData != null && charaData.data != null )
                {
                    string unloadPath = AppUtil.GetPathCharaTexture( charaData.data.resource, LantaTec.ECharaTextureType.eFull, charaData.data.resource_type );
                    CMNResources.UnloadPath(unloadPath, true);
                }
            }
        }

        // 何度も送ると怒られる.
        m_Result.ResultClearHistory() ;

        // マイページに戻る.
        SceneBase.Instance.ChangeScene("Mypage", null, true, false) ;
    }

    /// <summary>
    /// The history is cleared first, then "Formation" opens with scene parameter 17.
    /// </summary>
    public void OnPressRepairButton()
    {
        // 何度も送ると怒られる.
        m_Result.ResultClearHistory() ;

        // 修理
        AppScene.SceneParam sceneParam = new AppScene.SceneParam(17, null) ;
        SceneBase.Instance.ChangeScene("Formation", sceneParam, true, false) ;
    }



    /// <summary>
    /// チュートリアル再生
    /// </summary>
    private IEnumerator PlayTutorial()
    {
        // 初期化.
        TutorialManager mng = TutorialManager.Load();
        
        // 挨拶が始まるまで待つ.
        yield return StartCoroutine(mng.Play("battle_second_result_4"));

        // 獲得報酬ダイアログを生成する.
        GameObject obj = m_Result.CreateLinkPrefab("ResultTutorialWindow");
        // If the component is missing, the reward dialog is skipped and step 5 plays at once.
        ResultTutorialRewardController dlg = obj.GetComponent<ResultTutorialRewardController>();
        if ( null != dlg ) {

            // The close callback captures this local, and the loop below polls it once per frame
            // until the dialog closes.
            bool opening = true;   // 仮.ウェイト用.
            // ダイアログを開く.
            dlg.SetData();
            dlg.BackGround = AppUtil.CreateBackGround(new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.5f), null);
            dlg.CloseFunction = ()=>{ opening = false; };
            dlg.Open();
            SEPlayer.PlayOneShot("achievement", 1.0f, 1.0f) ;
            while ( opening ) {
                yield return null;
            }
            // Clearing the callback stops a later close from touching this finished coroutine.
            dlg.CloseFunction = null;
            
        }
        
        // 通常再生.
        yield return StartCoroutine(mng.Play("battle_second_result_5"));

        // チュートリアルフラグを立てて各情報を更新する.
        AppUtil.TutorialFinish( 1090, true );

        // マイページに戻る.
        var scene = SceneBase.Instance;
        // Tutorial 1090 is now marked finished, so the next SetData call does not start this
        // coroutine again.
        scene.ChangeScene("Mypage", null, true, true);
    }
}
