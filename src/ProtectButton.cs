/*
 * Wraps a toggle that marks one item as protected. SetData binds an item category, an id and a
 * callback. After Start, a toggle change the user makes sends the protect request for that
 * category. Each response handler passes the toggle's current value to the callback only when both
 * the transport and the response body report success. A change made through the Value setter
 * raises a flag, so the change event it causes is consumed instead of being sent to the server.
 */
using System;
using DrariLia;
using LantaTec;

public class ProtectButton : CMNBehaviour
{
	[UnityEngine.SerializeField]
	[DisplayName("UIToggle")]
	private UIToggle			m_Toggle				= null;

	/// <summary>
	/// Taken from the toggle's object in Awake. It stays null when there is no toggle or no
	/// BoxCollider, and then ColliderEnabled reads false and ignores writes.
	/// </summary>
	private UnityEngine.BoxCollider		m_Collider				= null;

	private Action<bool>		m_ChangeFunction		= null;
	private bool				m_Started				= false;
	/// <summary>
	/// Set by the Value setter when it really changes the toggle, so the change event that follows
	/// is not sent as a user request. That event clears it again.
	/// </summary>
	private bool				m_CallProgram			= false;

	private LantaTec.ItemCategory				m_ItemCategory;
	private int							m_Id					= 0;

	public Action<bool> ChangeFunction
	{
		set { m_ChangeFunction = value; }
	}

	public bool Value
	{
		get { return m_Toggle != null ? m_Toggle.value : false; }
		set
		{
			if (m_Toggle != null)
			{
				// Only a real change raises the flag, so it stays down when the value already
				// matches.
				if (m_Toggle.value != value)
				{
					m_CallProgram = true;
				}
				m_Toggle.value = value;
			}
		}
	}

	public bool ColliderEnabled
	{
		get { return m_Collider != null ? m_Collider.enabled : false; }
		set
		{
			if (m_Collider != null)
			{
				m_Collider.enabled = value;
			}
		}
	}


	private void Awake()
	{
		if (m_Toggle != null)
		{
			m_Collider = m_Toggle.GetComponent<UnityEngine.BoxCollider>();
		}
	}

	private void Start()
	{
		m_Started = true;
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void SetData(int category, int id, Action<bool> function)
	{
		// The int is cast without a range check. A category outside the cases in
		// OnToggleValueChange sends no request.
		m_ItemCategory		= (ItemCategory)category;
		m_Id				= id;
		m_ChangeFunction	= function;
	}

	public void OnToggleValueChange()
	{
		// Before Start, and once after each programmatic change through Value, the event is
		// consumed: the flag is cleared and nothing is sent.
		if (m_Started == false || m_CallProgram != false)
		{
			m_CallProgram = false;
			return;
		}

		// Base panzers and panzer bodies share the panzer request. Weapon, armor and drive parts
		// share the parts request. Any other category does nothing.
		switch (m_ItemCategory)
		{
		case ItemCategory.eChara:
			RequestProtectChara(m_Id, m_Toggle.value);
			break;
		case ItemCategory.eBasePanzer:
		case ItemCategory.ePanzerBody:
			RequestProtectPanzer(m_Id, m_Toggle.value);
			break;
		case ItemCategory.ePartsWeapon:
		case ItemCategory.ePartsArmor:
		case ItemCategory.ePartsDrive:
			RequestProtectParts(m_Id, m_Toggle.value);
			break;
		}
	}

	private void RequestProtectChara(int id, bool flag)
	{
		RequestData_FormationProtectChara reqdata = new RequestData_FormationProtectChara(id, flag);
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_PROTECT_CHARA, reqdata, ResponseProtectChara);
	}

	private void ResponseProtectChara(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_FormationProtectChara resData = response.GetResponseData<ResponseData_FormationProtectChara>();
			if (resData != null && resData.isSuccess == true)
			{
				if (m_ChangeFunction != null)
				{
					// Passes the toggle's value at response time, not the flag that was sent.
					m_ChangeFunction(m_Toggle.value);
				}
			}
		}
	}

	private void RequestProtectPanzer(int id, bool flag)
	{
		RequestData_FormationProtectPanzer reqdata = new RequestData_FormationProtectPanzer(id, flag);
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_PROTECT_PANZER, reqdata, ResponseProtectPanzer);
	}

	private void ResponseProtectPanzer(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_FormationProtectPanzer resData = response.GetResponseData<ResponseData_FormationProtectPanzer>();
			if (resData != null && resData.isSuccess == true)
			{
				if (m_ChangeFunction != null)
				{
					m_ChangeFunction(m_Toggle.value);
				}
			}
		}
	}

	private void RequestProtectParts(int id, bool flag)
	{
		RequestData_FormationProtectParts reqdata = new RequestData_FormationProtectParts(id, flag);
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_PROTECT_PARTS, reqdata, ResponseProtectParts);
	}

	private void ResponseProtectParts(HttpMsgPackRequest response)
	{
		if (response.isSuccess == true)
		{
			ResponseData_FormationProtectParts resData = response.GetResponseData<ResponseData_FormationProtectParts>();
			if (resData != null && resData.isSuccess == true)
			{
				if (m_ChangeFunction != null)
				{
					m_ChangeFunction(m_Toggle.value);
				}
			}
		}
	}
}
