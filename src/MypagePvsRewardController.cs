/*
 * Fills a reward window for a range of positions. The title shows either a single position or a
 * start-to-end range, fixed texts come from the Mypage text table, and the given items are spread
 * over a fixed set of item slots. Slots without an item are hidden.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

public class MypagePvsRewardController : WindowBase, IWindowController
{
    #region SERIALIZE FIELDS

    [SerializeField, DisplayName("タイトル")]
    UILabel m_TitleLabel;

    [SerializeField, DisplayName("報酬GET")]
    UILabel m_SubTitleLabel;

    [SerializeField, DisplayName("メッセージ1")]
    UILabel m_MessageLabel_1;

    [SerializeField, DisplayName("メッセージ2")]
    UILabel m_MessageLabel_2;

    [SerializeField, DisplayName("ボタン")]
    UILabel m_ButtonLabel;

    [SerializeField, DisplayName("アイテム")]
    MypagePvsRewardItem[] m_ItemList;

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
        if (!m_Initialized)
        {
        }
        m_Initialized = true;
    }

    #endregion

    #region Public Method

    /// <summary>
    /// データをセットする
    /// </summary>
    public void SetData( int _start, int _end, ItemData[] _items )
    {
        // m_ItemList and _items are read without null checks, so both must be set before calling.
        Init();

        // 要素のランクを決める
        string rank;
        // Equal bounds such as 3 and 3 use the single-position text; 1 and 10 fill the two-value
        // range text instead.
        if( _start == _end )
            rank = CMNUtil.StrFormat( TextData.GetText( "Mypage", 30600 ), _start.ToString() );
        else
            rank = CMNUtil.StrFormat( TextData.GetText( "Mypage", 30601 ), _start.ToString(), _end.ToString() );

        // タイトル
        if( m_TitleLabel != null )
        {
            m_TitleLabel.SafeText(  rank );
        }

        // 順位：テキスト
        if( m_SubTitleLabel != null )
        {
            m_SubTitleLabel.SafeText( TextData.GetText( "Mypage", 30602 ) );
        }

        // メッセージ１
        if( m_MessageLabel_1 != null )
        {
            m_MessageLabel_1.SafeText( TextData.GetText( "Mypage", 30603 ) );
        }
        
        // メッセージ２
        if( m_MessageLabel_2 != null )
        {
            m_MessageLabel_2.SafeText( TextData.GetText( "Mypage", 30604 ) );
        }

        // ボタン
        if (m_ButtonLabel != null)
        {
            m_ButtonLabel.SafeText( TextData.GetText( "Mypage", 30605 ) );
        }

        // 一旦、要素を非表示にする
        foreach( MypagePvsRewardItem item in m_ItemList )
        {
            item.Disable();
        }

        // 使用する要素だけ表示する
        for( int i = 0; i < _items.Length; ++i )
        {
            // 対応する要素がない場合は処理しない
            if( m_ItemList.Length <= i )
            {
                // Items beyond the slot count are dropped: with 5 items and 3 slots, slots 0 to 2
                // are filled and the method returns at i = 3.
                return;
            }

            m_ItemList[i].Enable();
            // Slot i shows item i, so the item order in the array decides the slot order on
            // screen.
            m_ItemList[i].SetData( _items[ i ] );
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
