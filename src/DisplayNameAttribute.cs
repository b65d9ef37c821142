/*
 * Name attribute that replaces a property's label with the fixed string given to its constructor.
 * GetName returns that string whatever variable is passed. It may also be placed on a class, at
 * most once per target.
 */
using UnityEngine;

using System;

    #region UnityEditor上での外部拡張用クラス

    #region プロパティ描画関連：プロパティ描画補助

    /// <summary>
    /// プロパティ名を変更します
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false)]
    public class DisplayNameAttribute : Attribute, IAttributeName
    {
        public string name = string.Empty;

        public DisplayNameAttribute(string name)
        {
            this.name = name;
        }

        #region プロパティ

        public bool IsElement { get { return false; } }

        #endregion

        #region public Method

        public string GetName(AttributeVariable variable)
        {
            return name;
        }

        #endregion
    }

    #endregion

    #endregion
