using UnityEngine;

using System;

namespace DW
{
	/// <summary>
	/// インスペクタ上で値を表示のみ行い、編集できないようにする
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class EditorReadOnlyAttribute : Attribute, IAttributeReplaceDrawing
	{
		/// <summary>
		/// 置き換えを行うか
		/// </summary>
		public bool IsReplace(AttributeVariable variable)
		{
			// The editable field is always replaced by a read-only one.
			return true;
		}

		/// <summary>
		/// 編集できない状態で描画する
		/// </summary>
		public void DrawReplace(AttributeVariable variable)
		{
		}
	}
}
