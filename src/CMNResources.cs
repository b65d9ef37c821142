using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リソース読み込み.
/// The game loads its assets through here, from Resources or from asset bundles that it downloads
/// and caches by version. There are no asset bundles here: every asset comes from the Resources
/// folder, so a "bundle" is a path in that folder, a file version counts as cached when the named
/// file is present there, and the file entries given to Add are only recorded.
/// </summary>
public static class CMNResources
{
	/// <summary>
	/// 登録したファイルの情報.
	/// </summary>
	public class ResourcesData
	{
		/// <summary>
		/// ファイルの種類.
		/// </summary>
		public enum TYPE
		{
			/// <summary>
			/// バイナリのアセット.
			/// </summary>
			ASSET_BINARY,
		}

		public string name;
		public FILE_LIST fileData;
		public TYPE type;

		public ResourcesData(string name, FILE_LIST fileData, TYPE type)
		{
			this.name = name;
			this.fileData = fileData;
			this.type = type;
		}
	}

	/// <summary>
	/// Addで登録したファイル（名前順）.
	/// </summary>
	private static readonly Dictionary<string, ResourcesData> s_FileList = new Dictionary<string, ResourcesData>();

	/// <summary>
	/// ここで読み込んだアセット（パスごと）.
	/// </summary>
	private static readonly Dictionary<string, List<UnityEngine.Object>> s_LoadedList = new Dictionary<string, List<UnityEngine.Object>>();

	/// <summary>
	/// 最後に読み込んだアセット.
	/// </summary>
	private static UnityEngine.Object s_LastObject = null;

	/// <summary>
	/// アセットを読み込む.
	/// </summary>
	public static UnityEngine.Object Load(string path)
	{
		return Load(path, typeof(UnityEngine.Object));
	}

	/// <summary>
	/// 型を指定してアセットを読み込む. A null type loads the asset as it is. Null when there is
	/// no such asset.
	/// </summary>
	public static UnityEngine.Object Load(string path, Type type)
	{
		if (type == null)
		{
			type = typeof(UnityEngine.Object);
		}
		UnityEngine.Object obj = null;
		if (!string.IsNullOrEmpty(path))
		{
			string key = GetBundleName(path);
			obj = Resources.Load(key, type);
			if (obj != null)
			{
				List<UnityEngine.Object> list;
				if (!s_LoadedList.TryGetValue(key, out list))
				{
					list = new List<UnityEngine.Object>();
					s_LoadedList.Add(key, list);
				}
				if (!list.Contains(obj))
				{
					list.Add(obj);
				}
			}
		}
		s_LastObject = obj;
		return obj;
	}

	/// <summary>
	/// 最後に読み込んだアセットを取得（yieldLoadの結果）.
	/// </summary>
	public static UnityEngine.Object GetObject()
	{
		return s_LastObject;
	}

	/// <summary>
	/// アセットを非同期に読み込む. The result is read with GetObject right after this coroutine ends.
	/// </summary>
	/// <param name="owner">The behaviour running the coroutine; a destroyed owner drops the load.</param>
	public static IEnumerator yieldLoad(MonoBehaviour owner, string path, Type type)
	{
		// The asset arrives a frame later, as an asynchronous load would. The load is done in the
		// same step that resumes the waiting caller, so no other load can replace GetObject first.
		yield return null;
		if (owner == null)
		{
			yield break;
		}
		Load(path, type);
	}

	/// <summary>
	/// アセットを非同期に読み込み、結果（無ければnull）をcallbackに渡す.
	/// </summary>
	public static IEnumerator yieldLoad<T>(MonoBehaviour owner, string path, Action<T> callback) where T : UnityEngine.Object
	{
		yield return null;
		if (owner == null)
		{
			yield break;
		}
		T obj = Load(path, typeof(T)) as T;
		if (callback != null)
		{
			callback(obj);
		}
	}

	/// <summary>
	/// アセットバンドルを開く. The bundle is the Resources folder of that name: assets read from it
	/// before are dropped so that they are read again from the version now in place.
	/// </summary>
	public static IEnumerator yieldAssetBundle(MonoBehaviour owner, string bundleName)
	{
		yield return null;
		if (owner == null || string.IsNullOrEmpty(bundleName))
		{
			yield break;
		}
		string prefix = GetBundleName(bundleName) + "/";
		foreach (string key in new List<string>(s_LoadedList.Keys))
		{
			if (key.StartsWith(prefix, StringComparison.Ordinal))
			{
				UnloadPath(key, true);
			}
		}
	}

	/// <summary>
	/// 指定バージョンのファイルがキャッシュされているか. The Resources folder holds one version of
	/// each file, so any version is cached when the named file ("name.type") is present there.
	/// </summary>
	public static bool IsVersionCached(string fileName, int ver)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return false;
		}
		string path = fileName;
		int dot = path.LastIndexOf('.');
		if (dot > path.LastIndexOf('/'))
		{
			path = path.Substring(0, dot);
		}
		return Resources.Load(GetBundleName(path), typeof(UnityEngine.Object)) != null;
	}

	/// <summary>
	/// ファイルを登録する（同じ名前は置き換え）.
	/// </summary>
	public static void Add(string name, FILE_LIST fileData, ResourcesData.TYPE type)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		s_FileList[name] = new ResourcesData(name, fileData, type);
	}

	/// <summary>
	/// パスの含まれるバンドル名を取得. Each asset of the Resources folder stands for its own bundle,
	/// named by its path (with '/' separators and no extension).
	/// </summary>
	public static string GetBundleName(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return string.Empty;
		}
		return path.Trim().Replace('\\', '/');
	}

	/// <summary>
	/// パスのアセットを解放する（読み込んだアセットは残す）.
	/// </summary>
	public static void UnloadPath(string path)
	{
		UnloadPath(path, false);
	}

	/// <summary>
	/// パスのアセットを解放する. The file entry and the record of what was loaded are dropped; with
	/// unloadAllLoadedObjects the loaded assets are unloaded too (game objects are left to Destroy,
	/// as the engine does), so the next load reads the file again.
	/// </summary>
	public static void UnloadPath(string path, bool unloadAllLoadedObjects)
	{
		string key = GetBundleName(path);
		if (key.Length == 0)
		{
			return;
		}
		s_FileList.Remove(key);

		List<UnityEngine.Object> list;
		if (!s_LoadedList.TryGetValue(key, out list))
		{
			return;
		}
		s_LoadedList.Remove(key);
		if (unloadAllLoadedObjects)
		{
			foreach (UnityEngine.Object obj in list)
			{
				if (!(obj is GameObject) && !(obj is Component))
				{
					Resources.UnloadAsset(obj);
				}
			}
		}
	}
}
