/*
 * Holds per-battle state on a singleton and exposes it through static properties. Initialize fills
 * it from the server's battle-init response: room and multiplay flag, entry users and their
 * groups, rule, turn limit, drop items, continue settings, voice tables and tutorial stage. During
 * the battle, AddDefeatPanzerData records defeats and collects matching drop items. GetVoiceData
 * picks voices by weighted random, and the tutorial methods advance and test a step counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>.
/// バトルデータ.
/// </summary>.
public class BattleData : CMNBehaviour<BattleData>
{
	// 再生速度定数.
	public const float BATTLE_SPEED_DEFAULT	= 1.0f;	// 通常再生速度 (倍).
	public const float BATTLE_SPEED_FAST	= 3.0f;	// 早送り再生速度 (倍).
	public const float BATTLE_SPEED_SLOW	= 0.5f;	// スロー再生速度 (倍).
	public const float ANIMATION_SPEED_DEFAULT	= 1.0f;	// 通常アニメーション再生速度 (倍).
	public const float ANIMATION_SPEED_FAST		= 2.0f;	// 早送りアニメーション再生速度 (倍).
	public const float ANIMATION_SPEED_SLOW		= 0.5f;	// スローアニメーション再生速度 (倍).

	// バトルメンバー.
	private int										m_BattleId;			// バトルID (action_idを用いてレポート) .
	/// <summary>
	/// This is true only for a PvP_Rating room, as set in Initialize.
	/// </summary>
	private bool									m_MultiPlay;		// マルチプレイ戦闘か否か.
	private Battle.RoomType							m_CurrentRoom;		// ルームタイプ.
	private Battle.BattleRule						m_CurrentRule;		// 勝利条件.
	private int										m_CurrentTurn;		// 現在ターン番号.
	private int										m_LimitTurn;		// ターン制限.
	private Dictionary<uint, Battle.Group> 			m_EntryUserData		= new Dictionary<uint, Battle.Group>();	// key:user_id, valule:group.
	private Dictionary<uint, string> 				m_EntryUserName		= new Dictionary<uint, string>();	// key:user_id, valule:user_name.
	private List<BattleDropItemData>				m_DropItems			= new List<BattleDropItemData>();	// 撃破&取得対象アイテムのみ.
	private List<BattleDropItemData>				m_GetDropItems		= new List<BattleDropItemData>();	// 撃破&取得したアイテムのみ.
	/// <summary>
	/// Initialize replaces this value with continue_price from the response.
	/// </summary>
	private int										m_ContinuePrice		= 5;				// コンティニュー料金.
	private int										m_NpcSkillGauge;				// NPCスキル発動条件.
	private bool									m_IsEnableContinue;				// コンティニュー可能フラグ.
	private int										m_VMoneyNum;					// バーチャルマネー所持数.
	private bool									m_IsDoubleSpeed;				// 倍速機能.
	private bool									m_IsSlowSpeed;					// スロー.
	private bool									m_SkipEffect;					// エフェクトスキップ.
	/// <summary>
	/// Defeat records keyed by the group of the defeated panzer; each list is created on the first
	/// defeat in that group.
	/// </summary>
	private Dictionary<Battle.Group, List<BattleResultDefeatPanzerData>> m_DefeatPanzerData = new Dictionary<Battle.Group, List<BattleResultDefeatPanzerData>>();
	/// <summary>
	/// Nested voice table: the outer key is voice_group_id, the inner key is voice_type, and the
	/// value is the weighted candidate list for GetVoiceData.
	/// </summary>
	private Dictionary<int, Dictionary<int, BattleVoiceData[]>>	m_VoiceData = new Dictionary<int, Dictionary<int, BattleVoiceData[]>>();	// key1:voice_group_id, key2:voice_type, value:voice_data_list.

	private bool									m_IsTutorial;		// チュートリアルフラグ.
	private int										m_TutorialStep;		// チュートリアルステップ数.
	private int										m_TutorialType;		// チュートリアルタイプ.

	private string									m_EventName;		// クエストイベント名

	#region プロパティ

	/// <summary>.
	/// バトルIDを取得.
	/// </summary>.
	public static int battleID
	{ get { return Instance.m_BattleId; } }

	/// <summary>.
	/// マルチプレイフラグを取得.
	/// </summary>.
	public static bool multiPlay
	{ get { return Instance.m_MultiPlay; } }
	
	/// <summary>.
	/// 戦闘画面を離れられるかを取得.
	/// </summary>.
	public static bool isReturnable
	{ get { return !Instance.m_MultiPlay && currentRoom != Battle.RoomType.PvP_Dummy && !isTutorial; } }

	/// <summary>.
	/// ルームタイプを取得.
	/// </summary>.
	public static Battle.RoomType currentRoom
	{ get { return Instance.m_CurrentRoom; } }

	/// <summary>.
	/// バトル終了条件を取得.
	/// </summary>.
	public static Battle.BattleRule currentRule
	{ get { return Instance.m_CurrentRule; } }

	/// <summary>.
	/// 現在のターン番号を取得.
	/// </summary>.
	public static int currentTurn
	{ 
		get { return Instance.m_CurrentTurn; } 
		// AddDefeatPanzerData stamps each defeat record with this value, so it must be updated as
		// turns advance.
		set { Instance.m_CurrentTurn = value; }
	}

	/// <summary>.
	/// 最大ターン数を取得.
	/// </summary>.
	public static int limitTurn
	{ get { return Instance.m_LimitTurn; } }

	/// <summary>.
	/// 取得したドロップアイテムリストを取得.
	/// </summary>.
	public static List<BattleDropItemData> getDropItems
	{ get { return Instance.m_GetDropItems; } }

	/// <summary>.
	/// NPCスキルゲージを取得.
	/// </summary>.
	public static int npcSkillGauge
	{ 
		get { return Instance.m_NpcSkillGauge; } 
		set { Instance.m_NpcSkillGauge = value; }
	}

	/// <summary>
	/// コンティニュー可能判定取得 (マルチプレイ中は常に不可).
	/// </summary>.
	public static bool enableContinue
	{ get { return Instance.m_IsEnableContinue && !Instance.m_MultiPlay; } }

	/// <summary>.
	/// コンティニュー金額取得.
	/// </summary>.
	public static int continuePrice
	{ get { return Instance.m_ContinuePrice; } }

	/// <summary>.
	/// バーチャルマネーの所持数取得
	/// </summary>.
	public static int virtualMoney
	{ 
		get { return Instance.m_VMoneyNum; } 
		set { Instance.m_VMoneyNum = value; }
	}

	/// <summary>.
	/// 戦闘速度を取得/設定.
	/// </summary>.
	public static bool doubleSpeed
	{
		get { return Instance.m_IsDoubleSpeed; }
		// Setting either speed flag clears the slow flag, so fast and slow can never both be true.
		set { Instance.m_IsDoubleSpeed = value; Instance.m_IsSlowSpeed = false; }
	}
	
	/// <summary>.
	/// 戦闘速度/スローを設定.
	/// </summary>.
	public static bool slowSpeed
	{
		get { return Instance.m_IsSlowSpeed; }
		// Setting slow clears the fast flag, so assigning false to either property leaves normal
		// speed.
		set { Instance.m_IsDoubleSpeed = false; Instance.m_IsSlowSpeed = value; }
	}
	
	/// <summary>.
	/// エフェクト再生LVを取得/設定.
	/// </summary>.
	public static bool skipEffect
	{
		get { return Instance.m_SkipEffect; }
		set { Instance.m_SkipEffect = value; }
	}

	/// <summary>.
	/// アニメーション再生速度を取得/設定.
	/// </summary>.
	public static float animationSpeed
	{
		get
		{
			// The fast check comes first: doubleSpeed gives 2.0, otherwise slowSpeed gives 0.5,
			// otherwise 1.0.
			return doubleSpeed ? ANIMATION_SPEED_FAST : (slowSpeed ? ANIMATION_SPEED_SLOW : ANIMATION_SPEED_DEFAULT);
		}
	}

	public static bool isTutorial
	{
		get { return Instance.m_IsTutorial; }
	}

	public static int TutorialType
	{
		get { return Instance.m_TutorialType; }
	}

	public static string EventName
	{
		get { return Instance.m_EventName;}
	}

	/// <summary>
	/// デモチュートリアル用バトル.
	/// </summary>
	public static bool IsDemoTutorial
	{
		get { return Instance.m_TutorialType == 1000; }
	}

	/// <summary>
	/// 初回チュートリアル用バトル.
	/// </summary>
	public static bool IsFirstTutorial
	{
		get { return Instance.m_TutorialType == 1020; }
	}

	/// <summary>
	/// 2回目チュートリアル用バトル.
	/// </summary>
	public static bool IsSecondTutorial
	{
		get { return Instance.m_TutorialType == 1080; }
	}

	/// <summary>
	/// イベント戦.
	/// </summary>
	public static bool IsEvent
	{
		// Any non-empty event_name from the init response marks the battle as an event battle.
		get { return !string.IsNullOrEmpty(Instance.m_EventName); }
	}

	/// <summary>
	/// 参戦パンツァー選択を可能となる条件(デバッグ戦用).
	/// </summary>
	public static bool IsEnablePanzerSelect
	{
		get {
			// 全体化.
			return true;
		}
	}

	#endregion

	#region ゲッターメソッド

	/// <summary>.
	/// バトルデータの初期化.
	/// </summary>.
	public static void Initialize(ResponseData_BattleInit data)
	{
		if (data == null) {
			return;
		}

		// Fields are overwritten one by one; Initialize does not create a new instance.
		Instance.m_BattleId = data.battle_id;

		// A room_type outside the enum falls back to Quest_Single with single play.
		if (Enum.IsDefined(typeof(Battle.RoomType), data.room_type)) {
			switch ((Battle.RoomType)data.room_type) {
				case Battle.RoomType.PvP_Rating:
					Instance.m_MultiPlay = true;
					break;
				default:
					Instance.m_MultiPlay = false;
					break;
			}
			Instance.m_CurrentRoom = (Battle.RoomType)data.room_type;
		} else {
			Instance.m_MultiPlay = false;
			Instance.m_CurrentRoom = Battle.RoomType.Quest_Single;
		}

		// 参戦ユーザ情報を登録.
		Instance.m_EntryUserData.Clear();
		Instance.m_EntryUserName.Clear();
		foreach (BattleEntryUserData d in data.entry_users) {
			// Dictionary.Add throws if entry_users repeats a user_id; group_no 1 maps to Left, 2
			// to Right, anything else to Left.
			Instance.m_EntryUserData.Add(d.user_id, GetGroupByGroupNo(d.group_no));
			// A null or empty name is stored as an empty string.
			Instance.m_EntryUserName.Add(d.user_id, !string.IsNullOrEmpty(d.user_name) ? d.user_name : string.Empty);
		}
		
		// A rule_type outside the enum falls back to Flag.
		if (Enum.IsDefined(typeof(Battle.BattleRule), data.rule_type)) {
			Instance.m_CurrentRule = (Battle.BattleRule)data.rule_type;
		} else {
			Instance.m_CurrentRule = Battle.BattleRule.Flag;
		}
		Instance.m_LimitTurn = data.turn_limit;
		
		// ドロップアイテムを登録.
		if (data.drop_items != null) {
			foreach (BattleDropItemData d in data.drop_items) {
				Instance.m_DropItems.Add(d);
			}
		}

		// バトルクライアントに持たせるパラメータ.
		Instance.m_NpcSkillGauge = 0;
		Instance.m_IsEnableContinue = data.continue_enable;
		Instance.m_ContinuePrice = data.continue_price;
		Instance.m_VMoneyNum = data.virtual_money;

		// ボイスデータ登録.
		if (data.voice_list != null) {
			foreach (BattleVoiceGroupData gv in data.voice_list) {
				Dictionary<int, BattleVoiceData[]> d = new Dictionary<int, BattleVoiceData[]>();
				foreach (BattleVoiceTypeData tv in gv.voice_type_list) {
					// When a voice_type repeats within a group, the first list is kept.
					if (!d.ContainsKey(tv.voice_type)) {
						d.Add(tv.voice_type, tv.voice_data_list);
					}
				}
				// When a voice_group_id repeats, the first group's table is kept.
				if (!Instance.m_VoiceData.ContainsKey(gv.voice_group_id)) {
					Instance.m_VoiceData.Add(gv.voice_group_id, d);
				}
			}
		}

		SDUserData u = SaveDataAccessor<SDUserData>.Data;
		// Effects are skipped when the saved effectFlag is false; without save data they are not
		// skipped.
		Instance.m_SkipEffect = (u != null) ? !u.user.effectFlag : false;

		// レートマッチは演出をスキップ不可能.
		if (Instance.m_CurrentRoom == Battle.RoomType.PvP_Rating) {
			// Runs after the save-data setting, so a rating match always plays effects.
			Instance.m_SkipEffect = false;
		}

		Instance.m_CurrentTurn = 0;
		
		Instance.m_IsTutorial = data.is_tutorial;
		Instance.m_TutorialStep = 0;

		Instance.m_EventName = data.event_name;

		// チュートリアルタイプを決定.
		if (Instance.m_IsTutorial) {
			// A tutorial type is chosen only if tutorial 9999 is still needed. The first needed of
			// 1000, 1020 and 1080 wins and starts the step counter at 1000, 2000 or 3000.
			if(AppUtil.IsNeedTutorial(9999)){
				if ( AppUtil.IsNeedTutorial(1000) ) {
					Instance.m_TutorialType = 1000;
					Instance.m_TutorialStep = 1000;
				} else if ( AppUtil.IsNeedTutorial(1020) ) {
					Instance.m_TutorialType = 1020;
					Instance.m_TutorialStep = 2000;
				} else if ( AppUtil.IsNeedTutorial(1080) ) {
					Instance.m_TutorialType = 1080;
					Instance.m_TutorialStep = 3000;
				}
			}
		}
	}
	
	/// <summary>.
	/// ユーザのグループを取得.
	/// </summary>.
	public static Battle.Group GetGroup(uint userID)
	{
		// Registered users take priority, so a user_id of 0 present in the entry list keeps its
		// stored group.
		if (Instance.m_EntryUserData.ContainsKey(userID)) {
			return Instance.m_EntryUserData[userID];
		}
		if (userID == 0) {
			return Battle.Group.Right; // player:0 のパンツァーは必ず対戦相手.
		}
		if (multiPlay) {
			CMNDebug.LogWarning("グループが見つかりません。 user=" + userID);
		}
		// Unknown users default to Left, and a warning is logged only in multiplay.
		return Battle.Group.Left;
	}

	/// <summary>.
	/// グループに指定されているユーザIDを取得.
	/// </summary>.
	public static uint GetUserId(Battle.Group group)
	{
		// Returns the first entry found in dictionary enumeration order, which matters only if two
		// users share a group.
		foreach (KeyValuePair<uint, Battle.Group> pair in Instance.m_EntryUserData) {
			if (pair.Value == group) {
				return pair.Key;
			}
		}
		CMNDebug.LogWarning("グループが見つかりません。 group=" + group);
		// 0 means no user in that group, which GetGroup in turn maps to Right.
		return 0;
	}
	
	/// <summary>.
	/// ユーザのユーザ名を取得.
	/// </summary>.
	public static string GetUserName(uint userID)
	{
		if (Instance.m_EntryUserName.ContainsKey(userID)) {
			return Instance.m_EntryUserName[userID];
		}
		CMNDebug.LogWarning("グループが見つかりません。 user=" + userID);
		return "(unknown)";
	}
	
	/// <summary>.
	/// パンツァーに対応するドロップ情報を取得.
	/// </summary>.
	public static BattleDropItemData GetDropItem(Battle.BattlePanzer target)
	{
		// Matches on both user id and tank id and returns the first match, or null.
		return Instance.m_DropItems.Find(x => x.user_id == target.userID && x.tank_id == target.panzerID);
	}

	/// <summary>.
	/// 指定したグループ/タイプのボイスを対象から選択して取得.
	/// </summary>.
	public static BattleVoiceData GetVoiceData(int group, int type)
	{
		BattleVoiceData result = null;

		if (Instance.m_VoiceData.ContainsKey(group)) {
			Dictionary<int, BattleVoiceData[]> t = Instance.m_VoiceData[group];

			if (t.ContainsKey(type)) {
				BattleVoiceData[] v = t[type];
				int maxRate = 0;

				// レート合計を取得.
				foreach ( BattleVoiceData r in v) {
					// The rates are summed to form the range for the random draw.
					maxRate += r.rate;
				}

				// レート値を取得.
				int rnd = UnityEngine.Random.Range(0, maxRate);
			
				// ボイスデータ取得.
				foreach (BattleVoiceData r in v) {
					// Walks the list, subtracting each rate until rnd falls inside one. With rates
					// 3 and 1, rnd 0–2 picks the first and 3 picks the second. When all rates are
					// 0, nothing matches and null is returned.
					if (rnd < r.rate) {
						result = r;
						break;
					}
					rnd -= r.rate;
				}
			}
		}
		return	result;
	}

	#endregion
	
	#region セッターメソッド

	/// <summary>.
	/// 撃破データの登録.
	/// </summary>.
	public static void AddDefeatPanzerData(Battle.BattlePanzer target, int frame)
	{
		if (null == target) {
			return;
		}
		List<BattleResultDefeatPanzerData> l;
		// The list is keyed by the defeated panzer's own group.
		if (Instance.m_DefeatPanzerData.ContainsKey(target.group)) {
			l = Instance.m_DefeatPanzerData[target.group];
		} else {
			l = new List<BattleResultDefeatPanzerData>();
			Instance.m_DefeatPanzerData.Add(target.group, l);
		}
		BattleResultDefeatPanzerData r = new BattleResultDefeatPanzerData();
		r.user_id = target.data.user_id;
		r.tank_id = target.data.tank_id;
		r.item_id = target.data.item_id;
		r.turn = currentTurn;
		r.battle_frame = frame;
		l.Add(r);
		
		// A defeated panzer that has a matching drop entry adds that item to the obtained list
		// read through getDropItems.
		BattleDropItemData i = GetDropItem(target);
		if (i != null) {
			Instance.m_GetDropItems.Add(i);
		}
	}

	/// <summary>.
	/// 撃破データの取得.
	/// </summary>.
	public static List<BattleResultDefeatPanzerData> GetDefeatPanzerData(Battle.Group group)
	{
		if (Instance.m_DefeatPanzerData.ContainsKey(group)) {
			// Returns the stored list itself, so changes by the caller affect later reads.
			return Instance.m_DefeatPanzerData[group];
		}
		// A group with no defeats gets a fresh empty list, which is not stored.
		return new List<BattleResultDefeatPanzerData>();
	}

	public static bool IsTutorial(int step) {
		// Requires an exact step match, so each step check succeeds only while the counter equals
		// that value.
		if ( Instance.m_IsTutorial && Instance.m_TutorialStep == step ) {
			return true;
		}
		return false;
	}

	public static void NextTutorialStep() {
		if ( Instance.m_IsTutorial ) {
			// Outside a tutorial the counter does not advance.
			Instance.m_TutorialStep++;
		}
	}

	/// <summary>
	/// チュートリアル終了判定.
	/// </summary>
	public static bool IsTutorialFinish()
	{
		if (Instance.m_IsTutorial) {
			// The second tutorial starts at 3000, so six NextTutorialStep calls reach 3006 and
			// finish it.
			if (Instance.m_TutorialStep >= 3006) {
				return true;
			}
		}
		return false;
	}

	#endregion

	#region :: メソッド群
	
	private static Battle.Group GetGroupByGroupNo(int groupNo)
	{
		switch(groupNo) {
		case 1:
			return Battle.Group.Left;
		case 2:
			return Battle.Group.Right;
		default:
			CMNDebug.LogWarning("不明なグループ番号です。 group_no=" + groupNo);
			// Unknown group numbers fall back to Left after a warning.
			return Battle.Group.Left;
		}
	}
	#endregion
}
