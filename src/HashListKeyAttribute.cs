/*
 * Initialize-phase attribute that carries an enable flag, set through its constructor and true by
 * default.
 */
using UnityEngine;

using System;

    #region UnityEditor上での外部拡張用クラス

    /// <summary>
    /// ハッシュマップのキーをStringをLayerに置き換える
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class HashListKeyAttribute : Attribute, IAttributeInitialize
    {
        public bool enable = true;

        public HashListKeyAttribute(bool enable = true)
        {
            this.enable = enable;
        }

        #region public Method

        public void Initialize(AttributeVariable variable)
        {
        }

        #endregion
    }
    #endregion
