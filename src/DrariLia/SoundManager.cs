using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// サウンド管理.
	/// Loads sounds by name from Resources, at "Sounds/&lt;SoundType&gt;/&lt;name&gt;" (e.g.
	/// "Sounds/BGM/everyday_theme", "Sounds/SE/achievement"), and keeps what it loaded.
	/// </summary>
	public class SoundManager
	{
		/// <summary>
		/// サウンドを置くResources内のフォルダ.
		/// </summary>
		public const string RESOURCES_DIR = "Sounds/";

		/// <summary>
		/// 名前だけで探すときのタイプの順.
		/// </summary>
		private static readonly SoundType[] SEARCH_ORDER = { SoundType.BGM, SoundType.SE, SoundType.VOICE, SoundType.OneShot };

		private static SoundManager s_Instance = null;

		/// <summary>
		/// 読み込んだサウンド（タイプごと、名前順）.
		/// </summary>
		private readonly Dictionary<SoundType, Dictionary<string, SoundData>> m_DataList = new Dictionary<SoundType, Dictionary<string, SoundData>>();

		/// <summary>
		/// 見つからなかったサウンドのパス（警告は一度だけ）.
		/// </summary>
		private readonly HashSet<string> m_MissingList = new HashSet<string>();

		/// <summary>
		/// インスタンスを取得.
		/// </summary>
		public static SoundManager Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new SoundManager();
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// 読み込み済みのサウンドを名前で取得. Null when it has not been loaded.
		/// </summary>
		public SoundData GetData(string name)
		{
			foreach (SoundType type in SEARCH_ORDER)
			{
				SoundData data = GetData(name, type);
				if (data != null)
				{
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// 読み込み済みのサウンドを取得. Null when it has not been loaded.
		/// </summary>
		public SoundData GetData(string name, SoundType type)
		{
			Dictionary<string, SoundData> list;
			SoundData data;
			if (name != null && m_DataList.TryGetValue(type, out list) && list.TryGetValue(name, out data))
			{
				return data;
			}
			return null;
		}

		/// <summary>
		/// サウンドのResources内のパス. Null for SoundType.Unknown.
		/// </summary>
		public static string GetPath(string name, SoundType type)
		{
			if (string.IsNullOrEmpty(name) || type == SoundType.Unknown)
			{
				return null;
			}
			return RESOURCES_DIR + type.ToString() + "/" + name;
		}

		/// <summary>
		/// サウンドを取得（未読み込みなら読み込む）. Null when there is no such sound.
		/// </summary>
		public static SoundData GetSoundData(string name, SoundType type)
		{
			SoundData data = Instance.GetData(name, type);
			if (data == null)
			{
				data = Instance.Load(name, type, true);
			}
			return data;
		}

		/// <summary>
		/// サウンドを名前だけで取得. What is loaded comes first; otherwise each type is tried in turn.
		/// </summary>
		public static SoundData GetSoundData(string name)
		{
			SoundData data = Instance.GetData(name);
			foreach (SoundType type in SEARCH_ORDER)
			{
				if (data != null)
				{
					break;
				}
				data = Instance.Load(name, type, false);
			}
			if (data == null && name != null && Instance.m_MissingList.Add(name))
			{
				CMNDebug.LogWarning("SoundManager: no sound " + name);
			}
			return data;
		}

		/// <summary>
		/// サウンドを非同期に取得し、読み込めたらcallbackに渡す.
		/// </summary>
		public static IEnumerator yieldGetSoundData(string name, SoundType type, Action<SoundData> callback)
		{
			SoundData data = Instance.GetData(name, type);
			if (data == null)
			{
				// The clip arrives a frame later, as an asynchronous load would.
				yield return null;
				data = Instance.Load(name, type, true);
			}
			if (data != null && callback != null)
			{
				callback(data);
			}
		}

		/// <summary>
		/// サウンドを読み込んで登録. Null when there is no such sound (warned once when warn is set).
		/// </summary>
		private SoundData Load(string name, SoundType type, bool warn)
		{
			string path = GetPath(name, type);
			if (path == null)
			{
				return null;
			}
			AudioClip clip = CMNResources.Load(path, typeof(AudioClip)) as AudioClip;
			if (clip == null)
			{
				if (warn && m_MissingList.Add(path))
				{
					CMNDebug.LogWarning("SoundManager: no sound " + path);
				}
				return null;
			}

			SoundData data = new SoundData(name, type, clip, 1.0f);
			Dictionary<string, SoundData> list;
			if (!m_DataList.TryGetValue(type, out list))
			{
				list = new Dictionary<string, SoundData>();
				m_DataList.Add(type, list);
			}
			list[name] = data;
			return data;
		}
	}
}
