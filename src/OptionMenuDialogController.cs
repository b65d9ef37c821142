using System;
using UnityEngine;
using DrariLia;

public class OptionMenuDialogController : WindowBase, IWindowController
{
	#region Type Definition

	/// <summary>
	/// Chooses what the toggle controls: the effect flag in battle, or push notifications in the
	/// app menu.
	/// </summary>
	public enum eOptionType
	{
		eBattle,	//バトル中のオプション
		eAppMenu	//アプリ全体のオプション
	};

	[Serializable]
	public class OptionSliderGroup :object
	{
		[SerializeField, DisplayName("テキスト")]
		UILabel m_label;
		[SerializeField, DisplayName("スライダー")]
		UISlider m_slider;

		/// <summary>
		/// The first onChange after SetValue is swallowed, so setting the starting value does not
		/// count as a user edit.
		/// </summary>
		bool m_Initialized				= false;
		Action m_ChangeFunc				= null;

		public float value
		{
			get
			{
				if(m_slider == null)
					return 0;

				return m_slider.value;
			}
		}

		//テキストを設定
		public void SetText(string _text)
		{
			if (m_label != null) 
			{
				m_label.text = _text;
			}
		}

		/// <summary>
		/// スライダーの設定
		/// </summary>
		/// <param name="_min">スライダーの最小値</param>
		/// <param name="_max">スライダーの最大値</param>
		/// <param name="_value">初期時のスライダー値 0～1</param>
		/// <param name="_action">スライダー値の変更時によばれるアクション</param>
		public void SetValue(float _min, float _max, float _value, Action _action)
		{
			if(_max <= _min || m_slider == null)
				return;

			// Turns the value into the slider's 0 to 1 range, e.g. min 0, max 2, value 0.5 gives
			// 0.25. An empty range (max <= min) is ignored.
			m_slider.value	= (_value - _min) / (_max - _min);
			// Set, not Add, so calling SetData again replaces the handler instead of stacking it.
			EventDelegate.Set(m_slider.onChange, new EventDelegate.Callback(onChange));

			m_ChangeFunc	= _action;
		}

		/// <summary>
		/// スライダー値の変更時の処理
		/// </summary>
		public void onChange()
		{
			if (!m_Initialized) 
			{
				m_Initialized = true;
				return;
			}

			if (m_ChangeFunc != null) 
			{
				m_ChangeFunc();
			}
		}

		public void Update()
		{
			if (m_slider != null) 
			{
				m_slider.ForceUpdate();
			}
		}
	}

	[Serializable]
	public class OptionToggleGroup :object
	{
		[SerializeField, DisplayName("テキスト")]
		UILabel m_label;
		[SerializeField, DisplayName("ボタン")]
		UIButton m_button;
		[SerializeField, DisplayName("トグル")]
		UIToggle m_Toggle;

		public bool value
		{
			get
			{
				return m_Toggle.value;
			}
		}

		public void SetText(string _text)
		{
			if (m_label != null) 
			{
				m_label.text = _text;
			}
		}

		public void SetValue(bool _value)
		{
			m_Toggle.value = _value;
		}

		public void SetEnable(bool _enable)
		{
			m_button.isEnabled = _enable;
		}
	}

	#endregion

	#region Field

	[SerializeField, DisplayName("タイトル")]
	UILabel m_Title;

	[SerializeField, DisplayName("BGM")]
	OptionSliderGroup m_BGM;
	[SerializeField, DisplayName("SE")]
	OptionSliderGroup m_SE;
	[SerializeField, DisplayName("CV")]
	OptionSliderGroup m_CV;

	[SerializeField, DisplayName("トグル")]
	OptionToggleGroup m_Toggle;

	[SerializeField, DisplayName("ボタンテキスト")]
	UILabel m_ButtonLabel;
	[SerializeField, DisplayName("ボタン")]
	UIButton m_Button;

	//オプションの参照先
	private eOptionType m_type				= eOptionType.eBattle;

	//オプション情報保存用
	SDUserData m_UserData					= null;

	//アプリ全体のオプションの場合使う
	bool m_pushEnable						= false;

	//アプリ全体のオプションでのトグル変更時
	Action<bool> m_OkFunc					= null;
	public Action<bool> OKFunc { get { return m_OkFunc; } set { m_OkFunc = value; } }

	#endregion

	/// <summary>
	/// スライダー用のデータ更新
	/// </summary>
	public void Update()
	{
		// While the window animates, only the sliders are redrawn; once it is open the volumes
		// follow the sliders live, so the player hears changes before saving.
		if (m_Opening || m_Closing) 
		{
			m_BGM.Update();
			m_SE.Update();
			m_CV.Update();
		} 
		else 
		{
			SoundPlayer.BgmVolume	= m_BGM.value;
			SoundPlayer.SeVolume	= m_SE.value;
			SoundPlayer.VoiceVolume	= m_CV.value;
		}
	}

	/// <summary>
	/// オプションメニュー の表示
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// オプションメニュー の非表示
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// オプションデータのセット
	/// </summary>
	/// <param name="_type">Type.</param>
	/// <param name="_param">Parameter.</param>
	public void SetData(eOptionType _type, object _param = null)
	{
		// OK stays disabled until a slider or the toggle changes.
		m_Button.isEnabled	=false;

		if (m_UserData == null)
		{
			SaveDataAccessor<SDUserData>.Load();
			m_UserData = SaveDataAccessor<SDUserData>.Data;
		}

		m_BGM.SetText(TextData.GetText("Common", 25002));
		m_BGM.SetValue(0, 1, m_UserData.user.bgmVolume, SetModified);

		m_SE.SetText(TextData.GetText("Common", 25003));
		m_SE.SetValue(0, 1, m_UserData.user.seVolume, SetModified);

		m_CV.SetText(TextData.GetText("Common", 25004));
		m_CV.SetValue(0, 1, m_UserData.user.voiceVolume, SetModified);


		m_type = _type;

		switch(m_type)
		{
		//バトル中のオプション
		case eOptionType.eBattle:
			m_Title.SafeText(TextData.GetText("Common", 25000));
			m_Toggle.SetText(TextData.GetText("Common", 25005));
			m_Toggle.SetValue(m_UserData.user.effectFlag);
			m_Toggle.SetEnable(true);
			// PvP rating battles force the toggle on and lock it, whatever the saved flag says.
			if (BattleData.currentRoom == Battle.RoomType.PvP_Rating) 
			{
				m_Toggle.SetValue(true);
				m_Toggle.SetEnable(false);
			}

			break;
		//アプリ全体のオプション
		case eOptionType.eAppMenu:
			m_Title.SafeText(TextData.GetText("Common", 25001));
			m_Toggle.SetText(TextData.GetText("Common", 25006));
			// _param must be a boxed bool when not null; the start value is kept so OK fires
			// OKFunc only when the player changes it.
			m_pushEnable = (_param != null) ? (bool)_param : false;
			m_Toggle.SetValue(m_pushEnable);
			m_Toggle.SetEnable(true);
			break;
		}
		m_ButtonLabel.SafeText(TextData.GetText("Common", 25007));
	}

	/// <summary>
	/// ダイアログを閉じるときのボタンアクションの処理
	/// </summary>
	public void OnClickCloseButton()
	{
		// Cancelling puts back the saved volumes, undoing the live preview that Update applied.
		if (m_UserData != null)
		{
			SoundPlayer.BgmVolume	= m_UserData.user.bgmVolume;
			SoundPlayer.SeVolume	= m_UserData.user.seVolume;
			SoundPlayer.VoiceVolume	= m_UserData.user.voiceVolume;
		}

		Close();
	}

	/// <summary>
	/// [トグルボタン]を変更を許可
	/// </summary>
	public void OnClickToggleButton()
	{
		this.SetModified();
	}

	public void SetModified()
	{
		m_Button.isEnabled = true;
	}

	/// <summary>
	/// オプションボタンを押したときの処理
	/// </summary>
	public void OnClickOKButton()
	{
		if (m_UserData != null) 
		{
			m_UserData.user.bgmVolume		= m_BGM.value;
			m_UserData.user.seVolume		= m_SE.value;
			m_UserData.user.voiceVolume		= m_CV.value;

			switch(m_type)
			{
			//バトル中のオプション
			case eOptionType.eBattle:
				m_UserData.user.effectFlag	= m_Toggle.value;

				//バトル中のみのオプション
				BattleData.skipEffect = !(m_Toggle.value);
				break;
			//アプリ全体のオプション
			case eOptionType.eAppMenu:
				if (m_OkFunc != null && m_pushEnable != m_Toggle.value) 
				{
					m_OkFunc(m_Toggle.value);
				}
				break;
			}

			// Volumes and the effect flag are saved in both modes; push notifications are only
			// passed to OKFunc and never saved here.
			SaveDataAccessor<SDUserData>.Data	= m_UserData;
			SaveDataAccessor	.Save(typeof(SDUserData));
		}

		Close();
	}
}
