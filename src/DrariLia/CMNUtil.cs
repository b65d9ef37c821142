/*
 * String helpers that fill numbered placeholders and format times and dates, prefab instantiation
 * helpers whose overloads all end in the one taking a prefab, name and parent, and a
 * reflection-based deep copy that recurses through arrays, generic lists, generic dictionaries and
 * object fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DrariLia
{
	/// <summary>
	/// 共通ユーティリティ.
	/// </summary>
	public static class CMNUtil
	{
		/// <summary>
		/// テキストの {0}, {1}… を引数で置き換える.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="args">置き換える値.</param>
		public static string StrFormat(string text, params object[] args)
		{
			if (text == null)
			{
				return string.Empty;
			}
			// Placeholders are replaced in index order, and a null argument becomes empty. For
			// example, "Lv{0}/{1}" with (3, null) gives "Lv3/".
			for (int i = 0; args != null && i < args.Length; i++)
			{
				text = text.Replace("{" + i + "}", args[i] == null ? string.Empty : args[i].ToString());
			}
			return text;
		}

		/// <summary>
		/// 経過時間のおおよその表記 (日・時間・分・秒のいちばん大きい単位).
		/// </summary>
		/// <param name="sec">秒.</param>
		public static string StrAboutTime(int sec)
		{
			// Only the largest unit is shown, and the value is truncated. For example, 90061 gives
			// "1d", 3599 gives "59m", and a negative value gives "0s".
			if (sec >= 24 * 60 * 60)
			{
				return (sec / (24 * 60 * 60)) + "d";
			}
			if (sec >= 60 * 60)
			{
				return (sec / (60 * 60)) + "h";
			}
			if (sec >= 60)
			{
				return (sec / 60) + "m";
			}
			return Math.Max(sec, 0) + "s";
		}

		/// <summary>
		/// 残り時間を 分:秒 で表記する.
		/// </summary>
		public static string StrDateTimeMS(int sec)
		{
			sec = Math.Max(sec, 0);
			// Minutes are not capped at 59. For example, 125 gives "02:05" and 3700 gives "61:40".
			return string.Format("{0:00}:{1:00}", sec / 60, sec % 60);
		}

		/// <summary>
		/// 残り時間を 時:分:秒 で表記する.
		/// </summary>
		public static string StrTimeCountHMS(int sec)
		{
			sec = Math.Max(sec, 0);
			// For example, 3725 gives "01:02:05". Negative values are clamped to "00:00:00".
			return string.Format("{0:00}:{1:00}:{2:00}", sec / 3600, sec / 60 % 60, sec % 60);
		}

		/// <summary>
		/// UNIX時間をローカルの 年/月/日 で表記する.
		/// </summary>
		public static string StrDateYMD_Local(int timestamp)
		{
			// The timestamp is taken as seconds since the Unix epoch and converted to the device's
			// local time zone before formatting.
			return DateTimeOffset.FromUnixTimeSeconds(timestamp).ToLocalTime().ToString("yyyy/MM/dd");
		}

		/// <summary>
		/// UNIX時間をローカルの 時:分 で表記する.
		/// </summary>
		public static string StrDateTimeHM_Local(int timestamp)
		{
			return DateTimeOffset.FromUnixTimeSeconds(timestamp).ToLocalTime().ToString("HH:mm");
		}

		/// <summary>
		/// プレハブを生成して名前を付ける.
		/// </summary>
		public static GameObject InstantiatePrefub(GameObject prefab, string name)
		{
			return InstantiatePrefub(prefab, name, null);
		}

		/// <summary>
		/// プレハブを生成して名前を付け、親の下に置く.
		/// </summary>
		public static GameObject InstantiatePrefub(GameObject prefab, string name, Transform parent)
		{
			if (prefab == null)
			{
				CMNDebug.LogError("InstantiatePrefub: prefab is null " + name);
				return null;
			}
			GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab);
			obj.name = name;
			if (parent != null)
			{
				// Assigning transform.parent keeps the world pose. Because of this, the prefab's
				// local position, rotation and scale are copied back, and the object takes the
				// parent's layer. With no parent, the object stays at the scene root.
				obj.transform.parent = parent;
				obj.transform.localPosition = prefab.transform.localPosition;
				obj.transform.localRotation = prefab.transform.localRotation;
				obj.transform.localScale = prefab.transform.localScale;
				obj.layer = parent.gameObject.layer;
			}
			return obj;
		}

		/// <summary>
		/// パスのプレハブをロードして生成する.
		/// </summary>
		public static GameObject InstantiatePrefub(string path, string name)
		{
			return InstantiatePrefub(path, name, null);
		}

		/// <summary>
		/// パスのプレハブをロードして生成し、親の下に置く.
		/// </summary>
		public static GameObject InstantiatePrefub(string path, string name, Transform parent)
		{
			// A failed load gives null, which reaches the error path of the prefab overload and
			// returns null.
			return InstantiatePrefub(CMNResources.Load(path) as GameObject, name, parent);
		}

		/// <summary>
		/// データを複製する (配列・リスト・クラスは中身ごと).
		/// </summary>
		public static T Copy<T>(T data)
		{
			return (T)CopyObject(data);
		}

		private static object CopyObject(object data)
		{
			// Strings, Unity objects, primitives and enums are returned as they are. Unity objects
			// are therefore shared with the original, not duplicated.
			if (data == null || data is string || data is UnityEngine.Object || data.GetType().IsPrimitive || data.GetType().IsEnum)
			{
				return data;
			}
			Type type = data.GetType();
			if (data is Array array)
			{
				// A new array of the same element type is built, and each element is deep-copied
				// into it.
				Array copyArray = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copyArray.SetValue(CopyObject(array.GetValue(i)), i);
				}
				return copyArray;
			}
			// Only generic lists and dictionaries are rebuilt, through their parameterless
			// constructor. A non-generic collection goes on to the field-copy path below.
			if (data is IList list && type.IsGenericType)
			{
				IList copyList = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
				{
					copyList.Add(CopyObject(item));
				}
				return copyList;
			}
			if (data is IDictionary dict && type.IsGenericType)
			{
				IDictionary copyDict = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry entry in dict)
				{
					copyDict.Add(CopyObject(entry.Key), CopyObject(entry.Value));
				}
				return copyDict;
			}
			// The copy is created without running a constructor. Then each class in the hierarchy
			// is walked, and its declared fields, private ones included, are copied recursively.
			// DeclaredOnly makes sure each field is visited only once.
			object copy = RuntimeHelpers.GetUninitializedObject(type);
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					field.SetValue(copy, CopyObject(field.GetValue(data)));
				}
			}
			return copy;
		}
	}
}
