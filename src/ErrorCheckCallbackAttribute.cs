/*
 * Error-check attribute that hands the check to a method named in its constructor. It calls that
 * method through the variable's Invoke with a "../" prefix, passing the variable and the drawing
 * flag, and returns the bool result.
 */
using UnityEngine;

using System;

    #region UnityEditor上での外部拡張用クラス

    /// <summary>
    /// エラー判定で使われる関数名を指定する
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ErrorCheckCallbackAttribute : Attribute, IAttributeErrorCheck
    {
        public string functionName = string.Empty;

        public ErrorCheckCallbackAttribute(string functionName)
        {
            this.functionName = functionName;
        }

        #region プロパティ

        public bool IsError(AttributeVariable variable, bool drawing)
        {
            return variable.Invoke<bool>("../" + functionName, variable, drawing);
        }

        #endregion
    }

    #endregion
