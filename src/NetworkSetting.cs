using System.Collections.Generic;
using UnityEngine;

//====================================================================
/// <summary>
/// 通信設定クラス
/// </summary>
public class NetworkSetting : CMNScriptableObject<NetworkSetting>
{
	/// <summary>
	/// 通信中表示のプレハブ
	/// </summary>
	[DisplayName("通信中表示のプレハブ")] public GameObject connectionView;

	/// <summary>
	/// タイムアウトの秒数
	/// </summary>
	[Tooltip("0以下の場合はタイムアウトしません。")]
	[DisplayName("タイムアウトまでの秒数")]
	public float timeout = 0.0f;

	/// <summary>
	/// スマフォ/オンラインサーバ用
	/// </summary>
	[BeginGroup("使用する接続先")]
	[SerializeField][DisplayName("Android/iOS")]
	private ConnectServerData m_SmartPhoneServerData;

	/// <summary>
	/// StandAlone/オンラインサーバ用
	/// </summary>
	[SerializeField][DisplayName("Standalone")]
	private ConnectServerData m_StandaloneServerData;

	/// <summary>
	/// エディタ実行時
	/// </summary>
	[DisplayName("Editor")]
	[SerializeField][EndGroup]
	private DrawInfoForEditor m_EditorServerData;
	
	/// <summary>
	/// 接続情報一覧
	/// </summary>
	[SerializeField][DisplayName("接続情報一覧")]
	private List<NamedNetworkInfo> m_NetworkInfoList = new List<NamedNetworkInfo>();
	
	//----------------------------------------------------------------
	/// <summary>
	/// 通信情報取得
	/// </summary>
	public List<NamedNetworkInfo> NetworkInfoList		{ get { return m_NetworkInfoList; } }
	/// <summary>
	/// 使用する接続情報
	/// </summary>
	public NetworkInfo useNetworkInfo					{ get { NamedNetworkInfo network = this.useNetwork; return (network == null) ? null : network.info; } }
	/// <summary>
	/// 使用する接続情報名前
	/// </summary>
	public string useNetworkName						{ get { NamedNetworkInfo network = this.useNetwork; return (network == null) ? null : network.name; } }
	/// <summary>
	/// 使用する接続情報
	/// </summary>
	private NamedNetworkInfo useNetwork					
	{
		// Resolved again on every read, so a call to ChangeConnectServer takes effect at the next
		// access without any cache to clear.
		get 
		{ 
			int idx = -1;
			
			// The entry for the current platform is read, using the debug index when BUILD_DEBUG
			// is defined and the release index otherwise.
			ConnectServerData data = this.activeServerData;
#if BUILD_DEBUG
			idx = data.debugConnectServerIdx;
#else
			idx = data.connectServerIdx;
#endif
			
			// An index of -1 (the default) or one past the end of the list after entries were
			// removed both fall through to the warning.
			if(0 <= idx && idx < m_NetworkInfoList.Count)
				return m_NetworkInfoList[idx];
			
			CMNDebug.LogWarning("使用する接続情報が見つかりません。 idx=" + idx + " dataNum=" + m_NetworkInfoList.Count);
			
			// Callers of useNetworkInfo and useNetworkName get null in this case, so they must
			// handle a missing connection.
			return null;
		}
	}

	/// <summary>
	/// 現在のプラットフォームの接続先サーバのデータ
	/// </summary>
	private ConnectServerData activeServerData
	{
		get
		{
#if UNITY_STANDALONE
			return m_StandaloneServerData;
#else
			return m_SmartPhoneServerData;
#endif
		}
	}

	//----------------------------------------------------------------
	/// <summary>
	/// 同一ゲーム環境からなるサーバに接続先を変更します
	/// </summary>
	public bool ChangeConnectServer(string env_name)
	{
		//変更先を調べる
		int idx = -1;

		// The first entry whose name matches wins, so with duplicate names the later entries can
		// never be selected.
		for(int i = 0, iMax = m_NetworkInfoList.Count; i < iMax; i++)
		{
			if(m_NetworkInfoList[i].name == env_name)
			{
				idx = i;
				break;
			}
		}

		// On no match the current index is left as it was and false is returned.
		if(idx >= 0)
		{
			// This changes the in-memory asset; in the editor that can persist into the saved
			// asset.
#if BUILD_DEBUG
			this.activeServerData.debugConnectServerIdx = idx;
#else
			this.activeServerData.connectServerIdx = idx;
#endif
			return true;
		}
		
		return false;
	}

	//----------------------------------------------------------------
	/// <summary>
	/// 通信情報
	/// </summary>
	[System.Serializable]
	public class NetworkInfo
	{
		/// <summary>
		/// アプリケーションサーバ
		/// </summary>
		[DisplayName("アプリケーションサーバ")]
		public string appUrl = "http://";
		
		/// <summary>
		/// リソースサーバ
		/// </summary>
		[DisplayName("リソースサーバ")]
		public string resUrl = "http://";
	}

	/// <summary>
	/// 名前付き通信情報
	/// </summary>
	[System.Serializable]
	public class NamedNetworkInfo
	{
		/// <summary>
		/// 名前 
		/// </summary>
		public string name = string.Empty;
		
		/// <summary>
		/// 通信情報
		/// </summary>
		[DisplayName("接続情報")]
		public NetworkInfo info = new NetworkInfo();
	}
	
	//----------------------------------------------------------------
	/// <summary>
	/// 接続先サーバのデータ
	/// </summary>
	[System.Serializable]
	private class ConnectServerData
	{
		/// <summary>
		/// ダミーリクエストを使用する
		/// </summary>
		[DisplayName("ダミーリクエストを使用する")]
		public bool useDummyRequest = false;

		/// <summary>
		/// リリース時の接続先インデックス
		/// </summary>
		[CallFunction("~/DrawConnectServerName", false, false)]
		[DisplayName("リリース時")]
		public int connectServerIdx = -1;
		
		/// <summary>
		/// デバッグ時の接続先インデックス
		/// </summary>
		[CallFunction("~/DrawConnectServerName", false, true)]
		[DisplayName("デバッグ時")]
		[Tooltip("BUILD_DEBUG が定義されている状態をデバッグ時としています。")]
		public int debugConnectServerIdx = -1;
	}
	
	//----------------------------------------------------------------
	/// <summary>
	/// エディタでの実行時に接続先情報を表示するためだけのクラス
	/// </summary>
	[System.Serializable]
	private class DrawInfoForEditor
	{
		/**
		 * エディタ表示用
		 */
		[CallFunction("DrawInfo", false)]
		public int __dummy;
		//表示用
		private void DrawInfo(AttributeVariable variable){}
	}
}
