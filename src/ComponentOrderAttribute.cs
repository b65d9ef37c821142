/*
 * Attribute for a class that names the component type to place before it in the inspector. The
 * constructor only stores that type.
 */
using UnityEngine;

using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// インスペクタ上のコンポーネントの並び順を固定する：指定したコンポーネントをこのコンポーネントの前に置く
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ComponentOrderAttribute : Attribute
{
	/// <summary>
	/// 前に置くコンポーネントの型
	/// </summary>
	public Type type;

	public ComponentOrderAttribute(Type type)
	{
		this.type = type;
	}
}

#endregion
