/*
 * Replace-drawing attribute for fields and properties. IsReplace returns true for any variable, so
 * a marked member always takes the replacement drawing path.
 */
using UnityEngine;

using System;

    #region UnityEditor上での外部拡張用クラス

    /// <summary>
    /// ディクショナリーをリストっぽく見せる
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DictionaryListAttribute : Attribute, IAttributeReplaceDrawing
    {
        /// <summary>
        /// 描画を置き換えるかどうか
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
