using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// AttributeVariable の作成時に初期化処理を行う属性
/// </summary>
public interface IAttributeInitialize
{
	/// <summary>
	/// 初期化
	/// </summary>
	void Initialize(AttributeVariable variable);
}

#endregion
