using UnityEngine;

using System;

    #region UnityEditor上での外部拡張用クラス

    /// <summary>
    /// プロパティの描画件数をカウントしてグループ外だったら描画
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class EndGroupAttribute : Attribute
    {
    }

    #endregion
