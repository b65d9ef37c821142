// Stand-in for the NGUI toolkit (UIInput): only the members the game's scripts call.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress,
	}

	public delegate char OnValidate(string text, int charIndex, char addedChar);

	public static UIInput current;

	public int characterLimit = 0;
	public KeyboardType keyboardType = KeyboardType.Default;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public OnValidate onValidate;

	[SerializeField] protected string mValue = "";

	// Setting runs each character through onValidate (a 0 result drops it), cuts the text to
	// characterLimit when that is above 0, and fires onChange when the text changed.
	public string value
	{
		get { return mValue; }
		set
		{
			string v = Validate(value);
			if (mValue == v)
			{
				return;
			}
			mValue = v;
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}

	// What the toolkit does when the player confirms the text (the return key).
	public void Submit()
	{
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onSubmit);
			current = null;
		}
	}

	string Validate(string val)
	{
		if (string.IsNullOrEmpty(val))
		{
			return "";
		}
		StringBuilder sb = new StringBuilder(val.Length);
		foreach (char ch in val)
		{
			char c = onValidate != null ? onValidate(sb.ToString(), sb.Length, ch) : ch;
			if (c != 0)
			{
				sb.Append(c);
			}
		}
		if (characterLimit > 0 && sb.Length > characterLimit)
		{
			sb.Length = characterLimit;
		}
		return sb.ToString();
	}
}
