/*
 * Shows the present box list and handles receiving presents one at a time or all at once. SetData
 * rebuilds the list from an array of presents, toggles the empty labels and the receive-all
 * buttons, and wires each row's receive button to OnClickReceiveButton. Both receive paths store
 * the requested mail count in m_ReceiveNum and start a coroutine that sends the request, waits for
 * the scene's response, rebuilds the list from the server data, calls UpdateFunc, and opens a
 * dialog totalling the received amounts by category. The coroutine ends by clearing the count and
 * the server's success list, then unlocking input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

public class MypagePresentBoxController : WindowBase, IWindowController
{
    #region SERIALIZE

    [SerializeField, BeginGroup("設定"), DisplayName("アダプタ")]
    ListItemAdapter m_Adapter;

    [SerializeField, DisplayName("プレゼントがないラベル")]
    UILabel m_NothingLabel;

    [SerializeField, DisplayName("プレゼントがないラベル(影)")]
    UILabel m_NothingShadowLabel;

    [SerializeField, DisplayName("一括受取りボタンオブジェ"), EndGroup]
    GameObject m_AllObj;
    /// <summary>
    /// Filled once in Init from every UIButton on m_AllObj; it stays null when m_AllObj is unset,
    /// and SetData then skips the button toggling.
    /// </summary>
    UIButton[] m_AllButtonList = null;

    #endregion

    //------------------------------------------
    // Private Methods
    //------------------------------------------

    #region Private Members

    bool m_Initialized = false;
    private MypageScene m_Mypage;    // マイページシーン
    private System.Action m_UpdateFunc;         // 表示更新処理
    /// <summary>
    /// Created on the first successful receive and reused for every later one.
    /// </summary>
    private AppDialog m_ReceiveDialog = null;   // プレゼント受取り結果ダイアログ
    /// <summary>
    /// Number of mails in the pending request; compared with the server's success count to decide
    /// whether the dialog keeps its extra message, and reset to 0 when the coroutine ends.
    /// </summary>
    private int m_ReceiveNum;

    #endregion
    private void Init()
    {
        if (!m_Initialized)
        {
            // シーン取得
            m_Mypage = SceneBase.Instance as MypageScene;

            if (m_AllObj != null)
            {
                m_AllButtonList = m_AllObj.GetComponents<UIButton>();
            }
        }
        m_Initialized = true;
    }

    #region Public Properties

    /// <summary>
    /// 表示更新処理
    /// </summary>
    public System.Action UpdateFunc { get { return m_UpdateFunc; } set { m_UpdateFunc = value; } }

    #endregion

    //------------------------------------------
    // Public Methods
    //------------------------------------------

    #region PublicMethod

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
    /// プレゼントデータの設定
    /// </summary>
    public void SetData(LantaTec.PresentBoxData[] _data, bool _playVoice=true)
    {
        Init();

        if (m_Adapter == null)
        {
            return;
        }

        m_Adapter.Clear();

        // Null and zero-length arrays both count as empty: the empty labels show, the receive-all
        // buttons are disabled, and no rows are created.
        bool _enableNothing = (_data == null || _data.Length <= 0);

        if (m_NothingLabel != null)
        {
            m_NothingLabel.gameObject.SetActive(_enableNothing);
        }
        if( m_NothingShadowLabel != null ){
            m_NothingShadowLabel.gameObject.SetActive(_enableNothing);
        }
        if (m_AllButtonList != null)
        {
            foreach (UIButton button in m_AllButtonList)
            {
                button.isEnabled = (!_enableNothing);
            }
        }
        
        // Any playing top-page voice is stopped here, whether or not a present voice follows.
        if(m_Mypage.m_SceneParam.m_TopVoice != null && m_Mypage.m_SceneParam.m_TopVoice.voice_list != null && m_Mypage.m_SceneParam.m_TopVoice.voice_list.isPlaying){
            m_Mypage.m_SceneParam.m_TopVoice.voice_list.Stop();
        }

        // ランダムで生徒の音声を再生させる
        if (_playVoice)
        {
            if (m_Mypage.m_SceneParam.m_PresentVoiceList != null && m_Mypage.m_SceneParam.m_PresentVoiceList.Count > 0)
            {
                foreach (VoiceDataGroup voice in m_Mypage.m_SceneParam.m_PresentVoiceList)
                {
                    if (voice != null && voice.voice_list != null && voice.voice_list.isPlaying == true)
                    {
                        voice.voice_list.Stop();
                    }
                }
                // Random.Range with int arguments excludes the upper bound, so with three voice
                // groups the index is 0, 1 or 2; every playing group was stopped just above.
                int voiceIndex = Random.Range(0, m_Mypage.m_SceneParam.m_PresentVoiceList.Count);
                CommonCharaVoiceList commonVoice = m_Mypage.m_SceneParam.m_PresentVoiceList[voiceIndex].voice_list;
                if (commonVoice != null)
                    commonVoice.Play(CommonCharaVoiceList.EVoiceType.eMypageMail, -1, true);
            }
        }

        //------------------------------------------
        // リスト追加
        //------------------------------------------
        if (_enableNothing)
        {
            // プレゼントがない場合はリストに追加しない
            return;
        }

        int count = _data.Length;
        MypagePresentBoxItem.Data[] listData = new MypagePresentBoxItem.Data[count];

        for (int i = 0; i < count; i++)
        {
            // Every row gets the same callback, and the row passes itself back so the handler can
            // read its present.
            MypagePresentBoxItem.Data data = new MypagePresentBoxItem.Data
            {
                onClickFunction = OnClickReceiveButton,
                data = _data[i],
            };

            listData[i] = data;
        }

        // ローカルスケール無視しないと変になっちゃう
        Vector3 originScale = gameObject.transform.localScale;
        // The original scale is put back right after the adapter has created the rows, so only row
        // creation sees a scale of 1.
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        m_Adapter.Create(listData);
        gameObject.transform.localScale = originScale;
    }

    /// <summary>
    /// 閉じるボタンの押下時処理
    /// </summary>
    public void OnClickCloseButton()
    {
        Close();
    }

    /// <summary>
    /// 受取りボタン押下時処理
    /// </summary>
    public void OnClickReceiveButton(MypagePresentBoxItem _item)
    {
        MypagePresentBoxItem.Data _data = _item.ItemData;

        PresentBoxData mData = _data.data;
        CMNDebug.Log("MailID:" + mData.mail_id);

        // Input stays locked until the coroutine reaches UnLockInput at its end.
        m_Mypage.LockInput();

        int[] mailIds = { mData.mail_id };
        // A single receive always requests exactly one mail, so m_ReceiveNum becomes 1.
        m_ReceiveNum = mailIds.Length;

        StartCoroutine(yieldReceivePresentRequest(mailIds));
    }

    /// <summary>
    /// 一括受取りボタン押下時処理
    /// </summary>
    public void OnClickReceiveAllButton()
    {
        // Collects every mail id in the scene's current present data; with 12 presents
        // m_ReceiveNum becomes 12.
        int[] mailIds = new int[m_Mypage.presentData.Length];
        int i = 0;
        foreach (PresentBoxData data in m_Mypage.presentData)
        {
            mailIds[i] = data.mail_id;
            ++i;
        }
        m_ReceiveNum = mailIds.Length;
        StartCoroutine(yieldReceivePresentRequest(mailIds));
    }

    #endregion
    /// <summary>
    /// プレゼント受取りリクエスト
    /// </summary>
    IEnumerator yieldReceivePresentRequest(int[] _mailIds)
    {
        MypageScene scene = SceneBase.Instance as MypageScene;

        // 通信レスポンス待ちダイアログを表示
        scene.LockInput();

        // プレゼント受取りリクエスト
        scene.ReceivePresentRequest(_mailIds);

        // 通信レスポンス待ち
        yield return StartCoroutine(m_Mypage.RequestWait());

        // プレゼント表示更新
        SetData(scene.m_ServerData.presentData, false);

        // 表示更新処理を呼ぶ
        if(m_UpdateFunc != null)
        {
            m_UpdateFunc();
        }

        //----------------------------------
        // 受取り報酬リバース
        //----------------------------------
        if (scene.m_ServerData.successPresentData != null && scene.m_ServerData.successPresentData.Length > 0)
        {
            //------------------------------
            // ダイアログ情報を登録
            //------------------------------
            string title = TextData.GetText("Mypage", 30101);
            string result = string.Empty;
            string message = TextData.GetText("Mypage", 30102);

            // カテゴリ名と取得数のディクショナリを作る
            Dictionary<string, int> Category = new Dictionary<string, int>();

            // Sums the first attachment of each successful present by category name and skips
            // presents whose first attachment is null; two presents of one category with 100 and
            // 50 give one entry of 150.
            foreach (PresentBoxData present in scene.m_ServerData.successPresentData)
            {
                ItemData item = present.attachment[0];
                if (item == null)
                {
                    continue;
                }
                string name = AppUtil.GetCategoryName(item.category);
                if (!Category.ContainsKey(name))
                {
                    Category.Add(name, item.num);
                }
                else
                {
                    Category[name] += item.num;
                }
            }

            string[] keys = new string[Category.Count];
            int[] values = new int[Category.Count];

            // Keys and Values are copied from the same unchanged dictionary, so index i in both
            // arrays belongs to the same category.
            Category.Keys.CopyTo(keys, 0);
            Category.Values.CopyTo(values, 0);

            int cnt = 0;
            while (cnt < Category.Count)
            {
                // Writes one line per category with no trailing newline; entries A with 150 and B
                // with 1 give "A × 150\nB × 1".
                result += keys[cnt] + " × " + values[cnt];
                if (cnt < Category.Count - 1)
                {
                    result += '\n';
                }

                cnt++;
            }

            // 全件プレゼントGETできたら表示しない
            if (scene.m_ServerData.successPresentData.Length == m_ReceiveNum)
            {
                // When the server reports as many successes as were requested, the extra message
                // is dropped; with 8 of 10 succeeding it stays.
                message = string.Empty;   // すべて受け取りました
            }

            Camera frontCamera = SceneBase.Instance.FrontCamera();
            if (m_ReceiveDialog == null)
            {
                // The dialog's parent is the Panel child of the front camera when that camera
                // exists, and null otherwise.
                m_ReceiveDialog = AppDialog.CreateDialog(
                    AppDialog.EDialogSize.eL,
                    AppDialog.EDialogType.eOk,
                    "DialogWindowYesNo",
                    (frontCamera != null) ? frontCamera.transform.Find("Panel") : null);
            }

            m_ReceiveDialog.SetData(title, result, message, null);
            m_ReceiveDialog.SetButtonText("はい", "いいえ");
            m_ReceiveDialog.Open();

            {
                // 受け取った報酬の値を更新する
                string money = TextData.GetText("Common", 24101);
                string soul = TextData.GetText("Common", 24200);

                UserInfoController ctrl = FrontMenu.GetUserParamController();
                // The totals are keyed by category name text, so an amount is added only when its
                // category name matches the looked-up text exactly.
                if (Category.ContainsKey(money))
                {
                    ctrl.AddMoney(Category[money]);
                }
                if (Category.ContainsKey(soul))
                {
                    ctrl.AddPanzerSoul(Category[soul]);
                }
            }
        }

        // Cleared so a later request starts from a fresh count and the same success list is not
        // summarized again.
        m_ReceiveNum = 0;
        scene.m_ServerData.successPresentData = null;

        scene.UnLockInput();
    }
}
