using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// プロパティの値がエラーかどうかを判定する属性
/// </summary>
public interface IAttributeErrorCheck
{
	/// <summary>
	/// エラーかどうか
	/// </summary>
	bool IsError(AttributeVariable variable, bool drawing);
}

#endregion
