/*
 * Shows a web page inside a titled popup window. SetData stores the URL and optional post data and
 * hooks OnOpen as the open callback and CheckVisible as the top update function. OnOpen then loads
 * the page and shows the web view. Close hides the web view, and ChangeScene and OpenURL close the
 * dialog before leaving it.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// Webページを表示するダイアログ
/// </summary>
public class WebViewDialog : WindowBase
{
    #region Field
    [SerializeField, DisplayName("タイトル")]
    UILabel m_TitleLabel = null;

    [SerializeField, DisplayName("タイトル影")]
    UILabel m_TitleShadowLabel = null;

    [SerializeField]
    WebView m_WebView = null;

    private string m_OpenURL = string.Empty;
    private string m_PostData;
    #endregion

    #region Method

    public void SetData(string url, string title, string postData = null)
    {
        m_OpenURL = url;
        m_OpenFunction = OnOpen;
        m_PostData = postData;
        m_TitleLabel.SafeText(title);
        m_TitleShadowLabel.SafeText(title);
        m_TopUpdateFunction = CheckVisible;
    }

    public override void Close(bool deleteEnable = false)
    {
        // Hides the web view before the base close runs.
        if (m_WebView != null)
        {
            m_WebView.Visible = false;
        }

        base.Close(deleteEnable);
    }

    public void OnClickButtonClose()
    {
        Close();
    }

    private void OnOpen()
    {
        if (m_WebView != null)
        {

            m_WebView.Resize();
            // A null or empty m_PostData loads the URL directly; otherwise the page is requested
            // with LoadPost and that data.
            if (string.IsNullOrEmpty(m_PostData))
            {
                m_WebView.Url = m_OpenURL;
            }
            else
            {
                m_WebView.LoadPost(m_OpenURL, m_PostData);
            }

            m_WebView.Visible = true;

        }
    }

    /// <summary>
    /// シーン遷移
    /// </summary>
    /// <param name="argument">Argument.</param>
    public void ChangeScene(string argument)
    {
        Close();

        AppScene app_scene = DrariLia.SceneBase.Instance as AppScene;

        AppScene.SceneParam param;
        param = new AppScene.SceneParam();

        // Only "Quest_Limited" builds a QuestCtrlParam with limited set. Any other argument passes
        // an empty SceneParam, and in both cases the argument is used as the scene name.
        if (argument == "Quest_Limited")
        {
            QuestScene.QuestCtrlParam query_param = new QuestScene.QuestCtrlParam();
            query_param.limited = true;
            param = new AppScene.SceneParam(0, query_param);
        }

        app_scene.ChangeScene(argument, param, true, false);
    }

    /// <summary>
    /// URLを開く
    /// </summary>
    /// <param name="argument">URL</param>
    public void OpenURL(string argument)
    {
        Close();

        Application.OpenURL(argument);
    }

    private void CheckVisible()
    {
        // While the dialog is opening or closing, visibility is left alone. Otherwise the web view
        // shows only when this dialog is the top popup, so it hides when another popup covers it.
        if (m_Opening || IsClosing)
            return;

        if (m_WebView != null)
        {
            m_WebView.Visible = (topPopup == this);
        }
    }
    #endregion
}
