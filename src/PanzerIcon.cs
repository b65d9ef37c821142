/*
 * Shows one tank's picture, name, damage or repair state and endurance bar on UI labels, texture
 * and slider set in the inspector. SetData is the main entry point. It resets the countdown timer,
 * picks the texture and name, derives a PanzerStatus from the data, starts the countdown for
 * eRepair, then calls SetStatus and SetEndurance. Update redraws the remaining repair time every
 * frame from the shared m_Timer and m_Status. ReceiveDamageStatus swaps in other status labels and
 * reruns SetData with the stored data and texture type. SetVisibleCanNotSally reads label text
 * that SetStatus writes, so it belongs after SetStatus.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

public class PanzerIcon : CMNBehaviour
{
	public enum Angle
	{
		LEFT,
		RIGHT,
		DIAGD_LEFT,
		DIAGD_RIGHT,
		BATTLE,
	}
	
	/// <summary>
	/// The texture this widget starts with is captured in Awake and reused as the fallback image.
	/// </summary>
	[BeginGroup("戦車")]
    [DisplayName("戦車テクスチャ")]
    [SerializeField]
    private UITexture		m_PanzerTexture;

    [DisplayName("名前ラベル")]
    [EndGroup]
    [SerializeField]
    private UILabel			m_NameLabel;

    [BeginGroup("ステータス")]
    [DisplayName("ダメージラベル")]
    [SerializeField]
    private UILabel			m_DamageLabel;

    /// <summary>
    /// In exclusive mode each status case clears this label when that status's display flag is on;
    /// only SetVisibleCanNotSally writes its text.
    /// </summary>
    [SerializeField]
    [DisplayName("出撃不可ラベル")]
    public UILabel			m_CanNotSallyTextLabel;

    [DisplayName("修理中ラベル")]
    [SerializeField]
    private UILabel			m_RepairLabel;

    [SerializeField]
    [DisplayName("修理完了ラベル")]
    private UILabel			m_RepairCompLabel;

    [SerializeField]
    [DisplayName("回復時間(テキスト)ラベル")]
    private UILabel			m_RepairTimeTextLabel;

    [DisplayName("回復時間(値)ラベル")]
    [SerializeField]
    [EndGroup]
    private UILabel			m_RepairTimeValueLabel;

    [DisplayName("スライダー")]
    [SerializeField]
    [BeginGroup("耐久力")]
    private UISlider		m_EnduranceSlider;

    [DisplayName("現在値ラベル")]
    [SerializeField]
    private UILabel			m_EnduranceValueLabel;

    [EndGroup]
    [SerializeField]
    [DisplayName("最大値ラベル")]
    private UILabel			m_EnduranceMaxLabel;

    /// <summary>
    /// When true, SetVisibleCanNotSally hides this label whenever the damage, repair or
    /// repair-complete label has text.
    /// </summary>
    [SerializeField]
    [EndGroup()]
    [DisplayName("『出撃不可』を他のステータスと排他表示にする")]
    private bool			m_IsExclusive;

    /// <summary>
    /// SetData reads this to choose short_name_model over name_model.
    /// </summary>
    [BeginGroup("表示設定")]
    [DisplayName("戦車名は短縮名を表示する")]
    [SerializeField]
    private bool			m_IsShortName = true;

    /// <summary>
    /// A false display flag leaves the label active but writes an empty string through SafeSetText
    /// instead of the table text.
    /// </summary>
    [SerializeField]
    [DisplayName("『小破』を表示する")]
    private bool			m_IsSlight = true;

    [DisplayName("『中破』を表示する")]
    [SerializeField]
    private bool			m_IsHalf = true;

    [DisplayName("『大破』を表示する")]
    [SerializeField]
    private bool			m_IsSerious = true;

    [DisplayName("『修理中』を表示する")]
    [SerializeField]
    private bool			m_IsRepair = true;

    [DisplayName("『修理完了』を表示する")]
    [SerializeField]
    private bool			m_IsRepairComplete = true;

    
	
	/// <summary>
	/// Created on the same GameObject the first time SetData runs, then reused for every later
	/// call.
	/// </summary>
	private CountDownTimer				m_Timer;
	
	/// <summary>
	/// Read by Update every frame, so changing it alone turns the repair-time readout on or off.
	/// </summary>
	private PanzerStatus				m_Status;
	private PanzerData					m_PanzerData;
	/// <summary>
	/// Kept so ReceiveDamageStatus can rebuild the icon with the same texture type.
	/// </summary>
	private EPanzerTextureType			m_TextureType = EPanzerTextureType.eFullLD;

	private Texture						m_DefaultTexture;

    private Color                       m_PanzerActiveColor = Color.white;
    /// <summary>
    /// Grey tint of about 39 percent per channel, applied by SetActivePanzerTexture(false).
    /// </summary>
    private Color                       m_PanzerDisableColor = new Color(0.39215687f, 0.39215687f, 0.39215687f);

	private void Awake()
	{
		// Captures the default only once, while it is still unset.
		if(m_PanzerTexture != null && m_DefaultTexture == null)
		{
			m_DefaultTexture = m_PanzerTexture.mainTexture;
		}
	}

	private void Update()
	{
        if (m_Status == PanzerStatus.eRepair && 
            m_RepairTimeValueLabel != null &&
            m_Timer != null)
        {
            m_RepairTimeValueLabel.SafeText(m_Timer.GetCountString());
        }
        else
        {
            // Any other state blanks the value label every frame, so the count is visible only
            // during eRepair with a timer.
            m_RepairTimeValueLabel.SafeText(string.Empty);
        }
	}
	
	public void SetData(PanzerData _data, EPanzerTextureType _type = EPanzerTextureType.eFullLD)
	{

		if(m_Timer == null)
		{
			// The timer is added only once. Resetting it clears any countdown left from earlier
			// data.
			m_Timer = gameObject.AddComponent<CountDownTimer>();
		}
		m_Timer.Reset();
		
		m_PanzerData = _data;
		m_TextureType = _type;
		// With no data the icon shows the default texture, common text 20002 as its name, and
		// eNormal status. The endurance slider and labels keep their last values.
		if(_data == null)
		{
			if(m_PanzerTexture != null)
			{
				m_PanzerTexture.mainTexture = m_DefaultTexture;
			}

            m_NameLabel.SafeText(TextData.GetText("Common", 20002));
			SetStatus(PanzerStatus.eNormal);
			return;
		}
		
		if(m_PanzerTexture != null)
		{
            string textureName = string.Empty;
            if (m_PanzerData != null)
            {
                textureName = AppUtil.GetPanzerTextureTypeName(m_PanzerData.resource, _type);
            }

			// テクスチャがキャッシュされているか確認
			Texture2D tex = SceneBase.Instance.GetTexture(textureName);
			// On a cache miss the default texture is shown first, then AppUtil.ChangePanzerTexture
			// is asked to apply the resource for this type.
			if(tex == null)
			{
				m_PanzerTexture.mainTexture = m_DefaultTexture;
				AppUtil.ChangePanzerTexture(m_PanzerTexture, _data.resource, _type);
			}
			else
			{
				m_PanzerTexture.mainTexture = tex;
			}
			
		}
		
		if(m_NameLabel != null)
		{
            if (m_IsShortName)
            {
                // Empty names fall back to fixed placeholder strings rather than leaving the label
                // blank.
                if (!string.IsNullOrEmpty(_data.short_name_model))
                {
                    m_NameLabel.SafeText(_data.short_name_model);
                }
                else
                {
                    m_NameLabel.SafeText("短縮名未設定");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(_data.name_model))
                {
                    m_NameLabel.SafeText(_data.name_model);
                }
                else
                {
                    m_NameLabel.SafeText("戦車名未設定");
                }
            }
		}
		
		m_Status = StageSelectUtil.GetPanzerStatus( _data );
		// Only eRepair starts the countdown, seeded with RepairTime. Every other status leaves the
		// timer in its reset state.
		if(m_Status == PanzerStatus.eRepair && m_Timer != null)
		{
			m_Timer.SetCount( _data.RepairTime, string.Empty );
		}
		SetStatus(m_Status);
        SetEndurance(_data.Hp, _data.MaxHp);
	}
	
    /// <summary>
    /// 状態設定
    /// </summary>
	public void SetStatus(PanzerStatus _status)
	{
        // Each case blanks the labels that do not belong to it and fills its own from the "Panzer"
        // text table. Every case except eRepair resets the timer. A status value not listed
        // changes no label.
        m_Status = _status;
		switch(m_Status)
		{
		case PanzerStatus.eNormal:
			{
				if(m_Timer != null)
				{
					m_Timer.Reset();
				}
				SafeSetText(m_RepairTimeTextLabel, string.Empty,false);
				SafeSetText(m_RepairTimeValueLabel, string.Empty, false);
				SafeSetText(m_DamageLabel, string.Empty, false);
				SafeSetText(m_RepairLabel, string.Empty, false);
                SafeSetText(m_RepairCompLabel, string.Empty, false);
			}
			break;
		case PanzerStatus.eSlight:
			{
				if(m_Timer != null)
				{
					m_Timer.Reset();
				}
				SafeSetText(m_RepairTimeTextLabel, string.Empty, false);
				SafeSetText(m_RepairTimeValueLabel, string.Empty, false);
				SafeSetText(m_RepairLabel, string.Empty, false);
                SafeSetText(m_RepairCompLabel, string.Empty, false);

				// For example, eSlight with m_IsSlight false leaves the damage label empty and
				// does not touch the can-not-sally label.
				SafeSetText(m_DamageLabel, 80100, m_IsSlight);

                if (m_IsExclusive && m_IsSlight)
                {
                    SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
                }
			}
			break;
		case PanzerStatus.eHalf:
			{
				if(m_Timer != null)
				{
					m_Timer.Reset();
				}
				SafeSetText(m_RepairTimeTextLabel, string.Empty, false);
				SafeSetText(m_RepairTimeValueLabel, string.Empty, false);
				SafeSetText(m_RepairLabel, string.Empty, false);
                SafeSetText(m_RepairCompLabel, string.Empty, false);
				SafeSetText(m_DamageLabel, 80101, m_IsHalf);

                if (m_IsExclusive && m_IsHalf)
                {
                    SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
                }
			}
			break;
		case PanzerStatus.eSerious:
			{
				if(m_Timer != null)
				{
					m_Timer.Reset();
				}
				SafeSetText(m_RepairTimeTextLabel, string.Empty, false);
				SafeSetText(m_RepairTimeValueLabel, string.Empty, false);
				SafeSetText(m_RepairLabel, string.Empty, false);
                SafeSetText(m_RepairCompLabel, string.Empty, false);
				SafeSetText(m_DamageLabel, 80102, m_IsSerious);

                if (m_IsExclusive && m_IsSerious)
                {
                    SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
                }
			}
			break;
		case PanzerStatus.eRepair:
			{
                // This case does not reset the timer, so the countdown started in SetData keeps
                // running. The value label gets the current count here, and Update refreshes it
                // afterwards.
                SafeSetText(m_RepairTimeTextLabel, 80105, m_IsRepair);

				string countText = string.Empty;
				if(m_Timer != null)
				{
					countText = m_Timer.GetCountString();
				}
				SafeSetText(m_RepairTimeValueLabel, countText, m_IsRepair);
				SafeSetText(m_DamageLabel, string.Empty, false);
                SafeSetText(m_RepairCompLabel, string.Empty, false);
				SafeSetText(m_RepairLabel, 80103, m_IsRepair);

                if (m_IsExclusive && m_IsRepair)
                {
                    SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
                }
			}
			break;
		case PanzerStatus.eRepairComplete:
			{
				if(m_Timer != null)
				{
					m_Timer.Reset();
				}
				SafeSetText(m_RepairTimeTextLabel, string.Empty, false);
				SafeSetText(m_RepairTimeValueLabel, string.Empty, false);
				SafeSetText(m_DamageLabel, string.Empty, false);
				SafeSetText(m_RepairLabel, string.Empty, false);

				SafeSetText(m_RepairCompLabel, 80104, m_IsRepairComplete);

                if (m_IsExclusive && m_IsRepairComplete)
                {
                    SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
                }
			}
			break;
		}

		
	}
    /// <summary>
    /// 耐久力設定
    /// </summary>
	public void SetEndurance(int _value, int _max)
	{
		if(m_EnduranceSlider != null)
		{
			// For example, 30 of 120 sets the slider to 0.25. A _max of 0 makes the float division
			// yield NaN or infinity instead of throwing.
			m_EnduranceSlider.value = (float)_value / (float)_max;
		}
        // Both numbers are always shown, independent of any display flag.
        SafeSetText(m_EnduranceValueLabel, _value.ToString(), true);
        SafeSetText(m_EnduranceMaxLabel, _max.ToString(), true);
	}
	
	/// <summary>
	/// Returns false only for a missing label. Hiding blanks the text and never deactivates the
	/// label object.
	/// </summary>
	private bool SafeSetText(UILabel _label, string _text, bool _visible = true)
	{
        if (_label == null)
        {
            return false;
        }

        if (!_visible)
        {
            _label.SafeText(string.Empty);
            return true;
        }

        _label.SafeText(_text);
        return true;
	}

    private bool SafeSetText(UILabel _label, int _textid, bool _visible = true)
    {
        if (_label == null)
        {
            return false;
        }

        if (!_visible)
        {
            _label.SafeText(string.Empty);
            return true;
        }

        // The table lookup happens only when the label is visible.
        string text = TextData.GetText("Panzer", _textid);
        _label.SafeText(text);
        return true;
    }

	private void OnCountDounEnd()
	{
		// Marks repair as complete, copies MaxHp into hp_current, then redraws the status and
		// endurance from the stored data. This needs m_PanzerData to be set.
		m_Status = PanzerStatus.eRepairComplete;
		m_PanzerData.hp_current = m_PanzerData.MaxHp;
		SetStatus(m_Status);
        SetEndurance(m_PanzerData.Hp, m_PanzerData.MaxHp);
	}

    /// <summary>
    /// 『出撃不可』の表示切り替え
    /// </summary>
    public void SetVisibleCanNotSally(bool _visible)
    {
        if (m_CanNotSallyTextLabel == null)
        {
            return;
        }

        bool visible = _visible;
        if (m_IsExclusive)
        {
            // This decision reads the labels' current text, so it reflects the most recent
            // SetStatus call.
            if ( (m_DamageLabel != null && !string.IsNullOrEmpty(m_DamageLabel.text)) ||
				 (m_RepairLabel != null && !string.IsNullOrEmpty(m_RepairLabel.text)) ||
				 (m_RepairCompLabel != null && !string.IsNullOrEmpty(m_RepairCompLabel.text))
			)
            {
                visible = false;
            }
			// In exclusive mode the label is moved back to its parent's origin whether or not it
			// ends up visible.
			m_CanNotSallyTextLabel.gameObject.transform.localPosition = Vector3.zero;
        }

        SafeSetText(m_CanNotSallyTextLabel, 80106, visible);
    }

    /// <summary>
    /// 戦車テクスチャの有効・無効の色を設定する
    /// </summary>
    public void SetActivePanzerTexture(bool _active)
    {
        if (m_PanzerTexture == null)
        {
            return;
        }

        if (_active)
        {
            // Only the tint changes. The texture stays active and keeps its image.
            m_PanzerTexture.color = m_PanzerActiveColor;
        }
        else
        {
            m_PanzerTexture.color = m_PanzerDisableColor;
        }
    }

    /// <summary>
    /// 戦車テクスチャの表示切り替え
    /// </summary>
    public void SetVisiblePanzerTexture(bool _visible)
    {
        if (m_PanzerTexture == null)
        {
            return;
        }

        // Unlike SetActivePanzerTexture, this toggles the texture's whole GameObject.
        m_PanzerTexture.gameObject.SetActive(_visible);
    }

    /// <summary>
    /// ダメージ状態を状態UIを更新
    /// </summary>
    public void ReceiveDamageStatus(PanzerDamageStatus _items)
    {
        // Only the six status-related label references are replaced. The name label, endurance
        // controls and texture stay as they were.
        m_DamageLabel = _items.m_DamageLabel;
        m_RepairLabel = _items.m_RepairLabel;
        m_RepairCompLabel = _items.m_RepairCompLabel;
        m_CanNotSallyTextLabel = _items.m_CanNotSallyTextLabel;
        m_RepairTimeTextLabel = _items.m_RepairTimeTextLabel;
        m_RepairTimeValueLabel = _items.m_RepairTimeValueLabel;

        // The new can-not-sally label starts blank. Rerunning SetData then writes the current
        // state into the new labels, which also resets the timer and restarts any repair countdown
        // from RepairTime.
        SafeSetText(m_CanNotSallyTextLabel, string.Empty, false);
        SetData(m_PanzerData, m_TextureType);
    }

    /// <summary>
    /// ダメージ状態を追加
    /// </summary>
    public void CreateDamageStatus(LinkPrefab.SendParam _param)
    {
        // If the linked object has no PanzerDamageStatus, the current labels stay in use and
        // nothing is redrawn.
        PanzerDamageStatus status = _param.gmo.GetComponent<PanzerDamageStatus>();
        if (status != null)
        {
            ReceiveDamageStatus(status);
        }
    }
}
