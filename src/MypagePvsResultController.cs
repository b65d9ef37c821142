/*
 * Fills a result window with a position and a rank. Each value goes into either a normal or a
 * highlighted label, chosen by a flag, and fixed texts come from the Mypage text table. Init only
 * sets its flag, and the OK button closes the window.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

public class MypagePvsResultController : WindowBase, IWindowController
{
    #region SERIALIZE FIELDS

    [SerializeField, DisplayName("タイトル")]
    UILabel m_TitleLabel;

    [SerializeField, DisplayName("順位：テキスト")]
    UILabel m_PositionTextLabel;

    [SerializeField, DisplayName("順位：値")]
    UILabel m_PositionValueLabel;

    [SerializeField, DisplayName("順位：値(高順位)")]
    UILabel m_PositionRareValueLabel;

    [SerializeField, DisplayName("段位：テキスト")]
    UILabel m_RankTextLabel;

    [SerializeField, DisplayName("段位：値")]
    UILabel m_RankValueLabel;

    [SerializeField, DisplayName("段位：値(高段位)")]
    UILabel m_RankRareValueLabel;

    [SerializeField, DisplayName("ボタンテキスト")]
    UILabel m_ButtonLabel;

    #endregion

    #region Private Members

    /// <summary>
    ///  初期化フラグ
    /// </summary>
    private bool m_Initialized = false;

    #endregion

    #region Private Methods

    // 初期化
    private void Init()
    {
        // There is nothing to set up here beyond marking the window as initialized.
        if( !m_Initialized )
        {
        }
        m_Initialized = true;
    }

    #endregion

    #region Public Method

    /// <summary>
    /// データをセットする
    /// </summary>
    public void SetData(int _pos, bool _pos_border, string _rank, bool _rank_border)
    {
        // The four value labels are written without null checks, so all of them must be assigned;
        // the remaining labels are optional.
        Init();

        // 値をクリアする
        m_PositionRareValueLabel.text = string.Empty;
        m_PositionValueLabel.text = string.Empty;
        m_RankRareValueLabel.text = string.Empty;
        m_RankValueLabel.text = string.Empty;

        // 出力するラベルを選択する
        UILabel pos = (_pos_border ? m_PositionRareValueLabel : m_PositionValueLabel);
        // With _rank_border true the highlighted rank label gets the text; the four value labels
        // were all cleared above, so the unused label of each pair stays empty.
        UILabel rank = (_rank_border ? m_RankRareValueLabel : m_RankValueLabel);

        // タイトル
        if (m_TitleLabel != null)
        {
            m_TitleLabel.SafeText(TextData.GetText("Mypage", 30500));
        }

        // 順位：テキスト
        if (m_PositionTextLabel != null)
        {
            m_PositionTextLabel.SafeText(TextData.GetText("Mypage", 30501));
        }
        // 順位：値
        if (pos != null)
        {
            // _pos is turned into a string and inserted into the format text, while _rank below is
            // shown exactly as given.
            pos.SafeText(CMNUtil.StrFormat(TextData.GetText("Mypage", 30502), _pos.ToString()));
        }

        // ランク：テキスト
        if (m_RankTextLabel != null)
        {
            m_RankTextLabel.SafeText(TextData.GetText("Mypage", 30503));
        }
        // ランク：値
        if (rank != null)
        {
            rank.SafeText(_rank);
        }

        // ボタン
        if (m_ButtonLabel != null)
        {
            // The button caption is set only when the label is assigned, like the other optional
            // texts above.
            m_ButtonLabel.SafeText(TextData.GetText("Mypage", 30504));
        }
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
        // Closes the window through WindowBase with no arguments.
        Close();
    }

    #endregion
}
