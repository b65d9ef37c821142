/*
 * Visibility attribute whose IsVisible returns true only when drawing is false, so the member is
 * hidden whenever the drawing pass asks.
 */
using UnityEngine;

using System;

    #region UnityEditor上での外部拡張用クラス

    /// <summary>
    /// プロパティ描画のコントロールを行う
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class HidePropertyAttribute : Attribute, IAttributeVisible
    {
        /// <summary>
        /// 描画するかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsVisible(AttributeVariable variable, bool drawing)
        {
            return drawing == false;
        }
    }

    #endregion
