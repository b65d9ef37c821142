/*
 * Defers deactivating a GameObject to the end of the current frame by running a coroutine on a
 * helper component added to it; objects already inactive are left alone.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// オブジェクトをフレームの終わりに非アクティブにする.
/// </summary>
public class InactiveEndOfFrame : MonoBehaviour
{
	/// <summary>
	/// self を今フレームの終わりに非アクティブにする.
	/// 親が非アクティブでコルーチンを動かせないときはすぐに非アクティブにする.
	/// </summary>
	public static void Begin(GameObject self)
	{
		if (self == null || !self.activeSelf)
		{
			return;
		}
		if (!self.activeInHierarchy)
		{
			self.SetActive(false);
			return;
		}
		InactiveEndOfFrame component = self.GetComponent<InactiveEndOfFrame>();
		if (component == null)
		{
			component = self.AddComponent<InactiveEndOfFrame>();
		}
		// Restarting keeps a single pending deactivation when Begin is called twice in one frame.
		component.StopAllCoroutines();
		component.StartCoroutine(component.InactiveAtEndOfFrame());
	}

	private IEnumerator InactiveAtEndOfFrame()
	{
		yield return new WaitForEndOfFrame();
		gameObject.SetActive(false);
	}
}
