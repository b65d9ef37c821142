using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;

namespace DrariLia
{
	/// <summary>
	/// シーン基底.
	/// </summary>
	public abstract class SceneBase : CMNBehaviour
	{
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <value>The instance.</value>
		public static SceneBase Instance{
			// Holds the most recently awakened scene; the field is never cleared when a scene is
			// destroyed.
			get{
				return instance;
			}
		}
		/// <summary>
		/// The instance.
		/// </summary>
		private static SceneBase instance = null;
		
		/// <summary>
		/// The u I root.
		/// </summary>
		[HideInInspector]
		public UIRoot m_UIRoot;
		
		/// <summary>
		/// The m_ exit enable.
		/// </summary>
		protected static bool m_ExitEnable = false;
		
		/// <summary>
		/// Gos the exit.
		/// </summary>
		public static void goExit()
		{
			// Application.Quit is called by the next Update of any scene.
			m_ExitEnable = true;
		}
		
		/// <summary>
		/// 履歴情報.
		/// </summary>
		private static List<HistoryData> m_HistoryList = new List<HistoryData>();
		
		/// <summary>
		/// 履歴出力実装モード.
		/// </summary>
		public enum HISTORY_MODE
		{
			SCENE,
			MENU,
		}
		
		/// <summary>
		/// 履歴情報.
		/// </summary>
		public struct HistoryData
		{
			public string name;
			public object param;
			public HISTORY_MODE mode;
			
			public HistoryData(string _name, object _param, HISTORY_MODE _mode = HISTORY_MODE.SCENE)
			{
				name = _name;
				param = _param;
				mode = _mode;
			}
		}
		
		/// <summary>
		/// 指定した情報をシステム上限セットする.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		/// <param name="sceneParam">Scene parameter.</param>
		/// <param name="mode">Mode.</param>
		protected void AddHistory(string sceneName, object sceneParam, HISTORY_MODE mode = HISTORY_MODE.SCENE)
		{
			m_HistoryList.Add(new HistoryData(sceneName, sceneParam, mode));
		}
		
		/// <summary>
		/// シニアに積んでいる情報を削除する.
		/// </summary>
		protected void DeleteHistory()
		{
			if(m_HistoryList.Count > 0){
				m_HistoryList.RemoveAt(m_HistoryList.Count-1);
			}
		}
		
		/// <summary>
		/// 持っている最新の情報を取得.
		/// </summary>
		/// <returns>The history.</returns>
		protected HistoryData GetHistory()
		{
			if(m_HistoryList.Count > 0){
				return m_HistoryList[m_HistoryList.Count-1];
			}
			// With an empty history this returns an entry with an empty name and a null param, not
			// an exception.
			return new HistoryData(string.Empty, null);
		}
		
		/// <summary>
		/// 持っている一つ前の情報を取得.
		/// </summary>
		/// <returns>The before history.</returns>
		protected HistoryData GetBeforeHistory()
		{
			if(m_HistoryList.Count > 1){
				return m_HistoryList[m_HistoryList.Count-2];
			}
			return new HistoryData(string.Empty, null);
		}
		
		/// <summary>
		/// 情報をすべてクリアする.
		/// </summary>
		protected void ClearHistory()
		{
			m_HistoryList.Clear();
		}
		
		/// <summary>
		/// 持っているすべての情報を取得する.
		/// </summary>
		/// <returns>The all history.</returns>
		protected List<HistoryData> GetAllHistory()
		{
			// The live list is returned, so changes made by callers alter the history.
			return m_HistoryList;
		}
		
		/// <summary>
		/// 更新.
		/// </summary>
		public virtual void Update()
		{
			if (m_ExitEnable) {
				Application.Quit ();
			}
		}
		
		/// <summary>
		/// シーンを切り替える
		/// </summary>
		/// <returns>The scene.</returns>
		/// <param name="sceneName">Scene name of application</param>
		public abstract void ChangeScene(string sceneName, object sceneParam = null, bool fadeEnable = true, bool historyEnable = true);
		
		/// <summary>
		/// Backs the scene.
		/// </summary>
		/// <param name="fadeEnable">If set to <c>true</c> fade enable.</param>
		public abstract void ChangeBackScene(bool fadeEnable = true);
		
		/// <summary>
		/// Backs the history.
		/// </summary>
		/// <param name="fadeEnable">If set to <c>true</c> fade enable.</param>
		public abstract void ChangeBackHistory(bool fadeEnable = true);
		
		/// <summary>
		/// Gets the transform.
		/// </summary>
		/// <returns>The transform.</returns>
		public abstract Transform GetSceneTransform();
		
		/// <summary>
		/// Bs the G camera.
		/// </summary>
		/// <returns>The G camera.</returns>
		public abstract Camera BGCamera();
		
		/// <summary>
		/// Us the I camera.
		/// </summary>
		/// <returns>The I camera.</returns>
		public abstract Camera UICamera();
		
		/// <summary>
		/// Fs the camera.
		/// </summary>
		/// <returns>The camera.</returns>
		public abstract Camera FrontCamera();
		
		/// <summary>
		/// Bs the G panel.
		/// </summary>
		/// <returns>The G panel.</returns>
		public abstract GameObject BGPanel();
		
		/// <summary>
		/// Us the I panel.
		/// </summary>
		/// <returns>The I panel.</returns>
		public abstract GameObject UIPanel();
		
		/// <summary>
		/// Fs the panel.
		/// </summary>
		/// <returns>The panel.</returns>
		public abstract GameObject FrontPanel();
		
		/// <summary>
		/// Called after scene is loaded after ImageData.
		/// </summary>
		/// <returns>IEnumerator</returns>
		public abstract IEnumerator RequestWait();
		
		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected virtual void Awake()
		{
			instance = this;
			
			m_UIRoot = GetComponentInChildren<UIRoot>();
		}

		/// <summary>
		/// Texture Data.
		/// </summary>
		protected CMNCache m_TextureCache = new CMNCache();
		
		/// <summary>
		/// 同時に切り替えるテクスチャの制限枚数.
		/// </summary>
		private const int MAX_CHANGE_TEX_NUM = 3;
		
		public class ChangeTextureData
		{
			public UITexture tex;
			public string path;
			public GameObject gmoCol;
			
			public ChangeTextureData(UITexture _tex, string _path, GameObject _gmo) {
				tex = _tex;
				path = _path;
				gmoCol = _gmo;
			}
			public ChangeTextureData(string _path) {
				path = _path;
			}
		}
		
		/// <summary>
		/// 切り替え中のテクスチャリスト.
		/// </summary>
		private List<ChangeTextureData> m_ChangeTextureList = new List<ChangeTextureData>();

		public enum UseTextureStatus
		{
			/// <summary>
			/// ロード待ち.
			/// </summary>
			eWaitLoad,
			/// <summary>
			/// ロード中.
			/// </summary>
			eLoading,
			/// <summary>
			/// ロード完了.
			/// </summary>
			eLoaded,
			/// <summary>
			/// 解放待ち.
			/// </summary>
			eWaitUnload,
		}

		public class UseTextureData
		{
			public string path;
			public string bundle_name;

			public UseTextureData(UITexture _texture, string _path) {
				path = _path;
				texture = _texture;
				bundle_name = CMNResources.GetBundleName(_path);
				status = UseTextureStatus.eWaitLoad;
				unuse = false;
			}

			public UITexture texture;
			public UseTextureStatus status;
			public bool unuse;
		};

		/// <summary>
		/// 利用中のテクスチャリスト.
		/// </summary>
		private List<UseTextureData> m_UseTextureList = new List<UseTextureData>();

		/// <summary>
		/// 指定したテクスチャを取得.
		/// </summary>
		/// <param name='name'>バンドル名の 「.」以前の文字列と一致する"テクスチャ名"</param>
		public Texture2D GetTexture(string name) {
			return m_TextureCache.Search(name) as Texture2D;
		}

		/// <summary>
		/// テクスチャを指定箇所へセットする.
		/// </summary>
		public void SetTexture(GameObject gmo, Texture2D tex) {
			if(gmo != null)
			{
				SetTexture(gmo.GetComponent<UITexture>(), tex);
			}
		}
		/// <summary>
		/// テクスチャを指定箇所へセットする.
		/// </summary>
		public void SetTexture(UITexture uiTexture, Texture2D tex) {
			if(uiTexture != null)
			{
				uiTexture.mainTexture = tex;
				if(uiTexture.material != null)
				{
					uiTexture.material.mainTexture = tex;
				}
			}
			if(tex != null)
			{
				m_TextureCache.Set(tex.name, tex);
			}
		}
		/// <summary>
		/// テクスチャを指定箇所へセットする.
		/// </summary>
		public void SetTexture(Material mat, Texture2D tex) {
			if(mat != null)
			{
				mat.mainTexture = tex;
			}
			if(tex != null)
			{
				m_TextureCache.Set(tex.name, tex);
			}
		}

		/// <summary>
		/// 指定パスのテクスチャへの切り替え.
		/// </summary>
		public bool ChangeTexture(GameObject gmo, string texName) {
			if(gmo != null)
			{
				return ChangeTexture(gmo.GetComponent<UITexture>(), texName);
			}
			return false;
		}
		/// <summary>
		/// 指定パスのテクスチャへの切り替え.
		/// </summary>
		public bool ChangeTexture(UITexture uiTexture, string path) {
			if(string.IsNullOrEmpty(path))
			{
				SetTexture(uiTexture, null);
				return true;
			}
			if(uiTexture != null)
			{
				bool retry = true;
				
				Texture2D tex = null;
				
				string tex_name;
				int index = path.LastIndexOf("/");
				if(index >= 0)
				{
					tex_name = path.Substring(index+1, path.Length-(index+1) );
				}else
				{
					tex_name = path;
				}

				tex = m_TextureCache.Search(tex_name) as Texture2D;
				
				if (tex == null) 
				{
					tex = CMNResources.Load (path, typeof(Texture2D)) as Texture2D;
					
					if(tex == null)
					{
						// This cancels any earlier load still running on this texture and drops
						// its queue entry, so the newest path wins.
						uiTexture.StopAllCoroutines();

						m_ChangeTextureList.RemoveAll( delegate(ChangeTextureData s) { return s.tex == uiTexture; } );
						if(uiTexture.gameObject.activeInHierarchy)
						{
							uiTexture.enabled=true;
							// A coroutine cannot start on an inactive object, so it runs on the
							// texture's object when that is active and on the scene otherwise.
							uiTexture.StartCoroutine(yieldChangeTexture(uiTexture, path, uiTexture.gameObject));
						}else
						{
							StartCoroutine(yieldChangeTexture(uiTexture, path, gameObject));
						}
					}else
					{
						tex.name = tex_name;
						SetTexture(uiTexture, tex);
					}
					
				} else {
					SetTexture(uiTexture, tex);
				}
				
				// This returns true for a cache hit, a synchronous load and a queued asynchronous
				// load alike.
				return retry;
			}
			return false;
		}
		/// <summary>
		/// 指定パスのテクスチャへの切り替え.
		/// </summary>
		public bool ChangeTexture(Material mat, string path) {
			if(string.IsNullOrEmpty(path))
			{
				SetTexture(mat, null);
				return true;
			}
			if(mat != null)
			{
				bool retry = true;
				
				Texture2D tex = null;
				
				string tex_name;
				int index = path.LastIndexOf("/");
				if(index >= 0)
				{
					tex_name = path.Substring(index+1, path.Length-(index+1) );
				}else
				{
					tex_name = path;
				}
				
				tex = m_TextureCache.Search(tex_name) as Texture2D;
				
				if (tex == null) 
				{
					tex = CMNResources.Load (path, typeof(Texture2D)) as Texture2D;
					
					if(tex == null)
					{
						StartCoroutine(yieldChangeTexture(mat, path));
					}else
					{
						tex.name = tex_name;
						SetTexture(mat, tex);
					}
					
				} else {
					SetTexture(mat, tex);
				}
				
				return retry;
			}
			return false;
		}
		
		/// <summary>
		/// キャッシュした全てのテクスチャを削除する
		/// </summary>
		public void ClearCacheTexture() {
			m_TextureCache.Clear();
	        ClearChangeTexture();
		}
		
		/// <summary>
		/// キャッシュしたテクスチャを削除する
		/// </summary>
		/// <param name='path'>テクスチャのパス</param>
		public void ClearCacheTexture(string path) {
			string tex_name;
			int index = path.LastIndexOf("/");
			if(index >= 0)
			{
				tex_name = path.Substring(index+1, path.Length-(index+1) );
			}else
			{
				tex_name = path;
			}

			m_TextureCache.Remove(tex_name);
		}
		
		/// <summary>
		/// 指定パスのテクスチャへの変更
		/// </summary>
		public IEnumerator yieldChangeTexture (UITexture uiTexture, string path, GameObject obj) {
			if(path == null)
			{
				SetTexture(uiTexture, null);
				yield break;
			}

			// Waiting on the count before adding keeps the number of entries at or below
			// MAX_CHANGE_TEX_NUM.
			while(m_ChangeTextureList.Count >= MAX_CHANGE_TEX_NUM)
			{
				yield return null;
			}

			m_ChangeTextureList.Add(new ChangeTextureData(uiTexture, path, obj));

			// While the load is pending, disabling the texture removes its entry and enabling it
			// again restarts the change.
			uiTexture.onEnable = OnEnableChangeTexture;
			uiTexture.onDisable = OnDisableChangeTexture;
			
			yield return null;
			// If the entry was removed during the frame that was just yielded, by a newer
			// ChangeTexture or by a disable, this load gives up.
			if(m_ChangeTextureList.Find(delegate(ChangeTextureData s) { return s.tex == uiTexture; } ) == null)
			{
				uiTexture.onEnable = null;
				uiTexture.onDisable = null;
				yield break;	//すでにテクスチャの変更が指定されている場合はキャンセル
			}

			Texture2D tex = null;
			yield return StartCoroutine(CMNResources.yieldLoad<Texture2D> (this, path, delegate(Texture2D _tex) { tex=_tex; }) );
			
			if(tex != null)
			{
				SetTexture(uiTexture, tex);
			}else
			{
				CMNDebug.Log("Error Texture Change No File: " + path);
			}

			uiTexture.onEnable = null;
			uiTexture.onDisable = null;
			m_ChangeTextureList.RemoveAll( delegate(ChangeTextureData s) { return s.tex == uiTexture; } );
		}
		
		/// <summary>
		/// Ons the enable change texture.
		/// </summary>
		/// <param name="uiTexture">UI texture.</param>
		private void OnEnableChangeTexture(UITexture uiTexture)
		{
			ChangeTextureData changeTex = m_ChangeTextureList.Find(delegate(ChangeTextureData s) { return s.tex == uiTexture; } );
			
			m_ChangeTextureList.RemoveAll( delegate(ChangeTextureData s) { return s.tex == uiTexture; } );
			
			if(changeTex != null)
			{
				ChangeTexture(uiTexture, changeTex.path);
			}
		}
		
		/// <summary>
		/// Ons the disable change texture.
		/// </summary>
		/// <param name="uiTexture">UI texture.</param>
		private void OnDisableChangeTexture(UITexture uiTexture)
		{
			ChangeTextureData changeTex = m_ChangeTextureList.Find(delegate(ChangeTextureData s) { return s.tex == uiTexture; } );
			m_ChangeTextureList.RemoveAll( delegate(ChangeTextureData s) { return s.tex == uiTexture; } );
			if(changeTex != null)
			{
				uiTexture.onEnable = delegate(UITexture t) { t.onEnable = null; ChangeTexture(t, changeTex.path); };
			}
		}

		public IEnumerator yieldChangeTexture (Material mat, string path) {
			if(path == null)
			{
				SetTexture(mat, null);
				yield break;
			}
			
			while(m_ChangeTextureList.Count >= MAX_CHANGE_TEX_NUM)
			{
				yield return null;
			}

			m_ChangeTextureList.Add(new ChangeTextureData(path));

			// The result is read from CMNResources.GetObject right after the load, which relies on
			// no other load overwriting it in between.
			yield return StartCoroutine(CMNResources.yieldLoad(this, path, typeof(Texture2D)));
			Texture2D tex = CMNResources.GetObject() as Texture2D;
			
			if(tex != null)
			{
				SetTexture(mat, (Texture2D)tex);
			}else
			{
				CMNDebug.Log("Error Texture Change No File: " + path);
			}


			// Entries are matched by path here, so two material loads of the same path both leave
			// the list when either one finishes.
			m_ChangeTextureList.RemoveAll( delegate(ChangeTextureData s) { return s.path == path; } );
		}
		
		/// <summary>
		/// Registers the use texture list.
		/// </summary>
		/// <returns>The use texture list.</returns>
		/// <param name="_tex">_tex.</param>
		/// <param name="_path">Path.</param>
		public UseTextureData RegisterUseTextureList(UITexture _tex, string _path)
		{
			UseTextureData[] findIndexs = m_UseTextureList.FindAll(delegate (UseTextureData x) {
				return (x.texture == _tex);
			}).ToArray ();

			//過去に登録した物は未使用に設定して残す
			if(findIndexs != null && findIndexs.Length > 0)
			{
				foreach(UseTextureData findIndex in findIndexs)
				{
					// Earlier entries for the same UITexture are kept but marked unused, so a load
					// that is still running discards its result.
					findIndex.unuse = true;
					if(findIndex.status == UseTextureStatus.eLoaded)
					{
						findIndex.status = UseTextureStatus.eWaitUnload;
					}
				}
			}

			UseTextureData newData = new UseTextureData (_tex, _path);
			m_UseTextureList.Add (newData);

			List<string> bundleNames = new List<string> ();
			foreach(var use in m_UseTextureList)
			{
				//未使用、解放待ちで同一バンドルのテクスチャが使用中でなく、まだ解放していないバンドル
				if(use.unuse && use.status == SceneBase.UseTextureStatus.eWaitUnload && !CheckUseTexture(use.path) && !bundleNames.Contains(use.bundle_name)) 
				{
					CMNResources.UnloadPath(use.path);
					bundleNames.Add(use.bundle_name);
				}
			}

			m_UseTextureList.RemoveAll (delegate(UseTextureData x) {
				return (x.unuse && x.status == SceneBase.UseTextureStatus.eWaitUnload);
			});

			return newData;
		}

		/// <summary>
		/// Changes the list item texture.
		/// </summary>
		/// <param name="_tex">_tex.</param>
		/// <param name="_path">Path.</param>
		public void ChangeListItemTexture(UITexture _tex, string _path)
		{
			UseTextureData newData = RegisterUseTextureList (_tex, _path);

			StartCoroutine (yieldChangeListItemTexture (newData));
		}

		/// <summary>
		/// Yields the change list item texture.
		/// </summary>
		/// <returns>The change list item texture.</returns>
		/// <param name="_data">Data.</param>
		private IEnumerator yieldChangeListItemTexture(UseTextureData _data)
		{
			// The short delay lets fast list scrolling replace the entry before anything loads, so
			// a skipped item never touches the bundle.
			yield return new WaitForSeconds (0.4f);

			while(m_ChangeTextureList.Count >= MAX_CHANGE_TEX_NUM)
			{
				yield return null;
			}
			
			if(_data.unuse)
			{
				_data.status = UseTextureStatus.eWaitUnload;
				yield break;
			}

			_data.status = UseTextureStatus.eLoading;
			m_ChangeTextureList.Add(new ChangeTextureData(_data.texture, _data.path, gameObject));
			
			_data.texture.onEnable = OnEnableChangeTexture;
			_data.texture.onDisable = OnDisableChangeTexture;
			
			yield return null;
			if(m_ChangeTextureList.Find(delegate(ChangeTextureData s) { return s.tex == _data.texture; } ) == null)
			{
				_data.texture.onEnable = null;
				_data.texture.onDisable = null;
				_data.status = UseTextureStatus.eWaitUnload;
				yield break;	//すでにテクスチャの変更が指定されている場合はキャンセル
			}
			
			Texture2D tex = null;
			yield return StartCoroutine(CMNResources.yieldLoad<Texture2D> (this, _data.path, delegate(Texture2D _tex) { tex=_tex; }) );

			_data.texture.onEnable = null;
			_data.texture.onDisable = null;
			m_ChangeTextureList.RemoveAll( delegate(ChangeTextureData s) { return s.tex == _data.texture; } );

			// The texture may have been reassigned during the load; in that case the result is not
			// applied and the entry is marked for unloading.
			_data.status = UseTextureStatus.eLoaded;
			if(_data.unuse)
			{
				_data.status = UseTextureStatus.eWaitUnload;
				yield break;
			}

			SetTexture(_data.texture, tex);
		}
		
		/// <summary>
		/// Removes the use texture list.
		/// </summary>
		/// <param name="_tex">_tex.</param>
		/// <param name="_path">Path.</param>
		public void RemoveUseTextureList(UITexture _tex, string _path)
		{
			string bundle_name = CMNResources.GetBundleName(_path);

			UseTextureData findIndex = m_UseTextureList.Find (delegate (UseTextureData x) {
				return (x.texture == _tex && x.bundle_name == bundle_name && !x.unuse);
			});
			
			if( findIndex != null)
			{
				findIndex.unuse = true;
				findIndex.status = UseTextureStatus.eWaitUnload;
			}
		}
		
		/// <summary>
		/// Checks the use texture.
		/// </summary>
		/// <returns><c>true</c>, if use texture was checked, <c>false</c> otherwise.</returns>
		/// <param name="path">Path.</param>
		public bool CheckUseTexture(string path)
		{
			string bundle_name = CMNResources.GetBundleName(path);

			int findIndex = m_UseTextureList.FindIndex (delegate (UseTextureData x) {
				// Entries waiting for unload do not count as in use, even if they have not yet
				// been marked unused.
				return (x.bundle_name == bundle_name && !x.unuse && !(x.status == UseTextureStatus.eWaitUnload));
			});
			return (findIndex != -1);
		}

		/// <summary>
		/// Clears the use texture.
		/// </summary>
		public void ClearUseTexture()
		{
			m_UseTextureList = null;
			m_UseTextureList = new List<UseTextureData> ();
		}

		/// <summary>
		/// Gets the change texture number.
		/// </summary>
		/// <returns>The change texture number.</returns>
		public int GetChangeTextureNum()
		{
			int cnt = 0;

			foreach (ChangeTextureData v in m_ChangeTextureList) {
				// Only UITexture entries whose target object is active are counted; material loads
				// have no gmoCol and are not counted.
				if(v.tex != null && v.gmoCol != null && v.gmoCol.activeInHierarchy) {
					cnt++;
				}
			}

			return cnt;
		}

		/// <summary>
		/// 生成要求が出ているテクスチャがあるか
		/// </summary>
		/// <returns><c>true</c>, if change texture was ised, <c>false</c> otherwise.</returns>
		public bool IsChangeTexture()
		{
			for(int i=0; i<m_ChangeTextureList.Count; i++)
			{
				if(m_ChangeTextureList[i].gmoCol != null)
				{
					CMNDebug.Log ("==============" + m_ChangeTextureList[i].gmoCol.name);
				}
				//ui texture かつ active は遅延表示要求がなくならない
				if(m_ChangeTextureList[i].tex != null && m_ChangeTextureList[i].gmoCol != null && m_ChangeTextureList[i].gmoCol.activeInHierarchy)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// テクスチャのクリア
		/// </summary>
		public void ClearChangeTexture()
		{
			m_ChangeTextureList.Clear();
		}
		
		/// <summary>
		/// テクスチャ生成が終了するまでwait
		/// </summary>
		/// <returns>IEnumerator</returns>
		public IEnumerator WaitChangeTexture()
		{
			while(IsChangeTexture())
			{
				// This polls every frame until no active UITexture change is pending.
				yield return 0;
			}
		}
	};
}
