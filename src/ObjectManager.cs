/*
 * Central helpers for creating and removing GameObjects. Instantiate first tries to dequeue a
 * pooled instance when the prefab has a PrefabReuse component, and otherwise clones the prefab.
 * Either way it then parents the object, adds the prefab's local offset and rotation, copies its
 * scale, and inherits a non-default parent layer. Destroy and DestroyImmediate leave PrefabReuse
 * objects alive and destroy everything else.
 */
using UnityEngine;
using System.Collections;
using DrariLia;
using System.Collections.Generic;

public class ObjectManager
{
	/// <summary>
	/// Maps a prefab's instance ID to a queue of instances made from it.
	/// </summary>
	private static Dictionary<int, Queue<PrefabReuse>> objectPool = new Dictionary<int, Queue<PrefabReuse>>();

	/// <summary>
	/// GameObjectを生成.
	/// </summary>
	/// <param name="param">Parameter.</param>
	public static GameObject Create (string name, Transform parent = null)
	{
		GameObject gmo = new GameObject(name);
		gmo.transform.parent = parent;
		gmo.transform.localPosition = Vector3.zero;
		gmo.transform.localEulerAngles = Vector3.zero;
		gmo.transform.localScale = Vector3.one;
		// A parent on layer 0 leaves the new object on its default layer.
		if(null != parent && parent.gameObject.layer != 0)
		{
			gmo.layer = parent.gameObject.layer;
		}

		return gmo;
	}
	
	/// <summary>
	/// Prefabを生成.
	/// </summary>
	/// <returns>The instantiate.</returns>
	/// <param name="prefab">Prefab.</param>
	public static GameObject Instantiate (GameObject prefab)
	{
		return Instantiate (prefab, Vector3.zero);
	}
	
	/// <summary>
	/// Prefabを生成.
	/// </summary>
	/// <returns>The instantiate.</returns>
	/// <param name="prefab">Prefab.</param>
	/// <param name="position">Position.</param>
	public static GameObject Instantiate (GameObject prefab, Vector3 position)
	{
		return Instantiate (prefab, position, null);
	}
	
	/// <summary>
	/// Prefabを生成.
	/// </summary>
	/// <returns>The instantiate.</returns>
	/// <param name="prefab">Prefab.</param>
	/// <param name="parent">Parent.</param>
	public static GameObject Instantiate (GameObject prefab, Transform parent)
	{
		return Instantiate (prefab, Vector3.zero, parent);
	}
	
	/// <summary>
	/// Prefabを生成.
	/// </summary>
	/// <returns>The instantiate.</returns>
	/// <param name="prefab">Prefab.</param>
	/// <param name="position">Position.</param>
	/// <param name="parent">Parent.</param>
	public static GameObject Instantiate (GameObject prefab, Vector3 position, Transform parent)
	{
		if (prefab == null)
			return null;

		GameObject obj = null;

		PrefabReuse reuse = null;

		if(prefab.GetComponent<PrefabReuse>() != null){
			int id = prefab.GetInstanceID();
			if(objectPool.ContainsKey(id) && objectPool[id].Count > 0){
				reuse = objectPool[id].Dequeue();
				// A dequeued component that Unity has destroyed compares equal to null, and in
				// that case a fresh clone is made.
				if(reuse != null)
				{
					obj = reuse.gameObject;
					obj.SetActive(true);
				}

			}
		}

		if (obj == null) {
			if (parent != null) {
				// With a parent, position is treated as an offset from the parent's world
				// position, and the clone takes the parent's rotation.
				obj = (GameObject)Object.Instantiate (prefab, parent.position + position, parent.rotation);
			} else {
				obj = (GameObject)Object.Instantiate (prefab, position, Quaternion.identity);
			}
		}
		
		obj.transform.parent = parent;
		// The prefab's own local transform is applied on top, e.g. with an unrotated unit-scale
		// parent, position (0,1,0) and prefab localPosition (2,0,0) end at local (2,1,0).
		obj.transform.localPosition += prefab.transform.localPosition;
		obj.transform.localEulerAngles += prefab.transform.localEulerAngles;
		obj.transform.localScale =  prefab.transform.localScale;
		
		if(null != parent && parent.gameObject.layer != 0)
		{
			obj.SetLayer(parent.gameObject.layer);
		}

		return obj;
	}
	
	/// <summary>
	/// GameObjectを破棄する.
	/// </summary>
	/// <param name="obj">Object.</param>
	public static void Destroy (GameObject obj)
	{
		if (obj == null) {
			return;
		}
		var reuse = obj.GetComponent<PrefabReuse> ();
		// Objects with PrefabReuse are left alive here.
		if (reuse != null) {
		} else {
			Object.Destroy (obj);
		}
	}
	
	/// <summary>
	/// GameObjectを即時に破棄する.
	/// </summary>
	/// <param name="obj">Object.</param>
	public static void DestroyImmediate (GameObject obj)
	{
		if (obj == null) {
			return;
		}
		var reuse = obj.GetComponent<PrefabReuse>();
		if(reuse != null){
		}else{
			Object.DestroyImmediate(obj);
		}
	}
}
