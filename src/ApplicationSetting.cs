using UnityEngine;

/// <summary>
/// アプリケーション設定.
/// The application's version (saved with battle data to tell whether a battle can be resumed by
/// this build) and the master data version sent at title start.
/// </summary>
public class ApplicationSetting : CMNScriptableObject<ApplicationSetting>
{
	[SerializeField] private string version = string.Empty;		//アプリバージョン
	[SerializeField] private int masterVersion = 0;				//マスターバージョン

	/// <summary>
	/// アプリバージョン. Empty when there is no setting asset.
	/// </summary>
	public static string Version
	{
		get { return (CMNScriptableObject<ApplicationSetting>.Instance == null) ? string.Empty : CMNScriptableObject<ApplicationSetting>.Instance.version; }
	}

	/// <summary>
	/// マスターバージョン. 0 when there is no setting asset.
	/// </summary>
	public static int MasterVersion
	{
		get { return (CMNScriptableObject<ApplicationSetting>.Instance == null) ? 0 : CMNScriptableObject<ApplicationSetting>.Instance.masterVersion; }
	}
}
