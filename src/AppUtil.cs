/*
 * Helpers shared across the app's scenes. Tutorial flags and volumes come from the user's save
 * data, which GetUserData loads lazily on first use, so callers never load it themselves. Texture
 * helpers build a Resources path from fixed directories and suffix tables, then switch the texture
 * through the current scene's cache when a scene exists, or load it directly otherwise. Rank
 * helpers turn rarities and enum names into display strings, and the formation helpers search
 * platoons for recommended teams. Text helpers add an enum value to a base id in the "Common" text
 * category, and CheckNumOver opens an AppDialog whose buttons change scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// アプリ共通の便利関数.
/// チュートリアルの既読、背景、テクスチャのパス、ランクの表示、編成の検索、音量、表示用の文言など.
///
/// テクスチャは Resources の下の次のパスに置く（ファイル名がキャッシュのキーになる）:
///   キャラ   "Textures/Chara/&lt;resource&gt;[_&lt;resource_type&gt;]_&lt;種類&gt;"  種類: cutin_l, cutin_r, face_l, face_r, full
///   戦車     "Textures/Panzer/&lt;resource&gt;_&lt;種類&gt;"                   種類: battle, full_l, full_ld, full_r, full_rd
///   パーツ   "Textures/Parts/parts_&lt;ItemCategory&gt;_&lt;ERankPanzer&gt;", ランク表示 "Textures/Parts/rank_&lt;ERankPanzer&gt;"
///   アイテム "Textures/Item/&lt;resource&gt;"
///   ガチャ演出 "Textures/GachaMovie/&lt;名前&gt;"
///
/// 文言は TextData の "Common" カテゴリの次の番号から取る:
///   26000 + ESeatType 席の名前, 26100 + ルール 勝利条件, 26200 + ルール 敗北条件,
///   26300 + LoseCondition 追加の敗北条件（{0} に値）, 26400 + ルール ゲームタイプ名,
///   26500 + EPlatoonAIType AIタイプ名, 27000 + ItemCategory アイテム種類名,
///   26600～26606 所持数オーバーのダイアログ（タイトル, 本文, キャラ/戦車/パーツの {0}/{1}, 拡張ボタン, 整理ボタン）.
/// </summary>
public static class AppUtil
{
	#region 定数

	/// <summary>
	/// Each directory ends in a slash, so a file name can be appended to it directly.
	/// </summary>
	public const string TEXTURE_CHARA_DIR = "Textures/Chara/";
	public const string TEXTURE_PANZER_DIR = "Textures/Panzer/";
	public const string TEXTURE_PARTS_DIR = "Textures/Parts/";
	public const string TEXTURE_ITEM_DIR = "Textures/Item/";
	public const string TEXTURE_GACHA_MOVIE_DIR = "Textures/GachaMovie/";

	/// <summary>
	/// ECharaTextureType ごとのファイル名の末尾.
	/// </summary>
	private static readonly string[] CHARA_TEXTURE_SUFFIX = { "cutin_l", "cutin_r", "face_l", "face_r", "full" };

	/// <summary>
	/// EPanzerTextureType ごとのファイル名の末尾.
	/// </summary>
	private static readonly string[] PANZER_TEXTURE_SUFFIX = { "battle", "full_l", "full_ld", "full_r", "full_rd" };

	/// <summary>
	/// 文言のカテゴリと番号.
	/// </summary>
	private const string TEXT_CATEGORY = "Common";
	/// <summary>
	/// Each base id has an enum value added to it, so every block holds up to 100 values before it
	/// reaches the next base.
	/// </summary>
	private const int TEXT_SEAT = 26000;
	private const int TEXT_WIN_REQUIREMENT = 26100;
	private const int TEXT_LOSE_REQUIREMENT = 26200;
	private const int TEXT_ADD_LOSE_REQUIREMENT = 26300;
	private const int TEXT_GAME_TYPE = 26400;
	private const int TEXT_PLATOON_AI_TYPE = 26500;
	/// <summary>
	/// These ids are used as they stand, with no value added.
	/// </summary>
	private const int TEXT_NUM_OVER_TITLE = 26600;
	private const int TEXT_NUM_OVER_MESSAGE = 26601;
	private const int TEXT_NUM_OVER_CHARA = 26602;
	private const int TEXT_NUM_OVER_PANZER = 26603;
	private const int TEXT_NUM_OVER_PARTS = 26604;
	private const int TEXT_NUM_OVER_EXTEND = 26605;
	private const int TEXT_NUM_OVER_ARRANGE = 26606;
	/// <summary>
	/// Item category names are looked up at this base plus the category number.
	/// </summary>
	private const int TEXT_ITEM_CATEGORY = 24000;

	/// <summary>
	/// このクライアントのプラットフォーム（Android 版: 商品IDも Android のもの）.
	/// </summary>
	private const string PLATFORM = "android";

	#endregion

	#region チュートリアル

	/// <summary>
	/// チュートリアルが必要か（まだ読んでいないか）. TutorialType の番号.
	/// </summary>
	public static bool IsNeedTutorial(int tutorialType)
	{
		// Reads the flag from the lazily loaded save data, so the answer reflects any
		// TutorialFinish call made earlier in this session.
		return GetUserData().user.IsNeedTutorial(tutorialType);
	}

	/// <summary>
	/// チュートリアルを読んだことにし、サーバーにも知らせる.
	/// </summary>
	public static void TutorialFinish(int tutorialType)
	{
		TutorialFinish(tutorialType, true);
	}

	/// <summary>
	/// チュートリアルを読んだことにし、セーブデータに保存する.
	/// </summary>
	/// <param name="tutorialType">TutorialType の番号.</param>
	/// <param name="isSend">サーバーにも知らせるか（tutorial/UpdateStep）.</param>
	public static void TutorialFinish(int tutorialType, bool isSend)
	{
		// Marks the flag locally first, so the save happens whether or not the server is told.
		SDUserData data = GetUserData();
		data.user.SetTutorialReadFlag(tutorialType);
		// The data is assigned back before Save is called, so the object that gets written is the
		// one just changed.
		SaveDataAccessor<SDUserData>.Data = data;
		SaveDataAccessor.Save(typeof(SDUserData));

		if (isSend)
		{
			RequestData_TutorialUpdateStep request = new RequestData_TutorialUpdateStep();
			request.tutorial_type = tutorialType;
			// No callback is passed, so the server's reply is not handled here and the local flag
			// stays set either way.
			HttpRequestManager.Request(HttpRequestDefine.TUTORIAL_UPDATE_STEP, request, null);
		}
	}

	/// <summary>
	/// ユーザのセーブデータ（読んでいなければ読む）.
	/// </summary>
	private static SDUserData GetUserData()
	{
		// Loads only once; later calls return the same Data object that TutorialFinish writes
		// back.
		if (!SaveDataAccessor<SDUserData>.IsLoaded)
		{
			SaveDataAccessor<SDUserData>.Load();
		}
		return SaveDataAccessor<SDUserData>.Data;
	}

	#endregion

	#region 音量・環境

	/// <summary>
	/// セーブデータの音量を SoundPlayer に設定する.
	/// </summary>
	public static void LoadVolume()
	{
		// Copies all three volumes at once, so call this after the save data changes to bring
		// SoundPlayer back in step.
		SDUserData.UserData user = GetUserData().user;
		SoundPlayer.BgmVolume = user.bgmVolume;
		SoundPlayer.SeVolume = user.seVolume;
		SoundPlayer.VoiceVolume = user.voiceVolume;
	}

	/// <summary>
	/// サーバーに送るプラットフォーム名.
	/// </summary>
	public static string GetPlatform()
	{
		return PLATFORM;
	}

	#endregion

	#region 背景

	/// <summary>
	/// ウィンドウの後ろに敷く半透明の背景を作る（シーンの UI パネルの下、隠した状態. ウィンドウを開くと出る）.
	/// </summary>
	public static GameObject CreateBackGround(Color color)
	{
		return CreateBackGround(color, null);
	}

	/// <summary>
	/// ウィンドウの後ろに敷く半透明の背景を作る（隠した状態. ウィンドウを開くと出る）.
	/// 同じ親の背景は一つで、重なったポップアップで共有する (WindowBase が深さを付け替え、最後に閉じたものが隠す).
	/// </summary>
	/// <param name="color">背景の色.</param>
	/// <param name="parent">親（null ならシーンの UI パネル）.</param>
	public static GameObject CreateBackGround(Color color, GameObject parent)
	{
		// With no parent and no scene, parent stays null: nothing is shared, and every call makes
		// a new unparented background.
		if (parent == null && SceneBase.Instance != null)
		{
			parent = SceneBase.Instance.UIPanel();
		}

		// The lookup is by name among the parent's direct children, so stacked popups under one
		// parent get the same object.
		Transform shared = (parent != null) ? parent.transform.Find(PrefabName.BackGround) : null;
		if (shared != null)
		{
			// Reuse recolours the existing sprite (the true argument also finds it while
			// inactive), so the last caller's colour is the one shown.
			shared.GetComponentInChildren<UISprite>(true).color = color;
			return shared.gameObject;
		}

		GameObject bg = new GameObject(PrefabName.BackGround, typeof(UIPanel));
		// Starts inactive; the window that owns it activates it when it opens.
		bg.SetActive(false);
		if (parent != null)
		{
			bg.transform.parent = parent.transform;
			bg.transform.localPosition = Vector3.zero;
			bg.transform.localScale = Vector3.one;
			// Takes the parent's layer so it renders with the parent's UI; the sprite below then
			// copies this layer.
			bg.layer = parent.layer;
		}

		GameObject spriteObj = new GameObject("Sprite", typeof(UISprite));
		spriteObj.transform.parent = bg.transform;
		spriteObj.layer = bg.layer;
		UISprite sprite = spriteObj.GetComponent<UISprite>();
		sprite.color = color;
		// Sized to the screen at creation time; it is not resized afterwards.
		sprite.SetDimensions(Screen.width, Screen.height);
		return bg;
	}

	#endregion

	#region テクスチャ

	/// <summary>
	/// キャラのテクスチャのパス（リソースが無ければ空）.
	/// </summary>
	public static string GetPathCharaTexture(string resource, ECharaTextureType type, string resource_type)
	{
		// A null or empty resource gives an empty path, which ChangeTexture treats as clearing the
		// texture.
		if (string.IsNullOrEmpty(resource))
		{
			return string.Empty;
		}
		string name = resource;
		if (!string.IsNullOrEmpty(resource_type))
		{
			name += "_" + resource_type;
		}
		// Indexed by the enum's integer value, so CHARA_TEXTURE_SUFFIX must stay in
		// ECharaTextureType order. Example: resource "c01", resource_type "b", face_l gives
		// "Textures/Chara/c01_b_face_l".
		return TEXTURE_CHARA_DIR + name + "_" + CHARA_TEXTURE_SUFFIX[(int)type];
	}

	/// <summary>
	/// キャラのテクスチャに切り替える.
	/// </summary>
	public static void ChangeCharaTexture(UITexture texture, string resource, ECharaTextureType type, string resource_type)
	{
		ChangeTexture(texture, GetPathCharaTexture(resource, type, resource_type));
	}

	/// <summary>
	/// キャラのテクスチャに切り替える.
	/// </summary>
	public static void ChangeCharaTexture(UITexture texture, CharaData chara, ECharaTextureType type)
	{
		// A null chara clears the texture rather than failing.
		ChangeTexture(texture, chara != null ? GetPathCharaTexture(chara.resource, type, chara.resource_type) : string.Empty);
	}

	/// <summary>
	/// 戦車のテクスチャの名前（パスのファイル名. キャッシュのキー）.
	/// </summary>
	public static string GetPanzerTextureTypeName(string resource, EPanzerTextureType type)
	{
		if (string.IsNullOrEmpty(resource))
		{
			return string.Empty;
		}
		// Indexed by the enum value, so PANZER_TEXTURE_SUFFIX must stay in EPanzerTextureType
		// order. The result has no directory, which is why it can serve as a cache key.
		return resource + "_" + PANZER_TEXTURE_SUFFIX[(int)type];
	}

	/// <summary>
	/// 戦車のテクスチャのパス（リソースが無ければ空）.
	/// </summary>
	public static string GetPathPanzerTexture(string resource, EPanzerTextureType type)
	{
		string name = GetPanzerTextureTypeName(resource, type);
		// Only the directory is added here; an empty name stays empty.
		return string.IsNullOrEmpty(name) ? string.Empty : TEXTURE_PANZER_DIR + name;
	}

	/// <summary>
	/// 戦車のテクスチャに切り替える.
	/// </summary>
	public static void ChangePanzerTexture(UITexture texture, string resource, EPanzerTextureType type)
	{
		ChangeTexture(texture, GetPathPanzerTexture(resource, type));
	}

	/// <summary>
	/// 戦車のテクスチャに切り替える.
	/// </summary>
	public static void ChangePanzerTexture(UITexture texture, PanzerData panzer, EPanzerTextureType type)
	{
		ChangeTexture(texture, panzer != null ? GetPathPanzerTexture(panzer.resource, type) : string.Empty);
	}

	/// <summary>
	/// パーツのテクスチャに切り替える.
	/// </summary>
	/// <param name="category">パーツの種類（ItemCategory）.</param>
	/// <param name="rank">ランク（ERankPanzer）.</param>
	public static void ChangePanzerPartsTexture(UITexture texture, int category, int rank)
	{
		// Category and rank are written as their integer values, for example
		// "Textures/Parts/parts_3_" followed by the rank number.
		ChangeTexture(texture, TEXTURE_PARTS_DIR + "parts_" + category + "_" + rank);
	}

	/// <summary>
	/// パーツとそのランクのテクスチャに切り替える.
	/// </summary>
	/// <param name="category">パーツの種類（ItemCategory）.</param>
	/// <param name="rarity">レアリティ（EItemRarity）.</param>
	public static void ChangePanzerPartsTexture(UITexture texture, UITexture rankTexture, int category, int rarity)
	{
		// The rarity is first mapped to a panzer rank, so the part image and the rank image both
		// use the same ERankPanzer number.
		int rank = PanzerRank(rarity);
		ChangePanzerPartsTexture(texture, category, rank);
		ChangeTexture(rankTexture, TEXTURE_PARTS_DIR + "rank_" + rank);
	}

	/// <summary>
	/// アイテムのテクスチャに切り替える（リソースが無ければ外す）.
	/// </summary>
	public static void ChangeItemTexture(UITexture texture, string resource)
	{
		// An empty resource clears the texture instead of loading the bare directory path.
		ChangeTexture(texture, string.IsNullOrEmpty(resource) ? string.Empty : TEXTURE_ITEM_DIR + resource);
	}

	/// <summary>
	/// ガチャ演出のテクスチャのパス.
	/// </summary>
	public static string GetPathGachaMovieTexture(string name)
	{
		// No check is made for an empty name here, unlike the other path builders.
		return TEXTURE_GACHA_MOVIE_DIR + name;
	}

	/// <summary>
	/// テクスチャを切り替える（シーンのキャッシュと読み込みを使う）. 空のパスはテクスチャを外す.
	/// </summary>
	private static void ChangeTexture(UITexture texture, string path)
	{
		// A missing UITexture is ignored, so callers can pass optional fields.
		if (texture == null)
		{
			return;
		}
		if (SceneBase.Instance != null)
		{
			// With a scene, loading and caching are left to the scene, which gets the empty path
			// unchanged.
			SceneBase.Instance.ChangeTexture(texture, path);
		}
		else
		{
			// Without a scene, each call loads from Resources directly; an empty path sets
			// mainTexture to null.
			texture.mainTexture = string.IsNullOrEmpty(path) ? null : CMNResources.Load(path, typeof(Texture2D)) as Texture2D;
		}
	}

	#endregion

	#region ランク

	/// <summary>
	/// パーツのレアリティ（EItemRarity）から戦車ランク（ERankPanzer）. SS は S、レアリティ無しはランク無し.
	/// </summary>
	public static int PanzerRank(int rarity)
	{
		// SS shares S's rank, because panzer ranks stop at S.
		switch ((EItemRarity)rarity)
		{
		case EItemRarity.eRankE:	return (int)ERankPanzer.eRankE;
		case EItemRarity.eRankD:	return (int)ERankPanzer.eRankD;
		case EItemRarity.eRankC:	return (int)ERankPanzer.eRankC;
		case EItemRarity.eRankB:	return (int)ERankPanzer.eRankB;
		case EItemRarity.eRankA:	return (int)ERankPanzer.eRankA;
		case EItemRarity.eRankS:
		case EItemRarity.eRankSS:	return (int)ERankPanzer.eRankS;
		}
		// Values not listed above become S if they are greater than SS, and no rank otherwise.
		return rarity > (int)EItemRarity.eRankSS ? (int)ERankPanzer.eRankS : (int)ERankPanzer.eNone;
	}

	/// <summary>
	/// 3つのパーツ（武器・装甲・駆動）のレアリティから戦車ランク（ERankPanzer）.
	/// 各パーツのランク（空きは0）の平均を、それを超えない一番上のランクに丸める.
	/// 例: E, E, D なら平均 133 で E.
	/// </summary>
	public static int CalcPanzerRank(int weaponRarity, int armorRarity, int driveRarity)
	{
		// Integer division truncates the average. An empty slot's rarity maps to eNone, which
		// pulls the average down.
		int average = (PanzerRank(weaponRarity) + PanzerRank(armorRarity) + PanzerRank(driveRarity)) / 3;
		int rank = (int)ERankPanzer.eNone;
		// Picks the greatest rank value not above the average. If no value above eNone fits, the
		// result stays eNone.
		foreach (ERankPanzer value in Enum.GetValues(typeof(ERankPanzer)))
		{
			if ((int)value <= average && (int)value > rank)
			{
				rank = (int)value;
			}
		}
		return rank;
	}

	/// <summary>
	/// 戦車ランク（ERankPanzer の値）の表示（"S"～"E". それを超えない一番上のランク. ランク無しは空）.
	/// </summary>
	public static string ConvertRankPanzer(int rank)
	{
		// Same search as CalcPanzerRank: a value between two ranks shows the lower one.
		ERankPanzer found = ERankPanzer.eNone;
		foreach (ERankPanzer value in Enum.GetValues(typeof(ERankPanzer)))
		{
			if ((int)value <= rank && value > found)
			{
				found = value;
			}
		}
		// The enum name is turned into display text, so renaming ERankPanzer members changes what
		// is shown.
		return found == ERankPanzer.eNone ? string.Empty : RankName(found.ToString());
	}

	/// <summary>
	/// 小隊ランク（ERankPlatoon）の表示（"E-"～"S+"）.
	/// </summary>
	public static string ConvertRankPlatoon(int rank)
	{
		// Out-of-range values are clamped, so anything below shows the lowest rank and anything
		// above shows the highest.
		rank = Mathf.Clamp(rank, (int)ERankPlatoon.eRankEMinus, (int)ERankPlatoon.eMax - 1);
		return RankName(((ERankPlatoon)rank).ToString());
	}

	/// <summary>
	/// チームランク（ERankTeam）の表示（"E-"～"S+"）.
	/// </summary>
	public static string ConvertRankTeam(int rank)
	{
		rank = Mathf.Clamp(rank, (int)ERankTeam.eRankEMinus, (int)ERankTeam.eMax - 1);
		return RankName(((ERankTeam)rank).ToString());
	}

	/// <summary>
	/// ランクの列挙子の名前から表示（eRankCPlus → "C+", eRankCMinus → "C-", eRankC → "C"）.
	/// </summary>
	private static string RankName(string enumName)
	{
		// Removes the five-letter "eRank" prefix, so eRankEMinus becomes "EMinus" and then "E-".
		// Names without the prefix are kept as they are.
		string name = enumName.StartsWith("eRank", StringComparison.Ordinal) ? enumName.Substring(5) : enumName;
		if (name.EndsWith("Plus", StringComparison.Ordinal))
		{
			return name.Substring(0, name.Length - 4) + "+";
		}
		if (name.EndsWith("Minus", StringComparison.Ordinal))
		{
			return name.Substring(0, name.Length - 5) + "-";
		}
		return name;
	}

	#endregion

	#region 編成

	/// <summary>
	/// 小隊を番号で探す（無ければ null）.
	/// </summary>
	public static PlatoonData SearchPlatoon(PlatoonData[] platoonList, int platoonNo)
	{
		if (platoonList == null)
		{
			return null;
		}
		// Returns the first platoon with the number and skips null entries; for duplicate numbers,
		// only the earliest is found.
		return Array.Find(platoonList, delegate(PlatoonData p) { return p != null && p.No == platoonNo; });
	}

	/// <summary>
	/// 小隊のチームを番号で探す（無ければ null）.
	/// </summary>
	public static TeamData SearchTeam(PlatoonData platoonData, int teamNo)
	{
		if (platoonData == null || platoonData.teamArray == null)
		{
			return null;
		}
		// First team with the number; a null platoon or team array gives null.
		return Array.Find(platoonData.teamArray, delegate(TeamData t) { return t != null && t.No == teamNo; });
	}

	/// <summary>
	/// チームの搭乗枠を席で探す（無ければ null）.
	/// </summary>
	public static TeamCharaData SearchTeamChara(TeamCharaData[] charaArray, ESeatType seatType)
	{
		if (charaArray == null)
		{
			return null;
		}
		// Compares against the seat's integer value, and the first matching seat wins.
		return Array.Find(charaArray, delegate(TeamCharaData c) { return c != null && c.seat_type == (int)seatType; });
	}

	/// <summary>
	/// 小隊のチームをチーム番号の順に並べる（null の小隊は空）.
	/// </summary>
	public static TeamData[] GetSortTeamArray(PlatoonData platoonData)
	{
		if (platoonData == null || platoonData.teamArray == null)
		{
			return new TeamData[0];
		}
		List<TeamData> list = new List<TeamData>();
		foreach (TeamData team in platoonData.teamArray)
		{
			if (team != null)
			{
				list.Add(team);
			}
		}
		// Nulls are dropped before sorting, so the comparison never sees a null. List.Sort is not
		// stable, so teams with equal numbers can come out in any order.
		list.Sort(delegate(TeamData a, TeamData b) { return a.No.CompareTo(b.No); });
		return list.ToArray();
	}

	/// <summary>
	/// 小隊の中でカードが乗っている搭乗枠（いなければ null）.
	/// </summary>
	public static TeamCharaData FindPlatoonCardID(PlatoonData platoonData, int card_id)
	{
		return FindPlatoonChara(platoonData, delegate(CharaData c) { return c.card_id == card_id; });
	}

	/// <summary>
	/// 小隊の中で同じキャラ（キャラID）が乗っている搭乗枠（いなければ null）.
	/// </summary>
	public static TeamCharaData FindPlatoonCharacterID(PlatoonData platoonData, int character_id)
	{
		return FindPlatoonChara(platoonData, delegate(CharaData c) { return c.character_id == character_id; });
	}

	/// <summary>
	/// Searches teams in array order, then seats in array order, and returns the first seat whose
	/// card matches. Seats with no card data are skipped.
	/// </summary>
	private static TeamCharaData FindPlatoonChara(PlatoonData platoonData, Predicate<CharaData> match)
	{
		if (platoonData == null || platoonData.teamArray == null)
		{
			return null;
		}
		foreach (TeamData team in platoonData.teamArray)
		{
			if (team == null || team.charaArray == null)
			{
				continue;
			}
			foreach (TeamCharaData chara in team.charaArray)
			{
				if (chara != null && chara.data != null && match(chara.data))
				{
					return chara;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// おすすめ編成で使える戦車のうち一番良いもの（ランク、次に配置コストの高い順. 無ければ null）.
	/// 修理中の戦車と大破した戦車は使わない.
	/// </summary>
	/// <param name="panzerArray">持っている戦車.</param>
	/// <param name="platoonData">編成中の小隊.</param>
	/// <param name="isExcludeFixed">おすすめ編成で決まったチーム（lock_recommend）の戦車を除くか.</param>
	/// <param name="isLockEdit">小隊のほかのチームに乗っている戦車をすべて除くか.</param>
	public static PanzerData SearchPanzer(PanzerData[] panzerArray, PlatoonData platoonData, bool isExcludeFixed, bool isLockEdit)
	{
		if (panzerArray == null)
		{
			return null;
		}
		PanzerData best = null;
		foreach (PanzerData panzer in panzerArray)
		{
			// Stored panzers and panzers in the eSerious status are never candidates.
			if (panzer == null || panzer.in_warehouse || panzer.Status == PanzerStatus.eSerious)
			{
				continue;
			}
			// When both flags are false, no panzer is excluded for being in the platoon.
			if (IsPanzerUsed(platoonData, panzer.tank_id, isExcludeFixed, isLockEdit))
			{
				continue;
			}
			// A higher Rank wins; Cost breaks ties. If both are equal, the earlier panzer in the
			// array is kept.
			if (best == null || panzer.Rank > best.Rank || (panzer.Rank == best.Rank && panzer.Cost > best.Cost))
			{
				best = panzer;
			}
		}
		return best;
	}

	/// <summary>
	/// おすすめ編成で乗せられるキャラの一覧.
	/// </summary>
	/// <param name="charaArray">持っているキャラ.</param>
	/// <param name="platoonData">編成中の小隊.</param>
	/// <param name="isExcludeFixed">おすすめ編成で決まったチーム（lock_recommend）に乗っているキャラを除くか.</param>
	/// <param name="isLockEdit">小隊のチームに乗っているキャラをすべて除くか.</param>
	public static List<CharaData> CreateCharaList(CharaData[] charaArray, PlatoonData platoonData, bool isExcludeFixed, bool isLockEdit)
	{
		List<CharaData> list = new List<CharaData>();
		if (charaArray == null)
		{
			return list;
		}
		foreach (CharaData chara in charaArray)
		{
			if (chara == null)
			{
				continue;
			}
			// Only cards already seated in an excluded team are dropped; every other non-null card
			// is kept in array order.
			if (IsCharaUsed(platoonData, chara.card_id, isExcludeFixed, isLockEdit))
			{
				continue;
			}
			list.Add(chara);
		}
		return list;
	}

	/// <summary>
	/// A team whose panzer has this id counts only if isLockEdit is set, or if isExcludeFixed is
	/// set and the team is lock_recommend.
	/// </summary>
	private static bool IsPanzerUsed(PlatoonData platoonData, int tank_id, bool isExcludeFixed, bool isLockEdit)
	{
		if (platoonData == null || platoonData.teamArray == null)
		{
			return false;
		}
		foreach (TeamData team in platoonData.teamArray)
		{
			if (team == null || team.panzer == null || team.panzer.TankId != tank_id)
			{
				continue;
			}
			// A match in a team that doesn't qualify doesn't end the search; a later team with the
			// same panzer may still qualify.
			if (isLockEdit || (isExcludeFixed && team.lock_recommend))
			{
				return true;
			}
		}
		return false;
	}

	private static bool IsCharaUsed(PlatoonData platoonData, int card_id, bool isExcludeFixed, bool isLockEdit)
	{
		if (platoonData == null || platoonData.teamArray == null)
		{
			return false;
		}
		foreach (TeamData team in platoonData.teamArray)
		{
			// Teams that don't qualify are skipped before their seats are scanned.
			if (team == null || team.charaArray == null || !(isLockEdit || (isExcludeFixed && team.lock_recommend)))
			{
				continue;
			}
			foreach (TeamCharaData chara in team.charaArray)
			{
				if (chara != null && chara.data != null && chara.data.card_id == card_id)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 編成を保存した後: 残しているボイスリスト（前の編成のキャラのもの）を解放し、次に使う時に今の編成から読み直させる.
	/// </summary>
	public static void SetUnloadVoice(PlatoonData platoonData)
	{
		// Does nothing outside an AppScene. platoonData is checked only for null; every voice info
		// is released regardless of its contents.
		AppScene scene = SceneBase.Instance as AppScene;
		if (scene == null || platoonData == null)
		{
			return;
		}
		scene.UnLockAllVoiceInfo();
	}

	/// <summary>
	/// キャラ・戦車・パーツの所持数が上限を超えていないか調べ、超えていればダイアログで知らせる.
	/// ダイアログの「はい」で保管枠を拡張するショップへ、「いいえ」で整理する編成へ移る.
	/// </summary>
	/// <returns>どれかが上限を超えていれば true.</returns>
	/// <param name="numOverDialog">使うダイアログ（null なら作る）.</param>
	/// <param name="isCheckOnly">調べるだけでダイアログを出さないか.</param>
	/// <param name="dialogType">ダイアログの種類.</param>
	public static bool CheckNumOver(AppDialog numOverDialog, NumMax cardNum, NumMax panzerNum, NumMax partsNum, bool isCheckOnly, AppDialog.EDialogType dialogType)
	{
		// Each line is empty unless its count is over the limit, so an empty total means nothing
		// is over.
		string lines = string.Empty;
		lines += NumOverLine(TEXT_NUM_OVER_CHARA, cardNum);
		lines += NumOverLine(TEXT_NUM_OVER_PANZER, panzerNum);
		lines += NumOverLine(TEXT_NUM_OVER_PARTS, partsNum);
		if (string.IsNullOrEmpty(lines))
		{
			return false;
		}
		// Returns before any dialog is made, so this form can be used just to test the limits.
		if (isCheckOnly)
		{
			return true;
		}

		AppDialog dialog = numOverDialog;
		if (dialog == null)
		{
			Camera cam = (SceneBase.Instance != null) ? SceneBase.Instance.FrontCamera() : null;
			// A created dialog is large and goes under the front camera's "Panel" (no parent when
			// there is no scene or camera); it is not handed back to the caller.
			dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, dialogType, "DialogNumOver", cam != null ? cam.transform.Find("Panel") : null);
			if (dialog == null)
			{
				// Still reports true when the prefab fails to load, because the limit was
				// exceeded.
				return true;
			}
		}
		// The over-limit lines follow the message, each starting with its own newline.
		dialog.SetData(TextData.GetText(TEXT_CATEGORY, TEXT_NUM_OVER_TITLE), TextData.GetText(TEXT_CATEGORY, TEXT_NUM_OVER_MESSAGE) + lines);
		dialog.SetButtonText(TextData.GetText(TEXT_CATEGORY, TEXT_NUM_OVER_EXTEND), TextData.GetText(TEXT_CATEGORY, TEXT_NUM_OVER_ARRANGE));
		// Replaces any earlier handler on a reused dialog. Close sends neither Yes nor No, so it
		// only closes the dialog.
		dialog.ButtonFunction = delegate(int button)
		{
			if (SceneBase.Instance == null)
			{
				return;
			}
			if (button == (int)AppDialog.EButton.Yes)
			{
				SceneBase.Instance.ChangeScene(SceneName.Shop, null, true, true);
			}
			else if (button == (int)AppDialog.EButton.No)
			{
				SceneBase.Instance.ChangeScene(SceneName.Formation, null, true, true);
			}
		};
		dialog.Open();
		return true;
	}

	/// <summary>
	/// 上限を超えていれば「\n現在数/上限」の行、超えていなければ空.
	/// </summary>
	private static string NumOverLine(int textId, NumMax num)
	{
		// A null count or one equal to its limit is not over; for example 100/100 adds no line,
		// and 101/100 adds one.
		if (num == null || num.num <= num.max)
		{
			return string.Empty;
		}
		// Fills the text's two slots with the current count and then the limit.
		return "\n" + CMNUtil.StrFormat(TextData.GetText(TEXT_CATEGORY, textId), num.num.ToString(), num.max.ToString());
	}

	#endregion

	#region 表示

	/// <summary>
	/// チーム名を出す（"チーム" と番号. 編成のキャラ一覧と同じ書き方. 番号が無ければ空）.
	/// </summary>
	public static void DispTeamName(UILabel label, int teamNo)
	{
		// Team numbers of zero or below give an empty label; 2 gives "チーム2".
		label.SafeText(teamNo > 0 ? "チーム" + teamNo : string.Empty);
	}

	/// <summary>
	/// 席の名前を出す（戦車の席の名前があればそれ、無ければ席の種類の名前）.
	/// </summary>
	public static void SetPanzerPositionName(UILabel label, ESeatType seatType, string position_name)
	{
		if (!string.IsNullOrEmpty(position_name))
		{
			label.SafeText(position_name);
		}
		else
		{
			// eNone clears the label; any other seat reads the text at the seat base plus the
			// seat's value.
			label.SafeText(seatType != ESeatType.eNone ? TextData.GetText(TEXT_CATEGORY, TEXT_SEAT + (int)seatType) : string.Empty);
		}
	}

	/// <summary>
	/// ルール（RuleType / BattleRule: 1 フラッグ戦, 2 殲滅戦）の勝利条件.
	/// </summary>
	public static string GetWinRequirement(int rule)
	{
		return RuleText(TEXT_WIN_REQUIREMENT, rule);
	}

	/// <summary>
	/// ルールの敗北条件.
	/// </summary>
	public static string GetLoseRequirement(int rule)
	{
		return RuleText(TEXT_LOSE_REQUIREMENT, rule);
	}

	/// <summary>
	/// ルールのゲームタイプ名.
	/// </summary>
	public static string GetGameTypeName(int rule)
	{
		return RuleText(TEXT_GAME_TYPE, rule);
	}

	private static string RuleText(int baseId, int rule)
	{
		// Any rule other than flag or annihilation gives an empty string, so the text at base +
		// rule is only read for these two.
		if (rule != (int)RuleType.eFlag && rule != (int)RuleType.eAnni)
		{
			return string.Empty;
		}
		return TextData.GetText(TEXT_CATEGORY, baseId + rule);
	}

	/// <summary>
	/// 追加の敗北条件（値が0以下なら無しで空）. 例: ターン数 20.
	/// </summary>
	public static string GetAddLoseRequirement(AddLoseCondition cond)
	{
		// A null condition, a value of zero or below, or eNothing gives an empty string. Otherwise
		// the value fills the text at 26300 plus the condition type.
		if (cond == null || cond.condition_value <= 0 || cond.condition_type == (int)LoseCondition.eNothing)
		{
			return string.Empty;
		}
		return CMNUtil.StrFormat(TextData.GetText(TEXT_CATEGORY, TEXT_ADD_LOSE_REQUIREMENT + cond.condition_type), cond.condition_value.ToString());
	}

	/// <summary>
	/// 小隊のAIタイプ名.
	/// </summary>
	public static string GetPlatoonAITypeName(EPlatoonAIType type)
	{
		// No range check is made; the id is the AI base plus the enum value.
		return TextData.GetText(TEXT_CATEGORY, TEXT_PLATOON_AI_TYPE + (int)type);
	}

	/// <summary>
	/// アイテムの種類（ItemCategory）の名前.
	/// </summary>
	public static string GetCategoryName(int category)
	{
		// The id is 24000 plus the category.
		return TextData.GetText(TEXT_CATEGORY, TEXT_ITEM_CATEGORY + category);
	}

	/// <summary>
	/// もらうアイテムの文言「名前 × 個数」（プレゼント受け取りと同じ書き方）.
	/// 名前が無ければアイテムの種類の名前.
	/// </summary>
	/// <param name="item">アイテム.</param>
	/// <param name="isShortName">略称を使うか.</param>
	/// <param name="num">個数（0以下ならアイテムの個数）.</param>
	public static string CreateGetItemText(ItemData item, bool isShortName, int num)
	{
		if (item == null)
		{
			return string.Empty;
		}
		// The short or full name is chosen first; only an empty choice falls back to the category
		// name.
		string name = isShortName ? item.short_name : item.name;
		if (string.IsNullOrEmpty(name))
		{
			name = GetCategoryName(item.category);
		}
		// A positive num overrides the item's own count; for example num 0 with item.num 3 ends in
		// "× 3".
		return name + " × " + (num > 0 ? num : item.num);
	}

	#endregion
}
