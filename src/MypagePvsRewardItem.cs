/// <summary>
/// Shows one reward item. SetData hides the object for a null item; otherwise it fills the icon,
/// the short-name label and the count label. The item is kept so that an icon created later through
/// OnCreateRewardIcon is filled too.
/// </summary>
public class MypagePvsRewardItem : DrariLia.CMNBehaviour
{
	[UnityEngine.SerializeField]
	[DisplayNameAttribute("アイテム名")]
	private UILabel m_NameLabel;

	[UnityEngine.SerializeField]
	[DisplayNameAttribute("個数")]
	private UILabel m_NumLabel;

	private bool m_Initialized;

	private RewardIcon m_Icon;

	private LantaTec.ItemData m_Item;

	private void Init()
	{
		if(m_Initialized)
		{
			return;
		}
		m_Initialized = true;
	}

	public void SetData(LantaTec.ItemData _item)
	{
		Init();
		m_Item = _item;
		if(_item == null)
		{
			Disable();
			return;
		}
		if(m_Icon != null)
		{
			m_Icon.SetData(_item);
		}
		if(m_NameLabel != null)
		{
			m_NameLabel.SafeText(_item.short_name);
		}
		if(m_NumLabel != null)
		{
			m_NumLabel.SafeText(_item.num.ToString());
		}
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void OnCreateRewardIcon(LinkPrefab.SendParam _param)
	{
		// The icon and the data can arrive in either order. Each side fills the icon when the
		// other is already present, so the icon ends up showing m_Item either way.
		m_Icon = _param.gmo.GetComponent<RewardIcon>();
		if(m_Icon != null && m_Item != null)
		{
			m_Icon.SetData(m_Item);
		}
	}
}
