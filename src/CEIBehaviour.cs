using UnityEngine;

/// <summary>
/// マップ操作や UI 部品の共通ビヘイビア基底.
/// </summary>
public class CEIBehaviour : MonoBehaviour
{
}
