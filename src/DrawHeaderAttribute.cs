/*
 * Before-drawing attribute that carries header text for a property; AllowMultiple lets one member
 * stack several headers.
 */
using UnityEngine;

using System;

    #region UnityEditor上での外部拡張用クラス

    /// <summary>
    /// プロパティの上にヘッダを描画する
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property,
    AllowMultiple = true)]
    public class DrawHeaderAttribute : Attribute, IAttributeBeforeDrawing
    {
        public string text = string.Empty;

        public DrawHeaderAttribute(string text)
        {
            this.text = text;
        }

        public void DrawBefore(AttributeVariable variable)
        {
        }
    }

    #endregion
