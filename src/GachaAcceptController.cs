/*
 * Confirmation dialog shown before a gacha is played. SetData fills the title, note, price and
 * holdings from the gacha's available button and the user's holdings, and it chooses the caution
 * and button texts. The decide button then either asks the GachaScene to play, or sends the user
 * to the Quest scene or the shop list when they hold too little. m_Lock blocks repeated decide
 * clicks and is cleared by SetData and Close. SetData must run before OnClickButtonDecide, which
 * reads m_Gacha.
 */
using UnityEngine;
using DrariLia;
using LantaTec;
using Gacha = LantaTec.GachaData.Gacha;
using LantaTec.Event;
using static LantaTec.Event.Gacha;

// ガシャの購入 確認ダイアログ
public class GachaAcceptController : WindowBase, IWindowController
{
	[DisplayName("タイトル"), SerializeField] private UILabel m_LabelTitle;
	[DisplayName("説明"), SerializeField] private UILabel m_LabelNote;
	[DisplayName("警告"), SerializeField] private UILabel m_LabelCaution;
	
	[DisplayName("価格"), SerializeField] private LantaTec.DisplayObjectGroup m_GroupPrice;
	[DisplayName("所持数"), SerializeField] private LantaTec.DisplayObjectGroup m_GroupPossession;
	
	[DisplayName("決定ボタン(GameObject)"), SerializeField] private GameObject m_ObjButtonDecide;
	private UILabel m_LabelButtonDecide;
	[DisplayName("キャンセルボタン(GameObject)"), SerializeField] private GameObject m_ObjButtonCancel;
	private UILabel m_LabelButtonCancel;
	
	/// <summary>
	/// Only forwarded to RequestPlay on decide, so it must be set through TutorialType before the
	/// click.
	/// </summary>
	private int					m_TutorialType;					// チュートリアルタイプ
	private int					m_GachaGroupId = 0;
	private LantaTec.GachaData.Gacha			m_Gacha = null;
	private LantaTec.EGachaCategory		m_GachaCategory = EGachaCategory.eNone;		// ガチャカテゴリ
	
	private System.Action		m_ActButtonCancel = null;
	
	/// <summary>
	/// Set by the first decide click so later clicks are ignored, and cleared only by SetData and
	/// Close.
	/// </summary>
	private bool				m_Lock = false;

	public GameObject ObjButtonDecide{get{return m_ObjButtonDecide;}}
	public GameObject ObjButtonCancel{get{return m_ObjButtonCancel;}}
	
	/// <summary>
	/// チュートリアルタイプ
	/// </summary>
	public int TutorialType
	{
		get{return m_TutorialType;}
		set{m_TutorialType = value;}
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}
	public void Disable()
	{
		gameObject.SetActive(false);
	}
	
	public override void Close(bool deleteEnable=false)
	{
		// A close request during an open or close animation is dropped, and m_Lock is then left as
		// it was.
		if(	m_Opening || m_Closing )
			return;
		
		m_Lock = false;
		
		base.Close(deleteEnable);
	}
	
	public override void Awake()
	{
		base.Awake();
		
		// Button labels are cached once from the button children, and SetData writes the button
		// texts through these cached labels.
		if(m_ObjButtonDecide != null)
		{
			m_LabelButtonDecide = m_ObjButtonDecide.GetComponentInChildren<UILabel>();
		}
		if(m_ObjButtonCancel != null)
		{
			m_LabelButtonCancel = m_ObjButtonCancel.GetComponentInChildren<UILabel>();
		}
	}
	
	
	public void SetData(int gacha_group_id, Gacha gacha, EGachaCategory category, System.Action act = null)
	{
		m_Lock = false;
		
		m_GachaGroupId	= gacha_group_id;
		m_Gacha			= gacha;
		m_GachaCategory	= category;
		m_ActButtonCancel = act;
		
		// The button object comes from the gacha, so the possession and play counts written below
		// remain on it and are read again by OnClickButtonDecide.
		Gacha.GachaButton avail_btn		= gacha.available_button;
		ItemData	price				= avail_btn.item;
		
		string currency_text_case		= string.Empty;
		string possession_confirm_ok	= string.Empty;
		
		switch ((ItemCategory)price.category)
		{
		// ゲームコイン
		case ItemCategory.eGameMoney:
			currency_text_case			= TextData.GetText("Gacha", 170003);	// "ゲームコイン"
			possession_confirm_ok		= TextData.GetText("System", 10113);	// "OK"
			break;
		// ふれんどポイント
		case ItemCategory.eFriendPoint:
			currency_text_case			= TextData.GetText("Gacha", 170004);	// "Ｆポイント"
			possession_confirm_ok		= TextData.GetText("System", 10113);	// "OK"
			break;
		// 課金 
		case ItemCategory.eBasseStone:
		case ItemCategory.eChargeStone:
		case ItemCategory.eFreeStone:
			currency_text_case			= TextData.GetText("Gacha", 170002);	// "マシンマスターポイント"
			possession_confirm_ok		= TextData.GetText("System", 10111);	// "ガチャを引く"
			// For paid stones the holding is replaced by the user's real_money. For example,
			// real_money 250 and num 100 give play_count 2, lowered to play_count_max if that is
			// smaller. Other categories keep the button's own possession_count and play_count.
			avail_btn.possession_count	= FrontMenu.GetUserParam().real_money;
			int play_count				= avail_btn.possession_count / avail_btn.num;
			if( play_count > avail_btn.play_count_max )
			{
				play_count				= avail_btn.play_count_max;
			}
			avail_btn.play_count		= play_count;
			break;
		}

		m_LabelTitle.SafeText(gacha.gacha_name);
		m_LabelNote.SafeText(avail_btn.confirm_text);
		
		string item_name				= avail_btn.item.name;
		// The shortage test uses the cost of the minimum play count: num 100 and play_count_min 10
		// need 1000 held. When short, the decide button shows the category's text, which stays
		// empty for a category the switch does not list.
		int NumOneTime					= avail_btn.num * avail_btn.play_count_min;		// 一回のガチャの価格
		if( NumOneTime > avail_btn.possession_count )
		{
			m_LabelCaution.SafeText( CMNUtil.StrFormat(TextData.GetText("Gacha", 170005), new string[]{ item_name }) );		// "%0が不足しています！"
			
			m_LabelButtonDecide.SafeText(possession_confirm_ok);
			m_LabelButtonCancel.SafeText(TextData.GetText("System", 10108));		// "キャンセル"
		}
		else
		{
			m_LabelCaution.SafeText( string.Empty );
			
			m_LabelButtonDecide.SafeText(TextData.GetText("System", 10112));
			m_LabelButtonCancel.SafeText(TextData.GetText("System", 10108));		// "キャンセル"
		}

		m_GroupPrice.SetTitleValueUnit( CMNUtil.StrFormat(TextData.GetText("Gacha", 170006), new string[]{ item_name }), avail_btn.num, currency_text_case );			// "価格：%0"
		m_GroupPossession.SetTitleValueUnit( CMNUtil.StrFormat(TextData.GetText("Gacha", 170007), new string[]{ item_name }), avail_btn.possession_count, currency_text_case );		// "所持数：%0"
	}
	
	/// <summary>
	/// ショップリスト生成
	/// </summary>
	public WindowBase CreateShopList()
	{
		// The shop list is created once and reused by later calls, and SetData and Open run on it
		// each time.
		if(m_ShopCtrlList == null)
		{
			AppScene scene = SceneBase.Instance as AppScene;
			GameObject obj = scene.CreateLinkPrefab("CmnShopPanzerSoul");
			m_ShopCtrlList = obj.GetComponent<ShopListController>();
		}
		
		if(m_ShopCtrlList != null)
		{
			m_ShopCtrlList.SetData( ShopListController.SHOP_MODE.QUEST, ShopListEnd);
			m_ShopCtrlList.Open();
		}
		return m_ShopCtrlList;
	}
	
	ShopListController m_ShopCtrlList = null;
	public void ShopListEnd()
	{
		// ダイアログは閉じない
	}
	
	/// <summary>
	/// 決定ボタン押下
	/// </summary>
	public void OnClickButtonDecide()
	{
		if(	m_Opening || m_Closing || m_Lock )
			return;
		
		m_Lock = true;

		Gacha.GachaButton avail_btn	= m_Gacha.available_button;
		
		// ガチャ実行条件満たさないので各画面に飛ばす
		if(avail_btn.num > avail_btn.possession_count)
		{
			// お金
			ItemData price	= avail_btn.item;
			// Game coin and friend point shortages change to the Quest scene and leave this dialog
			// open. Paid stones and any other category open the shop list and then close the
			// dialog.
			switch ((ItemCategory)price.category)
			{
			// ゲームコイン
			case ItemCategory.eGameMoney:
            case ItemCategory.eFriendPoint:
				SceneBase.Instance.ChangeScene("Quest", null, true, true);
				break;
			// 課金 
			case ItemCategory.eBasseStone:
			case ItemCategory.eChargeStone:
			case ItemCategory.eFreeStone:
			default:
				CreateShopList();
				Close(false);
				break;
			}
		}
		else
		{
			// ガチャを引く
			GachaScene scene = SceneBase.Instance as GachaScene;
			// Play is requested only when the current scene is a GachaScene. Otherwise nothing
			// happens and m_Lock stays set.
			if(scene != null)
			{
				scene.RequestPlay( m_GachaGroupId, m_Gacha, m_GachaCategory, m_TutorialType );
			}
		}
	}
	
	/// <summary>
	/// キャンセルボタン押下
	/// </summary>
	public void OnClickButtonCancel()
	{
		if(	m_Opening || m_Closing )
			return;

		// The optional callback given to SetData runs before the dialog starts closing.
		if(m_ActButtonCancel != null)
		{
			m_ActButtonCancel();
		}

		Close(false);
	}
	
	
}
