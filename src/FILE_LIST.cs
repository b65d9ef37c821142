/// <summary>
/// ファイルリストの１項目.
/// A file of the game's downloadable data (name, kind and version), kept in the user save data
/// (SDUserData.textFileData) and recorded by CMNResources.Add.
/// </summary>
[System.Serializable]
public class FILE_LIST
{
	/// <summary>
	/// ファイル名（拡張子なし）.
	/// </summary>
	public string name = string.Empty;

	/// <summary>
	/// ファイルの種類（拡張子）.
	/// </summary>
	public string type = string.Empty;

	/// <summary>
	/// バージョン.
	/// </summary>
	public int ver = 0;
}
