/*
 * Base class for the app's scenes. It hands a SceneParam from one scene to the next through static
 * fields that are read once in the next scene's Awake. It records scene changes and opened menus
 * in the shared history, so the back operations can rebuild either the previous menu or the
 * previous scene. It keeps a counted input lock, the windows of the current menu, and caches for
 * linked prefabs and voice lists. Scene changes run as coroutines: optional check callbacks, a
 * fade-out, a history entry, the static hand-off, and then the level load.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DrariLia;
using LantaTec;

/// <summary>
/// アプリのシーン基底.
/// Scene changes pass a SceneParam (menu id + control parameter) to the next scene and record the
/// history; menus are windows opened by id inside the scene, each recorded in the history as a MENU
/// entry so that the back button can return to them.
/// </summary>
public abstract class AppScene : SceneBase
{
	/// <summary>
	/// シーンパラメータ.
	/// </summary>
	public struct SceneParam
	{
		/// <summary>
		/// Menu id for the receiving scene to open. It is 0 when ChangeScene was given a plain
		/// object, and it is also 0 in the default value a scene gets when nothing was handed over.
		/// </summary>
		public int id;
		/// <summary>
		/// Scene-specific control object, or null.
		/// </summary>
		public object param;

		public SceneParam(int _id, object _param)
		{
			id = _id;
			param = _param;
		}
	}

	/// <summary>
	/// シーンごとの制御パラメータの基底.
	/// </summary>
	public class CtrlParam
	{
	}

	/// <summary>
	/// 編成シーンのメニュー (FormationScene.EMenu の値).
	/// </summary>
	public enum eMenu
	{
		DetailAlbum = 11,		// FormationScene.EMenu.eCharaRegister
		AwakeConfirm = 3,		// FormationScene.EMenu.eCharaDetail
	}

	/// <summary>
	/// フレンドシーンのメニュー (FriendScene.EMenu の値).
	/// </summary>
	public enum eSUB_MENU
	{
		FRIEND_LIST = 1,		// FriendScene.EMenu.eFriendList
		FRIEND_SEARCH = 2,		// FriendScene.EMenu.eFriendSearch
		FRIEND_OFFERLIST = 3,	// FriendScene.EMenu.eFriendOfferList
	}

	/// <summary>
	/// チュートリアルシーンのメニュー (TutorialScene.EMenu の値).
	/// </summary>
	public enum EWINDOW
	{
		StoryMovie = 2,			// TutorialScene.EMenu.eExplain
	}

	/// <summary>
	/// 遷移先シーンで開くメニュー.
	/// </summary>
	public static class TransitionScene
	{
		public const int Pvp = 8;	// PvpMenuScene.EMenu.ePvsEntrance
	}

	/// <summary>
	/// LinkPrefab のプレハブを置く Resources 内のフォルダ.
	/// </summary>
	public const string PREFAB_DIR = "Prefabs/";

	/// <summary>
	/// ボイスリストのプレハブを置く Resources 内のフォルダ.
	/// </summary>
	public const string VOICE_DIR = "Prefabs/Voice/";

	/// <summary>
	/// 今のシーン名.
	/// </summary>
	public static string m_ActiveSceneName = string.Empty;

	/// <summary>
	/// Set in Awake from the loaded level's name. The history code compares entries against it to
	/// decide which ones belong to this scene.
	/// </summary>
	public static string ActiveSceneName
	{
		get { return m_ActiveSceneName; }
	}

	// 次のシーンへ渡すパラメータと戻りフラグ.
	private static SceneParam? s_NextSceneParam = null;
	/// <summary>
	/// True only for a change started by ChangeBackScene. It is copied into m_BackEnable by the
	/// next scene's Awake.
	/// </summary>
	private static bool s_NextBackEnable = false;

	[SerializeField] private Camera m_BGCamera;
	[SerializeField] private Camera m_UICamera;
	[SerializeField] private Camera m_FrontCamera;

	/// <summary>
	/// 今のメニューID.
	/// </summary>
	protected int m_MenuId = 0;

	public int MenuId
	{
		get { return m_MenuId; }
	}

	/// <summary>
	/// 応答待ちのリクエスト数 (RequestWait はこれが 0 になるまで待つ).
	/// </summary>
	protected int m_requestCheck = 0;

	/// <summary>
	/// シーン変更前・後のチェック (false でシーン変更を取りやめる).
	/// </summary>
	protected Func<string, object, bool> m_PreChangeSceneCheckFunc = null;
	/// <summary>
	/// Runs after IsWaitChangeScene has gone false. This lets the pre check set that flag, wait for
	/// something to finish, and still cancel the change afterwards.
	/// </summary>
	protected Func<string, object, bool> m_PostChangeSceneCheckFunc = null;

	/// <summary>
	/// シーン変更前のチェックの結果待ち.
	/// </summary>
	public bool IsWaitChangeScene { get; set; }

	private SceneParam m_SceneParam = new SceneParam();
	private bool m_BackEnable = false;
	private bool m_DirectStart = false;
	private bool m_ChangingScene = false;
	/// <summary>
	/// Nesting count for LockInput and UnLockInput. Input counts as locked while it is above zero.
	/// </summary>
	private int m_LockCount = 0;
	/// <summary>
	/// Windows that make up the current menu. CloseMenu closes the open ones and empties the list.
	/// </summary>
	private readonly List<WindowBase> m_MenuList = new List<WindowBase>();
	private CommonMessageMenu m_MessageMenu = null;
	private readonly Dictionary<string, LinkPrefab> m_LinkPrefabs = new Dictionary<string, LinkPrefab>();
	private readonly Dictionary<string, CmnVoiceList> m_VoiceLists = new Dictionary<string, CmnVoiceList>();
	private CmnVoiceList m_LoadVoiceList = null;

	protected override void Awake()
	{
		// This must be read before FirstAwake creates the AppSystem. Otherwise a scene started
		// directly, without passing through the title, could not be detected.
		m_DirectStart = !AppSystem.IsExist;
		FirstAwake();
		base.Awake();
		// 前のシーンのポップアップはシーンと一緒に消えたので、数え直す.
		WindowBase.ResetPopup();
		// シーンのカメラは NGUI の UICamera を持つ (シーンファイルで付けるもの).
		foreach (Camera camera in new Camera[] { m_BGCamera, m_UICamera, m_FrontCamera })
		{
			// Null cameras are skipped, so a scene may leave any of the three camera slots empty.
			if (camera != null && camera.GetComponent<UICamera>() == null)
			{
				camera.gameObject.AddComponent<UICamera>();
			}
		}

		m_ActiveSceneName = Application.loadedLevelName;
		// Consumes the static hand-off and then clears it. If the scene loads without a
		// ChangeScene call, it gets the default SceneParam (id 0, null param) and m_BackEnable is
		// false.
		m_SceneParam = s_NextSceneParam.GetValueOrDefault();
		m_BackEnable = s_NextBackEnable;
		s_NextSceneParam = null;
		s_NextBackEnable = false;
	}

	/// <summary>
	/// アプリ全体のオブジェクトを一度だけ作る.
	/// </summary>
	protected void FirstAwake()
	{
		AppSystem.Load();
		FrontMenu.Load();
	}

	protected virtual void Start()
	{
		// Input stays locked from here until AfterStart has seen the fade-in finish.
		LockInput();
		// ヘッダーとフッターはどのシーンでも出す. タイトル・バトル・演出のシーンはこの後で隠す.
		FrontMenu.SwitchDisplayHeader(true, true);
		FrontMenu.SwitchDisplayFooter(true, true);
		if (m_DirectStart)
		{
			// Runs after the header and footer have been switched on, so an override can hide them
			// again.
			OnDirectStart();
		}
	}

	/// <summary>
	/// タイトルを通らずにこのシーンから始まった時に呼ばれる.
	/// </summary>
	protected virtual void OnDirectStart()
	{
	}

	/// <summary>
	/// 画面表示後の処理: フェードインを待って入力を受け付ける.
	/// </summary>
	protected virtual IEnumerator AfterStart()
	{
		// ユーザ情報を出しているシーンでは、ログイン後ならフロントメニューをサーバーの今の値にする.
		UserInfoController userInfo = FrontMenu.GetUserParamController();
		// The front menu is refreshed only when an auth token exists and the user-info controller
		// is present and active in the hierarchy.
		if (!string.IsNullOrEmpty(HttpRequestManager.AuthToken) && userInfo != null && userInfo.gameObject.activeInHierarchy)
		{
			FrontMenu.RequestInit();
		}
		FadeStart(false);
		while (AppSystem.IsFading)
		{
			yield return null;
		}
		UnLockInput();
	}

	#region 入力

	public void LockInput()
	{
		// Calls nest: three LockInput calls need three UnLockInput calls before IsLockInput
		// becomes false.
		m_LockCount++;
	}

	public void UnLockInput()
	{
		// Surplus unlocks are ignored instead of driving the count negative.
		if (m_LockCount > 0)
		{
			m_LockCount--;
		}
	}

	/// <summary>
	/// 入力を受け付けないか.
	/// </summary>
	public bool IsLockInput
	{
		get { return m_LockCount > 0; }
	}

	#endregion

	#region シーン遷移

	public void FadeStart(bool isFadeOut)
	{
		AppSystem.Instance.StartFade(isFadeOut);
	}

	public void ChangeScene(string sceneName)
	{
		ChangeScene(sceneName, null, true, true);
	}

	public void ChangeScene(string sceneName, SceneParam param)
	{
		ChangeScene(sceneName, param, true, true);
	}

	public void ChangeScene(string sceneName, SceneParam param, bool fadeEnable)
	{
		ChangeScene(sceneName, param, fadeEnable, true);
	}

	/// <summary>
	/// While a change is in progress in this scene, every further change or back request is
	/// ignored.
	/// </summary>
	public override void ChangeScene(string sceneName, object sceneParam = null, bool fadeEnable = true, bool historyEnable = true)
	{
		if (m_ChangingScene)
		{
			return;
		}
		// Calls from here always pass backEnable false. Only ChangeBackScene starts the coroutine
		// with true.
		StartCoroutine(yieldChangeScene(sceneName, sceneParam, fadeEnable, historyEnable, false));
	}

	private IEnumerator yieldChangeScene(string sceneName, object sceneParam, bool fadeEnable, bool historyEnable, bool backEnable)
	{
		// The flag is cleared again only when a check callback cancels the change. After LoadLevel
		// is reached it stays set for the rest of this scene.
		m_ChangingScene = true;
		if (m_PreChangeSceneCheckFunc != null && !m_PreChangeSceneCheckFunc(sceneName, sceneParam))
		{
			m_ChangingScene = false;
			yield break;
		}
		while (IsWaitChangeScene)
		{
			yield return null;
		}
		if (m_PostChangeSceneCheckFunc != null && !m_PostChangeSceneCheckFunc(sceneName, sceneParam))
		{
			m_ChangingScene = false;
			yield break;
		}

		// The lock is taken only after both checks pass, so a cancelled change leaves the lock
		// count unchanged.
		LockInput();
		if (fadeEnable)
		{
			FadeStart(true);
			while (AppSystem.IsFading)
			{
				yield return null;
			}
		}

		// Callers that pass something other than a SceneParam get it wrapped as id 0. For example,
		// ChangeScene("X", obj) hands SceneParam(0, obj) to scene X.
		SceneParam param = (sceneParam is SceneParam) ? (SceneParam)sceneParam : new SceneParam(0, sceneParam);
		if (historyEnable)
		{
			AddHistory(sceneName, param, HISTORY_MODE.SCENE);
		}
		// The static fields must be written before LoadLevel, because the next scene's Awake reads
		// them.
		s_NextSceneParam = param;
		s_NextBackEnable = backEnable;
		Application.LoadLevel(sceneName);
	}

	/// <summary>
	/// 前のシーンへ戻る: このシーンの履歴を消し、残った最新の履歴のシーンを開く.
	/// </summary>
	public override void ChangeBackScene(bool fadeEnable = true)
	{
		List<HistoryData> history = GetAllHistory();
		// Drops trailing history entries named after this scene, both SCENE and MENU entries, so
		// that the newest remaining entry belongs to an earlier scene.
		while (history.Count > 0 && history[history.Count - 1].name == m_ActiveSceneName)
		{
			DeleteHistory();
		}
		if (history.Count == 0)
		{
			return;
		}
		HistoryData prev = GetHistory();
		SceneParam param = (prev.param is SceneParam) ? (SceneParam)prev.param : new SceneParam();
		// A MENU entry is kept, and the change runs without adding history. The target scene then
		// finds its menu entry on top of the history.
		if (prev.mode == HISTORY_MODE.MENU)
		{
			// 前のシーンのメニューの履歴はそのシーンが開くときに使うので残す.
			if (!m_ChangingScene)
			{
				StartCoroutine(yieldChangeScene(prev.name, param, fadeEnable, false, true));
			}
			return;
		}
		// A SCENE entry is removed here because yieldChangeScene runs with historyEnable true and
		// adds an equal entry back. The history therefore ends with a single entry for the target.
		DeleteHistory();
		if (!m_ChangingScene)
		{
			StartCoroutine(yieldChangeScene(prev.name, param, fadeEnable, true, true));
		}
	}

	/// <summary>
	/// 履歴を一つ戻る: このシーンの前のメニューがあればそれを開き、なければ前のシーンへ戻る.
	/// </summary>
	public override void ChangeBackHistory(bool fadeEnable = true)
	{
		List<HistoryData> history = GetAllHistory();
		if (history.Count >= 2)
		{
			HistoryData current = history[history.Count - 1];
			HistoryData prev = history[history.Count - 2];
			// Only when the two newest entries are both menus of this scene does the back step
			// stay inside the scene. A single menu entry, or an entry from another scene, leads to
			// a scene change.
			if (current.mode == HISTORY_MODE.MENU && prev.mode == HISTORY_MODE.MENU && current.name == m_ActiveSceneName && prev.name == m_ActiveSceneName)
			{
				BackMenu(true);
				return;
			}
		}
		ChangeBackScene(fadeEnable);
	}

	public void ChangeBackHistory()
	{
		ChangeBackHistory(true);
	}

	#endregion

	#region シーンパラメータ

	public SceneParam GetSceneParam()
	{
		return m_SceneParam;
	}

	public int GetSceneParamMenuId()
	{
		return m_SceneParam.id;
	}

	public object GetSceneParamCtrl()
	{
		return m_SceneParam.param;
	}

	public void SetSceneParamCtrl(object ctrlParam)
	{
		m_SceneParam.param = ctrlParam;

		// このシーンの履歴にも残して、戻ってきた時に使う.
		List<HistoryData> history = GetAllHistory();
		// Writes the new control param into the newest SCENE entry for this scene in the history
		// list. ChangeBackScene later reads that entry as prev.param when it returns to this
		// scene.
		int index = history.FindLastIndex(h => h.mode == HISTORY_MODE.SCENE && h.name == m_ActiveSceneName);
		if (index >= 0)
		{
			history[index] = new HistoryData(m_ActiveSceneName, m_SceneParam, HISTORY_MODE.SCENE);
		}
	}

	/// <summary>
	/// 戻る操作でこのシーンに来たか.
	/// </summary>
	public bool GetSceneParamBackEnable()
	{
		return m_BackEnable;
	}

	/// <summary>
	/// 今のメニューのパラメータ.
	/// </summary>
	public SceneParam GetMenuSceneParam()
	{
		HistoryData current = GetHistory();
		if (current.mode == HISTORY_MODE.MENU && current.name == m_ActiveSceneName && current.param is SceneParam)
		{
			return (SceneParam)current.param;
		}
		// When the top entry is not a menu of this scene, the current menu id is returned with a
		// null param.
		return new SceneParam(m_MenuId, null);
	}

	#endregion

	#region 履歴

	/// <summary>
	/// このシーンの指定メニューの履歴があるか.
	/// </summary>
	public bool IsHistory(string sceneName, int menuId)
	{
		return GetAllHistory().Exists(h => IsHistory(h, sceneName, menuId));
	}

	/// <summary>
	/// 指定メニューの履歴を消す.
	/// </summary>
	public void DeleteHistory(string sceneName, int menuId)
	{
		GetAllHistory().RemoveAll(h => IsHistory(h, sceneName, menuId));
	}

	private static bool IsHistory(HistoryData h, string sceneName, int menuId)
	{
		// Matches only MENU entries whose param is a SceneParam with the given id. SCENE entries
		// never match, even if they carry the same id.
		return h.mode == HISTORY_MODE.MENU && h.name == sceneName && h.param is SceneParam && ((SceneParam)h.param).id == menuId;
	}

	#endregion

	#region メニュー

	/// <summary>
	/// メニューを開く. 各シーンはこれを呼んでからウィンドウを作り AddMenu する.
	/// </summary>
	public virtual void OpenMenu(int menuId, CtrlParam ctrlParam = null, bool historyEnable = true, bool closeEnable = true)
	{
		if (closeEnable)
		{
			// The windows are closed before m_MenuId changes. An override of CloseMenu therefore
			// still sees the outgoing menu through GetMenuSceneParam.
			CloseMenu(GetMenuSceneParam());
		}
		m_MenuId = menuId;
		if (historyEnable)
		{
			AddHistory(m_ActiveSceneName, new SceneParam(menuId, ctrlParam), HISTORY_MODE.MENU);
		}
		// 共通メッセージメニュー (説明ページ) はどのシーンでもここで開く.
		if (Enum.IsDefined(typeof(CommonMessageMenu.MenuType), menuId))
		{
			AddMenu(OpenMessageMenu((CommonMessageMenu.MenuType)menuId));
		}
	}

	/// <summary>
	/// 共通メッセージメニューを開く. 初めは Prefabs/Common/CmnMessageMenu から作る.
	/// </summary>
	private WindowBase OpenMessageMenu(CommonMessageMenu.MenuType type)
	{
		if (m_MessageMenu == null)
		{
			// The window is created once per scene and reused on each later open.
			m_MessageMenu = CreateLinkPrefab("CmnMessageMenu").GetComponent<CommonMessageMenu>();
		}
		m_MessageMenu.Open();
		m_MessageMenu.SetData(type);
		return m_MessageMenu;
	}

	public virtual void OpenMenu(int menuId, bool historyEnable = true, bool closeEnable = true)
	{
		OpenMenu(menuId, null, historyEnable, closeEnable);
	}

	/// <summary>
	/// シーンのメニュー列挙値で開く.
	/// </summary>
	public void OpenMenu(Enum menuId, bool historyEnable = true, bool closeEnable = true)
	{
		OpenMenu(Convert.ToInt32(menuId), historyEnable, closeEnable);
	}

	public void OpenMenuAnimWait(Enum menuId, bool isHistoryEnable = true, bool isBackEnable = true)
	{
		OpenMenuAnimWait(Convert.ToInt32(menuId), isHistoryEnable, isBackEnable);
	}

	/// <summary>
	/// 今のメニューを閉じてから開く.
	/// </summary>
	public void OpenMenuAnimWait(int menuId, bool isHistoryEnable = true, bool isBackEnable = true)
	{
		OpenMenuAnimWait(menuId, null, isHistoryEnable, isBackEnable);
	}

	public void OpenMenuAnimWait(int menuId, CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
	{
		StartCoroutine(yieldOpenMenuAnimWait(menuId, ctrlParam, historyEnable, closeEnable));
	}

	private IEnumerator yieldOpenMenuAnimWait(int menuId, CtrlParam ctrlParam, bool historyEnable, bool closeEnable)
	{
		LockInput();
		if (closeEnable)
		{
			// CloseMenu empties m_MenuList, so the closing windows are copied first in order to
			// wait on them. Destroyed windows compare equal to null and stop counting.
			List<WindowBase> closing = new List<WindowBase>(m_MenuList);
			CloseMenu(GetMenuSceneParam());
			while (closing.Exists(w => w != null && w.IsClosing))
			{
				yield return null;
			}
		}
		// Input is unlocked before OpenMenu, so the new menu's own LockInput calls start from the
		// count the caller had.
		UnLockInput();
		OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);
	}

	/// <summary>
	/// 今のメニューのウィンドウを閉じる.
	/// </summary>
	public virtual void CloseMenu(SceneParam prm)
	{
		// Iterates over a copy so that the list can change while windows close. Windows that are
		// already closed are left alone.
		foreach (WindowBase window in m_MenuList.ToArray())
		{
			if (window != null && window.IsOpen)
			{
				window.Close();
			}
		}
		m_MenuList.Clear();
	}

	/// <summary>
	/// 前のメニューへ戻る: 今のメニューの履歴を消して、残った最新のメニューを開く.
	/// </summary>
	public void BackMenu(bool closeEnable)
	{
		if (closeEnable)
		{
			CloseMenu(GetMenuSceneParam());
		}
		// Removes the entry of the menu being left. The previous menu is reopened with
		// historyEnable false, so its existing entry is not added a second time.
		DeleteHistory();
		HistoryData prev = GetHistory();
		if (prev.mode == HISTORY_MODE.MENU && prev.name == m_ActiveSceneName && prev.param is SceneParam)
		{
			SceneParam param = (SceneParam)prev.param;
			OpenMenu(param.id, param.param as CtrlParam, false, false);
		}
		else
		{
			// With no menu of this scene left in the history, the scene falls back to menu 0.
			OpenMenu(0, false, false);
		}
	}

	/// <summary>
	/// 開いたウィンドウを今のメニューに加える.
	/// </summary>
	public void AddMenu(WindowBase window)
	{
		// Null windows and windows already in the list are ignored, so the same window is never
		// added twice.
		if (window != null && !m_MenuList.Contains(window))
		{
			m_MenuList.Add(window);
		}
	}

	/// <summary>
	/// LinkPrefab が起動時にリンクしない時に送ってくる.
	/// </summary>
	private void AwakeLinkPrefab(LinkPrefab link)
	{
		// Keyed by prefab name. A later link with the same name replaces the earlier one.
		m_LinkPrefabs[link.GetPrefabName()] = link;
	}

	/// <summary>
	/// 名前のプレハブのリンクを取得する. シーンに置かれていなければ UI パネルの下に作る.
	/// </summary>
	public LinkPrefab GetLinkPrefab(string prefabName)
	{
		LinkPrefab link;
		// Cached links whose object has been destroyed compare equal to null and are rebuilt.
		if (m_LinkPrefabs.TryGetValue(prefabName, out link) && link != null)
		{
			return link;
		}
		GameObject obj = new GameObject(prefabName);
		// The object stays inactive while the component is added. In Unity, this delays
		// LinkPrefab's Awake until m_LinkAwake and prefabName are set at SetActive(true).
		obj.SetActive(false);
		obj.transform.parent = UIPanel().transform;
		link = obj.AddComponent<LinkPrefab>();
		link.m_LinkAwake = false;
		// Names starting with "Cmn" resolve to the common folder, others to the current scene's
		// folder. For example, "CmnMessageMenu" becomes "Prefabs/Common/CmnMessageMenu", and "Foo"
		// in scene "Home" becomes "Prefabs/Home/Foo".
		link.prefabName = PREFAB_DIR + (prefabName.StartsWith("Cmn") ? "Common" : m_ActiveSceneName) + "/" + prefabName;
		obj.SetActive(true);
		m_LinkPrefabs[prefabName] = link;
		return link;
	}

	public GameObject CreateLinkPrefab(string prefabName)
	{
		return GetLinkPrefab(prefabName).Create();
	}

	#endregion

	#region 通信

	/// <summary>
	/// 送ったリクエストがすべて応答するまで待つ.
	/// </summary>
	public override IEnumerator RequestWait()
	{
		// Checks the counter once per frame, so the caller resumes on the first frame after it
		// reaches zero.
		while (m_requestCheck > 0)
		{
			yield return null;
		}
	}

	/// <summary>
	/// URL の画像を取得してテクスチャに設定する.
	/// </summary>
	public void GetWWWFileTexture(string url, UITexture tex, Action<UITexture> callback)
	{
		StartCoroutine(yieldGetWWWFileTexture(url, tex, callback));
	}

	private IEnumerator yieldGetWWWFileTexture(string url, UITexture tex, Action<UITexture> callback)
	{
		// The download runs on the thread pool. The coroutine polls the task every frame so the
		// rest of the work stays on the main thread.
		Task<byte[]> task = Task.Run(async () =>
		{
			using (HttpClient client = new HttpClient())
			{
				return await client.GetByteArrayAsync(url);
			}
		});
		while (!task.IsCompleted)
		{
			yield return null;
		}
		// On a failed download, or when the target texture is gone, only a warning is logged and
		// the callback is not called.
		if (task.IsFaulted || tex == null)
		{
			CMNDebug.LogWarning("GetWWWFileTexture failed: " + url);
			yield break;
		}
		Texture2D texture = new Texture2D();
		texture.name = url;
		tex.mainTexture = texture;
		if (callback != null)
		{
			callback(tex);
		}
	}

	#endregion

	#region ボイス

	/// <summary>
	/// ボイスリストを読み込む. isLock なら読み込んだリストを残して次から使う.
	/// </summary>
	public IEnumerator LoadVoiceList<T>(string listResource, ECharaVoiceType type, GameObject parent, bool isLock = true) where T : CmnVoiceList
	{
		// The cache key joins the voice type's name and the resource name. The same list under two
		// voice types is therefore cached twice.
		string key = type + "/" + listResource;
		CmnVoiceList list;
		if (m_VoiceLists.TryGetValue(key, out list) && list != null)
		{
			m_LoadVoiceList = list;
			yield break;
		}
		// Cleared before loading, so a failed load leaves GetLoadVoiceList returning null instead
		// of the previous list.
		m_LoadVoiceList = null;
		yield return StartCoroutine(CMNResources.yieldLoad(this, VOICE_DIR + listResource, typeof(GameObject)));
		GameObject prefab = CMNResources.GetObject() as GameObject;
		if (prefab == null)
		{
			yield break;
		}
		// With no parent given, the list is created under the scene object.
		GameObject obj = CMNUtil.InstantiatePrefub(prefab, prefab.name, parent != null ? parent.transform : transform);
		m_LoadVoiceList = obj.GetComponent<T>();
		if (isLock)
		{
			// Lists loaded with isLock false are not cached, and UnLockAllVoiceInfo does not
			// destroy them.
			m_VoiceLists[key] = m_LoadVoiceList;
		}
	}

	/// <summary>
	/// 最後に読み込んだボイスリスト.
	/// </summary>
	public T GetLoadVoiceList<T>() where T : CmnVoiceList
	{
		// Returns null if nothing is loaded or if the last list is not of type T.
		return m_LoadVoiceList as T;
	}

	/// <summary>
	/// 残しているボイスリストをすべて解放する.
	/// </summary>
	public void UnLockAllVoiceInfo()
	{
		foreach (CmnVoiceList list in m_VoiceLists.Values)
		{
			if (list != null)
			{
				Destroy(list.gameObject);
			}
		}
		m_VoiceLists.Clear();
	}

	#endregion

	#region カメラとパネル

	public override Transform GetSceneTransform()
	{
		return transform;
	}

	public override Camera BGCamera()
	{
		return m_BGCamera;
	}

	public override Camera UICamera()
	{
		return m_UICamera;
	}

	public override Camera FrontCamera()
	{
		return m_FrontCamera;
	}

	public override GameObject BGPanel()
	{
		return Panel(m_BGCamera);
	}

	public override GameObject UIPanel()
	{
		return Panel(m_UICamera);
	}

	public override GameObject FrontPanel()
	{
		return Panel(m_FrontCamera);
	}

	/// <summary>
	/// カメラの下のパネル (シーンに無ければ作る).
	/// </summary>
	private static GameObject Panel(Camera camera)
	{
		// Finds or creates a direct child named "Panel". Repeated calls return the same object.
		Transform panel = camera.transform.Find("Panel");
		if (panel == null)
		{
			panel = new GameObject("Panel", typeof(UIPanel)).transform;
			panel.parent = camera.transform;
		}
		return panel.gameObject;
	}

	#endregion

	/// <summary>
	/// エラーダイアログを閉じた時.
	/// </summary>
	protected virtual void OnCkickErrorDialogCloseButton()
	{
	}
}
