using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// プロパティを描画するかどうかを決める属性
/// </summary>
public interface IAttributeVisible
{
	/// <summary>
	/// 描画するかどうか
	/// </summary>
	bool IsVisible(AttributeVariable variable, bool drawing);
}

#endregion
