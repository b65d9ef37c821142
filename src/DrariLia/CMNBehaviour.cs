using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// 共通ビヘイビア基底.
	/// </summary>
	public class CMNBehaviour : MonoBehaviour
	{
	}
}
