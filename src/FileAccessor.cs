using System.Collections;
using UnityEngine;

/// <summary>
/// ファイルアクセサ.
/// Where the app keeps its files (StoragePath, under Application.persistentDataPath, and the
/// download cache inside it), and the data files the game downloads from its resource server. There
/// is no resource server here: a "download" reads the file from Resources, which holds what the
/// server would serve.
/// </summary>
public static class FileAccessor
{
	/// <summary>
	/// 最後にダウンロードしたデータ.
	/// </summary>
	private static byte[] s_Data = null;

	/// <summary>
	/// アプリのデータ保存先.
	/// </summary>
	public static string StoragePath
	{
		get { return Application.persistentDataPath; }
	}

	/// <summary>
	/// ダウンロードしたファイルのキャッシュ先.
	/// </summary>
	public static string CachePath
	{
		get { return StoragePath + "/Cache"; }
	}

	/// <summary>
	/// ファイルのダウンロード.
	/// The result is read with GetDataBytes right after this coroutine ends: null when there is
	/// no such file. Resources paths carry no extension, so ext only names the file in the log.
	/// </summary>
	/// <param name="owner">The behaviour running the coroutine; a destroyed owner drops the load.</param>
	/// <param name="path">Path of the file on the resource server, without extension.</param>
	/// <param name="ext">File extension.</param>
	public static IEnumerator DownloadFile(MonoBehaviour owner, string path, string ext)
	{
		// The file arrives a frame later, as a download would. The load itself is done in the same
		// step that resumes the waiting caller, so no other download can replace the data first.
		yield return null;
		if (owner == null)
		{
			yield break;
		}

		TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
		s_Data = (asset != null) ? asset.bytes : null;
		if (s_Data == null)
		{
			CMNDebug.LogWarning("FileAccessor: no file " + path + "." + ext);
		}
	}

	/// <summary>
	/// 最後にダウンロードしたデータを取得.
	/// </summary>
	public static byte[] GetDataBytes()
	{
		return s_Data;
	}
}
