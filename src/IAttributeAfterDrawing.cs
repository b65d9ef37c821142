using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// プロパティの描画後に処理を行う属性
/// </summary>
public interface IAttributeAfterDrawing
{
	/// <summary>
	/// プロパティの描画後に呼ばれる
	/// </summary>
	void DrawAfter(AttributeVariable variable);
}

#endregion
