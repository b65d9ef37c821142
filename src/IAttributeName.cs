using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// プロパティの表示名を決める属性
/// </summary>
public interface IAttributeName
{
	/// <summary>
	/// 配列の要素名にも適用するかどうか
	/// </summary>
	bool IsElement { get; }

	/// <summary>
	/// 表示名を取得する
	/// </summary>
	string GetName(AttributeVariable variable);
}

#endregion
