/*
 * Binds every child UIButton so that clicking any of them closes this window.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// ボタンが押されたら Close する
/// </summary>
public class SimpleDialog : WindowBase
{
	public override void Awake()
	{
		base.Awake();

		int index = 0;

		UIButton[] button_array = this.gameObject.GetComponentsInChildren<UIButton>();

		foreach (UIButton button in button_array)
		{
			EventDelegate btn_delegate = new EventDelegate();
			btn_delegate.target = this;
			btn_delegate.methodName = "OnClickButton";

			var value_parameter = button.gameObject.GetComponent<UIButtonParameter>();
			if (value_parameter == null)
			{
				value_parameter = button.gameObject.AddComponent<UIButtonParameter>();
			}
			// Each button gets a UIButtonParameter, added if missing, that holds its 0-based
			// index. NGUI passes it as OnClickButton's value, and the handler ignores it and only
			// closes.
			value_parameter.value = index++;
			btn_delegate.parameters[0].obj = value_parameter;
			btn_delegate.parameters[0].field = "value";

			EventDelegate.Add(button.onClick, btn_delegate);
		}
	}

	public void OnClickButton(object value)
	{
		this.Close();
	}
}
