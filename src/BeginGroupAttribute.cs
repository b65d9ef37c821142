using UnityEngine;

using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// ここからプロパティをグループにまとめて描画する（EndGroup まで）
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class BeginGroupAttribute : Attribute
{
	/// <summary>
	/// グループの見出し
	/// </summary>
	public string name = string.Empty;

	/// <summary>
	/// The given text is shown as the group's heading.
	/// </summary>
	public BeginGroupAttribute(string name)
	{
		this.name = name;
	}
}

#endregion
