/*
 * Keeps a float field or property within [min, max]: Clamp bounds a value, and DrawAfter, run
 * after the editor draws the member, writes the bounded value back. The one-argument constructor
 * leaves max at float.MaxValue, so only the lower bound applies.
 */
using UnityEngine;

using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// float の値を範囲内に収める
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class FloatClampAttribute : Attribute, IAttributeAfterDrawing
{
	public float min = float.MinValue;
	public float max = float.MaxValue;

	/// <summary>
	/// 下限のみ指定する
	/// </summary>
	public FloatClampAttribute(float min)
	{
		this.min = min;
	}

	/// <summary>
	/// 下限と上限を指定する
	/// </summary>
	public FloatClampAttribute(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	#region public Method

	/// <summary>
	/// 値を範囲内に収める
	/// </summary>
	public float Clamp(float value)
	{
		if (value < min)
		{
			return min;
		}
		if (value > max)
		{
			return max;
		}
		return value;
	}

	/// <summary>
	/// 編集された値が範囲外なら範囲内に戻す
	/// </summary>
	public void DrawAfter(AttributeVariable variable)
	{
		if (variable.Value is float)
		{
			float value = (float)variable.Value;
			float clamped = Clamp(value);
			// Only an out-of-range value is written back and marked dirty. Example: with min 0 and
			// max 1, 1.5 becomes 1, while 0.5 is left alone.
			if (clamped != value)
			{
				variable.Value = clamped;
				variable.SetDirty();
			}
		}
	}

	#endregion
}

#endregion
