/*
 * Keeps the save-data configuration: a directory, a password, and a list that pairs class names
 * with file names and an encryption flag. The static members read the shared instance and return
 * empty, null or false when no instance exists. The instance members edit this object's fields
 * directly. New entries get a file name derived by hashing the class name, and lookups by class
 * name use the first matching entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

//====================================================================
/// <summary>
/// セーブデータのセットー―揃えクラス
/// </summary>
public class SaveDataSetting : CMNScriptableObject<SaveDataSetting>
{
	/**
	 * データクラス
	 */
	[System.Serializable]
	public class DataInfo
	{
		public DataInfo(string classname, string filename, bool encryption)
		{
			this.classname = classname;
			this.filename = filename;
			this.encryption = encryption;
		}
		
		public string classname;
		public string filename;
		public bool encryption;
	}
	
	[SerializeField] private string directory = string.Empty;		//ディレクトリ
	[SerializeField] private string password = string.Empty;		//パスワード
	[SerializeField] private List<DataInfo> dataList = new List<DataInfo>();		//クラス情報


	//ディレクトリ名
	public static string Directory{ get{ return (CMNScriptableObject<SaveDataSetting>.Instance == null) ? string.Empty : CMNScriptableObject<SaveDataSetting>.Instance.directory; } }
	//パスワード名
	public static string Password{ get{ return (CMNScriptableObject<SaveDataSetting>.Instance == null) ? string.Empty : CMNScriptableObject<SaveDataSetting>.Instance.password; } }

	//データタイプ
	public static Type[] GetDataType()
	{
		// Type.GetType leaves null in the slot of any class name it cannot resolve. The array
		// stays index-aligned with the one from GetFilename().
		if(CMNScriptableObject<SaveDataSetting>.Instance == null)
			return null;

		Type[] ret = new Type[CMNScriptableObject<SaveDataSetting>.Instance.dataList.Count];
		for(int i = 0, count = ret.Length; i < count; i++)
			ret[i] = Type.GetType(CMNScriptableObject<SaveDataSetting>.Instance.dataList[i].classname);
		
		return ret;
	}

	//ネーム取得
	public static string[] GetFilename()
	{
		if(CMNScriptableObject<SaveDataSetting>.Instance == null)
			return null;
	
		string[] ret = new string[CMNScriptableObject<SaveDataSetting>.Instance.dataList.Count];
		for(int i = 0, count = ret.Length; i < count; i++)
			ret[i] = CMNScriptableObject<SaveDataSetting>.Instance.dataList[i].filename;
		
		return ret;
	}

	//ネーム取得
	public static string GetFilename(string classname)
	{
		if(CMNScriptableObject<SaveDataSetting>.Instance == null)
			return null;
		
		// With duplicate class names, only the first entry's file name is returned. Null means
		// there is no matching entry or no instance.
		foreach(DataInfo data in CMNScriptableObject<SaveDataSetting>.Instance.dataList)
		{
			if(data.classname == classname)
				return data.filename;
		}

		return null;
	}

	//データ存在確認
	public static bool Exist(string classname)
	{
		if(CMNScriptableObject<SaveDataSetting>.Instance == null)
			return false;

		foreach(DataInfo data in CMNScriptableObject<SaveDataSetting>.Instance.dataList)
		{
			if(data.classname == classname)
				return true;
		}

		return false;
	}

	//暗号化確認
	public static bool Encryption(string classname)
	{
		if(CMNScriptableObject<SaveDataSetting>.Instance == null)
			return false;
		
		// A class with no entry reads as unencrypted, the same as an entry whose flag is false.
		foreach(DataInfo data in CMNScriptableObject<SaveDataSetting>.Instance.dataList)
		{
			if(data.classname == classname)
				return data.encryption;
		}
		
		return false;
	}

	//----------------------------------------------------------------
	//使用ゲッター
	public string _Directory				{ get { return this.directory; } set { this.directory = value; } }
	public string _Password					{ get { return this.password; } set { this.password = value; } }
	public List<DataInfo> _DataList			{ get { return this.dataList; } set { this.dataList = value; } }

	//クラス所持確認
	public bool HasClass(string classname)
	{
		// Checks this instance's list, unlike Exist, which goes through the shared instance and
		// returns false when that instance is missing.
		foreach(DataInfo data in dataList)
		{
			if(data.classname == classname)
				return true;
		}

		return false;
	}

	//クラス計上
	public void AddClass(string classname)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(classname);
		// The file name is the MD5 hash of the class name's UTF-8 bytes, written as upper-case hex
		// with the dashes removed. It is always 32 characters long, and the same class name always
		// gives the same file name.
		string filename = System.BitConverter.ToString(MD5.Create().ComputeHash(bytes)).ToUpper().Replace("-", string.Empty);
		
		// No HasClass check is made here, so adding the same name twice creates two entries with
		// the same file name. Encryption starts off.
		dataList.Add(new DataInfo(classname, filename, false));
	}

	//クラスの破棄
	public void RemoveClass(string classname)
	{
		foreach(DataInfo data in dataList)
		{
			if(data.classname == classname)
			{
				// The break is required because removing from the list inside foreach would make
				// the next iteration throw InvalidOperationException. Only the first matching
				// entry is removed, and an unknown name changes nothing.
				dataList.Remove(data);
				break;
			}
		}
	}
}
