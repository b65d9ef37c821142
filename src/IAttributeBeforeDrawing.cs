using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// プロパティの描画前に処理を行う属性
/// </summary>
public interface IAttributeBeforeDrawing
{
	/// <summary>
	/// プロパティの描画前に呼ばれる
	/// </summary>
	void DrawBefore(AttributeVariable variable);
}

#endregion
