/*
 * Window for the result screen. When the complete button is pressed, it either closes through the
 * base class or shows a single OK dialog that is created on first use.
 */
using UnityEngine;

/// <summary>
/// Result画面ウィンドウ管理クラス.
/// </summary>
public class ResultWindowController : WindowBase, IWindowController
{
    // 表示ダイアログ.
    private AppDialog m_Dialog;

    #region 継承メソッド
    /// <summary>
    /// 初期化.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
    }
    #endregion

    #region 公開メソッド
    /// <summary>
    /// オブジェクト有効化.
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }
    /// <summary>
    /// オブジェクト無効化.
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 完了ボタンを押した.
    /// </summary>
    public void OnClickButtonComplete()
    {
        // With no close callback from the base class, a dialog is shown instead of closing.
        if (null == m_CloseFunction)
        {
            // The dialog is built only once and reused on later presses. When no front camera
            // exists it is created with a null parent.
            if (null == m_Dialog)
            {
                Camera frontCamera = DrariLia.SceneBase.Instance.FrontCamera();
                m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo",
                  frontCamera != null ? frontCamera.transform.Find("Panel") : null);
                m_Dialog.SetData(string.Empty, DrariLia.TextData.GetText("Battle", 50100), null);
                m_Dialog.SetButtonText(DrariLia.TextData.GetText("System", 10100), null);
            }
            m_Dialog.Open();
        }
        else
        {
            Close(false);
        }
    }
    #endregion
}
