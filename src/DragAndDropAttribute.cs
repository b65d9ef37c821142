using UnityEngine;

using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// アセットをドラッグ＆ドロップして文字列プロパティに設定する
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class DragAndDropAttribute : Attribute, IAttributeReplaceDrawing
{
	/// <summary>
	/// ドロップしたアセットから取り出す値の種類
	/// </summary>
	public enum GetType
	{
		/// <summary>
		/// rootPath からの相対パス（拡張子なし）
		/// </summary>
		FilePath,
	}

	public GetType getType;
	/// <summary>
	/// パスの基準フォルダ（例: "Assets/Application/Resources/"）
	/// </summary>
	public string rootPath = string.Empty;
	/// <summary>
	/// 受け付けるファイルの拡張子（例: ".prefab"）
	/// </summary>
	public string extension = string.Empty;

	public DragAndDropAttribute(GetType getType, string rootPath, string extension)
	{
		this.getType = getType;
		this.rootPath = rootPath;
		this.extension = extension;
	}

	#region public Method

	/// <summary>
	/// 置き換えを行うか
	/// </summary>
	public bool IsReplace(AttributeVariable variable)
	{
		// This always replaces the default drawing with a drop area.
		return true;
	}

	/// <summary>
	/// 描画を置き換える
	/// </summary>
	public void DrawReplace(AttributeVariable variable)
	{
	}

	#endregion
}

#endregion
