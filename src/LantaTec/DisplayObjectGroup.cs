/*
 * Groups the widgets of one labelled stat display (title, current value, maximum, separator, unit
 * and gauge) so a caller can fill them in one call. The Set methods route through write-only
 * properties that write labels with SafeText. The int form of SetMaxValue also moves the slider to
 * value divided by max.
 */
using UnityEngine;

namespace LantaTec
{
	[System.Serializable]
	public class DisplayObjectGroup
	{
		[DisplayName("タイトル")]
		public GameObject m_ObjTitle;

		[DisplayName("最大値")]
		public UILabel m_LabelMax;

		[DisplayName("セパレータ")]
		public UILabel m_LabelSeparator;

		[DisplayName("現在値")]
		public UILabel m_LabelValue;

		[DisplayName("単位")]
		public UILabel m_LabelUnit;

		[DisplayName("ゲージ")]
		public UISlider m_Slider;

		/// <summary>
		/// The title object may carry a label, a sprite or both. The string becomes the label text,
		/// the sprite name, or both. With no title object the setter does nothing.
		/// </summary>
		public string Title
		{
			set
			{
				if (this.m_ObjTitle == null)
				{
					return;
				}
				UILabel component = this.m_ObjTitle.GetComponent<UILabel>();
				if (component != null)
				{
					component.text = value;
				}
				UISprite component2 = this.m_ObjTitle.GetComponent<UISprite>();
				if (component2 != null)
				{
					component2.spriteName = value;
				}
			}
		}

		public string Value
		{
			set
			{
				this.m_LabelValue.SafeText(value);
			}
		}

		public string Max
		{
			set
			{
				this.m_LabelMax.SafeText(value);
			}
		}

		public string Separator
		{
			set
			{
				this.m_LabelSeparator.SafeText(value);
			}
		}

		public string Unit
		{
			set
			{
				this.m_LabelUnit.SafeText(value);
			}
		}

		public void SetTitleValue(string title, string value)
		{
			this.Title = title;
			this.Value = value;
		}

		/// <summary>
		/// The int overloads only format the number with ToString; the unit and max variants build
		/// on these same setters.
		/// </summary>
		public void SetTitleValue(string title, int value)
		{
			this.Title = title;
			this.Value = value.ToString();
		}

		public void SetTitleValueUnit(string title, int value, string unit)
		{
			this.SetTitleValue(title, value);
			this.Unit = unit;
		}

		public void SetTitleValueUnit(string title, string value, string unit)
		{
			this.SetTitleValue(title, value);
			this.Unit = unit;
		}

		public void SetTitleMaxValue(string title, int max, int value)
		{
			this.Title = title;
			this.SetMaxValue(max, value);
		}

		public void SetTitleMaxValue(string title, string max, string value)
		{
			this.Title = title;
			this.SetMaxValue(max, value);
		}

		/// <summary>
		/// The gauge fill is value/max; for example, 30 of 120 gives 0.25. If max is zero or less,
		/// the slider is set to 0 instead of dividing. The foreground widget is disabled whenever
		/// the fill is 0.
		/// </summary>
		public void SetMaxValue(int max, int value)
		{
			this.Value = value.ToString();
			this.Max = max.ToString();
			if (this.m_Slider != null)
			{
				if (max > 0)
				{
					this.m_Slider.value = (float)value / (float)max;
					if (this.m_Slider.foregroundWidget != null)
					{
						this.m_Slider.foregroundWidget.enabled = (this.m_Slider.value > 0f);
					}
				}
				else
				{
					this.m_Slider.value = 0f;
					if (this.m_Slider.foregroundWidget != null)
					{
						this.m_Slider.foregroundWidget.enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Strings give no ratio, so this overload always empties the gauge and disables its
		/// foreground widget, whatever text is shown.
		/// </summary>
		public void SetMaxValue(string max, string value)
		{
			this.Value = value;
			this.Max = max;
			if (this.m_Slider != null)
			{
				this.m_Slider.value = 0f;
				if (this.m_Slider.foregroundWidget != null)
				{
					this.m_Slider.foregroundWidget.enabled = false;
				}
			}
		}
	}
}
