/*
 * Drives the formation scene, where platoons, teams, tanks, characters, parts and the album are
 * edited. Start reads the scene parameters and runs Create, which issues the init request, waits
 * for the request counter, loads BGM and the top-screen voice list, and then opens the requested
 * menu. waitOpenMenu maps each EMenu value to an Open method; each Open method builds its window
 * controller from a prefab once, caches it, and hands it the shared m_ServerData and m_CtrlParam.
 * The HTTP responses fill m_ServerData. The recommendation methods assign tanks and characters
 * seat by seat through RankingData, and the change-scene hooks can block leaving while platoon or
 * team edits are pending.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LantaTec;
using DrariLia;

/// <summary>
/// 編成シーン（キャラ編集）.
/// </summary>
public class FormationScene : AppScene
{
	/// <summary>
	/// 編成シーン制御パラメータ.
	/// </summary>
	[Serializable]
	public class FormationCtrlParam : CtrlParam
	{
		// WindowFormationPlatoonCustom
		// 小隊編成時
		public int m_PlatoonNo;								// 小隊番号
		public LantaTec.PlatoonData m_PlatoonData;			// 小隊データ

		// WindowFormationTeamCustom
		// チーム編成時
		public int m_TeamNo;								// 選択チーム番号
		public TeamData m_TeamData;							// 選択チームデータ
		public ESeatType m_SeatType;						// 選択シートタイプ
		public SeatData m_SeatData;							// 選択シートデータ

		// WindowFormationPanzerComposition
		// WindowFormationCharaComposition
		// 戦車・キャラ編成時
		public PanzerData m_PanzerData;						// 選択戦車データ
		public CharaData m_CharaData;						// 選択キャラデータ

		public AlbumCharaData m_AlbumData;					// 登録済みアルバムデータ

		// WindowCmnCharaDetailInfo
		// 新規編成
		// 所持キャラ
		// キャラ詳細時
		public CharaData m_DetailChara;						// 選択キャラ
		/// <summary>
		/// Set through SetDetailChara, whose default is false.
		/// </summary>
		public bool m_DetailCharaButtonActive;				// 未編成時に変更ボタンの表示を行うフラグ
		public int m_DetailCharaDispMode;					// 詳細表示モード

		/// <summary> 
		/// WindowCmnPanzerDetailInfo
		/// 新規編成
		/// 所持戦車
		/// 戦車詳細時
		/// </summary>
		public PanzerData m_DetailPanzer;					// 選択戦車
		public int m_DetailPanzerDispMode;					// 詳細表示モード

		// スキルアップ画面
		public int m_BeforeSkillLevel;
		/// <summary>
		/// Filled by SetSkillUpResult together with m_CharaData and m_AfterSkillLevelData, so the
		/// result window can show the level and experience before and after the skill up.
		/// </summary>
		public int m_BeforeSkillExp;
		public LevelData m_AfterSkillLevelData;
		public int m_BeforeLevelMax;

		// 小隊編成画面や覚醒など、被エディットの場合
		public PlatoonData m_PlatoonTempData;				// 一時保存の小隊のキャラ
		/// <summary>
		/// Read by PreCheckChangeScene: while this flag or m_EditTeamFlag is true, leaving the
		/// scene first shows a yes/no confirmation.
		/// </summary>
		public bool m_EditPlatoonFlag;						// 一時保存の小隊のキャラフラグ
		public bool m_EditTeamFlag;							// 一時保存の小隊チームフラグ
		public ItemCategory m_ItemCategory;					// アイテムのカテゴリ

		// 強化-パーツ強化-部品選択からパーツ詳細を表示
		// パーツカタログからパーツ詳細を表示
		public PanzerPartsData m_PartsData;					// 選択部品データ

		// 車庫-戦車格納-車庫選択
		public GarageData m_GarageData;						// 選択車庫情報

		// 立ち絵を表示する際に使用するリソース名称
		public string m_SrcResource;

		// 対象のモデルID
		public int m_TargetModelID;

		// 選択キャラ一覧（ソートトップ表示用）
		public List<CharaData> m_DstCharaList = new List<CharaData>();

		// 編成トップ画面ボイス情報
		public VoiceDataGroup m_TopVoice;
		/// <summary>
		/// Set in waitOpenMenu to true only when the menu is not being restored from history and
		/// top voice data exists. It is cleared again after most menus open. m_IsReload below is
		/// the guard that lets the top menu reload the scene exactly once.
		/// </summary>
		public bool m_PlayTopVoice;
		// トップ画面のリロード用
		public bool m_IsReload;

		// ムービー再生ボイス情報
		public VoiceDataGroup m_MovieVoice;

		// カスタム画面用ボイスデータ
		public FormationVoice m_CustumVoice;

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init() {
			// OpenTop calls this every time the top menu opens. It leaves m_PlatoonNo,
			// m_DetailCharaDispMode, the skill-up values, m_SrcResource, m_DstCharaList, all voice
			// fields and m_IsReload unchanged, so the selected platoon and the loaded voices
			// survive a return to the top.
			m_PlatoonData = null;
			m_TeamNo = 0;
			m_TeamData = null;
			m_SeatType = ESeatType.eNone;
			m_SeatData = null;
			m_PanzerData = null;
			m_CharaData = null;
			m_AlbumData = null;
			m_PlatoonTempData = null;
			m_EditPlatoonFlag = false;
			m_EditTeamFlag = false;
			m_ItemCategory = ItemCategory.eOther;
			m_PartsData = null;
			m_GarageData = null;
			m_DetailChara = null;
			m_DetailCharaButtonActive = false;
			m_DetailPanzer = null;
			m_DetailPanzerDispMode = 0;
			m_TargetModelID = 0;
		}

		/// <summary>
		/// キャラ詳細を設定.
		/// </summary>
		/// <param name="data">キャラデータ.</param>
		/// <param name="active">編成中更新可能にするフラグ.</param>
		/// <param name="mode">表示モード.</param>
		public void SetDetailChara(CharaData data, bool active = false, int mode = 0) {
			// With the defaults, the change button is hidden and display mode 0 is used.
			m_DetailChara = data;
			m_DetailCharaButtonActive = active;
			m_DetailCharaDispMode = mode;
		}

		/// <summary>
		/// 戦車詳細を設定.
		/// </summary>
		/// <param name="data">戦車データ.</param>
		/// <param name="mode">表示モード.</param>
		public void SetDetailPanzer(PanzerData data, int mode) {
			m_DetailPanzer = data;
			m_DetailPanzerDispMode = mode;
		}

		/// <summary>
		/// スキルアップ結果を設定.
		/// </summary>
		/// <param name="chara">キャラデータ.</param>
		/// <param name="level">現在のレベル.</param>
		/// <param name="exp">現在のスキル経験値.</param>
		public void SetSkillUpResult(CharaData chara, int level, int exp, LantaTec.LevelData level_data) {
			// The level and exp arguments are the values before the skill up; level_data is kept
			// as the state after it.
			m_CharaData = chara;
			m_BeforeSkillLevel = level;
			m_BeforeSkillExp = exp;
			m_AfterSkillLevelData = level_data;
		}
	};

	/// <summary>
	/// サーバーデータ.
	/// </summary>
	[Serializable]
	public class FormationServerData
	{
		// 情報
		public GarageData[] m_GarageArray;								// 車庫情報
		public FrameShopGoodsData[] m_GoodsArray;						// ゴールドフレーム商品一覧
		public AlbumCharaData[] m_AlbumArray;                           // アルバムキャラ一覧
        public AlbumCharaData[] m_RegisterArray;                        // 登録済みキャラ
        public int m_AlbumNumAll;                                       // アルバムキャラ総数
		public int m_AlbumNum;                                          // 解放済みキャラ数
        /// <summary>
        /// When this is non-null and its list_resource is non-empty, Create loads a voice list and
        /// stores the pair in m_CtrlParam.m_TopVoice.
        /// </summary>
        public SceneVoiceData topVoiceData;                              // 編成トップ画面ボイス情報
		public AlbumSortParam[] m_AlbumSortParam;						// アルバムソートパラメータ（表示順を含む）

        // マスターデータ
		public int chara_num_max;										// キャラ持ちきり数
		public int panzer_num_max;										// 戦車持ちきり数
		public int parts_num_max;										// パーツ持ちきり数
		public int garage_max;											// 車庫最大数
		/// <summary>
		/// Stored as an integer in ten-thousandths; SkillExpSameCharaRatio turns it into a factor,
		/// so 15000 becomes 1.5.
		/// </summary>
		public int skill_exp_same_chara_ratio;							// はめ合わせボーナス倍率
		public ExpTableData[] m_SkillExpTable;							// スキル経験地テーブル

		// クライアント情報
		public Dictionary<int, PlatoonData> m_DictPlatoon = new Dictionary<int, PlatoonData>();			// 小隊データ
		public Dictionary<int, PanzerData> m_DictPanzer = new Dictionary<int, PanzerData>();				// 戦車データ
		public Dictionary<int, CharaData> m_DictChara = new Dictionary<int, CharaData>();					// キャラデータ
		public Dictionary<int, PanzerPartsData> m_DictParts = new Dictionary<int, PanzerPartsData>();	// パーツデータ

		// 戦車の配列
		private PanzerData[] m_PanzerArray;
		// キャラの配列
		private CharaData[] m_CharaArray;

		/// <summary>
		/// キャラ持てる上限数.
		/// </summary>
		public int LimitChara{
			get{
				return chara_num_max;
			}
		}

		/// <summary>
		/// 戦車持てる上限数.
		/// </summary>
		public int LimitPanzer{
			get{
				return panzer_num_max;
			}
		}

		/// <summary>
		/// パーツ持てる上限数.
		/// </summary>
		public int LimitParts{
			get{
				return parts_num_max;
			}
		}

		/// <summary>
		/// 車庫の最大数.
		/// </summary>
		public int MaxGarage{
			get{
				return garage_max;
			}
		}

		// はめ合わせのスキル経験値倍率
		public float SkillExpSameCharaRatio{
			get{
				// Floating-point division, so 12500 gives 1.25 and 0 gives 0.
				return (float)skill_exp_same_chara_ratio / 10000f;
			}
		}

		/// <summary>
		/// 小隊数.
		/// </summary>
		public int PlatoonCount{
			get{
				// A dictionary set to null counts as zero entries here. The Get methods below do
				// not make that null check.
				return (null != m_DictPlatoon) ? m_DictPlatoon.Count : 0;
			}
		}

		/// <summary>
		/// 戦車数.
		/// </summary>
		public int PanzerCount{
			get{
				return (null != m_DictPanzer) ? m_DictPanzer.Count : 0;
			}
		}

		/// <summary>
		/// キャラ数.
		/// </summary>
		public int CharaCount{
			get{
				return (null != m_DictChara) ? m_DictChara.Count : 0;
			}
		}

		/// <summary>
		/// パーツ数.
		/// </summary>
		public int PartsCount{
			get{
				return (null != m_DictParts) ? m_DictParts.Count : 0;
			}
		}

		/// <summary>
		/// 小隊データを取得.
		/// </summary>
		/// <returns>The platoon.</returns>
		/// <param name="platoon_no">Platoon no.</param>
		public PlatoonData GetPlatoon(int platoon_no){
			// Returns null for an unknown platoon number instead of throwing.
			return (m_DictPlatoon.ContainsKey(platoon_no)) ? m_DictPlatoon[platoon_no] : null;
		}

		/// <summary>
		/// 小隊データを取得.
		/// </summary>
		/// <param name="index">開始インデックス.</param>
		/// <returns>The platoon array.</returns>
		public PlatoonData[] GetPlatoonArray(int index = 0){
			// The array has exactly Count slots. Its element order is the dictionary's enumeration
			// order, not sorted by platoon number.
			PlatoonData[] data_array = new PlatoonData[m_DictPlatoon.Count];
			m_DictPlatoon.Values.CopyTo(data_array, index);
			return data_array;
		}

		/// <summary>
		/// 戦車データを取得.
		/// </summary>
		/// <returns>The panzer.</returns>
		/// <param name="tank_id">T.</param>
		public PanzerData GetPanzer(int tank_id){
			return (m_DictPanzer.ContainsKey(tank_id)) ? m_DictPanzer[tank_id] : null;
		}

		/// <summary>
		/// 戦車データを取得.
		/// </summary>
		/// <param name="index">開始インデックス.</param>
		/// <returns>The panzer array.</returns>
		public PanzerData[] GetPanzerArray(int index = 0) {
			// Allocates a new array on every call and keeps it in m_PanzerArray, replacing the one
			// returned before.
			m_PanzerArray = new PanzerData[m_DictPanzer.Count];
			m_DictPanzer.Values.CopyTo(m_PanzerArray, index);
			return m_PanzerArray;
		}

		/// <summary>
		/// キャラデータを取得.
		/// </summary>
		/// <returns>The chara.</returns>
		/// <param name="card_id">C.</param>
		public CharaData GetChara(int card_id){
			return (m_DictChara.ContainsKey(card_id)) ? m_DictChara[card_id] : null;
		}

		/// <summary>
		/// キャラデータを取得.
		/// </summary>
		/// <param name="index">開始インデックス.</param>
		/// <returns>The chara array.</returns>
		public CharaData[] GetCharaArray(int index = 0){
			// Same pattern as GetPanzerArray: each call allocates a new array of the current
			// characters and caches it in m_CharaArray.
			m_CharaArray = new CharaData[m_DictChara.Count];
			m_DictChara.Values.CopyTo(m_CharaArray, index);
			return m_CharaArray;
		}

		/// <summary>
		/// パーツデータを取得.
		/// </summary>
		/// <returns>The panzer parts.</returns>
		/// <param name="parts_id">P.</param>
		public PanzerPartsData GetPanzerParts(int parts_id){
			return (m_DictParts.ContainsKey(parts_id)) ? m_DictParts[parts_id] : null;
		}
	};

	/// <summary>
	/// ランキングデータ.
	/// </summary>
	public class RankingData
	{
		// シートのタイプ
		public int seat_type;
		// 必ず設置か（null/空でも置く）
		public bool indispensable;
		// ソート済みのキャラリスト
		public CharaData[] charaArray;
		// 現在のインデックス
		public int index;
		// 決定済みのインデックス
		public int fixIndex;

		/// <summary>
		/// 選択中のキャラデータを検索.
		/// </summary>
		/// <value>The chara.</value>
		public CharaData Chara{
			// The selected candidate sits at index + fixIndex. For example, fixIndex 1 and index 2
			// select charaArray[3]. Once that position passes the end, this returns null and the
			// seat stays empty.
			get {
				int index = this.index + fixIndex;
				return (index < charaArray.Length) ? charaArray[index] : null;
			}
		}

		/// <summary>
		/// 選択中の候補キャラ.
		/// </summary>
		/// <value>The next chara.</value>
		public CharaData NextChara{
			get {
				int index = this.index + fixIndex;
				// The candidate one place after the current one, or null when none is left.
				// RecommendTeam checks this before it reads Diff, because Diff reads index + 1
				// without a bound check.
				return (charaArray != null && index + 1 < charaArray.Length) ? charaArray[index + 1] : null;
			}
		}

		/// <summary>
		/// 比較データ.
		/// </summary>
		/// <value>The diff.</value>
		public int Diff{
			// How much the seat's key stat drops if this seat falls back to its next candidate.
			// For example, Attack 120 now and 100 next gives 20.
			get {
				int index = this.index + fixIndex;
				int diff = 0;
				switch(seat_type)
				{
				// For types 1 to 6 the stat matches the key CompareRecommendTeam sorted this array
				// on in descending order, so Diff is zero or positive for them.
				case 1:	// 射撃手	攻撃力 > 命中 > 装填速度
					diff = charaArray[index].Attack - charaArray[index + 1].Attack;
					break;
				case 2: // 運転手	回避力 > 装甲 > 機動力
					diff = charaArray[index].Evade - charaArray[index + 1].Evade;
					break;
				case 3: // 通信士	命中力 > 照準 > 索敵 > 通信
				case 6: // 電撃手	命中力 > 操作 > 索敵
					diff = charaArray[index].Hit - charaArray[index + 1].Hit;
					break;
				case 4: // 装填手	装填速度 > 攻撃力
					diff = charaArray[index].LoadSpeed - charaArray[index + 1].LoadSpeed;
					break;
				case 5: // 装甲兵	防御力 > 能力
					diff = charaArray[index].Defense - charaArray[index + 1].Defense;
					break;
				default:
					diff = charaArray[index].Attack - charaArray[index + 1].Attack;
					break;
				}
				return diff;
			}
		}

		/// <summary>
		/// 比較して低い方を残して次へ.
		/// </summary>
		public void Next(){
			// index is temporary: Reset returns it to 0.
			index ++;
		}

		/// <summary>
		/// indispensableの場合2つのどちらも次がなかった場合に強制的に入れなきゃいけない時用.
		/// 比較して高い方を確定させてindexを決定する.
		/// </summary>
		public void FixNext(){
			// fixIndex is never reset by Reset, so each FixNext skips one more candidate for the
			// rest of the recommendation.
			fixIndex ++;
		}

		/// <summary>
		/// 最初から.
		/// </summary>
		public void Reset(){
			index = 0;
		}

		/// <summary>
		/// fix確定.
		/// 確定後、確定インデックスより後にfix確定したキャラと同じキャラがないかの確認.
		/// </summary>
		public void LastCheck(){
			// Looks back over the entries before the current position for the same character_id.
			// If one is found, it moves fixIndex there and clears index, so Chara returns that
			// earlier entry. For example, [A(card 1, character 7), B(card 2, character 7), C]
			// positioned on B matches at i = 0 and selects A.
			CharaData fix = Chara;
			if(null != fix) {
				int length = (charaArray != null) ? charaArray.Length : 0;
				for(int i = 0; i < length && i < index + fixIndex; i ++) {
					if(fix.character_id == charaArray[i].character_id) {
						fixIndex = i;
						index = 0;
						break;
					}
				}
			}
		}
	}

	// メニュー
	public enum EMenu
	{
		/// <summary>
		/// Values are used as integer menu ids, with eTop = 0 and the rest numbered in order;
		/// waitOpenMenu casts the id back to this enum.
		/// </summary>
		eTop = 0,										// トップ
		ePlatoonCustom,									// 小隊編成
		eCharaCatalog,									// キャラカタログ
		eCharaDetail,									// キャラ詳細
		eCharaCatalogSkillUp,							// キャラスキルアップ
		eCharaSkillUp,									// キャラスキルアップ素材選択
		eCharaSkillUpResult,							// キャラスキルアップ結果
		eCharaCatalogAwake,								// キャラカタログ
		eCharaAwake,									// キャラ覚醒
		eCharaAwakeResult,								// キャラ覚醒結果
		eCharaAlbum,									// アルバム
		eCharaRegister,									// 登録キャラ詳細
		ePanzer,										// 戦車カタログ
		ePanzerDetail,									// 戦車詳細
		ePanzerParts,									// 部品装備
		ePanzerPartsChange,								// 部品変更
		ePanzerFrameBuy,								// フレーム購入
		ePanzerRepair,									// 戦車修復
		ePanzerRepairSelect,								// 修復戦車選択
		eTeamCustom,									// チーム編成
		eAttackRange,									// 射程レベル説明
		ePanzerComposition,								// 戦車編成
		eCharaComposition,								// キャラ編成
	};
	// 制御パラメータ
	public FormationCtrlParam m_CtrlParam;

	// サーバーデータ（永続データ）
	public FormationServerData m_ServerData = new FormationServerData();

	// GUIウィンドウ
	private FormationTopController m_CtrlTop;								// トップ
	/// <summary>
	/// Each controller field stays null until its Open method first builds it from a prefab. After
	/// that the same instance is reopened and given fresh data.
	/// </summary>
	private CmnPanzerAttackRangeController m_CtrlAttackRange;				// 戦車編成-戦車射程説明
	private FormationPlatoonCustomController m_CtrlPlatoonCustom;			// 小隊編成
	private FormationTeamCustomController m_CtrlTeamCustom;					// チーム編成
	private FormationPanzerCompositionController m_CtrlPazenrComposition;	// チーム編成（戦車選択）
	private FormationCharaCompositionController m_CtrlCharaComposition;		// チーム編成（キャラ選択）
	private PanzerCatalogController m_CtrlPanzerCatalog;					// 戦車カタログ
	private PanzerDetailInfoController m_CtrlPanzerDetail;					// 戦車詳細
	private PanzerPartsCatalogController m_CtrlPartsCatalog;				// パーツカタログ
	private PanzerPartsChangeCustomController m_CtrlPartsChange;			// パーツ変更
	private PanzerFrameBuyController m_CtrlFrameBuy;						// 戦車フレーム購入
	private PanzerRepairFactoryController m_CtrlRepair;						// 戦車修復
	private PanzerRepairSelectPanzerController m_CtrlRepairSelect;			// 修復戦車選択
	private CharaCatalogController m_CtrlCharaCatalog;						// キャラカタログ
	private CharaDetailInfoController m_CtrlCharaDetail;					// キャラ詳細
	private CharaAlbumController m_CtrlCharaAlbum;							// キャラアルバム
	private CharaRegisterController m_CtrlCharaRegister;					// 登録済みキャラ
	private CharaMaterialSelectController m_CtrlCharaMaterial;				// キャラ素材選択
	private CharaSkillUpResultController m_CtrlSkillUpResult;				// キャラスキルアップ結果
	private CharaAwakeResultController m_CtrlAwakeResult;					// キャラ覚醒結果
	// ダイアログ
	private AppDialog m_Dialog;
	/// <summary>
	/// Built lazily by OpenErrorDialog. m_Dialog and m_DialogRecommendError are likewise created
	/// once and then reused.
	/// </summary>
	private AppDialog m_DialogError;
	private AppDialog m_DialogRecommendError;						// おすすめ編成失敗ダイアログ
	// シートタイプ
	private int m_SeatType;

	/// <summary>
	/// Written by PreCheckChangeScene or by OnClickDialogButton, and returned by
	/// PostCheckChangeScene as the final yes or no for leaving the scene.
	/// </summary>
	private bool m_ApprovalChangeScene;								// シーン変更可能フラグ

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start()
	{
		// Runs base.Start first so the scene-parameter getters below can read what was passed in.
		base.Start();
		CMNDebug.Log("Formation Start");

		m_MenuId = GetSceneParamMenuId();
		// When the caller passed no FormationCtrlParam (or a parameter of another type), a new one
		// is created and registered as the scene parameter, so every window opened later shares
		// this one instance.
		m_CtrlParam = GetSceneParamCtrl() as FormationCtrlParam;
		if( null == m_CtrlParam ) {
			m_CtrlParam = new FormationCtrlParam();
			SetSceneParamCtrl(m_CtrlParam);
		}

		// History recording is turned off when the scene was entered through back navigation.
		StartCoroutine(Create(!GetSceneParamBackEnable()));
	}

	/// <summary>
	/// Create the specified historyEnable.
	/// </summary>
	/// <param name="historyEnable">If set to <c>true</c> history enable.</param>
	protected IEnumerator Create(bool historyEnable = true) {
		// 初期化
		RequestInit();

		// Installed before the wait so a scene change requested while loading already goes through
		// the edit check. RequestInit raised m_requestCheck, and RequestWait below is tied to that
		// counter.
		m_PreChangeSceneCheckFunc = PreCheckChangeScene;
		m_PostChangeSceneCheckFunc = PostCheckChangeScene;
		// サーバリクエスト完了待ち
		yield return StartCoroutine(RequestWait());

		// The loading indicator is shown only after the init request has been answered, covering
		// the BGM and voice loads that follow.
		CMNBehaviour<AppSystem>.Instance.ShowLoading( false );
		
		// FinishLoadBGM is passed as the callback that receives the loaded sound.
		yield return StartCoroutine(SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM, FinishLoadBGM));

		// ボイスリスト読み込み
		if ( m_ServerData.topVoiceData != null && !string.IsNullOrEmpty( m_ServerData.topVoiceData.list_resource ) ) {
			// Only runs when the init response carried top voice data with a list resource.
			// Otherwise m_TopVoice keeps whatever value it had, because Init does not clear it.
			yield return StartCoroutine( this.LoadVoiceList<CommonCharaVoiceList>( m_ServerData.topVoiceData.list_resource, ECharaVoiceType.eCommon, this.gameObject, false ) );
			CommonCharaVoiceList voice_list = this.GetLoadVoiceList<CommonCharaVoiceList>();
			if ( voice_list != null ) {
				// A VoiceDataGroup is made only when the voice list actually loaded, pairing the
				// server's voice data with the loaded list.
				m_CtrlParam.m_TopVoice = new VoiceDataGroup();
				m_CtrlParam.m_TopVoice.voice_data = m_ServerData.topVoiceData;
				m_CtrlParam.m_TopVoice.voice_list = voice_list;
			}
		}

		CMNBehaviour<AppSystem>.Instance.HideLoading( false );

		// Menu Window を開く
		yield return StartCoroutine(waitOpenMenu(m_MenuId, m_CtrlParam, historyEnable));

		// Started without being awaited, so Create finishes as soon as the first menu is open.
		StartCoroutine(AfterStart());
	}

	/// <summary>
	/// 読み込まれたBGMのセットを行う、yield名無し版
	/// </summary>
	/// <param name="data">Data.</param>
	private void FinishLoadBGM(SoundData data)
	{
		BGMPlayer.Play(data, true, 1.0f, 1.0f);
	}

	/// <summary>
	/// MenuWindow を開く.
	/// </summary>
	/// <param name="menuId">メニューID.</param>
	/// <param name="ctrlParam">制御パラメータ.</param>
	/// <param name="historyEnable">履歴有効.</param>
	/// <param name="closeEnable">背景から閉じるときのメニューを隠して閉じるか？ / 押せる.</param>
	public override void OpenMenu(int menuId, CtrlParam ctrlParam = null, bool historyEnable = true, bool closeEnable = true) {
		// Returns at once; the window opens later on the waitOpenMenu coroutine, and for some
		// menus only after a server round trip.
		StartCoroutine(waitOpenMenu(menuId, ctrlParam, historyEnable, closeEnable));
	}

	/// <summary>
	/// menu_idに対応したウィンドウを開く.
	/// </summary>
	/// <returns>The menu.</returns>
	/// <param name="menuId">メニューID.</param>
	private IEnumerator waitOpenMenu(int menuId, CtrlParam ctrlParam=null, bool historyEnable=true, bool closeEnable=true) {

		// is_scene_load becomes true when the current history entry carries a parameter and the
		// scene's menu id is non-zero. That is the case in which the top voice is suppressed.
		SceneBase.HistoryData hist = GetHistory();
		bool is_scene_load = false;

		if ( hist.param != null && m_MenuId != 0 )
		{
			SceneParam prm = (SceneParam)hist.param;
			CMNDebug.Log("SceneName : " + hist.name + " MenuId : " + prm.id.ToString());

			m_CtrlParam.m_PlayTopVoice = false;
			is_scene_load = true;
		}
		else
		{
			m_CtrlParam.m_PlayTopVoice = (m_ServerData.topVoiceData != null);
			is_scene_load = false; 
		}

		// base.OpenMenu is skipped only when the top menu (id 0) is requested with is_scene_load
		// true; the eTop case then reloads the scene instead of opening a window.
		if( menuId != 0 || !is_scene_load ){
			base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);
		}

		switch((EMenu)menuId){
		case EMenu.eTop:		// トップを開く
			//=> Open画面の時にシーンのリロードを行う
			if ( is_scene_load && !m_CtrlParam.m_IsReload ) {
				m_CtrlParam.m_IsReload = true;
				SceneParam prm = GetSceneParam();
				prm.param = m_CtrlParam;
				prm.id = menuId;
				ChangeScene("Formation", prm, true, false);
			} else {
				m_CtrlParam.m_IsReload = false;
				AddMenu( OpenTop() );
			}
			break;

		case EMenu.ePlatoonCustom:	// 小隊編成を開く
			// The formation voice list is loaded once and kept in m_CustumVoice. It is loaded
			// again when the cached component's GameObject no longer exists, which Unity reports
			// as equal to null. Input stays locked during the load.
			if ( m_CtrlParam.m_CustumVoice == null || (m_CtrlParam.m_CustumVoice != null && m_CtrlParam.m_CustumVoice.gameObject == null ) ) {
				LockInput();
				CMNBehaviour<AppSystem>.Instance.ShowLoading( false );
				yield return StartCoroutine( this.LoadVoiceList<FormationVoice>( "FormationVoice", ECharaVoiceType.eFormation, this.gameObject, false ) );
				m_CtrlParam.m_CustumVoice = this.GetLoadVoiceList<FormationVoice>();
				CMNBehaviour<AppSystem>.Instance.HideLoading( false );
				UnLockInput();
			}
			AddMenu( OpenPlatoon() );
			break;

		case EMenu.eCharaCatalog:	// キャラカタログを開く
			AddMenu(OpenCharaCatalog(CharaCatalogListItem.EDispMode.eCatalog));
			break;

		case EMenu.eCharaDetail:	// キャラ詳細を開く
			AddMenu(OpenCharaDetail());
			break;

		case EMenu.eCharaCatalogSkillUp:	// キャラスキルアップ一覧を開く
			AddMenu(OpenCharaCatalog(CharaCatalogListItem.EDispMode.eSkillUp));
			break;

		case EMenu.eCharaSkillUp:		// キャラスキルアップ素材選択
			AddMenu(OpenCharaMaterialSelect(CharaCatalogListItem.EDispMode.eSkillUp));
			break;

		case EMenu.eCharaSkillUpResult:		// キャラスキルアップ結果
			AddMenu(OpenSkillUpResult());
			break;

		case EMenu.eCharaCatalogAwake:	// キャラ覚醒一覧を開く
			AddMenu(OpenCharaCatalog(CharaCatalogListItem.EDispMode.eAwake));
			break;

		case EMenu.eCharaAwake:		// キャラ覚醒素材選択
			AddMenu(OpenCharaMaterialSelect(CharaCatalogListItem.EDispMode.eAwake));
			break;

		case EMenu.eCharaAwakeResult:	// キャラ覚醒結果
			AddMenu(OpenAwakeResult());
			break;

		case EMenu.eCharaAlbum: // キャラアルバムを開く
			// The album is fetched from the server first. This coroutine is not awaited, so the
			// final m_PlayTopVoice reset runs before the album window opens.
			StartCoroutine(yieldOpenCharaAlbum());
			break;

		case EMenu.eCharaRegister: // 登録済みキャラを開く
			// m_AlbumData must already be set by the caller, because its character_id is read here
			// directly.
			StartCoroutine(yieldOpenCharaRegister(m_CtrlParam.m_AlbumData.character_id));
			break;

		case EMenu.ePanzer:		// 戦車カタログを開く
			AddMenu(OpenPanzerCatalog());
			break;

		case EMenu.ePanzerDetail:	// 戦車詳細を開く
			AddMenu(OpenPanzerDetail());
			// These three cases leave the coroutine with yield break, so they skip the
			// m_PlayTopVoice reset at the end.
			yield break;

		case EMenu.ePanzerParts:	// パーツカタログを開く
			AddMenu(OpenPanzerPartsCatalog());
			yield break;

		case EMenu.ePanzerPartsChange:	// パーツ変更を開く
			AddMenu(OpenPanzerPartsChange());
			yield break;

		case EMenu.ePanzerFrameBuy:	// 戦車フレーム購入を開く
			// Like the album, the frame shop is fetched first on its own coroutine, which this one
			// does not wait for.
			StartCoroutine(yieldOpenPanzerFrameBuy());
			break;

		case EMenu.ePanzerRepair:	// 戦車修復を開く
			AddMenu(OpenPanzerRepair());
			break;

		case EMenu.ePanzerRepairSelect:	// 修復戦車選択を開く
			AddMenu(OpenPanzerRepairSelect());
			break;

		case EMenu.eTeamCustom: // チーム編成を開く
			AddMenu(OpenTeam());
			break;

		case EMenu.ePanzerComposition:	//戦車編成
			AddMenu(OpenPanzerComposition());
			break;

		case EMenu.eCharaComposition:	//キャラ編成
			AddMenu(OpenCharaComposition());
			break;
		}

		// The top-voice flag is meant for the menu just opened, so it is cleared once that menu
		// has been dispatched.
		m_CtrlParam.m_PlayTopVoice = false;
	}

	/// <summary>
	/// MenuWindow を閉じる
	/// </summary>
	public override void CloseMenu(SceneParam prm)
	{
		base.CloseMenu(prm);

		// Clears the header's back-button handler after the base class closes the menu, so no
		// handler set by a window remains active.
		FrontMenu.Instance.Header.ButtonBackFunction = null;
	}
	
	/// <summary>
	/// キャラトップを開く.
	/// </summary>
	/// <returns>The top.</returns>
	private WindowBase OpenTop(){

		// 制御系データ初期化
		m_CtrlParam.Init();

		// プレハブから生成
		if(null == m_CtrlTop){
			// This is the pattern every Open method follows. The prefab is instantiated only while
			// the cached controller is null. If the prefab is missing, the controller stays null,
			// nothing opens, and null is returned to AddMenu.
			LinkPrefab prefab = GetLinkPrefab("FormationTop");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlTop = go.GetComponent<FormationTopController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlTop ) {
			m_CtrlTop.Open();
			// SetData runs after Open on every call, so a reused window always shows the current
			// server data and control parameters.
			m_CtrlTop.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlTop;
	}

	/// <summary>
	/// 戦車射程説明を開く.
	/// </summary>
	/// <returns>The top.</returns>
	public WindowBase OpenAttackRange(string attack_range, string resource){

		// プレハブから生成
		if(null == m_CtrlAttackRange){
			LinkPrefab prefab = GetLinkPrefab("CmnPanzerAttackRange");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlAttackRange = go.GetComponent<CmnPanzerAttackRangeController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlAttackRange ) {
			// A new half-transparent black background (alpha 0.5) is created on every open. The
			// data comes from the string arguments, not from the shared control parameter.
			m_CtrlAttackRange.BackGround = AppUtil.CreateBackGround(new Color(0f,0f,0f,0.5f));
			m_CtrlAttackRange.Open();
			m_CtrlAttackRange.SetData(attack_range, resource);
		}
		return m_CtrlAttackRange;
	}

	/// <summary>
	/// 小隊編成を開く.
	/// </summary>
	/// <returns>The platoon.</returns>
	private WindowBase OpenPlatoon(){

		// プレハブから生成
		if(null == m_CtrlPlatoonCustom){
			LinkPrefab prefab = GetLinkPrefab("FormationPlatoonCustom");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlPlatoonCustom = go.GetComponent<FormationPlatoonCustomController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlPlatoonCustom ) {
			m_CtrlPlatoonCustom.Open();
			m_CtrlPlatoonCustom.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPlatoonCustom;
	}

	/// <summary>
	/// チーム編成を開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenTeam(){
		// プレハブから生成
		if(null == m_CtrlTeamCustom){
			// The prefab name differs from the controller type name; the team-custom controller is
			// taken from the "FormationTeamComposition" prefab.
			LinkPrefab prefab = GetLinkPrefab("FormationTeamComposition");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlTeamCustom = go.GetComponent<FormationTeamCustomController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlTeamCustom ) {
			m_CtrlTeamCustom.Open();
			m_CtrlTeamCustom.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlTeamCustom;
	}

	/// <summary>
	/// 戦車編成を開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenPanzerComposition(){
		// プレハブから生成
		if(null == m_CtrlPazenrComposition){
			LinkPrefab prefab = GetLinkPrefab("FormationPanzerComposition");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlPazenrComposition = go.GetComponent<FormationPanzerCompositionController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlPazenrComposition ) {
			m_CtrlPazenrComposition.Open();
			m_CtrlPazenrComposition.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPazenrComposition;
	}

	/// <summary>
	/// キャラ編成を開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenCharaComposition(){
		// プレハブから生成
		if(null == m_CtrlCharaComposition){
			LinkPrefab prefab = GetLinkPrefab("FormationCharaComposition");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlCharaComposition = go.GetComponent<FormationCharaCompositionController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlCharaComposition ) {
			m_CtrlCharaComposition.Open();
			m_CtrlCharaComposition.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlCharaComposition;
	}

	/// <summary>
	/// 戦車カタログを開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenPanzerCatalog(){
		// プレハブから生成
		if(null == m_CtrlPanzerCatalog){
			LinkPrefab prefab = GetLinkPrefab("PanzerCatalog");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlPanzerCatalog = go.GetComponent<PanzerCatalogController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlPanzerCatalog ) {
			m_CtrlPanzerCatalog.Open();
			m_CtrlPanzerCatalog.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPanzerCatalog;
	}

	/// <summary>
	/// 戦車詳細を開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenPanzerDetail(){
		// プレハブから生成
		if(null == m_CtrlPanzerDetail){
			LinkPrefab prefab = GetLinkPrefab("CmnPanzerDetailInfo");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlPanzerDetail = go.GetComponent<PanzerDetailInfoController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlPanzerDetail ) {
			m_CtrlPanzerDetail.Open();
			m_CtrlPanzerDetail.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPanzerDetail;
	}

	/// <summary>
	/// パーツカタログを開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenPanzerPartsCatalog(){
		// プレハブから生成
		if(null == m_CtrlPartsCatalog){
			LinkPrefab prefab = GetLinkPrefab("PanzerPartsCatalog");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlPartsCatalog = go.GetComponent<PanzerPartsCatalogController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlPartsCatalog ) {
			m_CtrlPartsCatalog.Open();
			m_CtrlPartsCatalog.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPartsCatalog;
	}

	/// <summary>
	/// パーツ変更を開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenPanzerPartsChange(){
		// プレハブから生成
		if(null == m_CtrlPartsChange){
			LinkPrefab prefab = GetLinkPrefab("PanzerPartsChangeCustom");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlPartsChange = go.GetComponent<PanzerPartsChangeCustomController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlPartsChange ) {
			m_CtrlPartsChange.Open();
			m_CtrlPartsChange.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlPartsChange;
	}

	/// <summary>
	/// 戦車フレーム購入を開く.
	/// </summary>
	/// <returns>戦車フレーム購入Window.</returns>
	private IEnumerator yieldOpenPanzerFrameBuy(){
		// サーバーからゴールドフレーム商品一覧を取得
		RequestGetFrameShop();
		// サーバリクエスト完了待ち
		yield return StartCoroutine(RequestWait());

		// 表示
		AddMenu(OpenPanzerFrameBuy());
	}

	/// <summary>
	/// 戦車フレーム購入を開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenPanzerFrameBuy(){
		// プレハブから生成
		if(null == m_CtrlFrameBuy){
			// m_GoodsArray was just refreshed by yieldOpenPanzerFrameBuy. If that response failed,
			// the array keeps its earlier value, which can be null.
			LinkPrefab prefab = GetLinkPrefab("PanzerFrameBuy");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlFrameBuy = go.GetComponent<PanzerFrameBuyController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlFrameBuy ) {
			m_CtrlFrameBuy.Open();
			m_CtrlFrameBuy.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlFrameBuy;
	}

	/// <summary>
	/// 戦車修復を開く.
	/// </summary>
	/// <returns>戦車修復Window.</returns>
	private WindowBase OpenPanzerRepair() {
		// プレハブから生成
		if(null == m_CtrlRepair){
			// Unlike most other windows here, the repair windows can only be reached through EMenu
			// ePanzerRepair and ePanzerRepairSelect.
			LinkPrefab prefab = GetLinkPrefab ("PanzerRepairFactory");
			if (null != prefab) {
				GameObject go = prefab.Create ();
				m_CtrlRepair = go.GetComponent<PanzerRepairFactoryController> ();
			}
		}
		// ウィンドウオープン
		if (null != m_CtrlRepair) {
			m_CtrlRepair.Open ();
			m_CtrlRepair.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlRepair;
	}

	/// <summary>
	/// 修復戦車選択を開く.
	/// </summary>
	/// <returns>修復戦車選択Window.</returns>
	private WindowBase OpenPanzerRepairSelect() {
		// プレハブから生成
		if(null == m_CtrlRepairSelect){
			LinkPrefab prefab = GetLinkPrefab ("PanzerRepairSelectPanzer");
			if (null != prefab) {
				GameObject go = prefab.Create ();
				m_CtrlRepairSelect = go.GetComponent<PanzerRepairSelectPanzerController> ();
			}
		}
		// ウィンドウオープン
		if (null != m_CtrlRepairSelect) {
			m_CtrlRepairSelect.Open ();
			m_CtrlRepairSelect.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlRepairSelect;
	}

	/// <summary>
	/// キャラカタログを開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenCharaCatalog(CharaCatalogListItem.EDispMode mode){
		// プレハブから生成
		if(null == m_CtrlCharaCatalog){
			LinkPrefab prefab = GetLinkPrefab("CharaCatalog");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlCharaCatalog = go.GetComponent<CharaCatalogController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlCharaCatalog ) {
			m_CtrlCharaCatalog.Open();
			// The display mode lets one catalog window serve the plain catalog, skill-up selection
			// and awake selection.
			m_CtrlCharaCatalog.SetData(m_ServerData, m_CtrlParam, mode);
		}
		return m_CtrlCharaCatalog;
	}

	/// <summary>
	/// キャラ詳細を開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenCharaDetail(){
		// プレハブから生成
		if(null == m_CtrlCharaDetail){
			LinkPrefab prefab = GetLinkPrefab("CmnChrDetailInfo");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlCharaDetail = go.GetComponent<CharaDetailInfoController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlCharaDetail ) {
			m_CtrlCharaDetail.Open();
			m_CtrlCharaDetail.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlCharaDetail;
	}

	/// <summary>
	/// キャラ素材選択を開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenCharaMaterialSelect(CharaCatalogListItem.EDispMode mode){
		// プレハブから生成
		if(null == m_CtrlCharaMaterial){
			LinkPrefab prefab = GetLinkPrefab("CharaMaterialSelect");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlCharaMaterial = go.GetComponent<CharaMaterialSelectController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlCharaMaterial ) {
			m_CtrlCharaMaterial.Open();
			// The same material-selection window serves both skill up and awake, depending on the
			// mode passed.
			m_CtrlCharaMaterial.SetData(m_ServerData, m_CtrlParam, mode);
		}
		return m_CtrlCharaMaterial;
	}

	/// <summary>
	/// キャラスキルアップ結果を開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenSkillUpResult(){
		// 読み込み中にスキルアップRequestが飛んでくることがあるため、戻るボタンを消す
		DeleteHistory();
		// プレハブから生成
		if(null == m_CtrlSkillUpResult){
			LinkPrefab prefab = GetLinkPrefab("CharaSkillUpResult");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlSkillUpResult = go.GetComponent<CharaSkillUpResultController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlSkillUpResult ) {
			// DeleteHistory has already run, so this result window has no history entry to go back
			// to.
			m_CtrlSkillUpResult.Open();
			m_CtrlSkillUpResult.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlSkillUpResult;
	}

	/// <summary>
	/// キャラ覚醒結果を開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenAwakeResult(){
		// 読み込み中にスキルアップRequestが飛んでくることがあるため、戻るボタンを消す
		DeleteHistory();
		// プレハブから生成
		if(null == m_CtrlAwakeResult){
			LinkPrefab prefab = GetLinkPrefab("CharaAwakeResult");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlAwakeResult = go.GetComponent<CharaAwakeResultController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlAwakeResult ) {
			// Same sequence as the skill-up result: history is deleted first, then the window is
			// built or reused and given the data.
			m_CtrlAwakeResult.Open();
			m_CtrlAwakeResult.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlAwakeResult;
	}

	/// <summary>
	/// キャラアルバムを開く.
	/// </summary>
	/// <returns>The team.</returns>
	private IEnumerator yieldOpenCharaAlbum(){
		// サーバーからアルバム情報を取得
		RequestGetAlbumCharaList();
		// サーバリクエスト完了待ち
		yield return StartCoroutine(RequestWait());

		// 表示
		AddMenu(OpenCharaAlbum());
	}

	/// <summary>
	/// キャラアルバムを開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenCharaAlbum(){
		// プレハブから生成
		if(null == m_CtrlCharaAlbum){
			// m_AlbumArray is first filled from the init response and is overwritten here by the
			// album-list response when that succeeds.
			LinkPrefab prefab = GetLinkPrefab("CharaAlbum");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlCharaAlbum = go.GetComponent<CharaAlbumController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlCharaAlbum ) {
			m_CtrlCharaAlbum.Open();
			m_CtrlCharaAlbum.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlCharaAlbum;
	}

	/// <summary>
	/// 登録済みキャラを開く.
	/// </summary>
	/// <returns>The team.</returns>
	private IEnumerator yieldOpenCharaRegister(int character_id){
		// サーバーから登録済みキャラ情報を取得
		RequestGetAlbumChara(character_id);
		// サーバリクエスト完了待ち
		yield return StartCoroutine(RequestWait());

		// 表示
		AddMenu(OpenCharaRegister());
	}

	/// <summary>
	/// 登録済みキャラを開く.
	/// </summary>
	/// <returns>The team.</returns>
	private WindowBase OpenCharaRegister(){
		// プレハブから生成
		if(null == m_CtrlCharaRegister){
			// Shows m_RegisterArray, which yieldOpenCharaRegister requested for a single
			// character_id just before.
			LinkPrefab prefab = GetLinkPrefab("CharaRegister");
			if(null != prefab){
				GameObject go = prefab.Create();
				m_CtrlCharaRegister = go.GetComponent<CharaRegisterController>();
			}
		}
		// ウィンドウオープン
		if( null != m_CtrlCharaRegister ) {
			m_CtrlCharaRegister.Open();
			m_CtrlCharaRegister.SetData(m_ServerData, m_CtrlParam);
		}
		return m_CtrlCharaRegister;
	}

	// ダイアログ
	public AppDialog OpenErrorDialog() {
		// Created once and parented to the "Panel" child of the UI camera when a camera exists,
		// otherwise with no parent. This method does not open the dialog; the caller must set its
		// data and open it.
		if( null == m_DialogError ) {
			Camera uiCamera = UICamera();
			m_DialogError = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "ErrorDialog", (null != uiCamera)? uiCamera.transform.Find("Panel") : null );
		}
		return m_DialogError;
	}

	//シーンを変更する時に呼ばれる
	private bool PreCheckChangeScene(string sceneName, object param)
	{
		// Always returns true, so it never blocks on its own. When edits are pending it opens the
		// confirmation and sets IsWaitChangeScene until OnClickDialogButton answers.
		// PostCheckChangeScene then allows or vetoes the change.
		CMNDebug.Log("PreCheckChangeScene: " + sceneName);

		//キャラ編成か小隊編成が変更されているか？
		if ( m_CtrlParam.m_EditPlatoonFlag || m_CtrlParam.m_EditTeamFlag )
		{
			//ダイアログで確認
			if( null == m_Dialog ) {
				Camera uiCamera = UICamera();
				// The yes/no dialog is built once and reused; its title and message are reloaded
				// from text data every time it is shown.
				m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eYesNo, "Dialog", (null != uiCamera)? uiCamera.transform.Find("Panel") : null);
			}
			string title = DrariLia.TextData.GetText( "Formation", 60312 );
			string message = DrariLia.TextData.GetText( "Formation", 60313 );
			m_Dialog.SetData(title, message, null);
			m_Dialog.ButtonFunction = OnClickDialogButton;
			m_Dialog.Open();
	
			IsWaitChangeScene = true;
		}
		else
		{
			IsWaitChangeScene = false;
			m_ApprovalChangeScene = true;
		}
			
		return true;
	}

	/// <summary>
	/// シーン変更を行うかどうかのダイアログの呼び出し
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnClickDialogButton(int result)
	{
		// Only result 1 approves leaving the scene; any other button value refuses. Either way the
		// wait flag is released.
		if (result == 1){
			m_ApprovalChangeScene = true;
		}else{
			m_ApprovalChangeScene = false;
		}
		IsWaitChangeScene = false;
	}

	//シーンを変更する時に呼ばれる
	private bool PostCheckChangeScene(string sceneName, object param)
	{
		CMNDebug.Log("PostCheckChangeScene: " + sceneName);

		// Also clears the back-button handler on approval, so nothing set by a window of this
		// scene remains active after the change.
		if( m_ApprovalChangeScene )
		{
			//確認ダイアログで遷移先かということで呼ばれているのでここで戻るボタン処理設定を消しておく
			FrontMenu.Instance.Header.ButtonBackFunction = null;
		}

		//シーン変更できないならfalseを返す
		return m_ApprovalChangeScene;
	}

	// 通信系処理
	/// <summary>
	/// 通信：編成情報初期化.
	/// </summary>
	private void RequestInit(){
		// m_requestCheck counts requests still in flight. ResponseInit lowers it again on every
		// path, including failures, so the counter returns to its earlier value.
		m_requestCheck ++;
		HttpRequestManager.Request(
			HttpRequestDefine.FORMATION_INIT,
			null,
			ResponseInit
		);
	}

	/// <summary>
	/// 応答：編成情報初期化.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseInit(HttpMsgPackRequest response){

		// Any failure at the HTTP, decode or server level skips all updates and leaves
		// m_ServerData as it was; the counter is still decremented.
		if(response.isSuccess){
			// システムデータ
			ResponseData_FormationInit data_init = response.GetResponseData<ResponseData_FormationInit>();
			if(null != data_init){
				if(data_init.isSuccess){
					// サーバーデータを保存
					m_ServerData.chara_num_max = data_init.card_num_max;
					m_ServerData.panzer_num_max = data_init.tank_num_max;
					m_ServerData.parts_num_max = data_init.parts_num_max;
					m_ServerData.skill_exp_same_chara_ratio = data_init.skill_exp_same_chara_ratio;
					m_ServerData.m_AlbumSortParam = data_init.sort_index;

					// 部品データ
					foreach(PanzerPartsData data in data_init.partsList){
						// Parts are loaded before tanks because tank setup looks each equipped
						// part up in m_DictParts.
						if(!m_ServerData.m_DictParts.ContainsKey(data.parts_id)){
							m_ServerData.m_DictParts.Add (data.parts_id, data);
						}
					}
					// 戦車データ
					foreach(PanzerData data in data_init.panzerList) {
						// A tank_id already in the dictionary is skipped and only logged.
						if(!m_ServerData.m_DictPanzer.ContainsKey(data.tank_id)){
							// Init runs before the parts are linked. A part id that is not in
							// m_DictParts leaves that slot as Init left it.
							data.Init();
							// Linking also calls Equip on the part with this tank_id, marking it
							// as mounted. RecommendParts later reads that mark.
							if(m_ServerData.m_DictParts.ContainsKey(data.parts_id_weapon)){
								data.parts_weapon = m_ServerData.m_DictParts[data.parts_id_weapon];
								(m_ServerData.m_DictParts[data.parts_id_weapon]).Equip(data.tank_id);
							}
							if(m_ServerData.m_DictParts.ContainsKey(data.parts_id_armor)){
								data.parts_armor = m_ServerData.m_DictParts[data.parts_id_armor];
								(m_ServerData.m_DictParts[data.parts_id_armor]).Equip(data.tank_id);
							}
							if(m_ServerData.m_DictParts.ContainsKey(data.parts_id_drive)) {
								data.parts_drive = m_ServerData.m_DictParts[data.parts_id_drive];
								(m_ServerData.m_DictParts[data.parts_id_drive]).Equip(data.tank_id);
							}
							m_ServerData.m_DictPanzer.Add (data.tank_id, data);
                        }
						else
						{
							CMNDebug.Log("Tank ID " + data.tank_id);
						}

					}

					// キャラデータ
					foreach(CharaData data in data_init.charaList) {
						// Characters are keyed by card_id; as with tanks and parts, a repeated
						// card_id keeps the first entry.
						if(!m_ServerData.m_DictChara.ContainsKey(data.card_id)){
							m_ServerData.m_DictChara.Add (data.card_id, data);
						}
					}

					// 小隊データ
					foreach(PlatoonServerData data in data_init.platoonList){
						// 念のため小隊番号より小隊データを作成
						PlatoonData data_platoon = new PlatoonData(data.platoon_no);

						// Convert receives arrays rebuilt from the tank and character
						// dictionaries, so both must be filled before platoons. The duplicate
						// check uses the number taken from the server entry.
						if(!m_ServerData.m_DictPlatoon.ContainsKey (data_platoon.No)) {
							// 小隊データ
							data_platoon.Convert(data, m_ServerData.GetPanzerArray(), m_ServerData.GetCharaArray());

							if(null != data_init.setting){
								// With setting data, only the platoon whose number equals
								// friend_platoon_no is marked as friendly forces. Without it,
								// platoon 1 is marked by default.
								data_platoon.FriendlyForces = (data_platoon.No == data_init.setting.friend_platoon_no);
							} else if(1 == data_platoon.No) {
								data_platoon.FriendlyForces = true;
							}

							m_ServerData.m_DictPlatoon.Add (data_platoon.No, data_platoon);
						}
					}

					// 設定情報
					if(null != data_init.setting && m_CtrlParam.m_PlatoonNo == 0 ){
						// The server's selected platoon is adopted only while m_PlatoonNo is still
						// 0, so a platoon number passed in through the scene parameters is kept.
						m_CtrlParam.m_PlatoonNo = data_init.setting.select_platoon_no;
					}

					// 車庫
					m_ServerData.m_GarageArray = data_init.garageList;
					foreach(GarageData data_garage in m_ServerData.m_GarageArray){
						// Each garage entry is initialised in place after the array reference is
						// stored.
						data_garage.Init();
					}

					// アルバム
					m_ServerData.m_AlbumArray = data_init.albumList;

					// トップ画面ボイス情報
					m_ServerData.topVoiceData = data_init.voice;

				}
			}
		}

		m_requestCheck --;
	}

	/// <summary>
	/// 小隊編成をサーバ更新用に作成.
	/// </summary>
	/// <returns>The platoon update request data.</returns>
	/// <param name="no">N.</param>
	/// <param name="dataArray">Data array.</param>
	public RequestData_FormationUpdate MakeFormationUpdateRequestData(int no, PlatoonData[] dataArray){

		// Builds the update payload from the given platoons without touching m_ServerData. no
		// becomes select_platoon_no.
		RequestData_FormationUpdate request_data = new RequestData_FormationUpdate();

		request_data.select_platoon_no = no;
		// The first platoon flagged as friendly forces supplies friend_platoon_no. If none is
		// flagged, the field keeps its default.
		foreach(PlatoonData data_platoon in dataArray){
			if(null != data_platoon && data_platoon.FriendlyForces) {
				request_data.friend_platoon_no = data_platoon.No;
				break;
			}
		}

		List<TeamData> list_team = new List<TeamData> ();

		int platoon_length = (null != dataArray) ? dataArray.Length : 0;
		if (platoon_length > 0) {

			// The payload array has one slot per input entry; null entries leave their slot null.
			request_data.platoon = new PlatoonServerData[platoon_length];
			for(int i = 0; i < platoon_length; i ++) {

				PlatoonData data_platoon = dataArray [i];

				if (null != data_platoon) {
					request_data.platoon [i] = new PlatoonServerData ();
					request_data.platoon [i].platoon_no = data_platoon.platoon_no;
					// leader_team_no is always sent as 1, while the flag team and AI type come
					// from the platoon.
					request_data.platoon [i].leader_team_no = 1;
					request_data.platoon [i].flag_team_no = data_platoon.FlagTeamNo;
					request_data.platoon [i].pvp_ai_type = data_platoon.AIType;
					// The team list is reused and cleared for each platoon. Null and empty teams
					// are dropped, so the sent array is compacted; a platoon with no occupied team
					// leaves team null.
					list_team.Clear ();
					foreach (TeamData data_team in data_platoon.teamArray) {
						if (null != data_team && !data_team.IsEmpty) {
							list_team.Add (data_team);
						}
					}
					int team_length = list_team.Count;
					if (team_length > 0) {
						request_data.platoon [i].team = new TeamServerData[team_length];
						for (int j = 0; j < team_length; j ++) {
							request_data.platoon [i].team [j] = new TeamServerData ();
							request_data.platoon [i].team [j].Convert (list_team [j]);
						}
					}
				}
			}
		}
		return request_data;
	}

	/// <summary>
	/// 通信：ゴールドフレーム商品一覧取得.
	/// </summary>
	private void RequestGetFrameShop(){
		m_requestCheck ++;
		HttpRequestManager.Request(
			HttpRequestDefine.FORMATION_GET_FRAME_SHOP,
			null,
			ResponseGetFrameShop
		);
	}

	/// <summary>
	/// 応答：ゴールドフレーム商品一覧取得情報.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseGetFrameShop(HttpMsgPackRequest  response){
		if(response.isSuccess){
			// システムデータ
			ResponseData_FormationGetFrameShop data_response = response.GetResponseData<ResponseData_FormationGetFrameShop>();
			if(null != data_response){
				if(data_response.isSuccess){
					// サーバーデータを保存
					m_ServerData.m_GoodsArray = data_response.goodsList;
				}
			}
		}
		m_requestCheck --;
	}

	/// <summary>
	/// 通信：アルバム一覧.
	/// </summary>
	private void RequestGetAlbumCharaList() {
		m_requestCheck++;

        // 送信しない
        HttpRequestManager.Request(
			HttpRequestDefine.FORMATION_GET_ALBUM_CHARA_LIST,
			null,
			ResponseGetAlbumCharaList
        );
	}

	/// <summary>
	/// 応答：キャラ編成情報取得情報.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseGetAlbumCharaList(HttpMsgPackRequest response) {
		if(response.isSuccess){
			// システムデータ
			ResponseData_FormationGetAlbumCharaList data_response = response.GetResponseData<ResponseData_FormationGetAlbumCharaList>();
			if(null != data_response){
				if(data_response.isSuccess){
					// サーバーデータを保存
					m_ServerData.m_AlbumArray = data_response.chara_list;
					m_ServerData.m_AlbumNumAll = data_response.chara_num_all;
					m_ServerData.m_AlbumNum = data_response.chara_num;
				}
			}
		}
		m_requestCheck --;
	}

	/// <summary>
	/// 通信：登録済みキャラ.
	/// </summary>
	/// <param name="character_id">キャラID.</param>
	private void RequestGetAlbumChara(int character_id) {
		m_requestCheck++;

		RequestData_FormationGetAlbumChara request_data = new RequestData_FormationGetAlbumChara();
		request_data.character_id = character_id;
		HttpRequestManager.Request(
			HttpRequestDefine.FORMATION_GET_ALBUM_CHARA,
			request_data,
			ResponseGetAlbumChara
		);
	}

	/// <summary>
	/// 応答：キャラ編成情報取得情報.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseGetAlbumChara(HttpMsgPackRequest response) {
		if(response.isSuccess){
			// システムデータ
			ResponseData_FormationGetAlbumChara data_response = response.GetResponseData<ResponseData_FormationGetAlbumChara>();
			if(null != data_response){
				if(data_response.isSuccess){
					// サーバーデータを保存
					m_ServerData.m_RegisterArray = data_response.chara_list;
				}
			}
		}
		m_requestCheck --;
	}

	/// <summary>
	/// おすすめ編成.
	/// </summary>
	/// <returns>The platoon.</returns>
	/// <param name="platoonData">Platoon data.</param>
	/// <param name="panzerArray">Panzer array.</param>
	/// <param name="charaArray">Chara array.</param>
	public int RecommendPlatoon(ref PlatoonData platoonData, PanzerData[] panzerArray, CharaData[] charaArray){

		// エラーコード
		// -1 :戦車不足
		// -2 :キャラ不足
		int error_code = 1;

		// Returns 1 on success, -1 when team 1 gets no tank, and -2 when characters run out. All
		// work is done on a copy made by CMNUtil.Copy, and platoonData's team slots are only
		// replaced at the end.
		int team_num = platoonData.teamArray.Length;
		CMNDebug.Log ("Team " + team_num);

		PlatoonData temp_platoon_data = CMNUtil.Copy<PlatoonData> (platoonData);

		// Teams are filled in order of their number (1, 2, and so on), not array order, so
		// lower-numbered teams pick tanks and characters first.
		for (int no = 1; no <= team_num; no ++) {
			for(int i = 0; i < team_num; i ++){
				if(temp_platoon_data.teamArray[i].No == no) {
					int error = RecommendTeam (temp_platoon_data, panzerArray, charaArray, ref temp_platoon_data.teamArray[i], false);

					if (error < 0) {
						// A missing tank aborts only for team 1. A later team without a tank is
						// left as RecommendTeam found it and is still locked below. A character
						// shortage (-2) aborts at any team.
						if (error == -1 && no == 1) {
							error_code = -1;
							break;
						} else if (error == -2) {
							error_code = -2;
							break;
						}
					}

					// A locked team counts as finished: later RecommendTeam calls will not take
					// its characters off, and the pass below keeps it even after an error.
					temp_platoon_data.teamArray [i].lock_recommend = true;
				}
			}
			if (error_code < 0) {
				break;
			}
		}

		int platoon_leader_team_no = 0;	// 隊長チームのindex
		int platoon_flag_team_no = 0;	// フラグ車チームのindex
		// The second pass keeps locked teams, breaks up unlocked ones only when an error occurred,
		// and clears every lock. It records the leader and flag indices from the original teams
		// before they are broken up and their slots replaced with the copies.
		for (int i = 0; i < team_num; i ++) {
			if (temp_platoon_data.teamArray [i].lock_recommend) {

			} else if (error_code < 0) {
				temp_platoon_data.teamArray [i].BreakUp ();
			}
			temp_platoon_data.teamArray [i].lock_recommend = false;

			if (platoonData.teamArray [i].IsLeader){
				platoon_leader_team_no = i;
			}
			if (platoonData.teamArray [i].Flag) {
				platoon_flag_team_no = i;
			}
			platoonData.teamArray [i].BreakUp ();
			platoonData.teamArray [i] = temp_platoon_data.teamArray [i];
		}

		// The flag must sit on an occupied team. For example, if the flag team at index 2 ends up
		// empty, the leader team gets the flag. With no leader found, index 0 is used.
		if (platoonData.teamArray [platoon_flag_team_no].IsEmpty) {
			platoonData.teamArray [platoon_leader_team_no].Flag = true;
		} else {
			platoonData.teamArray [platoon_flag_team_no].Flag = true;
		}

		return error_code;
	}

	/// <summary>
	/// おすすめ編成の処理.
	/// </summary>
	/// <returns>The team.</returns>
	/// <param name="platoonData">Platoon data.</param>
	/// <param name="panzerArray">Panzer array.</param>
	/// <param name="charaArray">Chara array.</param>
	/// <param name="teamData">Team data.</param>
	/// <param name="isLockEdit">Lock edit.</param>
	public int RecommendTeam(PlatoonData platoonData, PanzerData[] panzerArray, CharaData[] charaArray, ref TeamData teamData, bool isLockEdit = false){

		// The result is built in a fresh TeamData and copied into teamData only at the end, so
		// every failure return leaves the caller's team unchanged.
		TeamData team_data = new TeamData ();

		// 戦車の自動選択
		PanzerData panzer_data = AppUtil.SearchPanzer(panzerArray, platoonData, !teamData.IsLeader, isLockEdit);
		// Returns -1 with no tank.
		if (null == panzer_data) {
			// 未設置チームを作るような形にする
			return -1;
		}

		// 配置しなければならないキャラを算出
		int nessary_input_chara = 0;
		List<SeatData> list_seat_buffer = new List<SeatData> ();
		// Counts the seats that must be filled and buffers all seats for sorting.
		foreach (SeatData seat_data in panzer_data.SeatArray) {
			if (seat_data.indispensable) {
				nessary_input_chara ++;
			}
			list_seat_buffer.Add (seat_data);
		}
		// CompareSeatData puts required seats first, then orders by position_no. Lower ranking
		// indexes therefore win ties in the conflict loop below.
		list_seat_buffer.Sort(CompareSeatData);


		CMNDebug.Log ("Chara Array Length: " + charaArray.Length);
		List<CharaData> list_chara = AppUtil.CreateCharaList(charaArray, platoonData, !teamData.IsLeader, isLockEdit);
		int count_input_chara = list_chara.Count;

		CMNDebug.Log ("Chara " + count_input_chara + "/" + nessary_input_chara);
		// Returns -2 when fewer candidates exist than required seats. For example, 3 candidates
		// for 4 required seats fails here.
		if (count_input_chara < nessary_input_chara) {
			return -2;
		}

		// ランキング算出処理
		// 全ポジションの人一覧を作成する.
		int len = list_seat_buffer.Count;
		List<RankingData> list_ranking_data = new List<RankingData> ();
		for (int i = 0; i < len; i ++) {
			// When candidates exactly match the required seats, optional seats get no ranking, so
			// every candidate stays available for a required seat. For example, 5 seats with 3
			// required and 3 candidates builds only 3 rankings.
			if (!list_seat_buffer [i].indispensable && (count_input_chara == nessary_input_chara)) {
				continue;
			}
			RankingData rd = new RankingData ();
			rd.index = 0;
			rd.seat_type = list_seat_buffer [i].position_no;
			rd.indispensable = list_seat_buffer [i].indispensable;
			// CompareRecommendTeam reads the shared m_SeatType, so it must be set before each
			// Sort. The list is re-sorted for every seat, and each ranking keeps its own copy in
			// that seat's order.
			m_SeatType = rd.seat_type;
			list_chara.Sort (CompareRecommendTeam);
			rd.charaArray = (CharaData[])list_chara.ToArray ().Clone ();
			list_ranking_data.Add (rd);
		}

		// 人の決定処理
		int j = 0;
		int sLen = list_ranking_data.Count;
		// i only advances at the bottom of the loop. Ranking i is compared with every other
		// ranking j, and each pair is ordered so that rd_fix is the lower index, meaning the
		// higher-priority seat.
		for (int i = 0; i < sLen; ) {
			bool fix_bool = false;
			for (j = 0; j < sLen; j ++) {
				if (i == j) {
					continue;
				}

				// 比較する2つのデータを比較しやすいようにデータ格納
				RankingData rd_fix = null;
				RankingData rd_next = null;
				if (i < j) {
					rd_fix = list_ranking_data [i];
					rd_next = list_ranking_data [j];
				} else {
					rd_fix = list_ranking_data [j];
					rd_next = list_ranking_data [i];
				}

				// A ranking with no candidate left takes no part in conflicts.
				if (null == rd_fix.Chara || null == rd_next.Chara) {
					continue;
				}

				// cardID比較
				if (rd_fix.Chara.card_id == rd_next.Chara.card_id) {
					if (null != rd_fix.NextChara && null != rd_next.NextChara) {
						if (rd_fix.Diff > rd_next.Diff) {
							rd_next.Next ();		// rd_fixの差分が大きいのでrd_nextの次を検索
						} else if (rd_fix.Diff < rd_next.Diff) {
							rd_fix.FixNext ();		// rd_nextの差分が大きいのでrd_fixの次を検索
							fix_bool = true;
							break;
						} else {
							rd_next.Next ();		// 同じ場合rd_nextの次を検索
						}
					} else {
						// When only one side has a fallback, that side moves on. The card branch
						// then falls through to the character comparison below using the updated
						// picks.
						if (null != rd_fix.NextChara) {
							rd_fix.Next ();		// rd_nextに次がなくてrd_fixに次がある場合rd_fixを優先
						} else if (null != rd_next.NextChara) {
							rd_next.Next ();		// rd_fixに次がなくてrd_nextに次がある場合rd_nextを優先
						} else {
							// 両方だめならどうしようもないので後者に譲る
							if (rd_fix.indispensable && rd_next.indispensable) {
								// 両方もキャラが足りないなら終わり
								return -2;
							} else if (rd_fix.indispensable && !rd_next.indispensable) {
								// When rd_next has no next candidate, Next pushes it past the end:
								// its Chara becomes null and that optional seat stays empty.
								rd_next.Next ();		// rd_fixが指名手配ならrd_fixを
								continue;
							} else if (!rd_fix.indispensable && rd_next.indispensable) {
								rd_fix.FixNext ();		// rd_nextが指名手配
								fix_bool = true;
								break;
							} else {
								// どちらも指名手配でなくなら、rd_fixを捨てる
								rd_next.Next ();
								continue;
							}
						}
					}
				}

				// キャラ本体比較
				if (rd_fix.Chara.character_id == rd_next.Chara.character_id) {
					if (null != rd_fix.NextChara && null != rd_next.NextChara) {
						if (rd_fix.Diff > rd_next.Diff) {
							rd_next.Next ();		// rd_fixの差分が大きいのでrd_nextの次を検索
						} else if (rd_fix.Diff < rd_next.Diff) {
							rd_fix.FixNext ();		// rd_nextの差分が大きいのでrd_fixの次を検索
							fix_bool = true;
							break;
						} else {
							rd_next.Next ();		// 同じ場合rd_nextの次を検索
						}
					} else {
						if (null != rd_fix.NextChara) {
							rd_fix.Next ();		// rd_nextに次がなくてrd_fixに次がある場合rd_fixを優先
							continue;
						} else if (null != rd_next.NextChara) {
							rd_next.Next ();		// rd_fixに次がなくてrd_nextに次がある場合rd_nextを優先
							continue;
						} else {
							// 両方だめならどうしようもないので後者に譲る
							if (rd_fix.indispensable && rd_next.indispensable) {
								// 両方もキャラが足りないなら終わり
								return -2;
							} else if (rd_fix.indispensable && !rd_next.indispensable) {
								rd_next.Next ();		// rd_fixが指名手配ならrd_fixを
							} else if (!rd_fix.indispensable && rd_next.indispensable) {
								rd_fix.FixNext ();		// rd_nextが指名手配
								fix_bool = true;
								break;
							} else {
								// どちらも指名手配でなくなら、rd_fixを捨てる
								rd_next.Next ();
							}
						}
					}
				}
			}
			// After a FixNext, every temporary index is reset and the scan starts again from
			// ranking 0, keeping the fixed offsets. Otherwise, once the last ranking has been
			// scanned, a final duplicate check decides whether to run again.
			i++;
			if (fix_bool) {
				// ここにきた時はどこかで次を繰り上げた状態となっている確定したものを再チェック
				i = 0;
				for (j = 0; j < sLen; j ++) {
					list_ranking_data [j].Reset ();
				}
			} else if (i == sLen) {
				// 決まらなかったとき、同名キャラがいないかのチェック
				// 逆にいたらもう一回やり直し.
				bool exsist_chara = false;
				// Any pair still sharing a card or a character sends the loop back to i = 0
				// without resetting indices. Only a clean pass ends the loop.
				for (int x = 0; x < sLen; x ++) {
					for (int y = 0; y < sLen; y ++) {
						if (x == y) {
							continue;
						}
						if (null == list_ranking_data [x].Chara || null == list_ranking_data [y].Chara) {
							continue;
						}
						if (list_ranking_data [x].Chara.card_id == list_ranking_data [y].Chara.card_id) {
							exsist_chara = true;
							break;
						}
						if (list_ranking_data [x].Chara.character_id == list_ranking_data [y].Chara.character_id) {
							exsist_chara = true;
							break;
						}
					}
				}
				if (exsist_chara) {
					i = 0;
				}
			}
		}

		// 再度検索してチームに配置
		team_data.SetPanzer (panzer_data);
		// Each ranking runs LastCheck, which can move its pick to an earlier entry of the same
		// character, before its character is placed.
		int rLen = list_ranking_data.Count;
		for (int i = 0; i < rLen; i ++) {
			list_ranking_data [i].LastCheck ();
			CharaData chara = list_ranking_data [i].Chara;
			if (null != chara) {
				foreach (TeamData team in platoonData.teamArray) {
					if (null != team && !team.lock_recommend) {
						// The character is taken off every other team that is not locked, so one
						// card never sits in two teams. Teams already finished by RecommendPlatoon
						// keep their members.
						team.TakeDown (chara.card_id);
					}
				}
				// seat_type holds the seat's position_no, so the character boards the seat the
				// ranking was built for.
				team_data.TakeOnBoard (chara, list_ranking_data [i].seat_type);
			}
		}
		// ここでteamに反映
		teamData.AllTakeDown ();
		// The caller's team is emptied and then receives the built team through Copy. Through ref,
		// RecommendPlatoon's array slot gets the result.
		teamData.Copy (team_data);
		return 1;
	}


	/// <summary>
	/// Required seats sort before optional ones, and within each group the lower position_no comes
	/// first. This never returns 0; equal position numbers return 1.
	/// </summary>
	public int CompareSeatData (SeatData a, SeatData b) {
		if (a.indispensable && b.indispensable) {
			if (a.position_no < b.position_no) {
				return -1;
			} else {
				return 1;
			}
		} else if (a.indispensable && !b.indispensable) {
			return -1;
		} else if (!a.indispensable && b.indispensable) {
			return 1;
		} else {
			if (a.position_no < b.position_no) {
				return -1;
			} else {
				return 1;
			}
		}
	}

	/// <summary>
	/// おすすめ編成比較用.
	/// </summary>
	/// <param name="a">比較キャラA.</param>
	/// <param name="b">比較キャラB.</param>
	public int CompareRecommendTeam (CharaData a, CharaData b) {
		// Sorts by the key stat of the seat type in m_SeatType, highest first. For example, on
		// seat type 1, Attack 90 against 80 returns -1, so the first character leads.
		int A = 0;
		int B = 0;
		switch (m_SeatType) {

		case 1: // 射撃手	攻撃力 > 命中 > 装填速度
			A = a.Attack;
			B = b.Attack;
			break;

		case 2: // 運転手	回避力 > 装甲 > 機動力
			A = a.Evade;
			B = b.Evade;
			break;

		case 3: // 通信士	命中力 > 照準 > 索敵 > 通信
		case 6: // 電撃手	命中力 > 操作 > 索敵
			A = a.Hit;
			B = b.Hit;
			break;

		case 4: // 装填手	装填速度 > 攻撃力
			A = a.LoadSpeed;
			B = b.LoadSpeed;
			break;

		case 5: // 装甲兵	防御力 > 能力
			A = a.Defense;
			B = b.Defense;
			break;

		default:
			// For a seat type outside 1 to 6 the key is card_id itself, so higher card ids come
			// first.
			A = a.card_id;
			B = b.card_id;
			break;
		}

		if (A < B) {
			return 1;
		} else if (A > B) {
			return -1;
		}

		//同値ならCardidで暫定対処
		A = a.card_id;
		B = b.card_id;

		if (A < B) {
			return -1;
		} else if (A > B) {
			return 1;
		} else {
			return 0;
		}
	}

	// おすすめパーツを取得.
	public PanzerPartsData RecommendParts(int model_id, int tank_id, ItemCategory category) {
		// Candidates must match the model and category, and either be unequipped or already
		// mounted on this tank. The best one after sorting is returned, or null when none
		// qualifies.
		List<PanzerPartsData> data_list = new List<PanzerPartsData> ();
		foreach (KeyValuePair<int, PanzerPartsData> pair in m_ServerData.m_DictParts) {
			if (null != pair.Value) {
				if (pair.Value.model_id == model_id && pair.Value.category == (int)category) {
					if (pair.Value.equip_tank_id == tank_id || !pair.Value.IsEquip) {
						data_list.Add (pair.Value);
					}
				}
			}
		}

		if (data_list.Count <= 0) {
			return null;
		}

		data_list.Sort (ComparePanzerParts);
		return data_list [0];
	}

	/// <summary>
	/// パーツ比較用.
	/// </summary>
	/// <param name="a">比較パーツA.</param>
	/// <param name="b">比較パーツB.</param>
	public int ComparePanzerParts (PanzerPartsData a, PanzerPartsData b) {
		// Parts of different categories return 1 without ranking. RecommendParts only compares
		// parts of one category.
		if (a.category != b.category) {
			return 1;
		}

		// Each category compares its stats highest first in the order of the comments. A category
		// outside the three skips straight to the parts_id tie-break.
		switch ((ItemCategory)a.category) {
		case ItemCategory.ePartsWeapon:
			// 攻撃力 > 命中 > 装填速度

			if (a.Attack > b.Attack) {
				return -1;
			} else if (a.Attack < b.Attack) {
				return 1;
			}

			if (a.Hit > b.Hit) {
				return -1;
			} else if (a.Hit < b.Hit) {
				return 1;
			}

			if (a.LoadSpeed > b.LoadSpeed) {
				return -1;
			} else if (a.LoadSpeed < b.LoadSpeed) {
				return 1;
			}
			break;

		case ItemCategory.ePartsArmor:
			// 装甲 > 防御力

			if (a.Hp > b.Hp) {
				return -1;
			} else if (a.Hp < b.Hp) {
				return 1;
			}

			if (a.Defense > b.Defense) {
				return -1;
			} else if (a.Defense < b.Defense) {
				return 1;
			}
			break;

		case ItemCategory.ePartsDrive:
			// 回避力 > 機動力

			if (a.Evade > b.Evade) {
				return -1;
			} else if (a.Evade < b.Evade) {
				return 1;
			}

			if (a.MovingForce > b.MovingForce) {
				return -1;
			} else if (a.MovingForce < b.MovingForce) {
				return 1;
			}
			break;
		}

		// A remaining tie puts the smaller parts_id first, so the result does not depend on
		// dictionary order.
		if (a.parts_id > b.parts_id) {		// パーツIDでリストソートすると逆順で表示するので降順で表示させる
			return 1;
		} else if (a.parts_id < b.parts_id) {
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// おすすめ編成失敗ダイアログを開く.
	/// </summary>
	/// <param name="error_code">Error code.</param>
	public void OpenRecommendErrorDialog(int error_code) {
		// The large three-button dialog is built once. Codes -1 and -2 select their messages; any
		// other code leaves the message empty. The button labels and handler are set again on
		// every open.
		if( null == m_DialogRecommendError ) {
			Camera uiCamera = UICamera();
			m_DialogRecommendError = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNoClose, "RecommendErrorDialog", (null != uiCamera)? uiCamera.transform.Find("Panel") : null );
		}
		string title   = DrariLia.TextData.GetText( "Formation", 60200 );
		string message = string.Empty;
		if( error_code == -1 ) {
			message = DrariLia.TextData.GetText( "Formation", 60201 );
		} else if( error_code == -2 ) {
			message = DrariLia.TextData.GetText( "Formation", 60202 );
		}

		m_DialogRecommendError.SetData( title, message, null );
		m_DialogRecommendError.SetButtonText(DrariLia.TextData.GetText( "Formation", 60203 ), DrariLia.TextData.GetText( "Formation", 60204 ));
		m_DialogRecommendError.ButtonFunction = OnButtonRecommendErrorDialog;
		m_DialogRecommendError.Open();
	}

	/// <summary>
	/// おすすめ編成失敗ダイアログのボタン押した後の処理.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnButtonRecommendErrorDialog(int result) {
		// Button 1 opens the tank catalog menu and button 0 moves to the "Quest" scene; any other
		// result, such as close, only dismisses the dialog.
		if( result == 1 ) {
			OpenMenu((int)EMenu.ePanzer, null, true);
		} else if( result == 0 ) {
			ChangeScene("Quest", null, true, true);
		}
	}
}
