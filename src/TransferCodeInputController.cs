/*
 * Drives a dialog where the user types a transfer code. SetData fills the labels and stores the
 * yes and no callbacks. It then hooks CheckInput to the input's change event and runs it once, so
 * the yes buttons are enabled only while the field holds text, and the error text is hidden after
 * each edit. OnClickOK passes the typed value to the yes callback but leaves the dialog open, so
 * the caller can show a rejected code through SetError. OnClickClose runs the no callback and
 * closes the dialog.
 */
using UnityEngine;
using System;

/// <summary>
/// 引継ぎコード入力ダイアログ コントローラ
/// </summary>
public class TransferCodeInputController : WindowBase, IWindowController
{
    [DisplayName("タイトルラベル")]
    [SerializeField]
    UILabel
        m_TitleLabel = null;

    [DisplayName("メッセージラベル")]
    [SerializeField]
    UILabel
        m_MessageLabel = null;

    [SerializeField]
    [DisplayName("ボタンラベル(はい)")]
    UILabel
        m_YesButtonLabel = null;

    [SerializeField]
    [DisplayName("ボタンラベル(いいえ)")]
    UILabel
        m_NoButtonLabel = null;

    [SerializeField]
    [DisplayName("エラーテキスト")]
    UILabel
        m_ErrorTextLabel = null;

    [SerializeField]
    [DisplayName("入力")]
    UIInput
        m_Input = null;

    [DisplayName("ボタン(はい)")]
    [SerializeField]
    GameObject
        m_YesButtonObj = null;
    /// <summary>
    /// Holds every UIButton component on the yes button object. SetData gathers them and keeps them
    /// for later calls.
    /// </summary>
    UIButton[]
        m_YesButtonArray = null;

    Action<string>
        m_YesFunc = null;
    Action
        m_NoFunc = null;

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
    /// データセット
    /// </summary>
    /// <param name="_title">タイトル</param>
    /// <param name="_mess">メッセージ</param>
    /// <param name="_yesButtonText">YESボタンテキスト</param>
    /// <param name="_noButtonText">NOボタンテキスト</param>
    /// <param name="_errorText">エラーテキスト</param>
    /// <param name="_yesFunc">YES機能</param>
    /// <param name="_noFunc">NO機能</param>
    public void SetData(
        string _title,
        string _mess, 
        string _yesButtonText,
        string _noButtonText,
        string _errorText,
        Action<string> _yesFunc,
        Action _noFunc
    )
    {
        m_TitleLabel.SafeText(_title);

        m_MessageLabel.SafeText(_mess);

        m_YesButtonLabel.SafeText(_yesButtonText);

        m_NoButtonLabel.SafeText(_noButtonText);

        m_ErrorTextLabel.SafeText(_errorText);

        m_YesFunc = _yesFunc;

        m_NoFunc = _noFunc;

        // The component lookup runs only on the first SetData call. If no yes button object is
        // assigned, the array stays null and CheckInput leaves button state alone.
        if (m_YesButtonObj != null && m_YesButtonArray == null)
        {
            m_YesButtonArray = m_YesButtonObj.GetComponents<UIButton>();
        }

        // CheckInput is bound by method name here, so renaming that method breaks the change hook.
        var eventDelegate = new EventDelegate();
        eventDelegate.target = this;
        eventDelegate.methodName = "CheckInput";

        m_Input.onChange.Add(eventDelegate);

        m_Input.keyboardType = UIInput.KeyboardType.NamePhonePad;

        // This first check sets the yes buttons for whatever is already in the field, for example
        // disabled when it is empty, and hides the error text.
        CheckInput();
    }

    /// <summary>
    /// 入力内容をチェック.
    /// </summary>
    public void
    CheckInput()
    {
        // YESボタンの押下可否設定
        if (m_YesButtonArray != null)
        {
            // An empty field disables every yes button, and a single typed character enables them
            // all.
            bool isEnabled = m_Input.value.Length > 0;
            for(int i = 0, len = m_YesButtonArray.Length; i < len ; ++ i)
            {
                m_YesButtonArray[i].isEnabled = isEnabled;
            }
        }

        // エラー表示を無効にする
        m_ErrorTextLabel.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// エラー表示.
    /// </summary>
    /// <param name="_flg">エラーフラグ</param>
    public void
    SetError(bool _flg)
    {
        m_ErrorTextLabel.gameObject.SetActive(_flg);
    }
    
    /// <summary>
    /// OKボタン抑制時処理
    /// </summary>
    public void OnClickOK()
    {
        if (m_YesFunc != null)
        {
            m_YesFunc(m_Input.value);
        }

        // ここでは閉じない
    }

    /// <summary>
    /// Closeボタン抑制時処理
    /// </summary>
    public void OnClickClose()
    {
        if (m_NoFunc != null)
        {
            m_NoFunc();
        }

        // The no callback runs before the window closes.
        Close(false);
    }
}
