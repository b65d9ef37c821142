using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// プロパティの描画を置き換える属性
/// </summary>
public interface IAttributeReplaceDrawing
{
	/// <summary>
	/// 描画を置き換えるかどうか
	/// </summary>
	bool IsReplace(AttributeVariable variable);

	/// <summary>
	/// 置き換えた描画を行う
	/// </summary>
	void DrawReplace(AttributeVariable variable);
}

#endregion
