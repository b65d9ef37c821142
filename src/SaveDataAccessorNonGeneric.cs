/*
 * Keeps one loaded save object per type in a static table and moves it to and from a file under
 * persistentDataPath as JSON. The file can optionally be AES-CBC encrypted with a key derived from
 * the configured password. Load fills the table from the file or from fresh data. GetData, SetData
 * and GetJson work on the table only; Save writes what the table holds, and Delete clears both the
 * table and the file. Save does nothing for a type that has not been loaded or set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using UnityEngine;

// セーブデータにアクセスするためのクラス（型指定）
// 型ごとに読み込んだデータを持ち、JSON（LitJson）で persistentDataPath 以下のファイルに保存する.
// ファイル名と暗号化の有無は SaveDataSetting の設定、暗号化は設定のパスワードから作った鍵の AES.
public static class SaveDataAccessor
{
	// 暗号化ファイルの先頭: ソルト、IV の順
	private const int SALT_SIZE = 16;
	/// <summary>
	/// An encrypted file is salt (16 bytes), then IV (16 bytes), then ciphertext, so the ciphertext
	/// starts at byte 32.
	/// </summary>
	private const int IV_SIZE = 16;
	/// <summary>
	/// 32 bytes gives an AES-256 key.
	/// </summary>
	private const int KEY_SIZE = 32;
	private const int KEY_ITERATIONS = 10000;

	// 読み込んでいるセーブデータ
	private static Dictionary<Type, SaveDataBase> s_DataTable = new Dictionary<Type, SaveDataBase>();

	// セーブデータを読み込む
	// ファイルが無ければ初期化したデータにする
	// 戻り値：true（正常終了） false（エラー発生：初期化したデータになる）
	public static bool Load(Type type)
	{
		string path = GetPath(type);
		// A missing file is not an error: the type gets freshly initialized data and Load returns
		// true.
		if (!File.Exists(path))
		{
			s_DataTable[type] = CreateData(type);
			return true;
		}

		try
		{
			byte[] bytes = File.ReadAllBytes(path);
			string json = IsEncryption(type) ? Decrypt(bytes) : Encoding.UTF8.GetString(bytes);
			SaveDataBase data = (SaveDataBase)JsonMapper.ToObject(json, type);
			// Restoration runs on each parsed object before it enters the table.
			data.Restoration();
			s_DataTable[type] = data;
			return true;
		}
		catch (Exception e)
		{
			CMNDebug.LogError("SaveDataAccessor: can not load " + type.Name + ": " + e.Message);
			// Any failure in reading, decrypting, parsing or Restoration leaves fresh data in the
			// table and returns false, so callers still find data for the type.
			s_DataTable[type] = CreateData(type);
			return false;
		}
	}

	// セーブデータを保存する
	// 読み込まれていない場合は何もしない
	public static void Save(Type type)
	{
		// GetJson returns null for a type that is not in the table, and then nothing is written.
		string json = GetJson(type);
		if (json == null)
		{
			return;
		}

		string path = GetPath(type);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		byte[] bytes = IsEncryption(type) ? Encrypt(json) : Encoding.UTF8.GetBytes(json);
		File.WriteAllBytes(path, bytes);
	}

	// セーブデータを削除する（ファイルと読み込んでいるデータ）
	// 戻り値：true（正常終了） false（エラー発生）
	public static bool Delete(Type type)
	{
		// The table entry is removed first, so it is gone even if deleting the file throws.
		s_DataTable.Remove(type);
		try
		{
			string path = GetPath(type);
			if (File.Exists(path))
			{
				File.Delete(path);
			}
			return true;
		}
		catch (Exception e)
		{
			CMNDebug.LogError("SaveDataAccessor: can not delete " + type.Name + ": " + e.Message);
			return false;
		}
	}

	// 読み込んでいるセーブデータ（読み込んでいなければ null）
	public static object GetData(Type type)
	{
		SaveDataBase data;
		return s_DataTable.TryGetValue(type, out data) ? data : null;
	}

	// セーブデータを設定する（null なら読み込んでいない状態にする）
	public static void SetData(Type type, object data)
	{
		if (data == null)
		{
			s_DataTable.Remove(type);
			return;
		}
		s_DataTable[type] = (SaveDataBase)data;
	}

	// セーブデータをJSONから設定する
	public static void SetData(Type type, string json)
	{
		if (json == null)
		{
			s_DataTable.Remove(type);
			return;
		}
		s_DataTable[type] = (SaveDataBase)JsonMapper.ToObject(json, type);
	}

	// 読み込んでいるセーブデータのJSON（読み込んでいなければ null）
	// 読み戻せるものだけを書く: LitJson はクラスの public な定数も書くが、読む時には設定できないので除く
	public static string GetJson(Type type)
	{
		object data = GetData(type);
		if (data == null)
		{
			return null;
		}
		// The object is round-tripped through JsonData so members can be removed before the text
		// is produced.
		JsonData json = JsonMapper.ToObject(JsonMapper.ToJson(data));
		RemoveConstants(json, type);
		return json.ToJson();
	}

	// JSON から型（とその中の型）の定数を除く
	private static void RemoveConstants(JsonData json, Type type)
	{
		if (json == null || type == null)
		{
			return;
		}
		if (json.IsArray)
		{
			// Arrays use their element type and generic collections their first type argument. Any
			// other type gives null, which stops recursion into those items.
			Type element = type.IsArray ? type.GetElementType() : (type.IsGenericType ? type.GetGenericArguments()[0] : null);
			foreach (JsonData item in json)
			{
				RemoveConstants(item, element);
			}
			return;
		}
		if (!json.IsObject)
		{
			return;
		}
		System.Collections.IDictionary members = json;
		// Literal fields are const members. They are removed by name at this level.
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			if (field.IsLiteral)
			{
				members.Remove(field.Name);
			}
		}
		// Recurses into each public field and property present in the JSON, so nested objects lose
		// their constants too.
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (members.Contains(field.Name))
			{
				RemoveConstants(json[field.Name], field.FieldType);
			}
		}
		foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
		{
			// Indexers are skipped because they have no single member name.
			if (property.GetIndexParameters().Length == 0 && members.Contains(property.Name))
			{
				RemoveConstants(json[property.Name], property.PropertyType);
			}
		}
	}

	//----------------------------------------------------------------
	// 初期化したデータ
	private static SaveDataBase CreateData(Type type)
	{
		// The type needs a public parameterless constructor. Initialize sets the values used
		// whenever no file can be read.
		SaveDataBase data = (SaveDataBase)Activator.CreateInstance(type);
		data.Initialize();
		return data;
	}

	// セーブファイルのパス
	// 設定に無いクラスは、設定と同じ決まり（クラス名のMD5）のファイル名にする
	private static string GetPath(Type type)
	{
		// A type with no filename in SaveDataSetting gets the MD5 of its full name as 32 uppercase
		// hex digits, with the dashes that BitConverter inserts removed.
		string filename = SaveDataSetting.GetFilename(type.FullName);
		if (string.IsNullOrEmpty(filename))
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(type.FullName));
			filename = BitConverter.ToString(hash).ToUpper().Replace("-", string.Empty);
		}
		return Path.Combine(Application.persistentDataPath, SaveDataSetting.Directory, filename);
	}

	private static bool IsEncryption(Type type)
	{
		return SaveDataSetting.Encryption(type.FullName);
	}

	// パスワードとソルトから鍵を作る
	private static byte[] CreateKey(byte[] salt)
	{
		// The same password with the salt stored in the file reproduces the key, so each file can
		// carry its own salt.
		return Rfc2898DeriveBytes.Pbkdf2(SaveDataSetting.Password, salt, KEY_ITERATIONS, HashAlgorithmName.SHA256, KEY_SIZE);
	}

	// 暗号化（ソルト + IV + AES-CBC の暗号文）
	private static byte[] Encrypt(string json)
	{
		// A new random salt and IV on each save means the same JSON encrypts to different bytes
		// each time.
		byte[] salt = RandomNumberGenerator.GetBytes(SALT_SIZE);
		using (Aes aes = Aes.Create())
		{
			aes.Key = CreateKey(salt);
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(json), aes.IV);

			byte[] ret = new byte[SALT_SIZE + IV_SIZE + cipher.Length];
			Buffer.BlockCopy(salt, 0, ret, 0, SALT_SIZE);
			Buffer.BlockCopy(aes.IV, 0, ret, SALT_SIZE, IV_SIZE);
			Buffer.BlockCopy(cipher, 0, ret, SALT_SIZE + IV_SIZE, cipher.Length);
			return ret;
		}
	}

	// 復号
	private static string Decrypt(byte[] bytes)
	{
		byte[] salt = new byte[SALT_SIZE];
		byte[] iv = new byte[IV_SIZE];
		Buffer.BlockCopy(bytes, 0, salt, 0, SALT_SIZE);
		Buffer.BlockCopy(bytes, SALT_SIZE, iv, 0, IV_SIZE);
		using (Aes aes = Aes.Create())
		{
			aes.Key = CreateKey(salt);
			// Decrypts from byte 32 to the end. A file shorter than 32 bytes throws here, and Load
			// catches it.
			byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(bytes, SALT_SIZE + IV_SIZE, bytes.Length - SALT_SIZE - IV_SIZE), iv);
			return Encoding.UTF8.GetString(plain);
		}
	}
}
