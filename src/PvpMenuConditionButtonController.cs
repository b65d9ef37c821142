/*
 * Drives one labelled condition button in the PvP menu: SetData stores an id, callback and label
 * text, OnEnable plays the window animation when one exists, and a tap passes the stored id to the
 * callback.
 */
using System;
using UnityEngine;
using LantaTec;
using DrariLia;


/// <summary>
/// PvPメニューの条件ボタンコントローラ.
/// </summary>
public class PvpMenuConditionButtonController : WindowBase {

	[DisplayName("ボタンラベル"), SerializeField] UILabel m_uiButton = null;

	int m_Id;
	Action<int> m_ClickFunc;


	public void OnEnable() {
		if (Animation) {
			Animation.Play();
		}
	}

	public void OnDisable() {
	}

	// Public /////////////////////////////////////////////////////////////////

	/// <summary>
	/// ボタンの情報をセット.
	/// </summary>
	public void SetData(int no, string text, Action<int> clickFunc) {
		m_Id = no;
		m_ClickFunc = clickFunc;
		m_uiButton.SafeText(text);
	}

	/// <summary>
	/// ボタンをクリックした時呼ばれる.
	/// </summary>
	public void OnClickButton() {
		// A tap before SetData, or with a null callback, does nothing.
		if (m_ClickFunc != null) {
			m_ClickFunc(m_Id);
		}
	}

}
