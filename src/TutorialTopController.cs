/*
 * Runs a tutorial screen where the player types a user name, ticks a terms toggle, confirms it and
 * sends it to the server. SetData switches among three states (input, confirm, revise): it shows
 * or hides the panels, enables or locks the input and toggle, and shows a tutorial message built
 * from command data loaded in Awake. Input callbacks reject spaces and surrogate characters, and
 * OnSubmit applies the character limit captured in Awake. Decide OK sends either a startup or a
 * name-change request; yieldRequestUserName then opens the story movie on success, or sets error
 * flags and returns to revise.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using DrariLia;
using FGOSDefine;

public class TutorialTopController : AppWindowBase, IWindowController
{
	[SerializeField]
	[DisplayName("ユーザー名項目")]
	UILabel m_uiTitleUserName;

	[SerializeField]
	[DisplayName("ユーザー名入力制御")]
	UIInput m_uiInputUserName;
	[SerializeField]
	[DisplayName("ユーザー名入力テキスト")]
	UILabel m_uiLabelUserName;
	[SerializeField]
	[DisplayName("ユーザー名説明")]
	UILabel m_uiInfoUserName;
	[SerializeField]
	[DisplayName("入力修正親")]
	GameObject m_objRevise;
	[SerializeField]
	[DisplayName("入力決定親(決定か修正)")]
	GameObject m_objDecide;
	[SerializeField]
	[DisplayName("利用規約フラグ")]
	UIToggle m_uiPolicy;

	/// <summary>
	/// Set by ReceiveLinkPrefab_Confirm; SetData and CheckInput use these without null checks, so
	/// that link must arrive before either runs.
	/// </summary>
	GameObject m_objConfirm;
	UIButton[] m_buttonConfirms;
	/// <summary>
	/// Stays null until SetData(eRevise) first runs, which is why CheckInput tests it for null.
	/// </summary>
	UIButton[] m_buttonRevise;

	TutorialMessageWindow m_tutorialMessageWindow;

	ESeq m_Seq;

	public enum ESeq
	{
		eInput,
		eConfirm,
		eRevise,
	}

	/// <summary>
	/// Loaded in Awake from the "startup2" data and indexed by ECmd values in SetData, so it needs
	/// at least three entries.
	/// </summary>
	TutorialSetting.TutorialCommand[] m_TutorialCommands;


	public void Enable()
	{
		gameObject.SetActive( true );
	}

	public void Disable()
	{
		gameObject.SetActive( false );
	}

	public override void Awake()
	{
		base.Awake();

		m_TutorialCommands = CMNScriptableObject<TutorialSetting>.Instance.GetCommandData( "startup2" );

		EventDelegate submitDelegate = new EventDelegate();
		submitDelegate.target = this;
		submitDelegate.methodName = "CheckInput";
		// EventDelegate finds the method by this string, so it must stay equal to the name of
		// CheckInput.
		m_uiInputUserName.onChange.Add( submitDelegate );

		EventDelegate onSubmitDelegate = new EventDelegate();
		onSubmitDelegate.target = this;
		onSubmitDelegate.methodName = "OnSubmit";
		m_uiInputUserName.onSubmit.Add( onSubmitDelegate );
		// Called for each typed character; returning '\0' drops that character.
		m_uiInputUserName.onValidate = OnInputValidate; //絵文字対策

		m_uiLabelUserName.SafeText( TextData.GetText( "Tutorial", 400070 ) );
		
		m_uiInputUserName.keyboardType = UIInput.KeyboardType.Default;

		//文字数制限をを除外
		m_CharacterLimit = m_uiInputUserName.characterLimit;
		// The limit read just above is kept in m_CharacterLimit; 0 turns off the widget's own cap,
		// so only OnSubmit applies the limit.
		m_uiInputUserName.characterLimit = 0;
	}


	public void ReceiveLinkPrefab_Confirm(LinkPrefab.SendParam param)
	{
		m_objConfirm = param.gmo;

		m_buttonConfirms = param.gmo.GetComponentsInChildren<UIButton>();
	}

	public void ReceiveLinkPrefab_MessageWindow(LinkPrefab.SendParam param)
	{
		m_tutorialMessageWindow = param.gmo.GetComponent<TutorialMessageWindow>();
	}



	/// <summary>
	/// Sets the screen for the given state and runs the matching tutorial message: eInput uses
	/// ECmd.eFirst, eConfirm uses ECmd.eConfirm and eRevise uses ECmd.eRevise.
	/// </summary>
	public void SetData( ESeq seq )
	{
		SettingMenu();

		m_uiTitleUserName.SafeText( TextData.GetText( "Tutorial", 400000 ) );

		m_Seq = seq;

		switch(m_Seq)
		{
			case ESeq.eInput:
				{
					var executeCommandData = new ExecuteCommandData_Window( m_TutorialCommands[(int)ECmd.eFirst] );
					StartCoroutine( m_tutorialMessageWindow.ShowMessage( executeCommandData.displayName, executeCommandData.resoruce, executeCommandData.resoruce_type, executeCommandData.message, false ) );
				}

				//シーケンス遷移
				m_objRevise.SetActive( false );
				m_objDecide.SetActive( false );
				m_objConfirm.SetActive( true );

				m_uiInputUserName.enabled = true;
				m_uiPolicy.enabled = true;

				// Unlike CheckInput, this ignores the policy toggle; buttons are enabled whenever
				// the name is non-empty.
				foreach( var button in m_buttonConfirms )
				{
					if( string.IsNullOrEmpty( m_uiInputUserName.value ) )
					{
						button.isEnabled = false;
					}
					else
					{
						button.isEnabled = true;
					}
				}

				m_uiInfoUserName.SafeText( TextData.GetText( "Tutorial", 400020 ) );
				break;

			case ESeq.eConfirm:

				{
					var executeCommandData = new ExecuteCommandData_Window( m_TutorialCommands[(int)ECmd.eConfirm] );
					StartCoroutine( m_tutorialMessageWindow.ShowMessage( executeCommandData.displayName, executeCommandData.resoruce, executeCommandData.resoruce_type, executeCommandData.message, false ) );
				}
				//シーケンス遷移
				m_objRevise.SetActive( false );
				m_objDecide.SetActive( true );
				m_objConfirm.SetActive( false );

				// The input and toggle are locked while the player decides on the entered name.
				m_uiInputUserName.enabled = false;
				m_uiPolicy.enabled = false;

				m_uiInfoUserName.SafeText( TextData.GetText( "Tutorial", 400020 ) );

				break;

			case ESeq.eRevise:

				{
					var executeCommandData = new ExecuteCommandData_Window( m_TutorialCommands[(int)ECmd.eRevise] );
					StartCoroutine( m_tutorialMessageWindow.ShowMessage( executeCommandData.displayName, executeCommandData.resoruce, executeCommandData.resoruce_type, executeCommandData.message, false ) );
				}

				//シーケンス遷移
				m_objRevise.SetActive( true );
				m_objDecide.SetActive( false );
				m_objConfirm.SetActive( false );

				m_uiInputUserName.enabled = true;
				m_uiPolicy.enabled = true;

				// Looked up again on every entry to revise and kept so that CheckInput can update
				// these buttons later.
				m_buttonRevise = m_objRevise.GetComponentsInChildren<UIButton>();
				foreach( var button in m_buttonRevise )
				{
					if( string.IsNullOrEmpty( m_uiInputUserName.value ) )
					{
						button.isEnabled = false;
					}
					else
					{
						button.isEnabled = true;
					}
				}

				{
					// Joins the server error texts: if both flags are set, the two texts are
					// separated by a newline; if neither is set, the info label keeps its earlier
					// text.
					string message = string.Empty;
					if( m_ErrorNameNum )
					{
						message += TextData.GetText( "Tutorial", 400040 );
					}
					if( m_ErrorNGName )
					{
						if( !string.IsNullOrEmpty( message ) )
						{
							message += "\n";
						}
						message += TextData.GetText( "Tutorial", 400050 );
					}
					if( !string.IsNullOrEmpty( message ) )
					{
						m_uiInfoUserName.SafeText( message );
					}
				}
				break;
		}
	}

	private void CreateDialogWebView(string url ,string postData = null)
	{
		// The dialog is created once from the prefab and reused on later calls; if loading or
		// instantiating fails, nothing opens.
		if( m_DialogWebView == null )
		{
			var path = "Prefabs/Common/CmnWebInfo";
			var prefab = CMNResources.Load( path, null ) as GameObject;
			if( prefab != null )
			{
				GameObject gmo = CMNUtil.InstantiatePrefub( prefab, "WebViewDialog", transform.parent );
				if( gmo != null )
				{
					gmo.SetLayer( transform.gameObject.layer );
					m_DialogWebView = gmo.GetComponent<WebViewDialog>();
				}
			}
		}

		if( m_DialogWebView != null )
		{
			m_DialogWebView.SetData( url, TextData.GetText( "AppMenu", 19007 ) , postData );
			m_DialogWebView.BackGround = AppUtil.CreateBackGround( new Color( 0, 0, 0, 0.5f ), null );
			m_DialogWebView.Open();
		}
	}

	public void CheckInput()
	{
		// With the policy unticked, every confirm and revise button is disabled, whatever the
		// name.
		if( !m_uiPolicy.value )
		{
			foreach( var button in m_buttonConfirms )
			{
				button.isEnabled = false;
			}

			if( m_buttonRevise != null )
			{
				foreach( var button in m_buttonRevise )
				{
					button.isEnabled = false;
				}
			}
			return;
		}

        string text = m_uiInputUserName.value;

		foreach( var button in m_buttonConfirms )
		{
			// With the policy ticked, buttons follow the text: "" disables them, and any non-empty
			// name enables them.
			button.isEnabled = !string.IsNullOrEmpty( text );
		}

        if (m_buttonRevise != null) {
			foreach( var button in m_buttonRevise )
			{
				button.isEnabled = !string.IsNullOrEmpty( text );
			}
		}
	}
	//絵文字対策
	public void OnSubmit()
	{
		CMNDebug.Log( "OnSubmit " + m_uiInputUserName.value );
		string str = m_uiInputUserName.value; 
		// The array only provides a capacity for the builder; its contents are never read.
		char[] chararray = new char[str.Length];
		StringBuilder strbuilder = new StringBuilder(chararray.Length);
		char onechar;
		for (int i = 0; i < str.Length; i++)
		{
			onechar = str[i];
			// Null characters are removed before the length is counted.
			if (onechar == '\0')
			{
				continue;
			}
			strbuilder.Append(onechar);
		}
		// 文字数制限処理
		if( m_CharacterLimit > 0 && strbuilder.Length > m_CharacterLimit )
		{
			// Example: with a limit of 12 and 15 remaining characters, the first 12 are written
			// back. If the text fits, the value is left as typed.
			m_uiInputUserName.value = strbuilder.ToString( 0, m_CharacterLimit );
		}
	}

	//絵文字対策
	public char OnInputValidate( string text, int pos, char ch )
	{	
		// Both the ASCII space and the full-width space are rejected.
		if( ch == ' ' || ch == '　' ){ return '\0'; }	// スペース除外
		if( pos > 0 )
		{
			// サロゲートペアの後半は無効
			char high = text[pos - 1];
			// Any character typed right after a surrogate is rejected, so a pair can never be
			// completed at this position.
			if( 0xD800 <= high && high <= 0xDBFF ){ return '\0'; }
			// 単独のサロゲートペアの後半を入力しようとしても無効
			if( 0xDC00 <= high && high <= 0xDFFF ){ return '\0'; }
		}
		// サロゲートペアの前半は無効
		if( 0xD800 <= ch && ch <= 0xDBFF ){ return '\0'; }
		// 単独のサロゲートペアの後半を入力しようとしても無効
		if( 0xDC00 <= ch && ch <= 0xDFFF ){ return '\0'; }
		// Example: an emoji arrives as a high surrogate then a low one; the high one is rejected
		// above, so no pair ever enters the text.
		return ch;
	}

	protected void CloseErrorDialog()
	{
		// Passed to the system dialog as a callback in yieldRequestUserName; it hides only the
		// dialog background.
		var dialog = CMNBehaviour<AppSystem>.Instance.SystemDialog;

		if( dialog != null && dialog.BackGround != null )
		{
			dialog.BackGround.SetActive( false );
		}
	}

	protected void OnCkickErrorDialogCloseButton()
	{
	}

	/// <summary>
	/// ユーザー名入力決定の次のページへの遷移
	/// </summary>
	public void OnClickButton_Confirm()
	{
		CMNDebug.Log( "ユーザー名 : " + m_uiInputUserName.value );
		// Each button handler first skips the running tutorial message before switching state.
		m_tutorialMessageWindow.Skip();

		if( string.IsNullOrEmpty( m_uiInputUserName.value ) )
		{
			SetData( ESeq.eRevise );
		}
		else
		{
			SetData( ESeq.eConfirm );
		}
	}

	/// <summary>
	/// ユーザー名決定画面の決定
	/// </summary>
	public void OnClickButton_Decide_OK()
	{
		m_tutorialMessageWindow.Skip();

		var scene = SceneBase.Instance as TutorialScene;

		// When m_CreateUserEnable is true the name is sent as a change request; otherwise a
		// startup request carries the name.
		if( m_CreateUserEnable  )
		{
			RequestChangeName();
		}
		else
		{
			scene.RequestStartup( m_uiInputUserName.value );
			// Waits for the reply on a coroutine and passes the scene's response handler on for
			// the error dialog.
			StartCoroutine( yieldRequestUserName( scene.ResponseStartup ) );
		}
	}

	/// <summary>
	/// レスポンス待ち
	/// </summary>
	/// <param name="responseFunc"></param>
	/// <returns></returns>
	public IEnumerator yieldRequestUserName( Action<HttpMsgPackRequest> responseFunc )
	{
		CMNDebug.Log( "ユーザー名 : " + m_uiInputUserName.value );

		var scene = SceneBase.Instance as TutorialScene;

		// Blocks until the scene's request finishes, after which m_SceneParam holds the response
		// and success flag.
		yield return StartCoroutine( scene.RequestWait() );
		var response = scene.m_SceneParam.m_Response;
		if( scene.m_SceneParam.m_StartupEnable )
		{
			scene.OpenMenuAnimWait( (int)TutorialScene.EWINDOW.StoryMovie, true ,true);
		}
		else
		{
			// Both flags are cleared on every failure, so only errors from this response reach the
			// revise message.
			m_ErrorNameNum = false;
			m_ErrorNGName = false;
			if( response.ResponseCode == HttpMsgPackRequest.RespCode.NAME_COUNT_ERROR )
			{
				m_ErrorNameNum = true;					// ネームの文字数がオーバー
			}
			if( response.ResponseCode == HttpMsgPackRequest.RespCode.NAME_ERROR || response.ResponseCode == HttpMsgPackRequest.RespCode.NAME_EXIST_ERROR )
			{
				m_ErrorNGName = true;					// NGName
			}

			// Name errors are shown inline by the revise state; any other response code opens the
			// system dialog with the handler and both close callbacks.
			if( m_ErrorNameNum || m_ErrorNGName )
			{
			}
			else
			{
				// エラーポップアップ表示
				var systemDialog = CMNBehaviour<AppSystem>.Instance.OpenDialog();

				if( systemDialog != null )
				{
					systemDialog.SetData( response, responseFunc, CloseErrorDialog, OnCkickErrorDialogCloseButton );
				}
			}

			// Every failure path ends in the revise state, so the player can edit and resend.
			SetData( ESeq.eRevise );
		}
	}

	public void RequestChangeName()
	{
		var scene = SceneBase.Instance as TutorialScene;

		// If the name equals the stored user name, no request is sent and the story movie opens at
		// once.
		if( LantaTec.RuntimeData.UserName != m_uiInputUserName.value )
		{
			scene.RequestChangeUserName( m_uiInputUserName.value );
			StartCoroutine( yieldRequestUserName( scene.ResponseChangeUserName ) );
		}
		else
		{
			scene.OpenMenuAnimWait( (int)TutorialScene.EWINDOW.StoryMovie, true ,true);
		}
	}
	/// <summary>
	/// ユーザー名決定画面の修正
	/// </summary>
	public void OnClickButton_Decide_NO()
	{
		m_tutorialMessageWindow.Skip();
		SetData( ESeq.eInput );
	}

	/// <summary>
	/// ユーザー名入力を修正画面
	/// </summary>
	public void OnClickButton_Revise()
	{
		m_tutorialMessageWindow.Skip();

		if( string.IsNullOrEmpty( m_uiInputUserName.value ) )
		{
			SetData( ESeq.eRevise );
		}
		else
		{
			SetData( ESeq.eConfirm );
		}
	}

	/// <summary>
	/// ポリシー
	/// </summary>
	public void OnClickButton_Policy()
	{
		// The toggle's click only rechecks the buttons; the toggle's value is read inside
		// CheckInput.
		CheckInput();
	}


	public void OnClickButton_PolicyView()
	{
		CreateDialogWebView(HttpMsgPackRequest.GetResourceUrl("resource/law/"));
	}

	class ExecuteCommandData
	{
		public bool needYield { get; protected set; }

		public virtual void Execute( TutorialManager mng )
		{ }

		public virtual IEnumerator YieldExecute( TutorialManager mng )
		{
			yield break;
		}
	}

	class ExecuteCommandData_Window : ExecuteCommandData
	{
		public int positionY { get; private set; }
		public string resoruce { get; private set; }
		public string resoruce_type { get; private set; }
		public string displayName { get; private set; }
		public string message { get; private set; }

		public ExecuteCommandData_Window( TutorialSetting.TutorialCommand command )
		{
			needYield = true;

			// Values are read by position: 0 y position (int.Parse throws if it is not a number),
			// 1 resource, 2 resource type, 3 display name, 4 message.
			positionY = int.Parse( command.values[0] );
			resoruce = command.values[1];
			resoruce_type = command.values[2];
			displayName = command.values[3];
			message = command.values[4];
		}
	}

	/// <summary>
	/// Values are indices into m_TutorialCommands, so their order must match the command data.
	/// </summary>
	public enum ECmd
	{
		eFirst,				// 最初
		eConfirm,	// 決定
		eRevise,	// 修正
	}

	private bool m_ErrorNameNum;			// ネームの文字数オーバー
	private bool m_ErrorNGName;				// NGName
	private bool m_CreateUserEnable;
	private WebViewDialog m_DialogWebView;
	/// <summary>
	/// Cap applied by OnSubmit; 0 or less means no cap there.
	/// </summary>
	private int m_CharacterLimit;

}
