/*
 * Shows a modal error dialog for an HTTP MsgPack request and decides what its one or two buttons
 * do. A caller passes the failed request to SetData. SetData maps its response code through
 * GetDialogData to a message and an EDialogType, saves the request, its parameters and callback,
 * and lays out the buttons for that type. OnLeftButton and OnRightButton then read the same saved
 * type and request to run the callbacks, resend the request through HttpRequestManager, or reset
 * all requests and go to the Title scene. SetTextArgs must be called before SetData for the
 * response codes whose message is formatted with m_TextArgs[0].
 */
using System;
using UnityEngine;
using DrariLia;


public class AppSystemDialog : WindowBase
{
	#region Type Definition

	/// <summary>
	/// Pairs the message text with the dialog type; GetDialogData builds one and SetData consumes
	/// it.
	/// </summary>
	public struct DialogData
	{
		public string message;
		public EDialogType type;

		public DialogData(string _message, EDialogType _type)
		{
			this.message = _message;
			this.type = _type;
		}
	}

	/// <summary>
	/// SetData and the button handlers handle only eClose, eRetry, eRetryTitle and eTitle. Any
	/// other value leaves the button layout as it was, and both buttons then just run
	/// m_CloseFunction and close.
	/// </summary>
	public enum EDialogType
	{
		eClose = 0,
		eRetry,
		eRetryTitle,
		eMainte,
		eVersionUp,
		eTitle,
		eArena,
		eUnitOver,
		eDeckCostOver,
		eRealMoney,
		eDisableDialog,
	};
	#endregion

	#region Field

	[SerializeField, DisplayName("メッセージ")]
	UILabel m_MessageLabel = null;

	/// <summary>
	/// Set by Awake from the child UIButtons, and can be replaced later by ReceiveLinkPrefab.
	/// </summary>
	GameObject	m_LeftButton		= null;
	GameObject	m_RightButton		= null;
	UILabel		m_LeftButtonLabel	= null;
	UILabel		m_RightButtonLabel	= null;

	EDialogType m_DialogType = EDialogType.eClose;
	/// <summary>
	/// Positions captured when the buttons are bound. eRetry and eRetryTitle restore them, because
	/// eClose and eTitle move the left button to x = 0 to center it.
	/// </summary>
	Vector3		m_DefaultLeftButtonPosition		= new Vector3(0, 0, 0);
	Vector3		m_DefaultRightButtonPosition	= new Vector3(0, 0, 0);

	/// <summary>
	/// The failed request and what is needed to resend it. SetData overwrites all of them on each
	/// call, and the button handlers read them.
	/// </summary>
	HttpMsgPackRequest m_Request			= null;
	object m_RequestParams					= null;
	Action<HttpMsgPackRequest> m_RequestFunction	= null;
	bool m_RequestRetry						= false;
	string m_ActionName						= string.Empty;

	/// <summary>
	/// Replacement values read as m_TextArgs[0] when the message for codes 114002, 114003, 114004
	/// and 114006 is formatted.
	/// </summary>
	string[] m_TextArgs						= null;

	/// <summary>
	/// Runs before the request callback on the eClose or eRetry left button and on the eClose or
	/// eTitle right button.
	/// </summary>
	Action m_ClickCloseButtonFunction		= null;
	#endregion

	#region Method
	/// <summary>
	/// Raises the awake event.
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// The first button returned by GetComponentsInChildren, in hierarchy order, becomes the
		// left button. Every later one is bound to OnRightButton, so with three or more buttons
		// the last one is kept as m_RightButton.
		int index = 0;

		UIButton[] button_array = this.gameObject.GetComponentsInChildren<UIButton>();

		foreach (UIButton button in button_array)
		{
			EventDelegate btn_delegate = new EventDelegate();
			btn_delegate.target = this;
			btn_delegate.methodName = (index == 0) ? "OnLeftButton" : "OnRightButton";
			if (btn_delegate.methodName == "OnLeftButton") {
				m_LeftButton = button.gameObject;
				m_LeftButtonLabel = button.gameObject.GetComponentInChildren<UILabel>();
				m_DefaultLeftButtonPosition = button.transform.localPosition;
			}
			if (btn_delegate.methodName == "OnRightButton") {
				m_RightButton = button.gameObject;
				m_RightButtonLabel = button.gameObject.GetComponentInChildren<UILabel>();
				m_DefaultRightButtonPosition = button.transform.localPosition;
			}

			index++;

			// Clicks are routed by method name, so OnLeftButton and OnRightButton must keep these
			// exact names.
			EventDelegate.Add(button.onClick, btn_delegate);
		}
	}

	/// <summary>
	/// LinkPrefab から送られてきたデータの受け取り
	/// </summary>
	/// <param name="param">Parameter.</param>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param) 
	{
		// Number 0 replaces the left button and 1 the right; any other number is ignored. The new
		// object's current local position becomes the default that the retry layouts restore.
		if (param.number == 0) {
			m_LeftButton = param.gmo;
			m_LeftButtonLabel = m_LeftButton.GetComponentInChildren<UILabel>();
			m_DefaultLeftButtonPosition = m_LeftButton.transform.localPosition;
		}
		else if (param.number == 1) {
			m_RightButton = param.gmo;
			m_RightButtonLabel = m_RightButton.GetComponentInChildren<UILabel>();
			m_DefaultRightButtonPosition = m_RightButton.transform.localPosition;
		}
	}
	/// <summary>
	/// データの設定
	/// </summary>
	/// <param name="response">MsgPack response.</param>
	/// <param name="callback">Callback.</param>
	/// <param name="function">Function.</param>
	/// <param name="clickclose">Clickclose.</param>
	public void SetData(HttpMsgPackRequest response, System.Action<HttpMsgPackRequest> callback = null, System.Action function = null, System.Action clickclose = null) 
	{
		// Uses the message and type chosen from the response code and the request's retry flag.
		var data = this.GetDialogData(response.ResponseCode, response.RequestRetry);

		this.SetData(response, data, callback, function, clickclose);
	}

	/// <summary>
	/// データの設定
	/// </summary>
	/// <param name="response">MsgPack response.</param>
	/// <param name="text">Text.</param>
	/// <param name="callback">Callback.</param>
	/// <param name="function">Function.</param>
	/// <param name="clickclose">Clickclose.</param>
	public void SetData(HttpMsgPackRequest response, string text, System.Action<HttpMsgPackRequest> callback = null, System.Action function = null, System.Action clickclose = null) 
	{
		var data = this.GetDialogData(response.ResponseCode, response.RequestRetry);

		// Only the message is replaced; the type, and so the buttons, still follow the response
		// code.
		data.message = text;

		this.SetData(response, data, callback, function, clickclose);
	}

	/// <summary>
	/// Stores the request state first so the handlers can resend it, then shows the message and
	/// lays out the buttons by type. function becomes the close callback and clickclose the extra
	/// click callback; both are replaced on every call, including with null.
	/// </summary>
	private void SetData(HttpMsgPackRequest response, DialogData data, System.Action<HttpMsgPackRequest> callback = null, System.Action function = null, System.Action clickclose = null)
	{
		m_ActionName		= response.ActionName;
		m_Request			= response;
		m_RequestParams		= response.RequestParams;
		m_RequestFunction	= callback;
		m_RequestRetry		= response.RequestRetry;

		m_MessageLabel.SafeText(data.message);

		m_DialogType = data.type;

		switch(m_DialogType)
		{
		// 閉じるだけ。
		case EDialogType.eClose:
			// A single centered button: the right one is hidden and the left one moved to x = 0
			// with text 10105.
			m_RightButton.SafeActive(false);
			if (m_LeftButton != null)
			{
				m_LeftButton.SetActive(true);
				m_LeftButton.transform.SetLocalPositionX(0);
				m_LeftButtonLabel.SafeText(TextData.GetText("System", 10105));
			}
			break;

		// 再試行
		case EDialogType.eRetry:
			// Both buttons are shown at their bound positions: the left gets text 10105 and the
			// right, which resends the request, gets text 10106.
			if (m_RightButton != null)
			{
				m_RightButton.SetActive(true);
				m_RightButton.transform.localPosition = m_DefaultRightButtonPosition;
				m_RightButtonLabel.SafeText(TextData.GetText("System", 10106));
			}
			if (m_LeftButton != null)
			{
				m_LeftButton.SetActive(true);
				m_LeftButton.transform.localPosition = m_DefaultLeftButtonPosition;
				m_LeftButtonLabel.SafeText(TextData.GetText("System", 10105));
			}

			break;
		// 再試行（タイトル経由）
		case EDialogType.eRetryTitle:
			// Same layout as eRetry, but the left label uses text 10107 and OnLeftButton sends the
			// player to the Title scene instead of closing.
			if (m_RightButton != null)
			{
				m_RightButton.SetActive(true);
				m_RightButton.transform.localPosition = m_DefaultRightButtonPosition;
				m_RightButtonLabel.SafeText(TextData.GetText("System", 10106));
			}
			if (m_LeftButton != null)
			{
				m_LeftButton.SetActive(true);
				m_LeftButton.transform.localPosition = m_DefaultLeftButtonPosition;
				m_LeftButtonLabel.SafeText(TextData.GetText("System", 10107));
			}
			break;

		// タイトルへ戻る
		case EDialogType.eTitle:
			// A single centered button with text 10107 that leads to the Title scene.
			m_RightButton.SafeActive(false);
			if (m_LeftButton != null)
			{
				m_LeftButton.SetActive(true);
				m_LeftButton.transform.SetLocalPositionX(0);
				m_LeftButtonLabel.SafeText(TextData.GetText("System", 10107));
			}
			break;
		}

		// Both button handlers run m_CloseFunction just before Close, except when the left button
		// goes to the Title scene.
		m_CloseFunction = function;
		m_ClickCloseButtonFunction = clickclose;
	}

	/// <summary>
	/// 文章設定時の置き換え情報設定
	/// </summary>
	/// <param name="args">Arguments.</param>
	public void SetTextArgs(params string[] args)
	{
		// Only stores the array; it takes effect when the next SetData call reaches GetDialogData.
		m_TextArgs = args;
	}

	public void OnLeftButton()
	{
		// Ignores clicks while the window is not open or is already closing, so one dialog cannot
		// fire its callbacks twice.
		if (!IsOpen || IsClosing)
			return;
		
		CMNDebug.Log("OnLeftButton: " + m_DialogType);

		// eClose and eRetry run the click callback, then pass the saved request to its callback,
		// then go on to m_CloseFunction and Close below.
		switch(m_DialogType)
		{
		// 閉じるだけ。
		case EDialogType.eClose:
		// 再試行
		case EDialogType.eRetry:
			if (m_ClickCloseButtonFunction != null) 
			{
				m_ClickCloseButtonFunction();
			}

			if (m_RequestFunction != null)
			{
				m_RequestFunction(m_Request);
			}
			break;

		// 再試行（タイトル経由）
		case EDialogType.eRetryTitle:
		// タイトルへ戻る
		case EDialogType.eTitle:
			// Closes first, then clears every pending request through AppSystem before switching
			// to Title. The early return skips m_CloseFunction.
			this.Close(false);

			// リクエストを全て終了させる。
			AppSystem.Instance.ResetRequest();
			var scene = SceneBase.Instance as AppScene;

			scene.ChangeScene("Title", null, true, true);

			return;
		}

		if (m_CloseFunction != null) 
		{
			m_CloseFunction();
		}

		this.Close(false);
	}

	public void OnRightButton()
	{
		if (!IsOpen || IsClosing)
			return;

		CMNDebug.Log("OnRightButton: " + m_DialogType);

		// On eRetry and eRetryTitle the saved action name, parameters, callback and retry flag are
		// sent again, and the callback is not called with the old request. eClose and eTitle
		// behave like the eClose left button.
		switch(m_DialogType)
		{
		// 閉じるだけ。
		case EDialogType.eClose:
			if (m_ClickCloseButtonFunction != null) 
			{
				m_ClickCloseButtonFunction();
			}

			if (m_RequestFunction != null)
			{
				m_RequestFunction(m_Request);
			}

			break;
		// 再試行
		case EDialogType.eRetry:
			HttpRequestManager.Request(m_ActionName, m_RequestParams, m_RequestFunction, m_RequestRetry, true);
			break;

		// 再試行（タイトル経由）
		case EDialogType.eRetryTitle:
			HttpRequestManager.Request(m_ActionName, m_RequestParams, m_RequestFunction, m_RequestRetry, true);
			break;
		// タイトルへ戻る
		case EDialogType.eTitle:
			if (m_ClickCloseButtonFunction != null) 
			{
				m_ClickCloseButtonFunction();
			}

			if (m_RequestFunction != null)
			{
				m_RequestFunction(m_Request);
			}

			break;
		}

		// Every type reaches this point, so the close callback and Close always run after the
		// right button's action.
		if (m_CloseFunction != null) 
		{
			m_CloseFunction();
		}

		this.Close(false);
	}

	/// <summary>
	/// 応答コードから通信エラー種別作成
	/// </summary>
	/// <returns>通信エラー種別設定</returns>
	/// <param name="response_code">応答コード</param>
	/// <param name="retry">リトライ有ならtrue</param>
	private DialogData GetDialogData(int response_code, bool retry)
	{
		// 応答コードから通信エラー種別を作成する
		var data = new DialogData(TextData.GetText("System", 10010), EDialogType.eTitle);

		// リトライ時はリトライ状態にする
		if (retry)
			data.type = EDialogType.eRetryTitle;

		// 応答コードから通信エラー種別を作成する
		switch(response_code)
		{
		// Codes 10, 401 and any unlisted code ignore the retry argument. Their type becomes
		// eRetryTitle only when AppSystem exists and its IsErrorRetry is set, otherwise eTitle.
		// For example, code 999 with retry true and IsErrorRetry false ends as eTitle with text
		// 11000.
		case 10:
		{
			data.message = TextData.GetText("System", 10011);

			// リトライ設定を見て遷移先設定を決める
			if (AppSystem.IsExist && AppSystem.Instance.IsErrorRetry)
				data.type = EDialogType.eRetryTitle;
			else
				data.type = EDialogType.eTitle;
			break;
		}
		// Keeps the defaults: text 10010, with eRetryTitle when retry is true and eTitle
		// otherwise.
		case 100: // SERVICE_STOP - サービス一時停止中です。
			break;
		case 401:
		{
			data.message = TextData.GetText("System", 10012);

			// リトライ設定を見て遷移先設定を決める
			if (AppSystem.IsExist && AppSystem.Instance.IsErrorRetry)
				data.type = EDialogType.eRetryTitle;
			else
				data.type = EDialogType.eTitle;
			break;
		}
		// These login codes always force eTitle, even when retry was true.
		case 100001: // LOGIN_NO_RETRY パラメータエラーです。
			data.message = TextData.GetText("System", 100001);
			data.type = EDialogType.eTitle;
			break;
		case 100002: // LOGIN_OUT_OF_BPM_AT_STORE - 返金されている場合。
			data.message = TextData.GetText("System", 100002);
			data.type = EDialogType.eTitle;
			break;
		case 100003: // LOGIN_UNREGISTERED_PUID   - 減算時にプレイヤーIDがユーザデータに紐づいていない場合。
			data.message = TextData.GetText("System", 100003);
			data.type = EDialogType.eTitle;
			break;
		case 100004: // LOGIN_UNREGISTERED_MODULE - 呼び出したPHPファイルがルールに記載されていない場合。
			data.message = TextData.GetText("System", 100004);
			data.type = EDialogType.eTitle;
			break;
		// The remaining listed codes set their own text and eClose. A retried request with code
		// 102001, for example, starts as eRetryTitle but ends with a single close button showing
		// text 102001.
		case 102001: // USER_NAME_OVER_LENGTH             - ユーザ名の文字数制限オーバー。
			data.message = TextData.GetText("System", 102001); 
			data.type = EDialogType.eClose;
			break;
		case 102002: // USER_NAME_INCLUDED_NG_WORD        - ユーザ名に禁止ワードを含んでいます。
			data.message = TextData.GetText("System", 102002); 
			data.type = EDialogType.eClose;
			break;
		case 102003: // USER_NAME_WRONG_PATTERN           - ユーザ名の使用可能文字外の文字列が含まれたら。
			data.message = TextData.GetText("System", 102003); 
			data.type = EDialogType.eClose;
			break;
		case 102008: // USER_NAME_SERVER_ERROR            - サーバ側で何らかのエラーが発生した場合。
			data.message = TextData.GetText("System", 102008); 
			data.type = EDialogType.eClose;
			break;
		case 103003: // FAVORITE_MAX                      - お気に入り数の上限値オーバー
			data.message = TextData.GetText("System", 103003); 
			data.type = EDialogType.eClose;
			break;
		case 103103: // FAVORITE_ALREADY_EXISTS           - 既に登録されているユニットを指定した場合
			data.message = TextData.GetText("System", 103103); 
			data.type = EDialogType.eClose;
			break;
		case 103104: // FAVORITE_LOCK_UNIT_NUM_SHORTAGE   - 合成逆変換対象のロックユニットが不足してる場合
			data.message = TextData.GetText("System", 103104); 
			data.type = EDialogType.eClose;
			break;
		case 104008: 
			data.message = TextData.GetText("System", 104008);
			data.type = EDialogType.eClose;
			break;
		case 104009: 
			data.message = TextData.GetText("System", 104009);
			data.type = EDialogType.eClose;
			break;
		case 104010: 
			data.message = TextData.GetText("System", 104010);
			data.type = EDialogType.eClose;
			break;
		case 104011: 
			data.message = TextData.GetText("System", 104011); 
			data.type = EDialogType.eClose;
			break;
		case 105001: // SUBSCRIPTION_OUT_OF_UNIT_NUM      - 編成数が多すぎる場合。
			data.message = TextData.GetText("System", 105001);
			data.type = EDialogType.eClose;
			break;
		case 105002: // SUBSCRIPTION_OUT_OF_UNIT_COST     - 編成コストの上限を超えている場合。
			data.message = TextData.GetText("System", 105002);
			data.type = EDialogType.eClose;
			break;
		case 107007: // RACE_UNIT_COST_OUT               - OPの上限値超え
			data.message = TextData.GetText("System", 107007);
			data.type = EDialogType.eClose;
			break;
		case 107105: // RACE_REINFORCEMENT_EXISTS        - 既に補充編成が存在する場合。
			data.message = TextData.GetText("System", 103103); 
			data.type = EDialogType.eClose;
			break;
		case 107111: // RACE_BATTLE_TICKET_SHORTAGE      - バトルチケットが足りない場合。
			data.message = TextData.GetText("System", 107111);
			data.type = EDialogType.eClose;
			break;
		case 108208: // RACE_RATING_LOW_RANK             - PvPレートの現在ランクが、マッチングするには、低い場合
			data.message = TextData.GetText("System", 108208);
			data.type = EDialogType.eClose;
			break;
		case 108308:
			data.message = TextData.GetText("System", 108308);
			data.type = EDialogType.eClose;
			break;
		case 110006:
			// This message is a literal string instead of a text-table lookup.
			data.message = "支払いアイテムが足りません";
			data.type = EDialogType.eClose;
			break;
		case 111003: // GACHA_OUT_OF_DAILY_NUM - 日回数制限が0（壊れたデータ）
			data.message = TextData.GetText("System", 111003);
			data.type = EDialogType.eClose;
			break;
		case 112002: // ARENA_OUT_OF_EXTRA_COIN           - レギュラーライブガチャの残り回数が無い場合
			data.message = TextData.GetText("System", 112002);
			data.type = EDialogType.eClose;
			break;
		case 112003: // ARENA_OUT_OF_SALE_COIN            - 販売したアリーナコインが無い場合
			data.message = TextData.GetText("System", 112003);
			data.type = EDialogType.eClose;
			break;
		case 113005: // PRESENT_COLLECT_EXPIRE         - プレゼント時限切れ
			data.message = TextData.GetText("System", 113005);
			data.type = EDialogType.eClose;
			break;
		case 114002: // LINKAGE_NOT_PLAYED             - プレイ済みじゃない
			// Formats the text with m_TextArgs[0], so SetTextArgs must have supplied at least one
			// value before this code reaches SetData.
			data.message = CMNUtil.StrFormat(TextData.GetText("System", 114002), m_TextArgs[0]);
			data.type = EDialogType.eClose;
			break;
		case 114003: // LINKAGE_LINKED_OTHER_USER      - 既に他のユーザにリンク済み
			data.message = CMNUtil.StrFormat(TextData.GetText("System", 114003), m_TextArgs[0]);
			data.type = EDialogType.eClose;
			break;
		case 114004: // LINKAGE_NOT_LINK_ORIGINAL      - モバゲーIDでログイン中
			data.message = CMNUtil.StrFormat(TextData.GetText("System", 114004), m_TextArgs[0]);
			data.type = EDialogType.eClose;
			break;
		case 114006: // LINKAGE_VERSION_SHORTAGE       - バージョン不足
			data.message = CMNUtil.StrFormat(TextData.GetText("System", 114006), m_TextArgs[0]);
			data.type = EDialogType.eClose;
			break;
		case 114009: // 連携先で別ゲームにリンク済み
			data.message = TextData.GetText("System", 114009);
			data.type = EDialogType.eClose;
			break;
		case 114010: // リンク無
			data.message = TextData.GetText("System", 114010);
			data.type = EDialogType.eClose;
			break;
		case 119002: // CLAN_NAME_INCLUDE_NG_WORD
			data.message = TextData.GetText("System", 119002);
			data.type = EDialogType.eClose;
			break;
		case 119003: // CLAN_NAME_INCLUDE_EMOJI
			data.message = TextData.GetText("System", 119003);
			data.type = EDialogType.eClose;
			break;
		case 122101: // EXTENSION_LEVELUP_LIMIT
			data.message = TextData.GetText("System", 122101);
			data.type = EDialogType.eClose;
			break;

		default:
		{
			data.message = TextData.GetText("System", 11000);

			// リトライ設定を見て遷移先設定を決める
			if (AppSystem.IsExist && AppSystem.Instance.IsErrorRetry)
				data.type = EDialogType.eRetryTitle;
			else
				data.type = EDialogType.eTitle;
			break;
		}
		}
		// Logs the final code and type on every path before returning.
		CMNDebug.Log("ResponseCode: "+response_code+" DialogType: " + data.type);

		return data;
	}

	#endregion
}
