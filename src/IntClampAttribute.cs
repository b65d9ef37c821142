using UnityEngine;

using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// int の値を範囲内に収める
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class IntClampAttribute : Attribute, IAttributeAfterDrawing
{
	/// <summary>
	/// 下限（[IntClamp(min = 0)] のように名前付きでも指定できる）
	/// </summary>
	public int min = int.MinValue;
	/// <summary>
	/// 上限
	/// </summary>
	public int max = int.MaxValue;
	/// <summary>
	/// スライダーで描画するかどうか
	/// </summary>
	public bool slider = false;

	/// <summary>
	/// 範囲は min / max を名前付きで指定する
	/// </summary>
	public IntClampAttribute()
	{
	}

	/// <summary>
	/// 下限と上限を指定する
	/// </summary>
	public IntClampAttribute(int min, int max, bool slider)
	{
		this.min = min;
		this.max = max;
		this.slider = slider;
	}

	#region public Method

	/// <summary>
	/// 値を範囲内に収める
	/// </summary>
	public int Clamp(int value)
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
		if (variable.Value is int)
		{
			int value = (int)variable.Value;
			int clamped = Clamp(value);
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
