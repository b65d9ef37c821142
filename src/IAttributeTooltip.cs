using System;

#region UnityEditor上での外部拡張用クラス

/// <summary>
/// プロパティのツールチップを決める属性
/// </summary>
public interface IAttributeTooltip
{
}

#endregion
