/*
 * Holds tutorial command lists, edited as an array of named entries, and after Unity deserializes
 * the asset it indexes them into a dictionary keyed by name. GetCommandData looks a name up there
 * and returns null when the name is absent.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DrariLia;

// Tutorial設定
public class TutorialSetting : CMNScriptableObject<TutorialSetting>, ISerializationCallbackReceiver
{
#region クラス定義
	/// <summary>
	/// チュートリアルコマンド
	/// </summary>
	[Serializable]
	public class TutorialCommand
	{
		public int				type;					// 実行判定種別
		public string[] 		values = new string[0];	// 実行判定値
	}

	/// <summary>
	/// チュートリアルデータ
	/// </summary>
	[Serializable]
	public class SerializableTutorialData
	{
		[DisplayName("データ管理名")]
		public string name = string.Empty;
		[DisplayName("コマンド一覧")]
		public TutorialCommand[] commands      = new TutorialCommand[0];
	};
#endregion // クラス定義
	
#region インスペクター設定
	// シリアライズデータ
    [SerializeField]
	private SerializableTutorialData[]				m_SerializeData;
	
	// 名前ごとのコマンド一覧
	private Dictionary<string, TutorialCommand[]>	m_TutorialData;
#endregion // インスペクター設定

	// ------------------------------------------------------------------------
	/// <summary>
	/// コマンド一覧を取得
	/// </summary>
	public TutorialCommand[] GetCommandData( string name )
	{
		if( m_TutorialData.ContainsKey(name) == true )
		{
			return m_TutorialData[name];
		}
		return null;
	}
	
	/// <summary>
	/// シリアライズ直前に呼ばれる
	/// </summary>
	public void OnBeforeSerialize()
	{
	}

	/// <summary>
	/// シリアライズ直後に呼ばれる
	/// </summary>
	public void OnAfterDeserialize()
	{
		// With no serialized array, the dictionary is left as it was.
		if(m_SerializeData != null)
		{
			if(m_TutorialData == null)
			{
				m_TutorialData = new Dictionary<string, TutorialCommand[]>();
			}
			// The dictionary is rebuilt from scratch after each deserialization, so removed or
			// renamed entries drop out; a duplicate name makes Add throw.
			m_TutorialData.Clear();

			foreach(SerializableTutorialData data in m_SerializeData)
			{
				m_TutorialData.Add(data.name, data.commands);
			}
		}
	}
}
