using UnityEngine;

/// <summary>
/// 設定アセットの基底.
/// Instance loads the asset once from Resources at "Settings/&lt;class name&gt;"
/// (src/Resources/Settings/&lt;class name&gt;.json, a JSON file of the class's serialized fields);
/// it is null when there is no such asset.
/// </summary>
public class CMNScriptableObject<T> : ScriptableObject where T : CMNScriptableObject<T>
{
	/// <summary>
	/// 設定アセットを置くResources内のフォルダ.
	/// </summary>
	public const string RESOURCES_DIR = "Settings/";

	private static T s_Instance = null;
	private static bool s_Loaded = false;

	/// <summary>
	/// 設定アセットを取得.
	/// </summary>
	public static T Instance
	{
		get
		{
			// Loaded on first use only; a missing asset is not looked for again.
			if (!s_Loaded)
			{
				s_Loaded = true;
				s_Instance = Resources.Load(RESOURCES_DIR + typeof(T).Name, typeof(T)) as T;
				if (s_Instance == null)
				{
					CMNDebug.LogWarning("CMNScriptableObject: no asset " + RESOURCES_DIR + typeof(T).Name);
				}
			}
			return s_Instance;
		}
	}
}
