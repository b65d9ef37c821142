/*
 * Shows the quest rewards: user experience, money and the dropped items. Each item entry carries
 * four callbacks, through which the list items register with m_AnimCtrlList and pass the reveal
 * animation along from item to item. When the last item opens, the next button appears. Outside
 * the tutorial, a tap reveals every item at once. In tutorial 1090 every item is paused, and the
 * coroutine starts the chain itself and waits for the next button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using GcLibExtension;

/// <summary>
/// クエスト報酬ウィンドウコントローラー
/// </summary>
public class ResultQuestRewardController : AppWindowBase , IWindowController
{
    /// <summary>
    /// ユーザー獲得経験値
    /// </summary>
    [SerializeField]
    [DisplayName("ユーザー獲得経験値")]
    private UILabel m_UserExpLabel = null ;

    /// <summary>
    /// 獲得資金ラベル
    /// </summary>
    [SerializeField]
    [DisplayName("獲得資金")]
    private UILabel m_MoneyLabel = null ;

    /// <summary>
    /// アイテムリスト
    /// </summary>
    [SerializeField]
    [DisplayName("アイテムリストのアダプタ")]
    private ListItemAdapter m_ItemList = null ;

    /// <summary>
    /// 獲得アイテムのないとき非表示
    /// </summary>
    [SerializeField]
    [DisplayName("獲得アイテムなしラベル")]
    private UILabel m_NonItmeLabel = null ;
    
    /// <summary>
    /// The button is hidden while items reveal. It is shown after the last item, on a skip tap, or
    /// at once in the tutorial when there are no items.
    /// </summary>
    [SerializeField]
    [DisplayName("次へボタン")]
    private GameObject m_NextButtonObj = null ;

    /// <summary>
    /// リザルトシーン
    /// </summary>
    private ResultScene m_Result = null ;

    /// <summary>
    /// Once set, Init no longer looks up the scene.
    /// </summary>
    private bool m_Initialized = false ;



    /// <summary>
    /// 獲得アイテムVIEW
    /// </summary>
    private List<ResultOpenDropItem> m_AnimCtrlList = new List<ResultOpenDropItem>() ;

    /// <summary>
    /// While true, tap-to-skip is disabled and WaitAnimFunc pauses every item.
    /// </summary>
    private bool m_Tutorial;



    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        if (!m_Initialized) {
            m_Result = SceneBase.Instance as ResultScene;
        }
        m_Initialized = true;
    }
    
    private void Update()
    {
        // Any left click or tap outside the tutorial opens every registered item and shows the
        // next button.
        if( Input.GetMouseButtonDown( 0 ) && !m_Tutorial )
        {
            SkipOpenAnim();
            m_NextButtonObj.SafeActive(true) ;
        }
    }

    /// <summary>
    /// 表示データを設定する
    /// </summary>
    public void SetData()
    {
        Init();

        SettingMenu() ;

        // With no CommonData, the labels keep their previous text.
        if (m_Result.CommonData == null)
            return ;

        // ユーザー経験値.
        m_UserExpLabel.text = m_Result.CommonData.user_exp.ToString();

        // 獲得資金.
        m_MoneyLabel.text = m_Result.CommonData.money.ToString();

        // With no items, the empty-list message 59054 is set and the method returns early, so the
        // label stays visible, the next button is not hidden here and no list is built.
        if (m_Result.CommonData.get_item == null) {
            m_NonItmeLabel.text = DrariLia.TextData.GetText( "Result", 59054 ) ;
            return ;
        }

        ((Component)m_NonItmeLabel).gameObject.SafeActive(false) ;

        if (m_NextButtonObj != null) {
            m_NextButtonObj.SafeActive(false);
        }

        // ドロップアイテム.
        ResultItemListItem.Data[] param = new ResultItemListItem.Data[m_Result.CommonData.get_item.Length] ;
        // Every entry gets its own item plus the same four callbacks. The list items call these
        // callbacks; nothing here calls them.
        for (int i = 0 ; i < m_Result.CommonData.get_item.Length ; i++ ) {

            param[i].itemData           = m_Result.CommonData.get_item[i];
            param[i].registerFunc       = RegisterAnimCtrlFunc ;
            param[i].checkNextFunc      = CheckNextAnimCtrlFunc ;
            param[i].waitFunc           = WaitAnimFunc ;
            param[i].openNextFunc       = OpenNextAnimCtrlFunc ;
        }
        
        m_ItemList.Create(param, null) ;
        
        // チュートリアルなら再生を開始する.
        if( AppUtil.IsNeedTutorial(1090) )
        {
        	// The flag is set before the coroutine starts, so taps are blocked from the first
        	// frame.
        	m_Tutorial = true;
            StartCoroutine(PlayTutorial());
        }
    }
    
    /// <summary>
    /// Each item's OpenAnim is called in registration order.
    /// </summary>
    public void SkipOpenAnim()
    {
        foreach( var ctrl in m_AnimCtrlList ){
            ctrl.OpenAnim() ;
        }
    }
    
    /// <summary>
    /// Returns true only for the first registration: the first item returns true, and the third
    /// returns false because Count is 3.
    /// </summary>
    public bool RegisterAnimCtrlFunc( ResultOpenDropItem _ctrl )
    {
    	m_AnimCtrlList.Add(_ctrl);
    	return ( m_AnimCtrlList.Count == 1 );
    }
    
    public bool WaitAnimFunc( ResultOpenDropItem _ctrl )
    {
    	// An item is paused when more than one item is registered or the tutorial is running. The
    	// return value says whether it was paused, so a lone item outside the tutorial returns
    	// false.
    	if( 1 < m_AnimCtrlList.Count || m_Tutorial ){
    		_ctrl.PauseOpenAnim();
    		return true ;
    	}
    	
        return false;
    }
    
    /// <summary>
    /// An unknown item returns false. Otherwise the next item is played and true is returned. From
    /// the last item of several, item 0 is played again: with 3 items, index 2 gives false and
    /// plays index 0, while a single item at index 0 does nothing.
    /// </summary>
    public bool CheckNextAnimCtrlFunc( ResultOpenDropItem _ctrl )
    {
    	if( !m_AnimCtrlList.Contains(_ctrl) )
    	{
			return false ;
		}
    	
    	int index = m_AnimCtrlList.IndexOf(_ctrl) ;
    	bool retval = index < (m_AnimCtrlList.Count - 1) ;
    	if( !retval ){
    		
    		if( 0 < index ){
    			m_AnimCtrlList[0].PlayOpenAnim();
    		}
    		
    	}else{
    		
    		m_AnimCtrlList[index+1].PlayOpenAnim() ;
    	}
    	
    	return retval ;
    }
    
    /// <summary>
    /// For a registered item, this plays the next one and returns true. From the last item it shows
    /// the next button and returns false. With 3 items, index 1 plays index 2, and index 2 shows
    /// the button.
    /// </summary>
    public bool OpenNextAnimCtrlFunc( ResultOpenDropItem _ctrl )
    {
    	if( !m_AnimCtrlList.Contains(_ctrl) )
    	{
			return false ;
		}
    	
    	int index = m_AnimCtrlList.IndexOf(_ctrl) ;
    	bool retval = index < (m_AnimCtrlList.Count - 1) ;
    	if( retval ){
    		
    		m_AnimCtrlList[index+1].PlayOpenAnim() ;
    		
    	}else{
    		if( m_NextButtonObj != null ){
    			m_NextButtonObj.SafeActive(true) ;
    		}
    	}
    	
    	return retval ;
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
        // ResultScene decides which screen comes next.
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
        yield return StartCoroutine(mng.Play("battle_second_result_1"));

        // アイテムを出現演出入れる.
        if( 0 < m_AnimCtrlList.Count ){
            // Every item was paused by WaitAnimFunc, so the tutorial starts the chain at item 0,
            // or shows the button at once when nothing registered.
            m_AnimCtrlList[0].PlayOpenAnim();
        }else{
            m_NextButtonObj.SafeActive(true) ;
        }

        // 次へボタンが出るまで待つ.
        if (null != m_NextButtonObj) {
            while (!m_NextButtonObj.activeSelf) {
                yield return null ;
            }
        }
        
        // 次に進む演出が始まるまで待つ.
        yield return StartCoroutine(mng.Play("battle_second_result_2"));

        // 次へボタンの位置に矢印を表示する.
        mng.DisplayClickArrow(m_NextButtonObj, TutorialTapArrow.EType.eLeft);
        // Clearing the flag re-enables tap-to-skip only after step 2 has played and the arrow is
        // shown.
        m_Tutorial = false;
    }
}
