namespace LantaTec
{

	//! エリアステータス
	public enum AreaStatus
	{
        eNew      = 0,  // 新着
        eOther    ,  // その他
        eClear    ,  // 攻略中
        eComplete ,  // 完了
        /// <summary>
        /// NUM holds the count, 4, and must stay last.
        /// </summary>
        NUM       ,	 // 数
	}

	//! 適正
	public enum EAptitude
	{
		/// <summary>
		/// Same terrains as HexAttributeType, but in a different order and as plain indexes, not
		/// flags; a value of one cannot be cast straight into the other.
		/// </summary>
		eUneven = 0,	// 凹凸地
		eWaterside,		// 水場
		eSnowfield,		// 雪原
		eSands,			// 砂地
	}

	//! キャラレア
	public enum ECharaRarity
	{
		/// <summary>
		/// Values start at 1, so 0 means no star rarity; eMax equals 6.
		/// </summary>
		eStar1 	= 1,		/// ★1
		eStar2	= 2,		/// ★2
		eStar3	= 3,		/// ★3
		eStar4	= 4,		/// ★4
		eStar5	= 5,		/// ★5
		eMax	,
	}

	//! キャラテクスチャータイプ
	public enum ECharaTextureType{
		eCutInL = 0,	/// カットイン左
		eCutInR,		/// カットイン右
		eFIconL,		/// フェイスアイコン左
		eFIconR,		/// フェイスアイコン右
		eFull,			/// 立ち絵
		Left = eCutInL, Right = eCutInR,	/// カットイン(左右)の別名
	}
	
	//! キャラボイスタイプ
	public enum ECharaVoiceType{
		eCommon = 0,	/// 共通
		eBattle,		/// 戦車
		eFormation,		/// 編成
	}
	
	//! ガチャ種別
	public enum EGachaCategory {
        /// <summary>
        /// Has an extra eFriend value that EGachaType does not have; casting between the two is
        /// only valid up to 2.
        /// </summary>
        eNone   = 0,    //! なし.
        eChara  = 1,    //! キャラ.
        ePanzer = 2,    //! 戦車.
		eFriend = 3,	//! フレンド.
    }
    //! ガチャプール内容.
    public enum EGachaType {
        eNone   = 0,    //! なし.
        eChara  = 1,    //! キャラのみ.
        ePanzer = 2,    //! 戦車のみ.
    }
	
	//! アイテムレア
	public enum EItemRarity
	{
		/// <summary>
		/// Values run from 1 to 7 in steps of one, unlike ERankPanzer, which uses spaced-out
		/// values.
		/// </summary>
		eRankE	= 1,		//! Eランク
		eRankD	,			//! Dランク
		eRankC	,			//! Cランク
		eRankB	,			//! Bランク
		eRankA	,			//! Aランク
		eRankS	,			//! Sランク
		eRankSS	,			//! SSランク
	}
	
	//! 戦車分類タイプ
	public enum EPanzerClassification {
        light   = 0,    //! 軽戦車.
        medium  ,       //! 中戦車.
        heavy   ,       //! 重戦車.
    }
	
	//! 戦車テクスチャータイプ
	public enum EPanzerTextureType{
		eBattle = 0,	/// 戦車
		eFullL ,		/// 立ち絵左(破損なし)
		eFullLD ,		/// 立ち絵左(破損あり)
		eFullR ,		/// 立ち絵右(破損なし)
		eFullRD,		/// 立ち絵右(破損あり)
		Left = eFullL, Right = eFullR,	/// カットイン(左右)の別名
	}
	
	//! 小隊AI編成パターン
	public enum EPlatoonAIType{
		eAI1 = 0,	//! AI1
		eAI2,		//! AI2
		eAI3,		//! AI3

		eAI4,		//! AI4
		eAI5,		//! AI5

		/// <summary>
		/// eMax equals 5, the count of AI patterns.
		/// </summary>
		eMax
	}
	
	//! PvSスケジュールタイプ
	public enum EPvSScheduleType
	{
        // 全体スケジュール.
        eWhole   = 0,
        // 予選スケジュール.
        ePre     = 1,
        // 本戦スケジュール.
        eOpen    = 2,
        // 結果待ち.
        eResult  = 3,
    }
	
	//! 戦車のランクdefine
	public enum ERankPanzer{
		/// <summary>
		/// The gaps between values are uneven, so a rank's place in the order cannot be worked out
		/// from its value; code has to compare against these constants.
		/// </summary>
		eNone 	= 0,		//! ランク無し
		eRankE	= 100,		//! ランクE
		eRankD	= 200,		//! ランクD
		eRankC	= 300,		//! ランクC
		eRankB	= 500,		//! ランクB
		eRankA	= 700,		//! ランクA
		eRankS	= 1000,		//! ランクS
	}

	//! 小隊ランク
	public enum ERankPlatoon
	{
		/// <summary>
		/// Values run from 0 to 17, three per letter grade, so value / 3 gives the grade; eRankC
		/// (7) gives 2.
		/// </summary>
		eRankEMinus = 0,	//! Eランク-1	
		eRankE,				//! Eランク
		eRankEPlus,			//! Eランク+1	
		eRankDMinus,		//! Dランク-1	
		eRankD,				//! Dランク
		eRankDPlus,			//! Dランク+1	
		eRankCMinus,		//! Cランク-1	
		eRankC,				//! Cランク
		eRankCPlus,			//! Cランク+1	
		eRankBMinus,		//! Bランク-1	
		eRankB,				//! Bランク
		eRankBPlus,			//! Bランク+1	
		eRankAMinus,		//! Aランク-1	
		eRankA,				//! Aランク
		eRankAPlus,			//! Aランク+1	
		eRankSMinus,		//! Sランク-1	
		eRankS,				//! Sランク
		eRankSPlus,			//! Sランク+1
		eMax
	}

	//! チームランク
	public enum ERankTeam
	{
		/// <summary>
		/// Has the same layout as ERankPlatoon, so the two line up value for value.
		/// </summary>
		eRankEMinus = 0,	//! Eランク-1	
		eRankE,				//! Eランク
		eRankEPlus,			//! Eランク+1	
		eRankDMinus,		//! Dランク-1	
		eRankD,				//! Dランク
		eRankDPlus,			//! Dランク+1	
		eRankCMinus,		//! Cランク-1	
		eRankC,				//! Cランク
		eRankCPlus,			//! Cランク+1	
		eRankBMinus,		//! Bランク-1	
		eRankB,				//! Bランク
		eRankBPlus,			//! Bランク+1	
		eRankAMinus,		//! Aランク-1	
		eRankA,				//! Aランク
		eRankAPlus,			//! Aランク+1	
		eRankSMinus,		//! Sランク-1	
		eRankS,				//! Sランク
		eRankSPlus,			//! Sランク+1
		eMax
	}

	//! 学校タイプ候補
	public enum ESchool{
		eNone = 0,
		eID01,
		eID02,
		eID03,
		eID04,
		eID05,
		eID06,
	}
	
	//! 配置位置タイプ
	public enum ESeatType{
		eNone = 0,		//! なし
		eCaptain,		//! 隊長
		eOperator,		//! 操縦手
		eGunner,		//! 砲手
		eCharger,		//! 装填手
		/// <summary>
		/// The name eDriver and the comment give different seat roles.
		/// </summary>
		eDriver,		//! 通信手
		eOther,			//! その他
	}
	
	//! ソートタイプ指定
	public enum ESortTypeChara{
		eNone = 0,		//! なし
		eDate,			//! 所持日数
		eLevel,			//! レベル
		eCost,			//! コスト
		eLeaderSkill,	//! リーダースキル
		eTeamSkill,		//! チームスキル
		eAttack,		//! 攻撃補正
		eEvade,			//! 回避補正
		eHit,			//! 命中補正
		eDefense,		//! 防御補正
		eLoadSpeed,		//! 装填補正
		eMax,			//! 最大
	}
	
	//! ソートタイプ指定(フレンド)
	public enum ESortTypeFriend{
	    eLogin = 0,	/// ログイン日時
	    eEntry,	/// エントリー日時
	    eLevel,	/// レベル
	    eRank,	/// ランク
	    eMax,	/// 最大
	}
	
	//! ソートタイプ指定(フレンド申請)
	public enum ESortTypeFriendRequest{
		eEntry = 0,		//! エントリー日時
		eLimit,			//! 申請期限
		eLogin,			//! ログイン日時
		eLevel,			//! レベル
		eRank,			//! ランク
		eMax,			//! 最大
	}
	
	//! ソートタイプ指定(戦車)
	public enum ESortTypePanzer{
		eNone = 0,		//! なし
		eDate,			//! 所持日数
		eRank,			//! ランク
		eCost,			//! 配置コスト
		eHp,			//! 体力補正
		eAttack,		//! 攻撃補正
		eDefense,		//! 防御補正
		eLoadSpeed,		//! 装填補正
		eEvade,			//! 回避補正
		eMove,			//! 移動補正
		eAptitudeUneven,		//! 地形適正(凹凸地)
		eAptitudeSnowField,		//! 地形適正(雪原)
		eAptitudeWaterSide,		//! 地形適正(水辺)
		eAptitudeSands,			//! 地形適正(砂地)
		eModelID,		//! モデルID
		eMax,			//! 最大
		ePlatoonNo,		//! 小隊番号(並び替え処理なし)
	}
	
	//! ソートタイプ指定
	public enum ESortTypeParam{
		/// <summary>
		/// Each value pairs an ascending and a descending order; an even value is one way and the
		/// value plus 1 is the other.
		/// </summary>
		eDateUp = 0,	//! 日付:上
		eDateDown,		//! 日付:下
		eRankUp,		//! ランク:上
		eRankDown,		//! ランク:下
		eLevelUp,		//! レベル:上
		eLevelDown,		//! レベル:下
		eAttackUp,		//! 攻撃:上
		eAttackDown,	//! 攻撃:下
		eEvadeUp,		//! 回避:上
		eEvadeDown,		//! 回避:下
		eHitUp,			//! 命中:上
		eHitDown,		//! 命中:下
		eDefenseUp,		//! 防御:上
		eDefenseDown,	//! 防御:下
		eLoadSpeedUp,	//! 装填:上
		eLoadSpeedDown,	//! 装填:下
		eUniqueIDUp,	//! uniqueID:上
		eUniqueIDDown,	//! uniqueID:下
		ePriceUp,		//! 価格:上
		ePriceDown,		//! 価格:下
		eSkillLvUp,		//! スキルLv:上
		eSkillLvDown,	//! スキルLv:下
		eAwakeLvUp,		//! 覚醒Lv:上
		eAwakeLvDown,	//! 覚醒Lv:下
		eSchoolUp,		//! 所属:上
		eSchoolDown,	//! 所属:下
		eAptitudeUp,	//! 適正:上
		eAptitudeDown,	//! 適正:下
		eHpUp,			//! HP:上
		eHpDown,		//! HP:下
		eMoveUp,		//! 行動力:上
		eMoveDown,		//! 行動力:下
	}
	
	//! 改修用ソートタイプ
	public enum ESortTypeRefine{
		eAll = 0,	//! 全アイテム
		eEnable,	//! 強化可能アイテム
		eDisable,	//! 強化不可アイテム
		eWeapon,	//! 武器
		eArmor,		//! 装甲
		eDrive,		//! 駆動系
		eMaxHp,		//! 余剰魂
		eAffiliation,	//! 部隊で装備中
		eSell,		//! 売却アイテム
		eSkillUp,	//! スキル強化素材
		eAwake,		//! 覚醒素材
		All = eAll,	//! 全アイテム(別名)
	}
	
	//! テクスチャのフィットタイプ.
	public enum ETextureFitType{
		eNon = 0,		/// なし
		eWidth = 1,		/// 横固定
		eHeight = 2,	/// 縦固定
	}

	//! アイテム種類
	public enum ItemCategory
	{
		/// <summary>
		/// Hundreds mark the kind: a value divided by 100 gives its base, so 502 / 100 = 5, which
		/// is eBasePanzer (500).
		/// </summary>
		eBaseUser			= 100,		//! プレイヤー種類
		eGameMoney			= 101,		//! ゲーム内金
		eFriendPoint		= 102,		//! フレンドポイント
		eBasseStone			= 200,		//! 魂種類
		eChargeStone		= 201,		//! 有料石
		eFreeStone			= 202,		//! 無料石
		eBaseConsume		= 300,		//! 消費アイテム種類
		ePossession			= 302,		//! 素材/ボンド
		eGachaTicket		= 303,		//! ガチャ利用券
		eBaseChara			= 400,		//! キャラ種類
		eChara				= 401,		//! キャラ
		eBasePanzer			= 500,		//! 戦車種類
		ePanzerBody			= 501,		//! 戦車本体
		ePartsWeapon		= 502,		//! 戦車パーツ(砲台)
		ePartsArmor			= 503,		//! 戦車パーツ(装甲)
		ePartsDrive			= 504,		//! 戦車パーツ(駆動系)
		/// <summary>
		/// eOther at 1000 stays outside the hundreds grouping of the kinds above.
		/// </summary>
		eOther				= 1000,		//! その他種類
		All					= 0,			//! 全種類(絞り込み用)
	};

	//! 敗北条件
	public enum LoseCondition
	{
		eNothing = 0,	//! 敗北条件も勝利条件も無し
		eTurn,			//! 指定したターン数が経過するまでは終了しない
	}

	//! 戦車の状態
	public enum PanzerStatus{
		/// <summary>
		/// Damage goes up through the first four values; repair states follow and NUM stays last.
		/// </summary>
		eNormal = 0,		/// 正常
		eSlight,		/// 微損
		eHalf,			/// 半壊
		eSerious,		/// 大破
		eRepair,		/// 修理
		eRepairComplete,/// 修理完了
		NUM,			/// 列挙数
		eRepairing = eRepair,	/// 修理中(eRepairの別名)
	}

	//! ルール種類
	public enum RuleType
	{
		/// <summary>
		/// Starts at 1, matching the Flag bit in BattleRule for 1 only; eAnni is 2, the same as
		/// Extermination.
		/// </summary>
		eFlag = 1,	//! 開幕
		eAnni,		//! 全滅
	};
}
