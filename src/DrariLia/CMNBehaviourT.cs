/*
 * Generic singleton base. The first instance whose Awake runs is kept in a static field, and each
 * closed type T has its own field. LoadInstance returns that instance, or loads the prefab at the
 * path, instantiates it and keeps it across scene loads.
 */
using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// シングルトンのビヘイビア基底.
	/// </summary>
	public class CMNBehaviour<T> : CMNBehaviour where T : CMNBehaviour<T>
	{
		/// <summary>
		/// 最初に起動したインスタンス.
		/// </summary>
		protected static T instance = null;

		/// <summary>
		/// インスタンスを取得.
		/// </summary>
		public static T Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// 「name」をロード.
		/// 既にロード済みならそのインスタンスを返す.
		/// </summary>
		/// <param name="name">生成するオブジェクト名.</param>
		/// <param name="path">プレハブのパス.</param>
		public static T LoadInstance(string name, string path)
		{
			// When an instance already exists, nothing is loaded and name and path are ignored.
			if (instance != null)
			{
				return instance;
			}
			GameObject prefab = CMNResources.Load(path) as GameObject;
			if (prefab == null)
			{
				CMNDebug.LogError("LoadInstance: prefab not found " + path);
				return null;
			}
			GameObject obj = CMNUtil.InstantiatePrefub(prefab, name);
			DontDestroyOnLoad(obj);
			// The component comes from the new object. The static field itself is set only in
			// Awake.
			return obj.GetComponent<T>();
		}

		protected virtual void Awake()
		{
			// Later instances do not replace the first one. They keep running but are not returned
			// by Instance.
			if (instance == null)
			{
				instance = (T)this;
			}
		}
	}
}
