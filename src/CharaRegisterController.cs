/*
 * Fills a student registration window with one student's profile and a list of registered entries.
 * SetData must be called to fill it: it runs the shared menu setup, stores both parameters, and
 * fills the name label and six title/value rows from ctrlParam.m_AlbumData. When that album data
 * is null, the same "not set" text from the text table goes into every value. It then calls
 * CreateList, which clears the adapter and rebuilds it from serverData.m_RegisterArray. Enable and
 * Disable only toggle the GameObject, and Close defers to the base window.
 */
using System;
using UnityEngine;

/// <summary>
/// 生徒登録画面コントローラー.
/// </summary>
public class CharaRegisterController :
    AppWindowBase,
    IWindowController
{
    //============================================================
    // serialize
    //============================================================
    [SerializeField][DisplayName("ListItemAdapter")]
    private ListItemAdapter m_Adapter = null;   // リスト要素アダプター

    //------------------------------
    // 生徒情報
    [SerializeField][DisplayName("生徒名")][BeginGroup("生徒情報")]
    private UILabel m_LabelName = null;
    /// <summary>
    /// Each row pairs a title label with a value label. The titles come from the text table in both
    /// branches of SetData, so only the values change between the "no data" and "has data" cases.
    /// </summary>
    [SerializeField][DisplayName("学校")]
    private GroupLabel m_GroupSchool = new GroupLabel();
    [SerializeField][DisplayName("身長")]
    private GroupLabel m_GroupHeight = new GroupLabel();
    [SerializeField][DisplayName("血液型")]
    private GroupLabel m_GroupBloodType = new GroupLabel();
    [SerializeField][DisplayName("出身")]
    private GroupLabel m_GroupCountry = new GroupLabel();
    [SerializeField][DisplayName("好きな戦車")]
    private GroupLabel m_GroupLikePanzer = new GroupLabel();
    /// <summary>
    /// Unlike the other rows, this title comes from the "Common" text group. With album data
    /// present, its value is built from a format text and three numbers.
    /// </summary>
    [SerializeField][DisplayName("錬度")][EndGroup]
    private GroupLabel m_GroupExperience = new GroupLabel();

    //============================================================
    // データメンバ
    //============================================================
    private FormationScene.FormationServerData m_ServerData = null; // 編成画面サーバーデータ
    /// <summary>
    /// SetData reads the album data from this field. CreateList later reads m_ServerData, so both
    /// fields must be stored before CreateList runs.
    /// </summary>
    private FormationScene.FormationCtrlParam m_CtrlParam = null;   // 編成画面コントローラーパラメータ

    //============================================================
    // 構造体
    //============================================================
    /// <summary>
    /// タイトルラベルと値ラベルのセット
    /// </summary>
    [System.Serializable]
    public struct GroupLabel
    {
        /// <summary>
        /// Serialized so the inspector can assign each half of the row separately.
        /// </summary>
        [DisplayName("タイトル")]
        public UILabel m_LabelTitle;    // タイトル（ex.姓名）

        [DisplayName("値")]
        public UILabel m_LabelValue;    // 値（ex.由比ヶ浜結衣）

        //------------------------------
        // setter
        //------------------------------
        /// <summary>
        /// データ設定
        /// </summary>
        /// <param name="title">タイトル文字列</param>
        /// <param name="value">値文字列</param>
        public void SetData(string title, string value)
        {
            // Title and value are written on every call, so a reused row never keeps text from an
            // earlier SetData.
            UILabelExtension.SafeText(m_LabelTitle, title);
            UILabelExtension.SafeText(m_LabelValue, value);
        }
    }

    //============================================================
    // interface IWindowController
    //============================================================
    // 有効化
    public void Enable()
    {
        // Only activates the GameObject. Labels and list keep whatever the last SetData wrote.
        this.gameObject.SetActive(true);
    }

    // 無効化
    public void Disable()
    {
        // Hides the window without clearing its labels or list, so re-enabling shows the same
        // content.
        this.gameObject.SetActive(false);
    }

    //============================================================
    // AppWindowBase
    //============================================================
    public override void Close(bool deleteEnable = false)
    {
        // 親クラスの定型処理呼び出し
        base.Close(deleteEnable);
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
        // Stored before any display work, because CreateList depends on m_ServerData rather than
        // on the serverData parameter.
        m_CtrlParam = ctrlParam;

        //------------------------------
        // 表示用データ保存
        //---
        string none = DrariLia.TextData.GetText("Common", 20002);    // 未設定

        // コレクションズ生徒データ
        //---
        LantaTec.AlbumCharaData albumCharaData = m_CtrlParam.m_AlbumData;

        // 生徒データなし
        if (albumCharaData == null)
        {
            //------------------------------
            // 生徒名
            //---
            UILabelExtension.SafeText(
                m_LabelName, none);

            //------------------------------
            // 生徒情報
            //---
            // 学校
            //---
            m_GroupSchool.SetData(
                DrariLia.TextData.GetText("Chara", 73100), none);

            // 身長
            //---
            m_GroupHeight.SetData(
                DrariLia.TextData.GetText("Chara", 73101), none);

            // 血液型
            //---
            m_GroupBloodType.SetData(
                DrariLia.TextData.GetText("Chara", 73102), none);

            // 出身
            //---
            m_GroupCountry.SetData(
                DrariLia.TextData.GetText("Chara", 73103), none);

            // 好きな戦車
            //---
            m_GroupLikePanzer.SetData(
                DrariLia.TextData.GetText("Chara", 73104), none);

            // 錬度
            //---
            m_GroupExperience.SetData(
                DrariLia.TextData.GetText("Common", 21306), none);
        }
        // 生徒データあり
        else
        {
            //------------------------------
            // 生徒名
            //---
            UILabelExtension.SafeText(
                m_LabelName, albumCharaData.name);

            //------------------------------
            // 生徒情報
            //---
            // 学校
            //---
            m_GroupSchool.SetData(
                DrariLia.TextData.GetText("Chara", 73100), 
                albumCharaData.school_name);

            // 身長
            //---
            m_GroupHeight.SetData(
                DrariLia.TextData.GetText("Chara", 73101), 
                albumCharaData.height.ToString());

            // 血液型
            //---
            m_GroupBloodType.SetData(
                DrariLia.TextData.GetText("Chara", 73102), 
                albumCharaData.blood_type);

            // 出身
            //---
            m_GroupCountry.SetData(
                DrariLia.TextData.GetText("Chara", 73103), 
                albumCharaData.home_city);

            // 好きな戦車
            //---
            m_GroupLikePanzer.SetData(
                DrariLia.TextData.GetText("Chara", 73104), 
                albumCharaData.favorite_tank);

            // 錬度
            //--- 
            string experience = CMNUtil.StrFormat(
                DrariLia.TextData.GetText("Common", 21312),
                new string[] { 
                    albumCharaData.expert_level.ToString(),
                    albumCharaData.expert_level_max.ToString(),
                    albumCharaData.RestExpertPoint.ToString() });

            // The format text receives three values in order: expert_level, expert_level_max and
            // RestExpertPoint. For example, 3, 10 and 250 fill its placeholders as the first,
            // second and third arguments.
            m_GroupExperience.SetData(
                DrariLia.TextData.GetText("Common", 21306), 
                experience);
        }

        //============================================================
        // リスト生成
        //============================================================
        CreateList();
    }

    /// <summary>
    /// リスト生成処理
    /// </summary>
    private void CreateList()
    {
        //============================================================
        // 作成データ設定
        //============================================================
        if (m_Adapter != null)
        {
            // リスト初期化
            //---
            m_Adapter.Clear();

            // 画面遷移時の現在キャラクター編成情報
            //---
            int length = (m_ServerData.m_RegisterArray != null)? 
                m_ServerData.m_RegisterArray.Length : 0;

            // リスト作成が可能なとき
            if (length > 0)
            {
                // One item per register array entry, at the same index. A null or empty array
                // gives length 0, so no list is created and the adapter is left just cleared.
                CharaRegisterListItem.Data[] datas =
                    new CharaRegisterListItem.Data[length];

                // 設定データ作成
                for (int i = 0; i < length; i++)
                {
                    // コレクションズ
                    //---
                    datas[i].data = m_ServerData.m_RegisterArray[i];
                }

                // リスト作成
                //---
                m_Adapter.Create<CharaRegisterListItem.Data>(datas, null);
            }
        }
    }

    //============================================================
    // callback
    //============================================================
    // ボタン押下
    //---
    private void OnClickButton()
    {
    }
}
