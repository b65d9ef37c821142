/*
 * Runs one battle on a hex map and is reached mostly through static accessors that read the single
 * scene instance. Initialize builds the tanks and resets the shared tables. m_HexOccupy maps each
 * hex to the live tank holding it: creation fills it, CheckMoveHexEnable moves entries during the
 * action phase, RemoveOccupy drops a defeated tank, and RebuildOccupy rebuilds it from current
 * positions at the start of each action phase and on continue. The action phase steps battle
 * frames one at a time until it catches up with BattleTime.currentBattleFrame, and breaks off to
 * play defeat sequences while battle time is paused. m_AIPanzer tells the AI callbacks which tank
 * is thinking. Initialize must finish before BattleStart, NextTurn or ApplyBattleCommand do
 * anything, and BattleResume runs between Initialize and the first turn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DrariLia;
using LantaTec;
using MEMap;
using Battle;

/// <summary>
/// バトルマネージャ.
/// バトルシーンに1つ置かれ、マップ・両軍の戦車・選択/フォーカス・ターンの進行 (作戦フェーズ → アクションフェーズ) を持つ.
/// BattleScene が通信とフェーズの待ち合わせを受け持ち、ここは受け取ったデータでバトルを動かす.
/// 1ターンの流れ:
///   NextTurn → 作戦フェーズ (プレイヤーが命令・作戦を選ぶ, 制限時間あり)
///   → 準備完了/時間切れで自軍の命令を BattleScene.NotifyRequestBattleCommand へ
///   → ApplyBattleCommand (両軍の命令) → スキル演出 → アクションフェーズ (バトルフレームごとに移動・攻撃)
///   → 終了判定 → BattleScene.NotifyRequestTurnFinish (→ NextTurn) または BattleScene.NotifyBattleFinish.
/// </summary>
public class BattleManager : CMNBehaviour<BattleManager>
{
	/// <summary>
	/// バトル用プレハブを置く Resources 内のフォルダ.
	/// </summary>
	public const string PREFAB_DIR = "Prefabs/Battle/";

	/// <summary>
	/// 共通プレハブを置く Resources 内のフォルダ.
	/// </summary>
	public const string COMMON_PREFAB_DIR = "Prefabs/Common/";

	/// <summary>
	/// AIファイルを置く Resources 内のフォルダ.
	/// </summary>
	public const string AI_DATA_DIR = "AIData/";

	/// <summary>
	/// バフ・デバフ表示のプレハブ名.
	/// </summary>
	public const string PREFAB_BUFF_POPUP = "BattleFontBuff";
	/// <summary>
	/// Loaded from PREFAB_DIR by SpawnPopupDebuff, just as the buff prefab is loaded by
	/// SpawnPopupBuff.
	/// </summary>
	public const string PREFAB_DEBUFF_POPUP = "BattleFontDebuff";

	/// <summary>
	/// 地形効果アイコンを置くマップ選択のプレハブ名.
	/// </summary>
	public const string PREFAB_MAP_SELECT = "BattleMapSelect";

	/// <summary>
	/// 戦車の走行SE.
	/// </summary>
	public const string SE_PANZER_DRIVE = "panzer_drive";

	/// <summary>
	/// 作戦・アクションフェーズの制限時間 (カウントダウンが無い時).
	/// </summary>
	private const int DEFAULT_OPERATION_PHASE_SEC = 20;
	/// <summary>
	/// Used only when there is no countdown UI. For example, 10 seconds becomes
	/// MilliSecToBattleFrame(10000) = 10000 * 30 / 1000 = 300 battle frames of action phase.
	/// </summary>
	private const int DEFAULT_ACTION_PHASE_SEC = 10;

	/// <summary>
	/// 攻撃矢印の着弾を待つ最大時間(秒).
	/// </summary>
	private const float ARROW_WAIT_MAX_SEC = 3.0f;

	/// <summary>
	/// チュートリアルのステップと再生する説明.
	/// </summary>
	private static readonly Dictionary<int, string> TUTORIAL_STEP_NAME = new Dictionary<int, string>()
	{
		{ 1001, TutorialName.BATTLE_DEMO_OPERATION1 },
		{ 1002, TutorialName.BATTLE_DEMO_OPERATION2 },
		{ 1003, TutorialName.BATTLE_DEMO_OPERATION3 },
		{ 2001, TutorialName.BATTLE_FIRST_OPERATION1_1 },
		{ 2003, TutorialName.BATTLE_FIRST_OPERATION1_3 },
		{ 2004, TutorialName.BATTLE_FIRST_ACTION1 },
		{ 2005, TutorialName.BATTLE_FIRST_OPERATION2_1 },
		{ 3001, TutorialName.BATTLE_SECOND_OPERATION1_1 },
		{ 3003, TutorialName.BATTLE_SECOND_OPERATION1_3 },
		{ 3004, TutorialName.BATTLE_SECOND_OPERATION2_1 },
		{ 3005, TutorialName.BATTLE_SECOND_OPERATION2_2 },
	};

	#region シーンで設定する項目

	/// <summary>
	/// When this is null, Initialize skips skill setup and InvokeSkills returns at once, so no
	/// leader or team skill ever fires.
	/// </summary>
	[DisplayName("スキル発動処理")]
	[SerializeField]
	private SkillInvoke m_SkillInvoke;

	/// <summary>
	/// When this is null, PlayDefeatSequence calls StartDestroy on the tank directly and does not
	/// wait for any defeat effect.
	/// </summary>
	[DisplayName("撃破演出処理")]
	[SerializeField]
	private PanzerDestroyInvoke m_DestroyInvoke;

	/// <summary>
	/// When this is null, PlayEffect returns null. Its effectResourceRoot is the prefix of every
	/// effect path, and those prefabs go through the same LoadPrefab cache as the UI prefabs.
	/// </summary>
	[DisplayName("エフェクト管理")]
	[SerializeField]
	private ParticleEffectManager m_EffectManager;

	/// <summary>
	/// One source is shared by every tank. Awake falls back to an AudioSource on this object, and
	/// m_DriveCount decides when the sound starts and stops.
	/// </summary>
	[DisplayName("走行SE用AudioSource")]
	[SerializeField]
	private AudioSource m_DriveAudio;

	#endregion

	#region マップとUI (シーンにあればそれを使い、無ければ Prefabs/Battle から作る)

	/// <summary>
	/// Found or created in SetupMap during Awake. Initialize and most map methods use it without a
	/// null check.
	/// </summary>
	private MEMapControl m_MapControl;
	/// <summary>
	/// Receives the terrain effect icons. SetupMap adds one to the map object when the map has
	/// none.
	/// </summary>
	private HexIconController m_HexIconController;

	/// <summary>
	/// These UI references are filled first by NotifyCreateLinfPrefab, when the scene's link
	/// prefabs report in, and then by SetupUI for any still null. Each one may stay null if its
	/// prefab cannot be loaded, and every use checks for that.
	/// </summary>
	private BattleAutoOrderController m_LeftOrderList;
	private BattleAutoOrderController m_RightOrderList;
	/// <summary>
	/// Whether this exists decides where phase lengths come from (GetOperationPhaseSec,
	/// GetActionPhaseSec) and whether ResetCountDown drives the UI or resets BattleTime directly.
	/// </summary>
	private CountDownBattleTimeController m_CountDown;
	private BattleMinimapController m_Minimap;
	private BattleOperationMenuController m_OperationMenu;
	private BattleCourceArrowController m_CourceArrow;
	private BattleHeaderController m_Header;
	private CmnPanzerDetailMenuController m_PanzerDetail;
	private BattleMapDetailMenuController m_MapDetail;
	private OptionMenuDialogController m_OptionMenu;
	private BattleCharaIconController m_CharaIcon;
	private BattleLeaderSkillMenuController m_LeaderSkillMenu;
	private BattlePauseMenuController m_PauseMenu;
	/// <summary>
	/// The two cut-ins are created lazily on first use by GetCutinStartOperation and
	/// GetCutinStartAction, and are kept hidden between plays.
	/// </summary>
	private GameObject m_CutinStartOperation;
	private GameObject m_CutinStartAction;

	#endregion

	#region 状態

	/// <summary> 初期化データ </summary>
	private ResponseData_BattleInit m_InitData;

	/// <summary> 全戦車 (左軍・右軍の順, 各軍は順序番号順) </summary>
	private List<BattlePanzer> m_PanzerList = new List<BattlePanzer>();

	/// <summary> 軍ごとの戦車 </summary>
	private Dictionary<Group, List<BattlePanzer>> m_GroupPanzer = new Dictionary<Group, List<BattlePanzer>>();

	/// <summary> 戦車ごとの初期配置 </summary>
	private Dictionary<BattlePanzer, MEMapPosData> m_FirstPosition = new Dictionary<BattlePanzer, MEMapPosData>();

	/// <summary> 撃破済みとして処理した戦車 </summary>
	private HashSet<BattlePanzer> m_DefeatedPanzer = new HashSet<BattlePanzer>();

	/// <summary> 撃破演出待ちの戦車と撃破した戦車 </summary>
	private List<KeyValuePair<BattlePanzer, BattlePanzer>> m_DefeatQueue = new List<KeyValuePair<BattlePanzer, BattlePanzer>>();

	/// <summary> 最後にダメージを与えた戦車 </summary>
	private Dictionary<BattlePanzer, BattlePanzer> m_LastAttacker = new Dictionary<BattlePanzer, BattlePanzer>();

	/// <summary> ヘックスを占有している戦車 (アクションフェーズ中) </summary>
	private Dictionary<Vector2i, BattlePanzer> m_HexOccupy = new Dictionary<Vector2i, BattlePanzer>();

	/// <summary> 攻撃矢印 </summary>
	private List<BattleTargetingArrow> m_TargetingArrows = new List<BattleTargetingArrow>();

	/// <summary> 移動範囲・経路探索 </summary>
	private MEMapMoveRect m_MoveRect;
	/// <summary>
	/// Built in Initialize with CheckTraceRouteHex as its blocking test. That test reads the two
	/// fields below.
	/// </summary>
	private MEMapTraceRoute m_TraceRoute;
	/// <summary>
	/// Set only for the length of HexTraceRoute, so that CheckTraceRouteHex does not treat the
	/// routing tank as an obstacle to itself.
	/// </summary>
	private BattlePanzer m_TracePanzer;
	/// <summary>
	/// True on the first routing pass, when other live tanks block hexes, and false on the fallback
	/// pass.
	/// </summary>
	private bool m_TraceAvoidPanzer;

	/// <summary> AI思考中の戦車 </summary>
	private BattlePanzer m_AIPanzer;

	/// <summary> 選択中・フォーカス中の戦車 </summary>
	private BattlePanzer m_Selection;
	/// <summary>
	/// The tank the camera follows. The focus setter clears it to null when given a dead tank.
	/// </summary>
	private BattlePanzer m_Focus;

	/// <summary> フェーズ </summary>
	private bool m_IsUISetup;
	/// <summary>
	/// Stays false until Initialize has placed every tank. BattleStart, NextTurn and
	/// ApplyBattleCommand ignore calls while it is false.
	/// </summary>
	private bool m_IsInitialized;
	/// <summary>
	/// Set once by StartBattle, so the opening BGM is forced only once per battle, whether the
	/// battle starts through BattleStart or through NextTurn.
	/// </summary>
	private bool m_IsStarted;
	/// <summary>
	/// Set by CheckBattleFinish and cleared only by a successful BattleContinue. While it is true,
	/// NextTurn and ApplyBattleCommand do nothing.
	/// </summary>
	private bool m_IsFinished;
	private bool m_IsOperationPhase;
	/// <summary>
	/// Starts as true so that the static isActionPhaseFinish reports a finished phase at any time
	/// outside the frame loop.
	/// </summary>
	private bool m_IsActionPhaseFinish = true;
	/// <summary>
	/// Length of the action phase in battle frames, recomputed from GetActionPhaseSec when each
	/// action phase starts.
	/// </summary>
	private int m_ActionPhaseEndFrame;
	/// <summary>
	/// Number of battle frames already simulated in the current action phase. The frame loop moves
	/// it toward BattleTime.currentBattleFrame, one StepActionFrame per frame.
	/// </summary>
	private int m_ProcessedFrame;

	/// <summary> 走行中の戦車数 </summary>
	private int m_DriveCount;

	/// <summary> 再生できないと記録したプレハブ </summary>
	private HashSet<string> m_WarnedPrefab = new HashSet<string>();

	/// <summary> 読み込んだプレハブ </summary>
	private Dictionary<string, GameObject> m_PrefabCache = new Dictionary<string, GameObject>();

	/// <summary> 今流している戦況BGM </summary>
	private string m_CurrentBGM;

	/// <summary> コンティニューした </summary>
	private bool m_IsContinue;

	#endregion

	#region 静的プロパティ

	/// <summary>
	/// バトルマネージャ. バトルシーンに置かれていなければ Prefabs/Battle/BattleManager からシーンの下に作る.
	/// </summary>
	public static new BattleManager Instance
	{
		// Creates the manager from the prefab under the scene only while the current scene is a
		// BattleScene. In other scenes the getter just returns whatever instance holds, which may
		// be null.
		get
		{
			if (null == instance && SceneBase.Instance is BattleScene)
			{
				CMNUtil.InstantiatePrefub(PREFAB_DIR + "BattleManager", "BattleManager", SceneBase.Instance.transform);
			}
			return instance;
		}
	}

	/// <summary>
	/// マップコントロール (バトルが無ければ null).
	/// </summary>
	public static MEMapControl mapControl
	{
		// Unlike the getters below, this one goes through Instance, so reading mapControl in a
		// battle scene can create the manager.
		get { return (null != Instance) ? instance.m_MapControl : null; }
	}

	/// <summary>
	/// 作戦フェーズ中か.
	/// </summary>
	public static bool isOperationPhase
	{
		// Reads instance directly and never creates the manager. With no manager it reports false.
		get { return (null != instance) && instance.m_IsOperationPhase; }
	}

	/// <summary>
	/// アクションフェーズが終わっているか (アクションフェーズ以外は true).
	/// </summary>
	public static bool isActionPhaseFinish
	{
		// With no manager it reports true, so callers waiting for the action phase to end are not
		// held up.
		get { return (null == instance) || instance.m_IsActionPhaseFinish; }
	}

	/// <summary>
	/// アクションフェーズが終わるバトルフレーム.
	/// </summary>
	public static int actionPhaseEndFrame
	{
		// Falls back to 0 when there is no manager.
		get { return (null != instance) ? instance.m_ActionPhaseEndFrame : 0; }
	}

	/// <summary>
	/// 命令を出す戦車 (作戦フェーズ中の操作可能な戦車だけ選べる. null で解除).
	/// </summary>
	public static BattlePanzer selection
	{
		// Null when there is no manager.
		get { return (null != instance) ? instance.m_Selection : null; }
		set
		{
			if (null == instance)
			{
				return;
			}
			// Setting the same tank again returns before any flag changes, so the selected state
			// is not toggled off and on.
			BattlePanzer prev = instance.m_Selection;
			if (prev == value)
			{
				return;
			}
			// The old selection is always cleared first. The new tank is then taken only if it
			// passes the checks below, so an invalid value leaves nothing selected. For example,
			// assigning a dead tank while another is selected ends with selection null.
			instance.m_Selection = null;
			if (null != prev)
			{
				prev.selected = false;
			}
			// A tank is selectable only during the operation phase, only while its
			// operationEnabled is set, and only while it is alive.
			if (null != value && instance.m_IsOperationPhase && value.operationEnabled && !value.isDead)
			{
				instance.m_Selection = value;
				value.selected = true;
			}
		}
	}

	/// <summary>
	/// カメラが追う戦車 (null で解除).
	/// </summary>
	public static BattlePanzer focus
	{
		// Null when there is no manager.
		get { return (null != instance) ? instance.m_Focus : null; }
		set
		{
			if (null == instance)
			{
				return;
			}
			BattlePanzer prev = instance.m_Focus;
			// A dead tank is stored as null. The previous tank loses its focused flag only if the
			// focus actually changed, and the new one is marked focused again even when it is
			// unchanged.
			instance.m_Focus = (null != value && !value.isDead) ? value : null;
			if (null != prev && prev != instance.m_Focus)
			{
				prev.focused = false;
			}
			if (null != instance.m_Focus)
			{
				instance.m_Focus.focused = true;
			}
		}
	}

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// The base Awake runs first. BattleData, BattleConst and BattleTime are added to this object
	/// when none exist, so they live and are destroyed together with the manager.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// バトルのデータ・定数・時間はバトルマネージャと一緒に置く
		if (null == BattleData.Instance)
		{
			gameObject.AddComponent<BattleData>();
		}
		if (null == BattleConst.Instance)
		{
			gameObject.AddComponent<BattleConst>();
		}
		if (null == BattleTime.Instance)
		{
			gameObject.AddComponent<BattleTime>();
		}

		// A serialized reference takes priority. Otherwise the AudioSource on this object, if any,
		// is used.
		if (null == m_DriveAudio)
		{
			m_DriveAudio = GetComponent<AudioSource>();
		}
		// The map is prepared in Awake so that Initialize, which the scene calls later, can read
		// map data at once.
		SetupMap();
	}

	private void Start()
	{
		// Creates only the UI that the scene's link prefabs have not already supplied.
		SetupUI();
	}

	private void LateUpdate()
	{
		// ミニマップの表示範囲をカメラに合わせる
		if (null != m_Minimap && null != m_MapControl && m_IsInitialized)
		{
			// Runs after the per-frame updates, so the minimap view box follows the map position
			// that was set this frame. It is skipped until Initialize completes.
			m_Minimap.SetViewAreaPosition(m_MapControl.GetPosition());
		}
	}

	private void OnDestroy()
	{
		// Resets the drive sound count and stops the shared source.
		StopAllPanzerDriveSE();
	}

	#endregion

	#region 初期化

	/// <summary>
	/// シーンのリンクプレハブが作られた時の通知 (number は BattleScene.EMenu).
	/// </summary>
	public void NotifyCreateLinfPrefab(LinkPrefab.SendParam param)
	{
		// Ignored when no object came with the notification.
		if (null == param.gmo)
		{
			return;
		}
		// The number is cast to BattleScene.EMenu. Values not listed here are ignored, and their
		// UI is created later by SetupUI.
		switch ((BattleScene.EMenu)param.number)
		{
		case BattleScene.EMenu.eCharaListLeft:
			m_LeftOrderList = param.gmo.GetComponentInChildren<BattleAutoOrderController>(true);
			break;
		case BattleScene.EMenu.eCharaListRight:
			m_RightOrderList = param.gmo.GetComponentInChildren<BattleAutoOrderController>(true);
			break;
		case BattleScene.EMenu.eCountDownTime:
			m_CountDown = param.gmo.GetComponentInChildren<CountDownBattleTimeController>(true);
			break;
		case BattleScene.EMenu.eMinimap:
			m_Minimap = param.gmo.GetComponentInChildren<BattleMinimapController>(true);
			break;
		case BattleScene.EMenu.eHandlingMenu:
			m_OperationMenu = param.gmo.GetComponentInChildren<BattleOperationMenuController>(true);
			break;
		case BattleScene.EMenu.eCourceArrow:
			m_CourceArrow = param.gmo.GetComponentInChildren<BattleCourceArrowController>(true);
			break;
		case BattleScene.EMenu.eHeaderMenu:
			m_Header = param.gmo.GetComponentInChildren<BattleHeaderController>(true);
			break;
		case BattleScene.EMenu.ePanzerDetail:
			m_PanzerDetail = param.gmo.GetComponentInChildren<CmnPanzerDetailMenuController>(true);
			break;
		case BattleScene.EMenu.eMapDetail:
			m_MapDetail = param.gmo.GetComponentInChildren<BattleMapDetailMenuController>(true);
			break;
		case BattleScene.EMenu.eOptionMenu:
			m_OptionMenu = param.gmo.GetComponentInChildren<OptionMenuDialogController>(true);
			break;
		}
	}

	/// <summary>
	/// マップを用意する. シーンのマップ (BattleScene が地形を設定する MEMapControl) が無ければ
	/// BattleMapPanel から自分の下に作る. 地形効果アイコンの表示先 (HexIconController と MEMapSelect) も揃える.
	/// </summary>
	private void SetupMap()
	{
		// Search order for the map: first the scene's children, then this object's children, and
		// last a new BattleMapPanel instance.
		SceneBase scene = SceneBase.Instance;
		m_MapControl = (null != scene) ? scene.GetComponentInChildren<MEMapControl>(true) : null;
		if (null == m_MapControl)
		{
			m_MapControl = GetComponentInChildren<MEMapControl>(true);
		}
		if (null == m_MapControl)
		{
			// If the panel prefab cannot be loaded, the method logs the error and returns, so
			// m_MapControl stays null.
			GameObject prefab = LoadPrefab(PREFAB_DIR + PrefabName.BattleMapPanel);
			if (null == prefab)
			{
				CMNDebug.LogError("BattleManager: no prefab " + PREFAB_DIR + PrefabName.BattleMapPanel);
				return;
			}
			m_MapControl = CMNUtil.InstantiatePrefub(prefab, prefab.name, transform).GetComponentInChildren<MEMapControl>(true);
		}
		if (null == m_MapControl)
		{
			return;
		}

		// Terrain icons need a HexIconController with an MEMapSelect below it. Each part is
		// created only if the map does not already have it.
		m_HexIconController = m_MapControl.GetComponentInChildren<HexIconController>(true);
		if (null == m_HexIconController)
		{
			m_HexIconController = m_MapControl.gameObject.AddComponent<HexIconController>();
		}
		if (null == m_HexIconController.GetComponentInChildren<MEMapSelect>(true))
		{
			// The map-select prefab is instantiated under the icon controller. If it fails to
			// load, nothing is logged.
			GameObject prefab = LoadPrefab(PREFAB_DIR + PREFAB_MAP_SELECT);
			if (null != prefab)
			{
				CMNUtil.InstantiatePrefub(prefab, prefab.name, m_HexIconController.transform);
			}
		}
	}

	/// <summary>
	/// シーンのリンクプレハブで作られなかったUIを Prefabs/Battle から作る.
	/// </summary>
	private void SetupUI()
	{
		// Both Start and Initialize call this method, and the flag makes whichever comes first the
		// only one that runs.
		if (m_IsUISetup)
		{
			return;
		}
		m_IsUISetup = true;
		// The two order lists come from the same prefab. The suffix gives the created objects
		// distinct names, the prefab name followed by "_Left" or "_Right".
		m_LeftOrderList = SetupUI(m_LeftOrderList, PrefabName.BattleAutoOrder, "Left");
		m_RightOrderList = SetupUI(m_RightOrderList, PrefabName.BattleAutoOrder, "Right");
		m_CountDown = SetupUI(m_CountDown, PrefabName.BattleCountDownTime, null);
		m_Minimap = SetupUI(m_Minimap, PrefabName.BattleMinimap, null);
		m_OperationMenu = SetupUI(m_OperationMenu, PrefabName.BattleOperationMenu, null);
		m_CourceArrow = SetupUI(m_CourceArrow, PrefabName.BattleCourceArrow, null);
		m_Header = SetupUI(m_Header, PrefabName.BattleHeader, null);
		m_MapDetail = SetupUI(m_MapDetail, PrefabName.BattleMapDetailMenu, null);
		m_CharaIcon = SetupUI(m_CharaIcon, PrefabName.BattleCharaIconController, null);
		m_LeaderSkillMenu = SetupUI(m_LeaderSkillMenu, PrefabName.BattleCaptainSkill, null);
		m_PauseMenu = SetupUI(m_PauseMenu, PrefabName.BattlePauseMenu, null);

		// ウィンドウは開くまで隠しておく
		if (null != m_CourceArrow && !m_CourceArrow.IsOpen)
		{
			// These two windows are deactivated until opened. Windows that are already open are
			// left alone.
			m_CourceArrow.gameObject.SetActive(false);
		}
		if (null != m_MapDetail && !m_MapDetail.IsOpen)
		{
			m_MapDetail.gameObject.SetActive(false);
		}

		// 開始メニューはシーンが受け取る
		SceneBase scene = SceneBase.Instance;
		// The start menu is not kept here. It is created only when the scene has none and is
		// handed to the scene through SendMessage, with eStartMissionInfo as its number, the same
		// way a link prefab reports itself. DontRequireReceiver avoids an error if the scene has
		// no such handler.
		if (null != scene && scene is BattleScene && null == scene.GetComponentInChildren<BattleStartMenuController>(true))
		{
			GameObject go = CreateUIObject(PrefabName.BattleStartMissonInfo, null);
			if (null != go)
			{
				LinkPrefab.SendParam param = new LinkPrefab.SendParam();
				param.gmo = go;
				param.number = (int)BattleScene.EMenu.eStartMissionInfo;
				scene.SendMessage("NotifyCreateLinfPrefabForScene", param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// UIが無ければプレハブから作ってコンポーネントを返す.
	/// </summary>
	private T SetupUI<T>(T current, string prefabName, string suffix) where T : Component
	{
		// An existing reference is returned unchanged, so UI supplied by the scene takes priority
		// over the prefab.
		if (null != current)
		{
			return current;
		}
		GameObject go = CreateUIObject(prefabName, suffix);
		if (null == go)
		{
			return null;
		}
		// Searches inactive children too, because the component may sit below the prefab root.
		return go.GetComponentInChildren<T>(true);
	}

	/// <summary>
	/// Prefabs/Battle のUIプレハブをUIパネルの下に作る.
	/// </summary>
	private GameObject CreateUIObject(string prefabName, string suffix)
	{
		// A prefab that is missing only logs a warning here, unlike the map and tank prefabs,
		// whose absence is logged as an error.
		GameObject prefab = LoadPrefab(PREFAB_DIR + prefabName);
		if (null == prefab)
		{
			CMNDebug.LogWarning("BattleManager: no prefab " + PREFAB_DIR + prefabName);
			return null;
		}
		Transform parent = GetUIParent();
		// With no suffix the object keeps the prefab name.
		string objName = string.IsNullOrEmpty(suffix) ? prefabName : prefabName + "_" + suffix;
		return CMNUtil.InstantiatePrefub(prefab, objName, parent);
	}

	/// <summary>
	/// UIを置く親.
	/// </summary>
	private Transform GetUIParent()
	{
		// UI goes under the scene's UI panel when there is one, otherwise under this object.
		SceneBase scene = SceneBase.Instance;
		if (null != scene)
		{
			GameObject panel = scene.UIPanel();
			if (null != panel)
			{
				return panel.transform;
			}
		}
		return transform;
	}

	/// <summary>
	/// プレハブを読み込む (読み込んだものは使い回す).
	/// </summary>
	private GameObject LoadPrefab(string path)
	{
		// A cached entry counts only while it is still a live object. Failed loads are not cached,
		// so a missing path is retried on every call.
		GameObject prefab;
		if (m_PrefabCache.TryGetValue(path, out prefab) && null != prefab)
		{
			return prefab;
		}
		prefab = CMNResources.Load(path) as GameObject;
		if (null != prefab)
		{
			m_PrefabCache[path] = prefab;
		}
		return prefab;
	}

	/// <summary>
	/// バトルの初期化: 戦車の配置とUIの設定. マップは BattleScene が mapControl に設定済み.
	/// </summary>
	public IEnumerator Initialize(ResponseData_BattleInit data)
	{
		// State is reset at the start. m_IsInitialized is set only on the last line, so an early
		// yield break leaves the battle unusable and the turn methods ignore calls while this
		// coroutine is still yielding.
		m_InitData = data;
		m_IsInitialized = false;
		m_IsStarted = false;
		m_IsFinished = false;
		m_IsOperationPhase = false;
		m_IsActionPhaseFinish = true;
		m_IsContinue = false;
		SetupUI();

		// m_MapControl is used without a check here, so Initialize depends on SetupMap having
		// found or created a map.
		MEMapData mapData = m_MapControl.GetMapData();
		if (null == mapData)
		{
			CMNDebug.LogError("BattleManager: マップデータがありません");
			yield break;
		}
		// The move-range and route searches both work on the same map data and are rebuilt for
		// every battle.
		m_MoveRect = new MEMapMoveRect();
		m_MoveRect.SetData(mapData);
		m_TraceRoute = new MEMapTraceRoute(null, CheckTraceRouteHex);
		m_TraceRoute.SetMapData(mapData);
		// Occupancy is cleared before CreatePanzer registers each new tank's hex.
		m_HexOccupy.Clear();

		// ログ
		BattleLogger.Clear();
		// Logs the battle with the first entry user found for each side. A side with no user is
		// passed as null.
		BattleLogger.Begin(data.battle_id, FindEntryUser(data, Group.Left), FindEntryUser(data, Group.Right));

		// ミニマップ
		if (null != m_Minimap)
		{
			Vector2i mapSize = m_MapControl.GetMapSize();
			Vector2 cameraSize = GetCameraSize();
			// The minimap is told the map size, the visible area from GetCameraSize, and the map's
			// x scale.
			m_Minimap.Initialize(mapSize.x, mapSize.y, cameraSize.x, cameraSize.y, m_MapControl.GetScale().x);
		}

		// 戦車
		m_PanzerList.Clear();
		m_GroupPanzer.Clear();
		m_GroupPanzer[Group.Left] = new List<BattlePanzer>();
		m_GroupPanzer[Group.Right] = new List<BattlePanzer>();
		m_FirstPosition.Clear();
		m_DefeatedPanzer.Clear();
		m_DefeatQueue.Clear();
		m_LastAttacker.Clear();
		m_TargetingArrows.Clear();

		GameObject panzerPrefab = LoadPrefab(PREFAB_DIR + PrefabName.BattlePanzer);
		if (null == panzerPrefab)
		{
			CMNDebug.LogError("BattleManager: no prefab " + PREFAB_DIR + PrefabName.BattlePanzer);
			yield break;
		}

		// Left is built before right, and each side in order_no order. m_PanzerList keeps this
		// order, which is also the order in which StepActionFrame moves and fires the tanks within
		// a frame.
		foreach (Group group in new Group[] { Group.Left, Group.Right })
		{
			List<BattlePanzerData> panzerData = GetPlatoonData(data, group);
			List<MEMapPosData> positions = GetFirstPositions(group);
			for (int i = 0; i < panzerData.Count; ++i)
			{
				// The i-th tank in order_no order takes the i-th start position in panzerId order.
				// Tanks beyond the number of positions get null, and CreatePanzer then places them
				// near a map corner.
				MEMapPosData pos = (i < positions.Count) ? positions[i] : null;
				AI.AIInfo aiInfo = null;
				if (!string.IsNullOrEmpty(panzerData[i].ai_resource))
				{
					// AI files are downloaded one tank at a time, so each download adds to the
					// setup time. A failed read leaves aiInfo null for that tank.
					yield return StartCoroutine(FileAccessor.DownloadFile(this, AI_DATA_DIR + panzerData[i].ai_resource, "bytes"));
					byte[] aiBytes = FileAccessor.GetDataBytes();
					if (null != aiBytes)
					{
						aiInfo = new AI.AIReader().ReadAI(aiBytes);
					}
				}
				// A tank that fails to create is left out of both lists, so the per-side counts
				// shown in the header count only tanks that were built.
				BattlePanzer panzer = CreatePanzer(panzerPrefab, group, panzerData[i], pos, aiInfo);
				if (null != panzer)
				{
					m_PanzerList.Add(panzer);
					m_GroupPanzer[group].Add(panzer);
				}
			}
		}

		// ボイス
		yield return StartCoroutine(LoadVoices(data));

		// 戦車同士の通知
		foreach (BattlePanzer panzer in m_PanzerList)
		{
			// Every tank reports its own damage to OnPanzerDamaged. It also subscribes to the
			// damage and disabled-click events of every tank on the other side. With 5 against 5,
			// that makes 50 subscriptions for each of the two enemy events.
			panzer.onDamageEvent += OnPanzerDamaged;
			foreach (BattlePanzer enemy in GetPanzers(GetOpponentGroup(panzer.group)))
			{
				enemy.onDamageEvent += panzer.OnEnemyDamaged;
				enemy.onDisableClickEvent += panzer.OnEnemyClick;
			}
		}

		// スキル
		if (null != m_SkillInvoke)
		{
			// A null team skill parameter in the response is replaced by an empty one.
			m_SkillInvoke.Initialize(GetPanzers(Group.Left), GetPanzers(Group.Right), (null != data.team_skill_param) ? data.team_skill_param : new BattleTeamSkillParamData());
		}

		// UI
		SetupUIData(data);

		// カメラを自軍の隊長へ
		BattlePanzer userLeader = GetLeader(GetUserGroup());
		if (null != userLeader)
		{
			// The camera starts on the user's leader. GetLeader falls back to the first tank when
			// no tank is flagged as leader.
			m_MapControl.SetPosition(userLeader.transform.localPosition);
		}

		// Set here so the static actionPhaseEndFrame has a value before the first action phase.
		m_ActionPhaseEndFrame = BattleUtil.MilliSecToBattleFrame(GetActionPhaseSec() * 1000);
		// Turn 0, so that the first NextTurn makes it turn 1.
		BattleData.currentTurn = 0;
		m_IsInitialized = true;
	}

	/// <summary>
	/// 戦車を1台作って配置する.
	/// </summary>
	private BattlePanzer CreatePanzer(GameObject prefab, Group group, BattlePanzerData data, MEMapPosData pos, AI.AIInfo aiInfo)
	{
		// Tanks go under the map's tank root when it has one, otherwise under the map itself.
		Transform parent = (null != m_MapControl.panzerRootTransform) ? m_MapControl.panzerRootTransform : m_MapControl.transform;
		// The object name comes from the side and a two-digit order number, for example
		// "Panzer_Left_03".
		GameObject go = CMNUtil.InstantiatePrefub(prefab, string.Format("Panzer_{0}_{1:D2}", group, data.order_no), parent);
		if (null == go)
		{
			return null;
		}
		BattlePanzer panzer = go.GetComponent<BattlePanzer>();
		if (null == panzer)
		{
			CMNDebug.LogError("BattleManager: BattlePanzer がプレハブにありません");
			// A prefab without BattlePanzer makes every tank fail. Each failed object is destroyed
			// and null is returned.
			Destroy(go);
			return null;
		}

		// 配置 (位置が先に決まっていないと地形が引けない)
		Vector2i hex;
		Direction dir;
		if (null != pos)
		{
			// self is null here, so any live tank already placed blocks the hex, and tanks sharing
			// a start hex are spread to the nearest free hexes.
			hex = FindFreeHex(pos.hex, null);
			// A direction outside the Direction enum falls back to the side's default direction.
			dir = Enum.IsDefined(typeof(Direction), pos.dir) ? (Direction)pos.dir : GetDefaultDirection(group);
		}
		else
		{
			// With no start position, left tanks start searching from column 0 and right tanks
			// from the last column, both on row 0. Each later tank spreads outward because the
			// earlier ones already occupy the hexes.
			hex = FindFreeHex(new Vector2i((Group.Left == group) ? 0 : m_MapControl.GetMapData().size.x - 1, 0), null);
			dir = GetDefaultDirection(group);
		}
		go.transform.localPosition = m_MapControl.GetHex2Pos(hex);
		MEMapPosData firstPos = new MEMapPosData();
		// Records the actual hex and direction used, so BattleContinue can respawn the tank there
		// later.
		firstPos.panzerId = (null != pos) ? pos.panzerId : data.order_no;
		firstPos.hex = hex;
		firstPos.dir = (int)dir;
		m_FirstPosition[panzer] = firstPos;
		m_HexOccupy[hex] = panzer;

		// 戦車プレハブのリンク (HPゲージ・装填ゲージ・攻撃矢印)
		LinkPanzerParts(panzer);

		BattleMinimapIcon icon = CreateMinimapIcon(group);
		if (null != m_CourceArrow)
		{
			panzer.directionSelector = m_CourceArrow;
		}
		// operationEnabled stays false until OperationPhase turns it on for the user's live tanks.
		panzer.Initialize(group, data, dir, icon, aiInfo);
		panzer.CorrectPosition(hex, dir);
		panzer.operationEnabled = false;

		// Registered so that WaitTargetingArrows can tell when shots are still in flight.
		BattleTargetingArrow arrow = panzer.GetComponentInChildren<BattleTargetingArrow>(true);
		if (null != arrow)
		{
			m_TargetingArrows.Add(arrow);
		}
		return panzer;
	}

	/// <summary>
	/// 戦車のHPゲージ・装填ゲージ・攻撃矢印を作って戦車に渡す (プレハブが持っていない時).
	/// </summary>
	private void LinkPanzerParts(BattlePanzer panzer)
	{
		// If the prefab already holds a targeting arrow, all three parts are assumed to be present
		// and none is created.
		if (null != panzer.GetComponentInChildren<BattleTargetingArrow>(true))
		{
			return;
		}
		GameObject go = CreatePanzerPart(panzer, PrefabName.BattleHpGauge);
		if (null != go)
		{
			panzer.NotifyCreateHpGauge(CreateSendParam(go));
		}
		go = CreatePanzerPart(panzer, PrefabName.BattleReroadGauge);
		if (null != go)
		{
			panzer.NotifyCreateAttackGauge(CreateSendParam(go));
		}
		go = CreatePanzerPart(panzer, PrefabName.BattleAttackArrow);
		if (null != go)
		{
			panzer.NotifyCreateTargetingArrow(CreateSendParam(go));
		}
	}

	private GameObject CreatePanzerPart(BattlePanzer panzer, string prefabName)
	{
		GameObject prefab = LoadPrefab(PREFAB_DIR + prefabName);
		if (null == prefab)
		{
			CMNDebug.LogWarning("BattleManager: no prefab " + PREFAB_DIR + prefabName);
			return null;
		}
		// Parts are parented to the tank so they move with it.
		return CMNUtil.InstantiatePrefub(prefab, prefab.name, panzer.transform);
	}

	private static LinkPrefab.SendParam CreateSendParam(GameObject go)
	{
		LinkPrefab.SendParam param = new LinkPrefab.SendParam();
		param.gmo = go;
		// -1 marks a part created here, since it is not one of the scene's menu numbers.
		param.number = -1;
		return param;
	}

	/// <summary>
	/// ミニマップアイコンを作る (ミニマップが無ければ表示先の無いアイコン).
	/// </summary>
	private BattleMinimapIcon CreateMinimapIcon(Group group)
	{
		// Without a minimap, the icon is a bare object under the manager. When the icon reports
		// its destruction, the handler destroys that object.
		BattleMinimapIcon icon = null;
		if (null != m_Minimap)
		{
			icon = m_Minimap.CreateIcon(group);
		}
		if (null == icon)
		{
			GameObject go = new GameObject("MinimapIcon_" + group);
			go.transform.parent = transform;
			icon = go.AddComponent<BattleMinimapIcon>();
			icon.group = group;
			icon.notifyDestroy += delegate(BattleMinimapIcon target) { Destroy(target.gameObject); };
		}
		return icon;
	}

	/// <summary>
	/// 乗員のボイスを読み込んで戦車に登録する.
	/// </summary>
	private IEnumerator LoadVoices(ResponseData_BattleInit data)
	{
		// Voices load only in an AppScene and only when the response has a voice list.
		AppScene scene = SceneBase.Instance as AppScene;
		if (null == scene || null == data.voice_list)
		{
			yield break;
		}
		GameObject parent = (null != m_MapControl.voiceRootTransform) ? m_MapControl.voiceRootTransform.gameObject : gameObject;
		foreach (BattlePanzer panzer in m_PanzerList)
		{
			if (null == panzer.data.crew_data)
			{
				continue;
			}
			foreach (BattleCrewData crew in panzer.data.crew_data)
			{
				// Each crew member's voice list is loaded one after another. The scene's last
				// loaded list is then read back and stored against the crew member's position
				// number.
				string listResource = GetVoiceListResource(data, crew.voice_group_id);
				if (string.IsNullOrEmpty(listResource))
				{
					continue;
				}
				yield return StartCoroutine(scene.LoadVoiceList<BattleCharaVoiceList>(listResource, ECharaVoiceType.eBattle, parent, false));
				BattleCharaVoiceList voice = scene.GetLoadVoiceList<BattleCharaVoiceList>();
				if (null != voice)
				{
					panzer.AddVoice(crew.position_no, voice);
				}
			}
		}
	}

	/// <summary>
	/// ボイスグループのボイスリスト名.
	/// </summary>
	private static string GetVoiceListResource(ResponseData_BattleInit data, int voiceGroupId)
	{
		// Returns the first non-empty list_resource of the matching voice group. Any later entries
		// in that group are ignored.
		foreach (BattleVoiceGroupData group in data.voice_list)
		{
			if (group.voice_group_id != voiceGroupId || null == group.voice_type_list)
			{
				continue;
			}
			foreach (BattleVoiceTypeData type in group.voice_type_list)
			{
				if (null == type.voice_data_list)
				{
					continue;
				}
				foreach (BattleVoiceData voice in type.voice_data_list)
				{
					if (!string.IsNullOrEmpty(voice.list_resource))
					{
						return voice.list_resource;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 軍の参加ユーザー.
	/// </summary>
	private static BattleEntryUserData FindEntryUser(ResponseData_BattleInit data, Group group)
	{
		// The first entry user whose ID maps to the side wins. Null when the response has no entry
		// users.
		if (null != data.entry_users)
		{
			foreach (BattleEntryUserData user in data.entry_users)
			{
				if (BattleData.GetGroup(user.user_id) == group)
				{
					return user;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 軍の戦車データ (順序番号順).
	/// </summary>
	private static List<BattlePanzerData> GetPlatoonData(ResponseData_BattleInit data, Group group)
	{
		// A null crew_data in the response is replaced by an empty array. This changes the
		// response object itself, so later loops over crew need no null check.
		List<BattlePanzerData> list = new List<BattlePanzerData>();
		if (null != data.entry_users)
		{
			foreach (BattleEntryUserData user in data.entry_users)
			{
				if (BattleData.GetGroup(user.user_id) != group || null == user.platoon_data)
				{
					continue;
				}
				foreach (BattlePanzerData panzer in user.platoon_data)
				{
					if (null == panzer.crew_data)
					{
						panzer.crew_data = new BattleCrewData[0];
					}
					list.Add(panzer);
				}
			}
		}
		// 同じ順序番号は元の順
		List<BattlePanzerData> sorted = new List<BattlePanzerData>(list);
		// List.Sort is not stable, so ties on order_no are broken by position in the gathered
		// list. For example, A(order 2), B(order 1), C(order 2) sorts to B, A, C.
		sorted.Sort(delegate(BattlePanzerData a, BattlePanzerData b)
		{
			int diff = a.order_no - b.order_no;
			return (0 != diff) ? diff : list.IndexOf(a) - list.IndexOf(b);
		});
		return sorted;
	}

	/// <summary>
	/// 軍の初期配置 (左軍はプレイヤー配置、右軍は敵配置. 配置番号順).
	/// </summary>
	private List<MEMapPosData> GetFirstPositions(Group group)
	{
		// Empty when the map has no position data. Left takes the player positions, right takes
		// the enemy positions, sorted by panzerId.
		List<MEMapPosData> list = new List<MEMapPosData>();
		if (null == m_MapControl.GetPosData() || null == m_MapControl.GetPosData().pos)
		{
			return list;
		}
		list = (Group.Left == group) ? m_MapControl.GetPlayerPosData() : m_MapControl.GetEnemyPosData();
		list.Sort(delegate(MEMapPosData a, MEMapPosData b) { return a.panzerId - b.panzerId; });
		return list;
	}

	/// <summary>
	/// 軍の初期の向き (左軍は右向き、右軍は左向き).
	/// </summary>
	private static Direction GetDefaultDirection(Group group)
	{
		// The sides start facing each other.
		return (Group.Left == group) ? Direction.Right : Direction.Left;
	}

	/// <summary>
	/// 指定ヘックスから一番近い空いているヘックス.
	/// </summary>
	private Vector2i FindFreeHex(Vector2i hex, BattlePanzer self)
	{
		// Breadth-first search outward from hex. The first hex that exists, allows entry and is
		// not held by another live tank is returned. If the whole map is full or blocked, the
		// start hex is returned unchanged.
		MEMapData mapData = m_MapControl.GetMapData();
		Queue<Vector2i> queue = new Queue<Vector2i>();
		HashSet<Vector2i> visited = new HashSet<Vector2i>();
		queue.Enqueue(hex);
		visited.Add(hex);
		while (0 < queue.Count)
		{
			Vector2i current = queue.Dequeue();
			MEMapHex info = mapData.GetHexInfo(current);
			if (null != info && !info.no_entry && !IsOccupied(current, self))
			{
				return current;
			}
			for (int d = 0; d < (int)Direction.DIRECTION_NUM; ++d)
			{
				// Neighbours come from rotating the Right offset (1,0) through the six directions.
				// For example, from (3,1) the Right neighbour is (4,1) and the next one, rotated
				// 60 degrees, is (4,2).
				Vector2i next = BattleUtil.HexOffset(current, BattleUtil.HexRotate((Direction)d, new Vector2i(1, 0)));
				// Hexes outside the map and hexes already queued are skipped, so each hex is
				// examined at most once.
				if (next.x < 0 || next.y < 0 || next.x >= mapData.size.x || next.y >= mapData.size.y || visited.Contains(next))
				{
					continue;
				}
				visited.Add(next);
				queue.Enqueue(next);
			}
		}
		return hex;
	}

	/// <summary>
	/// 他の生きている戦車がいるか.
	/// </summary>
	private bool IsOccupied(Vector2i hex, BattlePanzer self)
	{
		BattlePanzer occupant;
		// The tank passed as self and dead tanks never count as blockers, even if they still have
		// an occupancy entry.
		return m_HexOccupy.TryGetValue(hex, out occupant) && null != occupant && occupant != self && !occupant.isDead;
	}

	/// <summary>
	/// 画面に映るマップの大きさ.
	/// </summary>
	private static Vector2 GetCameraSize()
	{
		// Uses the UI root's design size when there is one, otherwise the screen size in pixels.
		SceneBase scene = SceneBase.Instance;
		if (null != scene && null != scene.m_UIRoot)
		{
			return new Vector2(scene.m_UIRoot.minimumWidth, scene.m_UIRoot.activeHeight);
		}
		return new Vector2(Screen.width, Screen.height);
	}

	#endregion

	#region 中断・コンティニュー

	/// <summary>
	/// 中断データからバトルを復帰する (初期化の後、最初のターンの前に呼ばれる).
	/// </summary>
	public IEnumerator BattleResume()
	{
		// Returns without changes when there is no save data.
		SDBattleData saved = SaveDataAccessor<SDBattleData>.Data;
		if (null == saved)
		{
			yield break;
		}
		m_IsContinue = saved.isContinue;
		// Tanks from the save that no longer match a live tank by user and tank ID are skipped.
		foreach (SDBattleData.PanzerData panzerData in Concat(saved.leftPanzerList, saved.rightPanzerList))
		{
			BattlePanzer panzer = FindPanzer(panzerData.user_id, panzerData.panzer_id);
			if (null == panzer)
			{
				continue;
			}
			// The tank's creation-time occupancy is dropped before it is moved or removed from the
			// board.
			RemoveOccupy(panzer);
			if (0 >= panzerData.current_hp)
			{
				// 撃破済み: 撃破記録を戻して退場させる
				BattleData.currentTurn = panzerData.defeat_turn;
				panzer.parameter.currentLife = 0;
				BattleData.AddDefeatPanzerData(panzer, panzerData.defeat_frame);
				// Adding the tank to the defeated set keeps OnPanzerDamaged from queuing a second
				// defeat sequence for it.
				m_DefeatedPanzer.Add(panzer);
				BattleDropItemData drop = BattleData.GetDropItem(panzer);
				if (null != m_Header)
				{
					m_Header.AddDropItemNum(drop);
				}
				panzer.StartDestroy();
			}
			else
			{
				// A saved direction outside the Direction enum keeps the tank's current direction.
				Direction dir = Enum.IsDefined(typeof(Direction), panzerData.current_dir) ? (Direction)panzerData.current_dir : panzer.currentDirection;
				panzer.CorrectPosition(panzerData.current_pos, dir);
				panzer.RestoreGauge(panzerData.current_hp, panzerData.attack_frame);
				m_HexOccupy[panzerData.current_pos] = panzer;
			}
			// The kill count is restored for dead and living tanks alike.
			panzer.defeatNum = panzerData.defeat_count;
		}
		BattleData.currentTurn = saved.currentTurn;
		// The gauge is added only when the saved value is positive. The extra true argument is
		// passed to AddSkillGauge as given.
		if (null != m_LeaderSkillMenu && 0 < saved.leaderSkillGaugeCount)
		{
			m_LeaderSkillMenu.AddSkillGauge(saved.leaderSkillGaugeCount, true);
		}
		if (null != m_Header)
		{
			m_Header.currentTurn = BattleData.currentTurn;
		}
		UpdateHeaderCount();

		// The camera moves only to a living user leader. With a dead one it stays where Initialize
		// left it.
		BattlePanzer userLeader = GetLeader(GetUserGroup());
		if (null != userLeader && !userLeader.isDead)
		{
			m_MapControl.SetPosition(userLeader.transform.localPosition);
		}
		yield break;
	}

	/// <summary>
	/// 敗北後のコンティニュー: 撃破された自軍を初期配置に戻し、次のターンから続ける.
	/// 戻せる戦車が無い・制限ターンに達している時は false を返す.
	/// </summary>
	public IEnumerator BattleContinue(Action<bool> callback)
	{
		// The callback always receives the outcome. false leaves the battle finished and starts no
		// turn.
		Group userGroup = GetUserGroup();
		List<BattlePanzer> respawnList = new List<BattlePanzer>();
		foreach (BattlePanzer panzer in GetPanzers(userGroup))
		{
			if (panzer.isDead)
			{
				respawnList.Add(panzer);
			}
		}
		// A limitTurn of 0 means no limit. For example, with a limit of 10, currentTurn 10 counts
		// as over.
		bool turnOver = (0 < BattleData.limitTurn && BattleData.currentTurn >= BattleData.limitTurn);
		// Continuing needs a battle that CheckBattleFinish has ended, at least one dead user tank,
		// turns left, and an enemy side that is not itself defeated.
		if (!m_IsFinished || turnOver || 0 == respawnList.Count || IsGroupDefeated(GetOpponentGroup(userGroup)))
		{
			if (null != callback)
			{
				callback(false);
			}
			yield break;
		}

		// 撃破演出が終わって退場するのを待つ
		float start = Time.realtimeSinceStartup;
		foreach (BattlePanzer panzer in respawnList)
		{
			while (panzer.gameObject.activeSelf && Time.realtimeSinceStartup - start < ARROW_WAIT_MAX_SEC)
			{
				yield return null;
			}
		}

		// Occupancy is rebuilt from the surviving tanks first, so the respawn hexes avoid them.
		RebuildOccupy();
		foreach (BattlePanzer panzer in respawnList)
		{
			MEMapPosData first;
			// The tank returns to its recorded first position. Without a record it uses its
			// current hex and the side's default direction.
			Vector2i hex = m_FirstPosition.TryGetValue(panzer, out first) ? first.hex : panzer.currentPos;
			Direction dir = (null != first) ? (Direction)first.dir : GetDefaultDirection(userGroup);
			// The tank is passed as self so its own old entry does not block its respawn hex.
			hex = FindFreeHex(hex, panzer);
			panzer.transform.localPosition = m_MapControl.GetHex2Pos(hex);
			panzer.Respawn(dir, CreateMinimapIcon(userGroup));
			m_HexOccupy[hex] = panzer;
			// Taking the tank out of the defeated set lets a later death queue a new defeat
			// sequence. Its last attacker is forgotten as well.
			m_DefeatedPanzer.Remove(panzer);
			m_LastAttacker.Remove(panzer);
		}
		if (null != m_LeftOrderList)
		{
			m_LeftOrderList.Repaint();
		}
		if (null != m_RightOrderList)
		{
			m_RightOrderList.Repaint();
		}
		UpdateHeaderCount();

		// The flags are cleared before saving, so the resume data records a battle that is still
		// running.
		m_IsFinished = false;
		m_IsContinue = true;
		SaveResumeData();
		BattleTime.pause = false;

		if (null != callback)
		{
			callback(true);
		}
		// The callback runs before NextTurn starts the next operation phase.
		NextTurn();
	}

	/// <summary>
	/// 中断用にバトルの状態を保存する (中断可能なバトルのみ).
	/// </summary>
	private void SaveResumeData()
	{
		// Saves only for returnable battles with a nonzero battle ID.
		if (!BattleData.isReturnable || 0 == BattleData.battleID)
		{
			return;
		}
		SDBattleData saved = SaveDataAccessor<SDBattleData>.Data;
		if (null == saved)
		{
			saved = new SDBattleData();
		}
		saved.isContinue = m_IsContinue;
		saved.battleId = BattleData.battleID;
		saved.currentTurn = BattleData.currentTurn;
		saved.leaderSkillGaugeCount = (null != m_LeaderSkillMenu) ? m_LeaderSkillMenu.currentSkillGauge : 0;
		// The application version is stored alongside the battle.
		saved.appVersion = ApplicationSetting.Version;
		saved.leftPanzerList = CreateSavePanzerList(Group.Left);
		saved.rightPanzerList = CreateSavePanzerList(Group.Right);
		SaveDataAccessor<SDBattleData>.Data = saved;
		SaveDataAccessor.Save(typeof(SDBattleData));
	}

	private List<SDBattleData.PanzerData> CreateSavePanzerList(Group group)
	{
		List<SDBattleData.PanzerData> list = new List<SDBattleData.PanzerData>();
		foreach (BattlePanzer panzer in GetPanzers(group))
		{
			SDBattleData.PanzerData data = new SDBattleData.PanzerData();
			// The record is filled from the tank through its data member. HP below zero is then
			// set to 0, which BattleResume reads as destroyed.
			data.data = panzer;
			if (data.current_hp < 0)
			{
				data.current_hp = 0;
			}
			// 最新の撃破記録
			foreach (BattleResultDefeatPanzerData defeat in BattleData.GetDefeatPanzerData(group))
			{
				if (defeat.user_id == panzer.userID && defeat.tank_id == panzer.panzerID)
				{
					data.defeat_turn = defeat.turn;
					data.defeat_frame = defeat.battle_frame;
				}
			}
			list.Add(data);
		}
		return list;
	}

	/// <summary>
	/// Lazily yields a's entries and then b's. A null list yields nothing.
	/// </summary>
	private static IEnumerable<SDBattleData.PanzerData> Concat(List<SDBattleData.PanzerData> a, List<SDBattleData.PanzerData> b)
	{
		if (null != a)
		{
			foreach (SDBattleData.PanzerData data in a)
			{
				yield return data;
			}
		}
		if (null != b)
		{
			foreach (SDBattleData.PanzerData data in b)
			{
				yield return data;
			}
		}
	}

	/// <summary>
	/// 生き残っている戦車の結果データ.
	/// </summary>
	public BattleResultAlivePanzerData[] CreateAlivePanzerData(Group userGroup)
	{
		// Only living tanks are reported. The user ID is cast to int for the result record.
		List<BattleResultAlivePanzerData> list = new List<BattleResultAlivePanzerData>();
		foreach (BattlePanzer panzer in GetPanzers(userGroup))
		{
			if (panzer.isDead)
			{
				continue;
			}
			BattleResultAlivePanzerData data = new BattleResultAlivePanzerData();
			data.user_id = (int)panzer.userID;
			data.tank_id = panzer.panzerID;
			data.hp_current = panzer.parameter.currentLife;
			data.defeat_count = panzer.defeatNum;
			list.Add(data);
		}
		return list.ToArray();
	}

	#endregion

	#region ターン進行

	/// <summary>
	/// バトル開始 (準備完了後). startEffect なら自軍の隊長にカメラを寄せてから始める.
	/// </summary>
	public void BattleStart(bool startEffect)
	{
		// Only logs a warning when called before Initialize has finished.
		if (!m_IsInitialized)
		{
			CMNDebug.LogWarning("BattleManager: 初期化前にバトル開始が呼ばれました");
			return;
		}
		StartBattle();
		if (startEffect)
		{
			BattlePanzer userLeader = GetLeader(GetUserGroup());
			if (null != userLeader)
			{
				// The camera moves toward the user's leader. The second argument is passed to
				// SetMoving as given.
				m_MapControl.SetMoving(userLeader.transform.localPosition, 8.0f);
			}
		}
		NextTurn();
	}

	/// <summary>
	/// 開始時の処理 (中断からの復帰は BattleStart を通らないのでここでまとめる).
	/// </summary>
	private void StartBattle()
	{
		// Idempotent. The first call plays the normal situation BGM by force.
		if (m_IsStarted)
		{
			return;
		}
		m_IsStarted = true;
		UpdateSituationBGM(true);
	}

	/// <summary>
	/// 次のターンへ (作戦フェーズを始める).
	/// </summary>
	public void NextTurn()
	{
		// Ignored before initialization and after the battle has ended.
		if (!m_IsInitialized || m_IsFinished)
		{
			return;
		}
		StartBattle();
		// The turn number advances here and nowhere else in this class, apart from the direct sets
		// in Initialize and BattleResume.
		BattleData.currentTurn = BattleData.currentTurn + 1;
		BattleLogger.PutTurnStartLog(BattleData.currentTurn);
		StartCoroutine(OperationPhase());
	}

	/// <summary>
	/// 作戦フェーズ.
	/// </summary>
	private IEnumerator OperationPhase()
	{
		// The turn is captured so the demo check at the end can tell whether another turn began
		// while this coroutine was yielding.
		int turn = BattleData.currentTurn;
		// Battle time stays paused through the cut-in and the start of the phase.
		m_IsActionPhaseFinish = true;
		BattleTime.pause = true;

		if (null != m_Header)
		{
			m_Header.currentTurn = turn;
		}
		UpdateHeaderCount();

		foreach (BattlePanzer panzer in m_PanzerList)
		{
			if (!panzer.isDead)
			{
				panzer.OperationPhaseStart();
			}
		}

		// 隊長スキルのゲージ (2ターン目から1ずつ)
		if (1 < turn)
		{
			if (null != m_LeaderSkillMenu)
			{
				m_LeaderSkillMenu.AddSkillGauge(1);
			}
			BattleData.npcSkillGauge = BattleData.npcSkillGauge + 1;
		}

		// 作戦開始カットイン
		yield return StartCoroutine(PlayCutin(GetCutinStartOperation()));

		// The phase flag goes up only after the cut-in, so the selection setter refuses tanks
		// while the cut-in plays.
		m_IsOperationPhase = true;
		Group userGroup = GetUserGroup();
		foreach (BattlePanzer panzer in GetPanzers(userGroup))
		{
			// Only the user's living tanks become operable. The enemy's tanks stay disabled.
			panzer.operationEnabled = !panzer.isDead;
		}
		NotifyUIOperationPhaseStart();
		// When the countdown UI runs out, OnOperationTimeUp ends the phase the same way the ready
		// button does.
		ResetCountDown(GetOperationPhaseSec(), OnOperationTimeUp);
		// チュートリアル中は時間切れにしない
		BattleTime.pause = BattleData.isTutorial;

		// チュートリアル
		foreach (int step in new int[] { 1001, 1002, 1003, 2001, 2005, 3001, 3004 })
		{
			// At most one of these listed steps plays each phase, the first that matches the
			// current step.
			if (BattleData.IsTutorial(step))
			{
				yield return StartCoroutine(YieldPlayTutorial(step));
				break;
			}
		}
		// Checked separately, so that if playing 3004 advances the tutorial to 3005, that step
		// also plays in the same phase.
		if (BattleData.IsTutorial(3005))
		{
			yield return StartCoroutine(YieldPlayTutorial(3005));
		}

		// デモは自動で進める
		if (BattleData.IsDemoTutorial && m_IsOperationPhase && turn == BattleData.currentTurn)
		{
			// The demo ends the phase itself, but only if the phase is still open and no new turn
			// has begun meanwhile.
			EndOperationPhase();
		}
	}

	/// <summary>
	/// 準備完了ボタン.
	/// </summary>
	private void OnClickReady()
	{
		// The ready button, the time-up callback and the demo all go through EndOperationPhase,
		// whose guard makes any second call do nothing.
		EndOperationPhase();
	}

	/// <summary>
	/// 作戦フェーズの時間切れ.
	/// </summary>
	private void OnOperationTimeUp()
	{
		EndOperationPhase();
	}

	/// <summary>
	/// 作戦フェーズを終えて自軍の命令を送る.
	/// </summary>
	private void EndOperationPhase()
	{
		// Returns when the phase is already closed, whether by an earlier call or by
		// ApplyBattleCommand.
		if (!m_IsOperationPhase)
		{
			return;
		}
		m_IsOperationPhase = false;
		// Uses the static setters, so the selected and focused flags on the tanks are cleared as
		// well.
		selection = null;
		focus = null;
		if (null != m_CountDown)
		{
			// Clearing the callback stops the countdown from firing time-up again after the phase
			// has ended.
			m_CountDown.countDownFinishCallback = null;
		}
		if (null != m_OperationMenu)
		{
			m_OperationMenu.readyButtonEnabled = false;
		}
		if (null != m_LeaderSkillMenu)
		{
			m_LeaderSkillMenu.buttonEnabled = false;
		}
		// Time stays paused until the action phase starts.
		BattleTime.pause = true;

		// Built from the user's living tanks before operation is switched off for every tank.
		BattleCommandData command = CreateUserCommand();
		foreach (BattlePanzer panzer in m_PanzerList)
		{
			panzer.operationEnabled = false;
		}

		BattleScene scene = SceneBase.Instance as BattleScene;
		if (null != scene)
		{
			// The scene sends the command on and later calls ApplyBattleCommand with the commands
			// of both sides.
			scene.NotifyRequestBattleCommand(BattleData.currentTurn, command);
		}
		else
		{
			// シーンが無い時 (ツール等) は自軍の命令だけで進める
			ApplyBattleCommand(new BattleCommandData[] { command, CreateAIBattleCommand(GetOpponentGroup(GetUserGroup()), command) });
		}
	}

	/// <summary>
	/// 自軍の命令.
	/// </summary>
	private BattleCommandData CreateUserCommand()
	{
		// Stamped with this client's user ID. Each living user tank writes its orders into a new
		// BattleMoveData.
		BattleCommandData command = new BattleCommandData();
		command.user_id = RuntimeData.UserId;
		List<BattleMoveData> moves = new List<BattleMoveData>();
		foreach (BattlePanzer panzer in GetPanzers(GetUserGroup()))
		{
			if (panzer.isDead)
			{
				continue;
			}
			BattleMoveData move = new BattleMoveData();
			panzer.StoreMoveCommandData(ref move);
			moves.Add(move);
		}
		command.move_data = moves.ToArray();
		return command;
	}

	/// <summary>
	/// AI軍の命令 (シングルプレイ). data はプレイヤーの命令で、AIはその行き先を狙う.
	/// </summary>
	public BattleCommandData CreateAIBattleCommand(Group enemyGroup, BattleCommandData data)
	{
		// Each living enemy tank asks its AI for orders, with the player's command as input.
		BattleCommandData command = new BattleCommandData();
		command.user_id = BattleData.GetUserId(enemyGroup);
		List<BattleMoveData> moves = new List<BattleMoveData>();
		foreach (BattlePanzer panzer in GetPanzers(enemyGroup))
		{
			if (panzer.isDead)
			{
				continue;
			}
			// m_AIPanzer names the thinking tank while AIUpdate runs, so CreateAIMoveData can tell
			// which sides to pass. It is cleared after the loop.
			m_AIPanzer = panzer;
			BattleMoveData move = panzer.AIUpdate(data);
			// The strategy field is always taken from the tank's current strategy, whatever the AI
			// put there.
			move.select_strategy = (int)panzer.selectStrategyType;
			moves.Add(move);
		}
		m_AIPanzer = null;
		command.move_data = moves.ToArray();
		return command;
	}

	/// <summary>
	/// AIの移動命令. 思考中の戦車の敵味方を渡して AIControl に考えさせる.
	/// </summary>
	public BattleMoveData CreateAIMoveData(AI.AIControl aI, BattleCommandData enemyCmd, AI.AIControl.PanzerAction lastAction)
	{
		// When there is no thinking tank, the first CalcMoveData call, made with null lists, is
		// used only to read the user and tank IDs. If no tank matches those IDs, that result is
		// returned as it is.
		BattlePanzer panzer = m_AIPanzer;
		if (null == panzer)
		{
			// 思考中の戦車が分からない時は命令に入る戦車IDから探す
			BattleMoveData probe = aI.CalcMoveData(null, null, null, lastAction);
			panzer = FindPanzer(probe.user_id, probe.panzer_id);
			if (null == panzer)
			{
				return probe;
			}
		}
		return aI.CalcMoveData(GetPanzers(GetOpponentGroup(panzer.group)), GetPanzers(panzer.group), enemyCmd, lastAction);
	}

	/// <summary>
	/// 両軍の命令を適用してアクションフェーズを始める.
	/// </summary>
	public void ApplyBattleCommand(BattleCommandData[] commands)
	{
		// Commands that arrive before initialization or after the battle has ended are dropped.
		if (!m_IsInitialized || m_IsFinished)
		{
			return;
		}
		// If the commands arrive while the phase is still open, it is closed without sending the
		// user's command. Any later ready or time-up call then returns early at
		// EndOperationPhase's guard.
		if (m_IsOperationPhase)
		{
			// 相手の命令が先に届いた時は作戦フェーズを閉じる
			m_IsOperationPhase = false;
			selection = null;
			focus = null;
			foreach (BattlePanzer panzer in m_PanzerList)
			{
				panzer.operationEnabled = false;
			}
		}
		StartCoroutine(ActionPhase(commands));
	}

	/// <summary>
	/// アクションフェーズ.
	/// </summary>
	private IEnumerator ActionPhase(BattleCommandData[] commands)
	{
		// The phase is marked finished and time is paused until the frame loop starts.
		m_IsActionPhaseFinish = true;
		BattleTime.pause = true;
		if (null != m_CountDown)
		{
			m_CountDown.countDownFinishCallback = null;
		}
		NotifyUIActionPhaseStart();

		// 命令の適用
		if (null != commands)
		{
			// Null commands are skipped. Moves whose tank is unknown or dead, or whose target_hex
			// is null, are skipped as well.
			foreach (BattleCommandData command in commands)
			{
				if (null == command || null == command.move_data)
				{
					continue;
				}
				foreach (BattleMoveData move in command.move_data)
				{
					BattlePanzer panzer = FindPanzer(move.user_id, move.panzer_id);
					if (null != panzer && !panzer.isDead && null != move.target_hex)
					{
						panzer.ApplyMoveCommandData(move);
					}
				}
			}
		}

		// スキル演出
		AppScene scene = SceneBase.Instance as AppScene;
		// Input stays locked while the skill effects play.
		if (null != scene)
		{
			scene.LockInput();
		}
		yield return StartCoroutine(InvokeSkills());
		if (null != scene)
		{
			scene.UnLockInput();
		}

		// 行動開始カットイン
		yield return StartCoroutine(PlayCutin(GetCutinStartAction()));

		// チュートリアル
		if (BattleData.IsTutorial(2004))
		{
			yield return StartCoroutine(YieldPlayTutorial(2004));
		}

		// 行動開始 (スキルのバフはここで効く)
		foreach (BattlePanzer panzer in m_PanzerList)
		{
			if (!panzer.isDead)
			{
				panzer.BattleUpdateStart();
			}
		}
		// Moves during the operation phase are not tracked in the table, so occupancy is rebuilt
		// from the current positions before any tank moves.
		RebuildOccupy();
		m_ActionPhaseEndFrame = BattleUtil.MilliSecToBattleFrame(GetActionPhaseSec() * 1000);
		m_ProcessedFrame = 0;
		// No finish callback is passed, because the frame count, not the countdown, decides when
		// the action phase ends.
		ResetCountDown(GetActionPhaseSec(), null);
		m_IsActionPhaseFinish = false;
		// From this point BattleTime advances and the frame loop below follows it.
		BattleTime.pause = false;

		// Each pass either plays the queued defeats, or simulates frames up to
		// min(currentBattleFrame, end). For example, with 40 frames done and BattleTime at 45,
		// frames 40 to 44 run. If a tank dies in frame 42, stepping stops with 43 done, and the
		// defeat plays first.
		while (true)
		{
			if (0 < m_DefeatQueue.Count)
			{
				yield return StartCoroutine(PlayDefeatSequence());
				// After a defeat, only a wipe-out or a flag loss ends the battle here. The turn
				// limit is checked once the phase has ended.
				if (CheckBattleFinish(false))
				{
					yield break;
				}
				continue;
			}
			if (m_ProcessedFrame >= m_ActionPhaseEndFrame)
			{
				break;
			}
			int targetFrame = Mathf.Min(BattleTime.currentBattleFrame, m_ActionPhaseEndFrame);
			while (m_ProcessedFrame < targetFrame && 0 == m_DefeatQueue.Count)
			{
				StepActionFrame();
				++m_ProcessedFrame;
			}
			// The coroutine yields only when nothing is queued and frames remain, so a defeat
			// queued in this pass is handled without waiting a frame.
			if (0 == m_DefeatQueue.Count && m_ProcessedFrame < m_ActionPhaseEndFrame)
			{
				yield return null;
			}
		}

		// 行動終了: 動いている戦車はヘックスに合わせる
		m_IsActionPhaseFinish = true;
		foreach (BattlePanzer panzer in m_PanzerList)
		{
			if (!panzer.isDead)
			{
				// Tanks stopped between hexes are snapped onto a hex.
				panzer.CorrectPosition();
			}
		}
		StopAllPanzerDriveSE();

		// 飛んでいる弾の着弾と撃破演出を待つ
		yield return StartCoroutine(WaitTargetingArrows());
		while (0 < m_DefeatQueue.Count)
		{
			yield return StartCoroutine(PlayDefeatSequence());
		}

		foreach (BattlePanzer panzer in m_PanzerList)
		{
			if (!panzer.isDead)
			{
				panzer.BattleUpdateFinish();
			}
		}
		// This time the turn limit is also checked. A finished battle skips the save and the
		// next-turn request.
		if (CheckBattleFinish(true))
		{
			yield break;
		}

		// The resume data is saved at the end of every turn that does not end the battle, and the
		// BGM is chosen again from the remaining HP.
		SaveResumeData();
		UpdateSituationBGM(false);

		BattleScene battleScene = SceneBase.Instance as BattleScene;
		if (null != battleScene)
		{
			battleScene.NotifyRequestTurnFinish();
		}
		else
		{
			// With no BattleScene, the next turn starts at once.
			NextTurn();
		}
	}

	/// <summary>
	/// バトルフレーム1つ分の更新: 全戦車の移動、続いて攻撃.
	/// </summary>
	private void StepActionFrame()
	{
		// Two passes: every living tank moves before any tank fires. Within each pass, left tanks
		// go first and then right, in m_PanzerList order.
		foreach (BattlePanzer panzer in m_PanzerList)
		{
			if (panzer.isDead)
			{
				continue;
			}
			// The tank being updated is exposed for AI callbacks made during BattleUpdate.
			m_AIPanzer = panzer;
			panzer.BattleUpdate();
		}
		m_AIPanzer = null;
		// Each tank is checked again, so a tank destroyed by an earlier shot in the same frame
		// does not fire.
		foreach (BattlePanzer panzer in m_PanzerList)
		{
			if (panzer.isDead)
			{
				continue;
			}
			// Receives the whole opposing list, dead tanks included.
			panzer.Attack(GetPanzers(GetOpponentGroup(panzer.group)));
		}
	}

	/// <summary>
	/// 隊長スキル・チーム技の発動.
	/// </summary>
	private IEnumerator InvokeSkills()
	{
		// Order: the user's leader skill, then the AI leader skill, then team skills for left and
		// right.
		if (null == m_SkillInvoke)
		{
			yield break;
		}
		Group userGroup = GetUserGroup();
		Group enemyGroup = GetOpponentGroup(userGroup);

		// 自軍の隊長スキル (発動を選んでいてゲージが溜まっている時)
		if (null != m_LeaderSkillMenu && m_LeaderSkillMenu.requestSkill && m_LeaderSkillMenu.isInvokableSkill)
		{
			// The gauge is spent before the effect plays.
			m_LeaderSkillMenu.UseSkill();
			yield return StartCoroutine(m_SkillInvoke.InvokeLeaderSkill(GetPanzers(userGroup), m_MapControl));
		}

		// AI軍の隊長スキル (発動間隔のターン数ごと)
		if (!BattleData.multiPlay)
		{
			BattlePanzer enemyLeader = GetLeader(enemyGroup);
			BattleCrewData crew = (null != enemyLeader && !enemyLeader.isDead) ? enemyLeader.leaderChara : null;
			if (null != crew && null != crew.leader_skill && 0 < crew.leader_skill.level)
			{
				int interval = Math.Max(1, crew.leader_skill.invoke_interval);
				if (BattleData.npcSkillGauge >= interval)
				{
					BattleData.npcSkillGauge = 0;
					yield return StartCoroutine(m_SkillInvoke.InvokeLeaderSkill(GetPanzers(enemyGroup), m_MapControl));
				}
			}
		}

		// チーム技 (左軍、右軍の順)
		foreach (Group group in new Group[] { Group.Left, Group.Right })
		{
			// ChangeTeamSkillTarget runs for each side whether or not a team skill fired.
			if (m_SkillInvoke.isInvokeTeamSkill(group))
			{
				yield return StartCoroutine(m_SkillInvoke.InvokeTeamSkill(group, GetPanzers(group), m_MapControl));
			}
			m_SkillInvoke.ChangeTeamSkillTarget(group);
		}
	}

	/// <summary>
	/// 戦車がダメージを受けた.
	/// </summary>
	private void OnPanzerDamaged(BattlePanzer target, BattlePanzer attacker)
	{
		// The attacker is remembered on every hit, so the defeat goes to whoever hit the tank
		// last.
		if (null != attacker)
		{
			m_LastAttacker[target] = attacker;
		}
		// The defeated set lets only the first death report through. The tank leaves occupancy and
		// is queued with its last attacker, which can be null if no attacker was ever recorded.
		if (target.isDead && !m_DefeatedPanzer.Contains(target))
		{
			m_DefeatedPanzer.Add(target);
			RemoveOccupy(target);
			BattlePanzer lastAttacker;
			m_LastAttacker.TryGetValue(target, out lastAttacker);
			m_DefeatQueue.Add(new KeyValuePair<BattlePanzer, BattlePanzer>(target, lastAttacker));
			// A dead tank cannot stay selected or focused.
			if (m_Selection == target)
			{
				selection = null;
			}
			if (m_Focus == target)
			{
				focus = null;
			}
		}
	}

	/// <summary>
	/// 撃破演出 (バトル時間は止めておく).
	/// </summary>
	private IEnumerator PlayDefeatSequence()
	{
		// The previous stop state is saved and restored at the end, so a sequence played while
		// time was already stopped leaves it stopped.
		bool paused = BattleTime.isStop;
		BattleTime.pause = true;
		StopAllPanzerDriveSE();

		// 撃破した弾が届くのを待つ
		yield return StartCoroutine(WaitTargetingArrows());

		// Entries are handled first in, first out. Defeats queued while a sequence plays are
		// picked up by the same loop.
		while (0 < m_DefeatQueue.Count)
		{
			KeyValuePair<BattlePanzer, BattlePanzer> defeat = m_DefeatQueue[0];
			m_DefeatQueue.RemoveAt(0);
			// With no known attacker, the destroyed tank is passed as its own attacker.
			BattlePanzer attacker = (null != defeat.Value) ? defeat.Value : defeat.Key;
			if (null != m_DestroyInvoke)
			{
				yield return StartCoroutine(m_DestroyInvoke.Play(defeat.Key, attacker, m_Header));
			}
			else
			{
				defeat.Key.StartDestroy();
			}
			UpdateHeaderCount();
		}
		BattleTime.pause = paused;
	}

	/// <summary>
	/// 攻撃矢印がすべて着弾するまで待つ.
	/// </summary>
	private IEnumerator WaitTargetingArrows()
	{
		// Uses real time, so the wait also runs while battle time is paused. The poll stops as
		// soon as no arrow object is active.
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup - start < ARROW_WAIT_MAX_SEC)
		{
			bool flying = false;
			foreach (BattleTargetingArrow arrow in m_TargetingArrows)
			{
				if (null != arrow && arrow.gameObject.activeSelf)
				{
					flying = true;
					break;
				}
			}
			if (!flying)
			{
				yield break;
			}
			yield return null;
		}
		// 時間内に着弾しなかった矢印は打ち切る (ダメージ表示はここで出る)
		foreach (BattleTargetingArrow arrow in m_TargetingArrows)
		{
			// Arrows still active after ARROW_WAIT_MAX_SEC are cleared.
			if (null != arrow && arrow.gameObject.activeSelf)
			{
				arrow.Clear();
			}
		}
	}

	/// <summary>
	/// 勝敗判定. 決着したら BattleScene に結果を通知して true.
	/// timeUpCheck なら制限ターンの時間切れも判定する.
	/// </summary>
	private bool CheckBattleFinish(bool timeUpCheck)
	{
		// Once finished, every later call returns true without notifying again.
		if (m_IsFinished)
		{
			return true;
		}
		Group userGroup = GetUserGroup();
		bool userLost = IsGroupDefeated(userGroup);
		bool enemyLost = IsGroupDefeated(GetOpponentGroup(userGroup));
		ResultType result;
		// Both sides defeated in the same check gives a draw. For example, two last tanks
		// destroying each other in one frame.
		if (userLost && enemyLost)
		{
			result = ResultType.Draw;
		}
		else if (userLost)
		{
			result = ResultType.Lose;
		}
		else if (enemyLost)
		{
			result = ResultType.Win;
		}
		else if (timeUpCheck && 0 < BattleData.limitTurn && BattleData.currentTurn >= BattleData.limitTurn)
		{
			// 制限ターン切れはクエストでは敗北、対人戦では引き分け
			result = BattleData.multiPlay ? ResultType.Draw : ResultType.Lose;
		}
		else
		{
			return false;
		}

		// Finishing locks all operation, clears selection and focus, stops the drive sound and
		// detaches the UI callbacks before the scene is told.
		m_IsFinished = true;
		m_IsOperationPhase = false;
		m_IsActionPhaseFinish = true;
		selection = null;
		focus = null;
		foreach (BattlePanzer panzer in m_PanzerList)
		{
			panzer.operationEnabled = false;
			if (!panzer.isDead)
			{
				// 途中で止まった戦車はヘックスに合わせる (コンティニューで続きから動くため)
				panzer.CorrectPosition();
			}
		}
		StopAllPanzerDriveSE();
		if (null != m_CountDown)
		{
			m_CountDown.countDownFinishCallback = null;
		}
		if (null != m_OperationMenu)
		{
			m_OperationMenu.readyButtonEnabled = false;
		}

		BattleScene scene = SceneBase.Instance as BattleScene;
		if (null != scene)
		{
			// With no BattleScene the result is not reported, but the method still returns true.
			scene.NotifyBattleFinish(result);
		}
		return true;
	}

	/// <summary>
	/// 軍が負けているか (全滅、またはフラッグ戦でフラッグ車が撃破された).
	/// </summary>
	private bool IsGroupDefeated(Group group)
	{
		// A dead flag tank under the Flag rule defeats the side at once. Otherwise a side is
		// defeated only when it has tanks and none is alive, so an empty side never counts as
		// defeated.
		List<BattlePanzer> list = GetPanzers(group);
		bool alive = false;
		foreach (BattlePanzer panzer in list)
		{
			if (panzer.isDead)
			{
				if (panzer.isFlag && 0 != (BattleData.currentRule & BattleRule.Flag))
				{
					return true;
				}
			}
			else
			{
				alive = true;
			}
		}
		return 0 < list.Count && !alive;
	}

	#endregion

	#region 移動範囲・経路

	/// <summary>
	/// アクションフェーズで移動できるヘックス (他の戦車がいる・向かうヘックスは除く).
	/// </summary>
	public List<Vector2i> CalcMoveHexArea(BattlePanzer panzer)
	{
		// The reach search runs only when both speeds are positive. Otherwise the area is empty
		// and ends up holding just the current hex.
		List<Vector2i> area = new List<Vector2i>();
		Vector2i current = panzer.currentPos;
		if (null != m_MoveRect)
		{
			float moveSpeed = panzer.parameter.moveSpeed;
			float rotateSpeed = panzer.parameter.rotateSpeed;
			if (0.0f < moveSpeed && 0.0f < rotateSpeed)
			{
				// The reach is limited to one action phase worth of battle frames.
				int frame = BattleUtil.MilliSecToBattleFrame(GetActionPhaseSec() * 1000);
				area = m_MoveRect.SearchMoveRect(moveSpeed, rotateSpeed, panzer.parameter.hexAttribute, current, panzer.currentAngle, frame);
			}
		}

		// Every other living tank's current hex is blocked. Allies also block the hex they are
		// heading for, while an enemy's destination stays free.
		HashSet<Vector2i> blocked = new HashSet<Vector2i>();
		foreach (BattlePanzer other in m_PanzerList)
		{
			if (other == panzer || other.isDead)
			{
				continue;
			}
			blocked.Add(other.currentPos);
			if (other.group == panzer.group)
			{
				blocked.Add(other.targetPos);
			}
		}
		area.RemoveAll(delegate(Vector2i hex) { return blocked.Contains(hex); });
		// The current hex is always in the result, at index 0 when it had to be added back.
		if (!area.Contains(current))
		{
			area.Insert(0, current);
		}
		return area;
	}

	/// <summary>
	/// 戦車が from から to のヘックスへ進めるか. 進めるなら to を占有する (from は空ける).
	/// </summary>
	public bool CheckMoveHexEnable(BattlePanzer panzer, Vector2 from, Vector2 to)
	{
		// Positions are rounded to the nearest hex, for example (3.4, 1.6) to (3,2).
		Vector2i fromHex = new Vector2i(Mathf.RoundToInt(from.x), Mathf.RoundToInt(from.y));
		Vector2i toHex = new Vector2i(Mathf.RoundToInt(to.x), Mathf.RoundToInt(to.y));
		MEMapData mapData = m_MapControl.GetMapData();
		MEMapHex info = (null != mapData) ? mapData.GetHexInfo(toHex) : null;
		// Refusals change no occupancy. The tank takes the destination only when it is enterable
		// and not held by another living tank.
		if (null == info || info.no_entry)
		{
			return false;
		}
		if (IsOccupied(toHex, panzer))
		{
			return false;
		}
		BattlePanzer fromOccupant;
		// The source hex is released only if this tank holds it, so another tank's entry there
		// stays.
		if (m_HexOccupy.TryGetValue(fromHex, out fromOccupant) && fromOccupant == panzer)
		{
			m_HexOccupy.Remove(fromHex);
		}
		m_HexOccupy[toHex] = panzer;
		return true;
	}

	/// <summary>
	/// start から goal までの経路 (start と goal を含む). 他の戦車を避けて見つからなければ避けずに探す.
	/// </summary>
	public List<Vector2i> HexTraceRoute(BattlePanzer panzer, Vector2i startPos, Vector2i goalPos)
	{
		// The casts to object make these plain reference checks, so they do not go through any ==
		// defined for Vector2i.
		if (null == m_TraceRoute || null == (object)startPos || null == (object)goalPos)
		{
			return null;
		}
		if (startPos == goalPos)
		{
			// Start and goal the same gives a one-hex route with a new copy of the start.
			return new List<Vector2i>() { new Vector2i(startPos.x, startPos.y) };
		}
		float moveSpeed = panzer.parameter.moveSpeed;
		float rotateSpeed = panzer.parameter.rotateSpeed;
		// A tank that cannot move or turn has no route.
		if (0.0f >= moveSpeed || 0.0f >= rotateSpeed)
		{
			return null;
		}
		m_TracePanzer = panzer;
		m_TraceAvoidPanzer = true;
		// First attempt: other tanks block. If that fails, the second attempt ignores them, so a
		// route through a tank is preferred over none.
		List<Vector2i> route = m_TraceRoute.GetRoute(startPos, goalPos, moveSpeed, rotateSpeed, panzer.currentAngle, panzer.parameter.hexAttribute);
		if (null == route)
		{
			m_TraceAvoidPanzer = false;
			route = m_TraceRoute.GetRoute(startPos, goalPos, moveSpeed, rotateSpeed, panzer.currentAngle, panzer.parameter.hexAttribute);
		}
		m_TracePanzer = null;
		m_TraceAvoidPanzer = false;
		// The route is copied, so callers may change their list freely.
		return (null != route) ? new List<Vector2i>(route) : null;
	}

	/// <summary>
	/// 経路探索で通れないヘックスか (地形、および他の戦車).
	/// </summary>
	private bool CheckTraceRouteHex(Vector2i hex)
	{
		// Returns true for a blocked hex: blocked terrain always, and other living tanks only
		// while m_TraceAvoidPanzer is set.
		if (m_TraceRoute.DefaultCheckHex(hex))
		{
			return true;
		}
		if (m_TraceAvoidPanzer)
		{
			foreach (BattlePanzer other in m_PanzerList)
			{
				if (other != m_TracePanzer && !other.isDead && other.currentPos == hex)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 生きている戦車の位置からヘックスの占有を作り直す.
	/// </summary>
	private void RebuildOccupy()
	{
		// If two living tanks report the same hex, the later one in m_PanzerList takes the entry.
		m_HexOccupy.Clear();
		foreach (BattlePanzer panzer in m_PanzerList)
		{
			if (!panzer.isDead)
			{
				m_HexOccupy[panzer.currentPos] = panzer;
			}
		}
	}

	private void RemoveOccupy(BattlePanzer panzer)
	{
		// Keys are collected first, because a Dictionary cannot be changed while it is being
		// enumerated.
		List<Vector2i> remove = new List<Vector2i>();
		foreach (KeyValuePair<Vector2i, BattlePanzer> pair in m_HexOccupy)
		{
			if (pair.Value == panzer)
			{
				remove.Add(pair.Key);
			}
		}
		foreach (Vector2i hex in remove)
		{
			m_HexOccupy.Remove(hex);
		}
	}

	#endregion

	#region 戦車の検索

	/// <summary>
	/// 軍の戦車.
	/// </summary>
	public List<BattlePanzer> GetPanzers(Group group)
	{
		// Returns the stored list itself, so callers see later changes. An unknown side gets a new
		// empty list, which is stored.
		List<BattlePanzer> list;
		if (m_GroupPanzer.TryGetValue(group, out list))
		{
			return list;
		}
		list = new List<BattlePanzer>();
		m_GroupPanzer[group] = list;
		return list;
	}

	/// <summary>
	/// ユーザーIDと戦車IDで探す.
	/// </summary>
	public BattlePanzer FindPanzer(uint userId, int panzerId)
	{
		// Linear search. Null when no tank has both IDs.
		foreach (BattlePanzer panzer in m_PanzerList)
		{
			if (panzer.userID == userId && panzer.panzerID == panzerId)
			{
				return panzer;
			}
		}
		return null;
	}

	/// <summary>
	/// 軍の隊長 (いなければ先頭の戦車).
	/// </summary>
	private BattlePanzer GetLeader(Group group)
	{
		// The first flagged leader is returned even when dead. Otherwise the first tank, or null
		// for an empty side.
		List<BattlePanzer> list = GetPanzers(group);
		foreach (BattlePanzer panzer in list)
		{
			if (panzer.isLeader)
			{
				return panzer;
			}
		}
		return (0 < list.Count) ? list[0] : null;
	}

	/// <summary>
	/// このクライアントのユーザーの軍.
	/// </summary>
	private static Group GetUserGroup()
	{
		// The side is found by this client's user ID.
		return BattleData.GetGroup(RuntimeData.UserId);
	}

	private static Group GetOpponentGroup(Group group)
	{
		return (Group.Left == group) ? Group.Right : Group.Left;
	}

	/// <summary>
	/// チュートリアルで指定した戦車にフォーカスする. team_no は戦車の順序番号. select なら命令対象にもする.
	/// </summary>
	public void SetFocus(Group group, int team_no, bool select)
	{
		// order_no is matched first. Failing that, team_no is used as a 1-based index: team_no 2
		// with no match and three tanks gives list[1].
		List<BattlePanzer> list = GetPanzers(group);
		BattlePanzer target = null;
		foreach (BattlePanzer panzer in list)
		{
			if (panzer.data.order_no == team_no)
			{
				target = panzer;
				break;
			}
		}
		if (null == target && 0 < team_no && team_no <= list.Count)
		{
			target = list[team_no - 1];
		}
		if (null == target)
		{
			CMNDebug.LogWarning("BattleManager.SetFocus: no panzer group=" + group + " team_no=" + team_no);
			return;
		}
		// Selecting afterwards still follows the selection setter's rules, so outside the
		// operation phase only focus is applied.
		focus = target;
		if (select)
		{
			selection = target;
		}
	}

	#endregion

	#region UI操作

	/// <summary>
	/// 初期化データをUIに渡す.
	/// </summary>
	private void SetupUIData(ResponseData_BattleInit data)
	{
		// Hands each order list its own side's tanks, and gives the character icons all of them.
		if (null != m_LeftOrderList)
		{
			m_LeftOrderList.SetData(GetPanzers(Group.Left));
		}
		if (null != m_RightOrderList)
		{
			m_RightOrderList.SetData(GetPanzers(Group.Right));
		}
		if (null != m_CharaIcon)
		{
			m_CharaIcon.Initialize(m_PanzerList);
		}
		if (null != m_Header)
		{
			// The left side's name always goes to userName and the right side's to enemyName.
			m_Header.userName = BattleData.GetUserName(BattleData.GetUserId(Group.Left));
			m_Header.enemyName = BattleData.GetUserName(BattleData.GetUserId(Group.Right));
			m_Header.leftPanzerMaxNum = GetPanzers(Group.Left).Count;
			m_Header.rightPanzerMaxNum = GetPanzers(Group.Right).Count;
			// The drop item display is shown only when the response lists drops.
			m_Header.dropItemVisibled = (null != data.drop_items && 0 < data.drop_items.Length);
			m_Header.currentTurn = 0;
		}
		UpdateHeaderCount();
		if (null != m_LeaderSkillMenu)
		{
			BattlePanzer leader = GetLeader(GetUserGroup());
			BattleCrewData crew = (null != leader) ? leader.leaderChara : null;
			m_LeaderSkillMenu.SetData((null != crew) ? crew.leader_skill : null);
			m_LeaderSkillMenu.buttonEnabled = false;
		}
		if (null != m_PauseMenu)
		{
			m_PauseMenu.SetData(data);
			m_PauseMenu.Enable();
		}
		if (null != m_OperationMenu)
		{
			// The ready button is wired here but stays disabled until NotifyUIOperationPhaseStart.
			m_OperationMenu.clickReadyCallback = OnClickReady;
			m_OperationMenu.readyButtonEnabled = false;
			m_OperationMenu.Disable();
		}
		if (null != m_CountDown)
		{
			m_CountDown.countDownFinishCallback = null;
		}
	}

	/// <summary>
	/// 作戦フェーズの開始をUIに伝える.
	/// </summary>
	private void NotifyUIOperationPhaseStart()
	{
		// Each order list that exists is told the operation phase has started. The leader skill
		// button and the ready button are enabled.
		foreach (BattleAutoOrderController list in new BattleAutoOrderController[] { m_LeftOrderList, m_RightOrderList })
		{
			if (null != list)
			{
				list.OperationPhaseStart();
			}
		}
		if (null != m_LeaderSkillMenu)
		{
			m_LeaderSkillMenu.buttonEnabled = true;
		}
		if (null != m_OperationMenu)
		{
			m_OperationMenu.Enable();
			m_OperationMenu.readyButtonEnabled = true;
		}
	}

	/// <summary>
	/// アクションフェーズの開始をUIに伝える.
	/// </summary>
	private void NotifyUIActionPhaseStart()
	{
		// Mirrors the operation start: the ready button and the menu are disabled, and the order
		// lists switch to the action phase.
		if (null != m_OperationMenu)
		{
			m_OperationMenu.readyButtonEnabled = false;
			m_OperationMenu.Disable();
		}
		foreach (BattleAutoOrderController list in new BattleAutoOrderController[] { m_LeftOrderList, m_RightOrderList })
		{
			if (null != list)
			{
				list.ActionPhaseStart();
			}
		}
	}

	/// <summary>
	/// カウントダウンと時間をリセットする.
	/// </summary>
	private void ResetCountDown(int sec, Action finishCallback)
	{
		// With a countdown UI, the UI restarts the count and owns the callback. Without one,
		// BattleTime is reset to the current real time and given a speed, with double speed taking
		// priority over slow.
		if (null != m_CountDown)
		{
			m_CountDown.Enable();
			m_CountDown.ResetCountDown(sec);
			m_CountDown.countDownFinishCallback = finishCallback;
		}
		else if (null != BattleTime.Instance)
		{
			BattleTime.Instance.ResetTime(Time.realtimeSinceStartup);
			BattleTime.timeScale = BattleData.doubleSpeed ? BattleData.BATTLE_SPEED_FAST : (BattleData.slowSpeed ? BattleData.BATTLE_SPEED_SLOW : BattleData.BATTLE_SPEED_DEFAULT);
		}
	}

	private int GetOperationPhaseSec()
	{
		// The countdown UI's setting wins over the default.
		return (null != m_CountDown) ? m_CountDown.operationPhaseSec : DEFAULT_OPERATION_PHASE_SEC;
	}

	private int GetActionPhaseSec()
	{
		// Also used to size move ranges, so reach and phase length stay in step.
		return (null != m_CountDown) ? m_CountDown.actionPhaseSec : DEFAULT_ACTION_PHASE_SEC;
	}

	/// <summary>
	/// ヘッダーの戦車数.
	/// </summary>
	private void UpdateHeaderCount()
	{
		if (null == m_Header)
		{
			return;
		}
		// Only living tanks are counted on each side.
		int left = CountAlive(Group.Left);
		int right = CountAlive(Group.Right);
		m_Header.leftPanzerNum = left;
		m_Header.rightPanzerNum = right;
	}

	private int CountAlive(Group group)
	{
		int count = 0;
		foreach (BattlePanzer panzer in GetPanzers(group))
		{
			if (!panzer.isDead)
			{
				++count;
			}
		}
		return count;
	}

	/// <summary>
	/// 戦況に合わせてBGMを変える (自軍と敵軍の残り耐久力の比率).
	/// </summary>
	private void UpdateSituationBGM(bool force)
	{
		// Does nothing without situation BGM data. A forced call always selects the normal track.
		if (null == m_InitData || null == m_InitData.situation_bgm)
		{
			return;
		}
		BattleSituationBGMData bgm = m_InitData.situation_bgm;
		string name = bgm.normal;
		if (!force)
		{
			Group userGroup = GetUserGroup();
			long userLife = SumLife(userGroup);
			long enemyLife = SumLife(GetOpponentGroup(userGroup));
			// The ratio is in thousandths of the user's remaining HP over the enemy's. For
			// example, 600 against 400 gives 1500. With no enemy HP it is long.MaxValue.
			long rate = (0 < enemyLife) ? userLife * 1000 / enemyLife : long.MaxValue;
			// Superior is chosen only when its threshold is positive and the rate reaches it.
			// Inferior is checked only after that and needs the rate at or below its threshold. A
			// missing track name keeps the normal one.
			if (0 < BattleConst.SUPERIOR_BGM_SITUATION_RATE && rate >= BattleConst.SUPERIOR_BGM_SITUATION_RATE && !string.IsNullOrEmpty(bgm.superior))
			{
				name = bgm.superior;
			}
			else if (rate <= BattleConst.INFERIOR_BGM_SITUATION_RATE && !string.IsNullOrEmpty(bgm.inferior))
			{
				name = bgm.inferior;
			}
		}
		// A track that is already playing is not restarted.
		if (string.IsNullOrEmpty(name) || name == m_CurrentBGM)
		{
			return;
		}
		m_CurrentBGM = name;
		BGMPlayer.Play(name, true, 1.0f, 1.0f);
	}

	private long SumLife(Group group)
	{
		long life = 0;
		foreach (BattlePanzer panzer in GetPanzers(group))
		{
			if (!panzer.isDead)
			{
				life += panzer.parameter.currentLife;
			}
		}
		return life;
	}

	/// <summary>
	/// カットインを再生して終わるまで待つ.
	/// </summary>
	private IEnumerator PlayCutin(GameObject cutin)
	{
		// A missing cut-in or the skip flag ends the coroutine without showing anything.
		if (null == cutin || BattleData.skipEffect)
		{
			yield break;
		}
		cutin.SetActive(true);
		Animation anim = cutin.GetComponent<Animation>();
		if (PrepareAnimation(anim))
		{
			anim.Play();
			// The speed is set right after Play, so the cut-in runs at the battle's animation
			// speed.
			anim[anim.clip.name].speed = BattleData.animationSpeed;
			while (anim.isPlaying)
			{
				yield return null;
			}
		}
		// The object is hidden after playing, or at once when it has no playable clip.
		cutin.SetActive(false);
	}

	private GameObject GetCutinStartOperation()
	{
		// Created once and kept inactive until PlayCutin shows it.
		if (null == m_CutinStartOperation)
		{
			m_CutinStartOperation = CreateUIObject(PrefabName.BattleCutinStartOperation, null);
			if (null != m_CutinStartOperation)
			{
				m_CutinStartOperation.SetActive(false);
			}
		}
		return m_CutinStartOperation;
	}

	private GameObject GetCutinStartAction()
	{
		if (null == m_CutinStartAction)
		{
			m_CutinStartAction = CreateUIObject(PrefabName.BattleCutinStartAction, null);
			if (null != m_CutinStartAction)
			{
				m_CutinStartAction.SetActive(false);
			}
		}
		return m_CutinStartAction;
	}

	/// <summary>
	/// アニメーションを再生できるようにする (クリップの状態が無ければ登録する). 再生できなければ false.
	/// </summary>
	private static bool PrepareAnimation(Animation anim)
	{
		// Registers the default clip under its own name when no state exists, so anim[clip.name]
		// can be used. Only a missing component or clip returns false.
		if (null == anim || null == anim.clip)
		{
			return false;
		}
		if (null == anim[anim.clip.name])
		{
			anim.AddClip(anim.clip, anim.clip.name);
		}
		return true;
	}

	/// <summary>
	/// マップ詳細を開く.
	/// </summary>
	public void OpenMapDetailMenu(MEMapHex hex)
	{
		// Does nothing while the window is already open.
		if (null == hex || null == m_MapDetail || m_MapDetail.IsOpen)
		{
			return;
		}
		m_MapDetail.SetData(hex);
		OpenWindowPaused(m_MapDetail);
	}

	/// <summary>
	/// 戦車詳細を開く.
	/// </summary>
	public void OpenPanzerDetailMenu(BattlePanzer parentPanzer)
	{
		if (null == parentPanzer)
		{
			return;
		}
		if (null == m_PanzerDetail)
		{
			// Created on first use from the common prefabs.
			m_PanzerDetail = CreateCommonWindow<CmnPanzerDetailMenuController>(PrefabName.CmnPanzerDetailMenu);
		}
		if (null == m_PanzerDetail || m_PanzerDetail.IsOpen)
		{
			return;
		}
		m_PanzerDetail.SetData(parentPanzer);
		OpenWindowPaused(m_PanzerDetail);
	}

	/// <summary>
	/// バトル中のオプションを開く.
	/// </summary>
	public void OpenOptionMenu()
	{
		if (null == m_OptionMenu)
		{
			m_OptionMenu = CreateCommonWindow<OptionMenuDialogController>(PrefabName.CmnOptionMenu);
		}
		if (null == m_OptionMenu || m_OptionMenu.IsOpen)
		{
			return;
		}
		m_OptionMenu.SetData(OptionMenuDialogController.eOptionType.eBattle);
		OpenWindowPaused(m_OptionMenu);
	}

	/// <summary>
	/// 共通ウィンドウを Prefabs/Common から作る.
	/// </summary>
	private T CreateCommonWindow<T>(string prefabName) where T : Component
	{
		// Goes under the front panel when the scene has a front camera, otherwise under the usual
		// UI parent. The window starts inactive.
		GameObject prefab = LoadPrefab(COMMON_PREFAB_DIR + prefabName);
		if (null == prefab)
		{
			CMNDebug.LogWarning("BattleManager: no prefab " + COMMON_PREFAB_DIR + prefabName);
			return null;
		}
		Transform parent = GetUIParent();
		SceneBase scene = SceneBase.Instance;
		if (null != scene && null != scene.FrontCamera())
		{
			parent = scene.FrontPanel().transform;
		}
		GameObject go = CMNUtil.InstantiatePrefub(prefab, prefabName, parent);
		T window = go.GetComponentInChildren<T>(true);
		if (null != window)
		{
			window.gameObject.SetActive(false);
		}
		return window;
	}

	/// <summary>
	/// ウィンドウを開き、開いている間はバトル時間を止める (シングルプレイのみ).
	/// </summary>
	private void OpenWindowPaused(WindowBase window)
	{
		// Time is paused only in single play and only if it was not already stopped. The close
		// handler resumes only a pause it made itself, so a pause set by a tutorial survives the
		// window.
		window.gameObject.SetActive(true);
		bool pauseByMe = !BattleData.multiPlay && !BattleTime.isStop;
		if (pauseByMe)
		{
			BattleTime.pause = true;
		}
		// A half-transparent black background is created for the window.
		window.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f));
		window.CloseFunction = delegate()
		{
			// The handler removes itself, so a second close does not resume time again.
			window.CloseFunction = null;
			if (pauseByMe)
			{
				BattleTime.pause = false;
			}
		};
		window.Open();
	}

	/// <summary>
	/// チュートリアルのステップを再生する (今のステップが step の時だけ).
	/// </summary>
	public void PlayTutorial(int step)
	{
		// Plays only when step is the current tutorial step.
		if (BattleData.IsTutorial(step))
		{
			StartCoroutine(YieldPlayTutorial(step));
		}
	}

	private IEnumerator YieldPlayTutorial(int step)
	{
		// The step must be current and have a name in TUTORIAL_STEP_NAME. Battle time is paused
		// while it plays and restored to its earlier state afterwards.
		string name;
		if (!BattleData.IsTutorial(step) || !TUTORIAL_STEP_NAME.TryGetValue(step, out name))
		{
			yield break;
		}
		bool paused = BattleTime.isStop;
		BattleTime.pause = true;

		TutorialManager mng = TutorialManager.Load();
		if (null != mng)
		{
			yield return StartCoroutine(mng.Play(name));
			GameObject arrowTarget = GetTutorialArrowTarget(step);
			if (null != arrowTarget)
			{
				mng.DisplayClickArrow(arrowTarget, TutorialTapArrow.EType.eLeft);
			}
		}
		// The tutorial step advances even when no TutorialManager could be loaded.
		BattleData.NextTutorialStep();
		BattleTime.pause = paused;
	}

	/// <summary>
	/// チュートリアルの説明の後に指す物.
	/// </summary>
	private GameObject GetTutorialArrowTarget(int step)
	{
		// Steps 2001 and 3001 point at the first icon of the user's order list, and steps 2003,
		// 3003 and 3005 at the ready button. Other steps show no arrow.
		switch (step)
		{
		case 2001:
		case 3001:
			// 作戦を選ぶ戦車
			BattleAutoOrderController list = (Group.Left == GetUserGroup()) ? m_LeftOrderList : m_RightOrderList;
			return (null != list) ? list.firstIconObj : null;
		case 2003:
		case 3003:
		case 3005:
			// 準備完了
			return (null != m_OperationMenu) ? m_OperationMenu.readyButtonObj : null;
		}
		return null;
	}

	#endregion

	#region エフェクト・表示・音

	/// <summary>
	/// エフェクトを戦車の上に再生する (delay 秒後).
	/// </summary>
	public void PlayEffect(string effName, BattlePanzer target, float delay)
	{
		// A positive delay is divided by the animation speed. For example, 1.0 second at speed 2
		// waits 0.5 seconds.
		if (0.0f < delay)
		{
			StartCoroutine(YieldPlayEffect(effName, target, delay / BattleData.animationSpeed));
		}
		else
		{
			PlayEffect(effName, target);
		}
	}

	private IEnumerator YieldPlayEffect(string effName, BattlePanzer target, float delay)
	{
		yield return new WaitForSeconds(delay);
		// Skipped if the tank has been destroyed during the wait.
		if (null != target)
		{
			PlayEffect(effName, target);
		}
	}

	/// <summary>
	/// エフェクトを戦車の上に再生する. エフェクトが無ければ null.
	/// </summary>
	public ParticleEffectManager.EffectData PlayEffect(string effName, BattlePanzer target)
	{
		if (null == m_EffectManager || null == target || string.IsNullOrEmpty(effName))
		{
			return null;
		}
		// Effect prefabs go through the same cache as everything else. A missing one logs a
		// warning and returns null.
		GameObject prefab = LoadPrefab(m_EffectManager.effectResourceRoot + effName);
		if (null == prefab)
		{
			CMNDebug.LogWarning("BattleManager: no effect " + m_EffectManager.effectResourceRoot + effName);
			return null;
		}
		return m_EffectManager.CreateEffect(prefab, target.effectParent, Vector3.zero);
	}

	/// <summary>
	/// ダメージ・回復の数値を出す.
	/// </summary>
	public void SpawnPopup(BattlePanzer target, DamagePopup.PopupType type, int value)
	{
		// If the object has no DamagePopup, it is destroyed at once. Otherwise the popup destroys
		// its own object when its animation finishes.
		GameObject go = CreatePopupObject(PrefabName.BattleDamagePopup, target);
		DamagePopup popup = (null != go) ? go.GetComponent<DamagePopup>() : null;
		if (null == popup)
		{
			DestroyPopup(go);
			return;
		}
		popup.animationFinishCallback = delegate() { DestroyPopup(go); };
		popup.PopupStart(type, value);
	}

	/// <summary>
	/// クリティカルを出す.
	/// </summary>
	public void SpawnPopupCritical(BattlePanzer target)
	{
		// Follows the same create, check and self-destroy pattern as SpawnPopup.
		GameObject go = CreatePopupObject(PrefabName.BattleFontCritical, target);
		CriticalPopup popup = (null != go) ? go.GetComponent<CriticalPopup>() : null;
		if (null == popup)
		{
			DestroyPopup(go);
			return;
		}
		popup.animationFinishCallback = delegate() { DestroyPopup(go); };
		popup.PopupStart();
	}

	/// <summary>
	/// 回避 (ミス) を出す.
	/// </summary>
	public void SpawnPopupMiss(BattlePanzer target)
	{
		// Follows the same create, check and self-destroy pattern as SpawnPopup.
		GameObject go = CreatePopupObject(PrefabName.BattleFontMiss, target);
		MissPopup popup = (null != go) ? go.GetComponent<MissPopup>() : null;
		if (null == popup)
		{
			DestroyPopup(go);
			return;
		}
		popup.animationFinishCallback = delegate() { DestroyPopup(go); };
		popup.PopupStart();
	}

	/// <summary>
	/// 強化効果の名前を出す.
	/// </summary>
	public void SpawnPopupBuff(BattlePanzer target, string name)
	{
		SpawnBuffPopup(PREFAB_BUFF_POPUP, target, name);
	}

	/// <summary>
	/// 弱体効果の名前を出す.
	/// </summary>
	public void SpawnPopupDebuff(BattlePanzer target, string name)
	{
		SpawnBuffPopup(PREFAB_DEBUFF_POPUP, target, name);
	}

	/// <summary>
	/// Shared by the buff and debuff popups, which differ only in their prefab.
	/// </summary>
	private void SpawnBuffPopup(string prefabName, BattlePanzer target, string name)
	{
		GameObject go = CreatePopupObject(prefabName, target);
		BuffPopup popup = (null != go) ? go.GetComponent<BuffPopup>() : null;
		if (null == popup)
		{
			DestroyPopup(go);
			return;
		}
		popup.animationFinishCallback = delegate() { DestroyPopup(go); };
		popup.PopupStart(name);
	}

	/// <summary>
	/// 表示物を戦車の位置に作る. アニメーションが再生できなければ作らない.
	/// </summary>
	private GameObject CreatePopupObject(string prefabName, BattlePanzer target)
	{
		// A null tank creates nothing.
		if (null == target)
		{
			return null;
		}
		GameObject prefab = LoadPrefab(PREFAB_DIR + prefabName);
		if (null == prefab)
		{
			CMNDebug.LogWarning("BattleManager: no prefab " + PREFAB_DIR + prefabName);
			return null;
		}
		// Placed under the tank's parent, not the tank, so it does not move with the tank. Its
		// position is the tank's plus the prefab's own local offset.
		GameObject go = CMNUtil.InstantiatePrefub(prefab, prefab.name, target.transform.parent);
		go.transform.localPosition = target.transform.localPosition + prefab.transform.localPosition;
		foreach (Animation anim in go.GetComponentsInChildren<Animation>(true))
		{
			if (!PrepareAnimation(anim))
			{
				// Add returns true only the first time, so each prefab name is warned about once.
				// The object is still destroyed on every call.
				if (m_WarnedPrefab.Add(prefabName))
				{
					CMNDebug.LogWarning("BattleManager: no animation clip in " + prefabName);
				}
				Destroy(go);
				return null;
			}
		}
		return go;
	}

	private void DestroyPopup(GameObject go)
	{
		if (null != go)
		{
			Destroy(go);
		}
	}

	/// <summary>
	/// 自軍の隊長 (撃破されていれば生きている戦車) の声を再生する. showMessage なら台詞も出す.
	/// </summary>
	public void PlayVoice(int voiceType, BattleCharaVoiceList.EVoicePriority priority, bool showMessage)
	{
		// The speaker is the first living user tank, replaced by any living leader. With none
		// alive, GetLeader's choice is used even if dead.
		BattlePanzer speaker = null;
		foreach (BattlePanzer panzer in GetPanzers(GetUserGroup()))
		{
			if (panzer.isDead)
			{
				continue;
			}
			if (null == speaker || panzer.isLeader)
			{
				speaker = panzer;
			}
		}
		if (null == speaker)
		{
			speaker = GetLeader(GetUserGroup());
		}
		if (null == speaker)
		{
			return;
		}
		// The captain speaks first. If nothing plays and the tank has crew, any crew member may
		// speak.
		BattleVoiceData voice = speaker.PlayVoice(voiceType, priority, ESeatType.eCaptain);
		if (null == voice && null != speaker.data.crew_data && 0 < speaker.data.crew_data.Length)
		{
			// 隊長がいなければ誰かが話す
			voice = speaker.PlayVoice(voiceType, priority);
		}
		if (showMessage)
		{
			// The balloon is requested even when no voice was found.
			speaker.ShowMessageBalloon(voice);
		}
	}

	public void PlayVoice(int voiceType, BattleCharaVoiceList.EVoicePriority priority)
	{
		// Shows the message balloon by default.
		PlayVoice(voiceType, priority, true);
	}

	/// <summary>
	/// 戦車が走り出した (走っている戦車がいる間、走行SEを鳴らす).
	/// </summary>
	public void PlayPanzerDriveSE()
	{
		// Every driving tank adds one to the count, but the sound starts only when it goes from 0
		// to 1.
		++m_DriveCount;
		if (1 != m_DriveCount || null == m_DriveAudio)
		{
			return;
		}
		SoundData data = SoundManager.GetSoundData(SE_PANZER_DRIVE, SoundType.SE);
		if (null != data && null != data.clip)
		{
			m_DriveAudio.clip = data.clip;
			// The volume is the sound's own volume times the SE volume setting.
			m_DriveAudio.PlayOneShot(data.clip, data.volume * SoundPlayer.SeVolume);
		}
	}

	/// <summary>
	/// 戦車が止まった.
	/// </summary>
	public void StopPanzerDriveSE()
	{
		// The count never goes below 0. The source stops only when the last driving tank has
		// stopped.
		if (0 < m_DriveCount)
		{
			--m_DriveCount;
		}
		if (0 == m_DriveCount && null != m_DriveAudio)
		{
			m_DriveAudio.Stop();
		}
	}

	/// <summary>
	/// 走行SEをすべて止める.
	/// </summary>
	public void StopAllPanzerDriveSE()
	{
		// Resets the count, so later start calls begin again from 0.
		m_DriveCount = 0;
		if (null != m_DriveAudio)
		{
			m_DriveAudio.Stop();
		}
	}

	#endregion
}
