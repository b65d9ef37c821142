using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// テキストデータ.
	/// The texts of each category are one TextAsset in Resources, "Text/&lt;category&gt;": one entry a
	/// line, "id&lt;TAB&gt;text", where "\n" in the text stands for a line break; empty lines and
	/// lines beginning with '#' are skipped. "Text/TextList" names the categories, one a line.
	/// Category names match without regard to case, as the engine's asset names do. A table is read
	/// on its first GetText, or by LoadTextFile. A missing entry gives "category:id", so the place
	/// of a missing text is visible.
	/// </summary>
	public static class TextData
	{
		/// <summary>
		/// 名前で引くテキスト. Their entries are keyed by the member name (e.g. "eInvalid").
		/// </summary>
		public enum ENo
		{
			eInvalid,
			eTeamSkill,
			eTeamSkillName,
			eTeamSkillLevel,
			eTeamSkillDissmilarity,
			eSkillExp,
			eMenuLevel,
			eMenuAwakeningOfTimes,
		}

		/// <summary>
		/// テキストを置くResources内のフォルダ.
		/// </summary>
		public const string RESOURCES_DIR = "Text/";

		/// <summary>
		/// カテゴリ一覧のファイル名.
		/// </summary>
		public const string LIST_NAME = "TextList";

		/// <summary>
		/// 読み込んだテーブル（カテゴリごと）.
		/// </summary>
		private static readonly Dictionary<string, Dictionary<string, string>> s_Tables = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// カテゴリ一覧（ファイル名の綴り）. Null until read.
		/// </summary>
		private static Dictionary<string, string> s_Categories = null;

		/// <summary>
		/// テキストファイルを読み込む. Every category of the list is read again, so texts of a newly
		/// placed version replace those read before.
		/// </summary>
		public static IEnumerator LoadTextFile()
		{
			s_Tables.Clear();
			s_Categories = null;
			foreach (string category in GetCategories().Values)
			{
				LoadTable(category);
			}
			yield break;
		}

		/// <summary>
		/// テキストを取得.
		/// </summary>
		public static string GetText(string category, int id)
		{
			return Find(category, id.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// テキストを取得（名前指定）.
		/// </summary>
		public static string GetText(string category, ENo no)
		{
			return Find(category, no.ToString());
		}

		private static string Find(string category, string key)
		{
			if (string.IsNullOrEmpty(category))
			{
				return key;
			}
			Dictionary<string, string> table;
			if (!s_Tables.TryGetValue(category, out table))
			{
				table = LoadTable(category);
			}
			string text;
			if (table.TryGetValue(key, out text))
			{
				return text;
			}
			return category + ":" + key;
		}

		/// <summary>
		/// カテゴリ一覧を取得（小文字化していない綴りで）.
		/// </summary>
		private static Dictionary<string, string> GetCategories()
		{
			if (s_Categories == null)
			{
				s_Categories = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				TextAsset asset = CMNResources.Load(RESOURCES_DIR + LIST_NAME, typeof(TextAsset)) as TextAsset;
				if (asset == null)
				{
					CMNDebug.LogWarning("TextData: no category list " + RESOURCES_DIR + LIST_NAME);
				}
				else
				{
					foreach (string raw in asset.text.Split('\n'))
					{
						string line = raw.Trim();
						if (line.Length > 0 && !line.StartsWith("#", StringComparison.Ordinal) && !s_Categories.ContainsKey(line))
						{
							s_Categories.Add(line, line);
						}
					}
				}
			}
			return s_Categories;
		}

		/// <summary>
		/// カテゴリのテーブルを読み込む. A category with no file gives an empty table.
		/// </summary>
		private static Dictionary<string, string> LoadTable(string category)
		{
			string fileName;
			if (!GetCategories().TryGetValue(category, out fileName))
			{
				fileName = category;
			}

			Dictionary<string, string> table = new Dictionary<string, string>();
			TextAsset asset = CMNResources.Load(RESOURCES_DIR + fileName, typeof(TextAsset)) as TextAsset;
			if (asset == null)
			{
				CMNDebug.LogWarning("TextData: no text file " + RESOURCES_DIR + fileName);
			}
			else
			{
				foreach (string raw in asset.text.Split('\n'))
				{
					string line = raw.TrimEnd('\r');
					if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
					{
						continue;
					}
					int tab = line.IndexOf('\t');
					if (tab < 0)
					{
						continue;
					}
					table[line.Substring(0, tab).Trim()] = line.Substring(tab + 1).Replace("\\n", "\n");
				}
			}
			s_Tables[category] = table;
			return table;
		}
	}
}
