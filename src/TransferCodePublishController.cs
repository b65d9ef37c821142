/*
 * Shows a dialog with an issued transfer code and lets the user copy it. SetData fills the title,
 * message and code labels. Every frame, Update hides the message label while the window's open or
 * close animation is playing. OnClickCopy puts the code label's text on the clipboard through
 * NativeAccessor.
 */
using UnityEngine;

/// <summary>
/// 引継ぎコード発行ダイアログ コントローラ
/// </summary>
public class TransferCodePublishController : WindowBase, IWindowController
{
    [DisplayName("タイトルラベル")]
    [SerializeField]
    UILabel
        m_TitleLabel = null;

    [SerializeField]
    [DisplayName("メッセージラベル")]
    UILabel
        m_MessageLabel = null;

    [SerializeField]
    [DisplayName("コード表示ラベル")]
    UILabel
        m_CodeLavel = null;

    /// <summary>
    /// 有効化
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
    }
    /// <summary>
    /// 無効化
    /// </summary>
    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        // m_Opening and m_Closing come from the base window. The message label reappears on the
        // first frame in which both are false.
        bool isAnimationPlaing = m_Opening || m_Closing;
        m_MessageLabel.gameObject.SafeActive(!isAnimationPlaing);
    }

    /// <summary>
    /// データセット.
    /// </summary>
    /// <param name="title">タイトル.</param>
    /// <param name="mess">メッセージ.</param>
    /// <param name="code">引き継ぎコード.</param>
    public void SetData(
          string title
        , string mess
        , string code
    )
    {
        m_TitleLabel.SafeText(title);

        m_MessageLabel.SafeText(mess);

        m_CodeLavel.SafeText(code);
    }

    /// <summary>
    /// Closeボタン抑制時処理
    /// </summary>
    public void OnClickClose()
    {
        Close(false);
    }

    /// <summary>
    /// コピーボタンが押されたときの処理
    /// </summary>
    public void
    OnClickCopy()
    {
        // The copied text is what the label shows, which is the code last passed to SetData.
        NativeAccessor.Clipboard = m_CodeLavel.text;
    }

}
