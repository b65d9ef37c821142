using UnityEngine;

using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// プロパティの描画時に指定した関数を呼び出す
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class CallFunctionAttribute : Attribute, IAttributeReplaceDrawing, IAttributeAfterDrawing
{
	/// <summary>
	/// 呼び出す関数名（"~/" で最上部、"../" で親のオブジェクトを指す）
	/// </summary>
	public string functionName = string.Empty;
	/// <summary>
	/// true なら通常の描画を関数で置き換え、false なら通常の描画の後に関数を呼ぶ
	/// </summary>
	public bool replace = false;
	/// <summary>
	/// AttributeVariable の後ろに付けて関数へ渡す引数
	/// </summary>
	public object[] arguments = { };

	public CallFunctionAttribute(string functionName, bool replace, params object[] arguments)
	{
		this.functionName = functionName;
		this.replace = replace;
		this.arguments = arguments ?? new object[0];
	}

	#region public Method

	/// <summary>
	/// 描画を置き換えるかどうか
	/// </summary>
	public bool IsReplace(AttributeVariable variable)
	{
		return replace;
	}

	/// <summary>
	/// 通常の描画の代わりに関数を呼ぶ
	/// </summary>
	public void DrawReplace(AttributeVariable variable)
	{
		Call(variable);
	}

	/// <summary>
	/// 通常の描画の後に関数を呼ぶ（置き換え時は DrawReplace で呼ばれるので呼ばない）
	/// </summary>
	public void DrawAfter(AttributeVariable variable)
	{
		if (!replace)
		{
			Call(variable);
		}
	}

	#endregion

	/// <summary>
	/// The function receives the variable first, then the attribute's own arguments.
	/// </summary>
	void Call(AttributeVariable variable)
	{
		object[] args = new object[arguments.Length + 1];
		args[0] = variable;
		Array.Copy(arguments, 0, args, 1, arguments.Length);
		variable.Invoke(functionName, args);
	}
}

#endregion
