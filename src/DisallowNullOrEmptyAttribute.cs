/*
 * Error-check attribute that reports an error when the value is null, and for strings also when it
 * is empty.
 */
using UnityEngine;

using System;

    #region UnityEditor上での外部拡張用クラス

    /// <summary>
    /// null、未設定任意を禁止する：文字列の場合はstringEmptyも禁止
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DisallowNullOrEmptyAttribute : Attribute, IAttributeErrorCheck
    {
        /// <summary>
        /// エラーかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsError(AttributeVariable variable, bool drawing)
        {
            // Traced: "" gives true and "a" gives false. null fails the string test and reaches
            // the null comparison, which gives true.
            if (variable.Value is string)
            {
                return string.IsNullOrEmpty((string)variable.Value);
            }
            else
            {
                return variable.Value == null;
            }
        }
    }

    #endregion
