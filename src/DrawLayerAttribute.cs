/*
 * Replace-drawing attribute for layer display. IsReplace returns true for every variable, so a
 * marked member always takes the replacement drawing path.
 */
using UnityEngine;

using System;

    #region UnityEditor上での外部拡張用クラス

    /// <summary>
    /// Layer表示を行うかのフラグ
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DrawLayerAttribute : Attribute, IAttributeReplaceDrawing
    {
        /// <summary>
        /// 置き換えを行うか
        /// </summary>
        /// <returns></returns>
        public bool IsReplace(AttributeVariable variable)
        {
            return true;
        }

        /// <summary>
        /// 描画を置き換える
        /// </summary>
        public void DrawReplace(AttributeVariable variable)
        {
        }
    }

    #endregion
