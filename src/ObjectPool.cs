/*
 * Reuses components of one prefab: Get takes the most recently pooled instance, or instantiates
 * the prefab when the pool is empty, and Pool pushes an instance back. Initialize must run before
 * Get.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プール出来るオブジェクトクラス
/// </summary>
public class ObjectPool<T> where T: Component{
	// 生成元のPrefab
	private GameObject m_UsePrefab;

	// プールしたオブジェクトリスト
	private List<T> m_ObjectPool;

	public ObjectPool (){}

	public void Initialize(GameObject prefab, int defaultCapacity = 10 ){
		m_UsePrefab = prefab;
		m_ObjectPool = new List<T>( defaultCapacity );
	}

	/// <summary>
	/// プールが空でなければ末尾のオブジェクトスクリプトを返し、空であればPrefabから作成した新規オブジェクトスクリプトを返す
	/// 戻り値のtransform情報は、生成元の情報が設定されているため、初期化時に設定すること
	/// </summary>
	/// <returns>新規作成、またはプールされているオブジェクトのスクリプト</returns>
	public T Get(Transform parent){
		T obj = null;
		int size = m_ObjectPool.Count;
		if( 0 >= size ){
			GameObject go = CMNUtil.InstantiatePrefub( m_UsePrefab , m_UsePrefab.name);
			obj = go.GetComponent<T>();
		}else{
			obj = m_ObjectPool[ size - 1 ];
			m_ObjectPool.RemoveAt( size -1 );
		}

		// 親指定
		Transform tr = obj.transform;
		// Both new and reused objects are reparented and reset to the prefab's local position and
		// scale.
		tr.parent = parent;
		tr.localPosition = m_UsePrefab.transform.localPosition;
		tr.localScale = m_UsePrefab.transform.localScale;
		return obj;
	}

	/// <summary>
	/// プールする
	/// </summary>
	/// <param name="instance">プールするオブジェクト</param>
	public void Pool( T instance ){
		// The instance is stored as is; nothing here deactivates it or checks for duplicates.
		m_ObjectPool.Add( instance );
	}
}
