/// <summary>
/// レスポンスコード定義クラス
/// </summary>
public class HttpResponseDefine : DrariLia.HttpResponse
{
	/** メンテナンス */
    public const int CODE_MAINTENANCE                     		= 100001;
	/** アカウント停止 */
    public const int CODE_ACCOUNT_STOP                    		= 100002;
	/** バージョンアップ */
    public const int CODE_VERSION_UP                      		= 100003;
	/** リソースバージョンアップ */
    public const int CODE_NEW_RESOURCE                    		= 100004;
	/** ユーザー認証失敗 */
    public const int CODE_FAILED_AUTH_USER                		= 101001;
	/** ユーザー無効 */
    public const int CODE_FAILED_INVALID_USER             		= 101002;
	/** ユーザー名が未設定 */
    public const int CODE_FAILED_USER_NAME_EMPTY          		= 102001;
	/** ユーザー名にNGワードが含まれている */
    public const int CODE_FAILED_USER_NAME_CONTAIN_NGWORD 		= 102002;
	/** ユーザー名が最大文字数を超えている */
    public const int CODE_FAILED_USER_NAME_MAXLEN         		= 102003;
	/** ユーザーデータ未存在 */
	public const int CODE_FAILED_USER_DATA_NOTFOUND       		= 102004;
	/** ユーザーパラメータが最大値を超えている */
    public const int CODE_FAILED_USER_PARAM_MAX_OVER      		= 102005;
	/** ユーザーデータ更新失敗 */
    public const int CODE_FAILED_USER_DATA_UPDATE         		= 102006;
	/** レベルマスタ未存在 */
    public const int CODE_FAILED_USER_LEVEL_MASTER_NOTFOUND     = 102007;
	/** スタミナが満タンである */
    public const int CODE_FAILED_USER_STAMINA_FULL 				= 102008;

	/** アイテムマスタデータ未存在 */
    public const int CODE_FAILED_ITEM_MASTER_NOTFOUND     		= 103001;
	/** アイテムマスタのカテゴリが不正 */
	public const int CODE_FAILED_ITEM_CATEGORY_INVALID    		= 103002;
	/** アイテム所持数上限 */
	public const int CODE_FAILED_ITEM_INVENTORY_FULL      		= 103003;
	/** ジェムマスタ未存在 */
	public const int CODE_FAILED_ITEM_GMONEY_MASTER_NOTFOUND    = 103101;
	/** フレンドポイントマスタ未存在 */
    public const int CODE_FAILED_ITEM_FRIENDPT_MASTER_NOTFOUND  = 103102;
	/** ジェム不足 */
	public const int CODE_FAILED_ITEM_GMONEY_SHORTAGE      		= 103103;
	/** フレンドポイント不足 */
    public const int CODE_FAILED_ITEM_FRIENDPT_SHORTAGE    		= 103104;

	/** メールパラメータ不正 */
	public const int CODE_FAILED_MAIL_INVALID_PARAM       		= 104001;
	/** 受信者ユーザーID不正 */
	public const int CODE_FAILED_MAIL_INVALID_RECEIVEUSERID		= 104002;
	/** 送信メールデータ不正 */
    public const int CODE_FAILED_MAIL_INVALID_SENDMAILDATA		= 104003;
	/** メールデータ不正 */
    public const int CODE_FAILED_MAIL_INVALID_MAILDATA    		= 104004;
	/** 受信者のユーザーデータ不正 */
    public const int CODE_FAILED_MAIL_INVALID_RECEIVE_USERDATA	= 104005;
	/** メールデータ未存在 */
	public const int CODE_FAILED_MAIL_NOTFOUND            		= 104006;
	/** メールデータ更新失敗 */
	public const int CODE_FAILED_MAIL_RECEIVE_UPDATE      		= 104007;
	/** メール添付ファイル受け取り失敗 */
	public const int CODE_FAILED_MAIL_RECEIVE_ATTACHMENT  		= 104008;
	/** メール受け取り時の所持数上限 */
	public const int CODE_FAILED_MAIL_INVENTORY_FULL      		= 104009;
	/** メールの有効期限切れ */
	public const int CODE_FAILED_MAIL_TIME_OUT            		= 104010;
	/** メール制限 */
    public const int CODE_FAILED_MAIL_RESTRICTION_ALL     		= 104011;

	/** バトルID不正 */
    public const int CODE_FAILED_INVALID_BATTLE_ID        		= 105001;
	/** バトルルーム満員 */
	public const int CODE_FAILED_BATTLE_ROOM_MEMBER_FULL  		= 105002;
	/** バトル対象の敵データ未存在 */
	public const int CODE_FAILED_BATTLE_ENEMY_NOTFOUND    		= 105003;
	/** バトル開始不可：コスト不足：自軍 */
	public const int CODE_FAILED_BATTLE_INSUFFICIENT_COST 		= 105004;
	/** バトル開始不可：コスト不足：対戦相手 */
	public const int CODE_FAILED_BATTLE_INSUFFICIENT_COST_OTHER	= 105005;
	/** バトル報酬受け取り済み */
	public const int CODE_FAILED_BATTLE_ALREADY_RECEIVED_REWARD = 105006;

	/** アルバムデータ更新失敗 */
	public const int CODE_FAILED_ALBUM_CHARA_UPDATE_FAILURE       = 106001;
	/** アルバムランクマスタ未存在 */
	public const int CODE_FAILED_ALBUM_EXPERT_LEVEL_MASTER_NOTFOUND = 106002;

	/** カードマスタデータ未存在 */
    public const int CODE_FAILED_CARD_MASTER_NOTFOUND            = 107001;
	/** カード管理データ作成失敗 */
	public const int CODE_FAILED_CARD_MANAGE_CREATE              = 107002;
	/** カード管理データ未存在 */
	public const int CODE_FAILED_CARD_MANAGE_NOTFOUND            = 107003;
	/** カード管理データ更新失敗 */
	public const int CODE_FAILED_CARD_MANAGE_UPDATE              = 107004;
	/** カードインベントリ作成失敗 */
	public const int CODE_FAILED_CARD_INVENTORY_CREATE           = 107005;
	/** カードインベントリ未存在 */
	public const int CODE_FAILED_CARD_INVENTORY_NOTFOUND         = 107006;
	/** カードインベントリ数上限 */
	public const int CODE_FAILED_CARD_INVENTORY_FULL             = 107007;
	/** カードデータ更新失敗 */
	public const int CODE_FAILED_CARD_INVENTORY_UPDATE           = 107008;
	/** 該当レベル未定義 */
	public const int CODE_FAILED_CARD_LEVEL_UNKNOWN              = 107009;
	/** カードデータ未存在：共通 */
	public const int CODE_FAILED_CARD_DATA_NOTFOUND              = 107010;
	/** 共通系：カードID未指定 */
	public const int CODE_FAILED_CARD_ID_EMPTY                   = 107011;
	/** カード処理失敗：プロテクト */
	public const int CODE_FAILED_CARD_PROTECTED                  = 107012;
	/** 編成中の鉄獣に乗っているカードは売却不可 */
	public const int CODE_FAILED_CARD_SELL_FORMEDCARD            = 107013;
	/** カードレベル未存在 */
	public const int CODE_FAILED_CARD_LEVEL_NOTFOUND             = 107014;
	/** カードレベル更新失敗 */
	public const int CODE_FAILED_CARD_LEVEL_UPDATE               = 107015;
	/** カードインベントリ拡張数上限値を超えている */
	public const int CODE_FAILED_CARD_INVENTORY_EXTEND_LIMIT	 = 107016;
	/** カードの経験値不正 */
	public const int CODE_FAILED_CARD_EXP_UNKNOWN				 = 107017;
	/** カードレベル進化処理：対象カード未存在 */
	public const int CODE_FAILED_CARD_PU_BASE_NOTFOUND           = 107101;
	/** カードレベル進化処理：素材カード未存在 */
	public const int CODE_FAILED_CARD_PU_MATERIAL_NOTFOUND       = 107102;
	/** カードレベル進化処理：進化対象カードが素材とされている */
	public const int CODE_FAILED_CARD_PU_BASE_EXISTS_IN_MATERIAL = 107103;
	/** 編成中の鉄獣に乗っているカードは進化素材に出来ない */
	public const int CODE_FAILED_CARD_PU_FORMEDCARD              = 107104;
	/** 進化する為のジェムが足りない */
	public const int CODE_FAILED_CARD_PU_GMONEY_SHORTAGE		 = 107105;
	/** カードレベル進化処理失敗：スキルレベル：最大値 */
	public const int CODE_FAILED_CARD_PU_SKILL_LEVEL_MAX         = 107111;
	/** カードレベル進化処理失敗：スキルレベル：次レベル存在しない */
	public const int CODE_FAILED_CARD_PU_SKILL_NEXT_NOTFOUND     = 107112;
	/** カードレベル進化処理失敗：スキルレベル更新失敗 */
	public const int CODE_FAILED_CARD_PU_SKILL_UPDATE            = 107113;
	/** カードレベル進化処理失敗：レベル進化履歴作成によるエラー */
	public const int CODE_FAILED_CARD_PU_SKILL_LOG_INSERT        = 107114;
	/** カードレベル進化処理失敗：レベル進化履歴詳細作成によるエラー */
	public const int CODE_FAILED_CARD_PU_SKILL_LOG_DETAIL_INSERT = 107115;
	/** カードレベル進化処理失敗：アビリティランク：最大値 */
	public const int CODE_FAILED_CARD_PU_AWAKEN_STEP_MAX         = 107121;
	/** カードレベル進化処理失敗：アビリティランク：次レベル存在しない */
	public const int CODE_FAILED_CARD_PU_AWAKEN_STEP_NEXT_NOTFOUND = 107122;
	/** カードレベル進化処理失敗：アビリティランク：素材カード不正 */
	public const int CODE_FAILED_CARD_PU_AWAKEN_MATERIAL_INVALID = 107123;
	/** カードレベル進化処理失敗：アビリティランク：進化履歴を作成失敗 */
	public const int CODE_FAILED_CARD_PU_AWAKEN_LOG_INSERT = 107124;

	/** 鉄獣管理データ作成失敗 */
	public const int CODE_FAILED_TANK_MANAGE_CREATE              = 108001;
	/** 鉄獣管理データ未存在 */
	public const int CODE_FAILED_TANK_MANAGE_NOTFOUND            = 108002;
	/** 鉄獣マネージャ更新失敗 */
	public const int CODE_FAILED_TANK_MANAGE_UPDATE              = 108003;
	/** 対象パラメータ未存在 */
	public const int CODE_FAILED_TANK_PARAM_UNDEFINED            = 108004;
	/** 鉄獣パーツのモデルが異なる */
	public const int CODE_FAILED_TANK_DIFFERENT_MODEL            = 108101;
	/** 鉄獣インベントリ作成失敗 */
	public const int CODE_FAILED_TANK_SLOT_CREATE                = 108201;
	/** 鉄獣インベントリ未存在 */
	public const int CODE_FAILED_TANK_SLOT_NOTFOUND              = 108202;
	/** 共通系：鉄獣ID未指定 */
	public const int CODE_FAILED_TANK_ID_EMPTY                   = 108203;
	/** 該当鉄獣マスタ未存在 */
	public const int CODE_FAILED_TANK_MASTER_NOTFOUND            = 108204;
	/** 鉄獣データ未存在 */
	public const int CODE_FAILED_TANK_DATA_NOTFOUND              = 108205;
	/** 鉄獣データ更新失敗 */
	public const int CODE_FAILED_TANK_UPDATE                     = 108206;
	/** 鉄獣プロテクト中 */
	public const int CODE_FAILED_TANK_PROTECTED                  = 108207;
	/** 鉄獣所持数上限 */
	public const int CODE_FAILED_TANK_INVENTORY_FULL             = 108208;
	/** 鉄獣拡張スロットが上限に達している */
	public const int CODE_FAILED_TANK_INVENTORY_EXTEND_LIMIT	 = 108209;
	/** 鉄獣パーツスロット作成失敗 */
	public const int CODE_FAILED_TANK_PARTS_SLOT_CREATE          = 108301;
	/** 鉄獣パーツスロット未存在 */
	public const int CODE_FAILED_TANK_PARTS_SLOT_NOTFOUND        = 108302;
	/** 共通系：鉄獣パーツID未指定 */
	public const int CODE_FAILED_TANK_PARTS_ID_EMPTY             = 108303;
	/** 該当鉄獣パーツマスタ未存在 */
	public const int CODE_FAILED_TANK_PARTS_MASTER_NOTFOUND      = 108304;
	/** 鉄獣パーツデータ未存在 */
	public const int CODE_FAILED_TANK_PARTS_DATA_NOTFOUND        = 108305;
	/** 鉄獣パーツデータ更新失敗 */
	public const int CODE_FAILED_TANK_PARTS_UPDATE               = 108306;
	/** 鉄獣パーツプロテクト中 */
	public const int CODE_FAILED_TANK_PARTS_PROTECTED            = 108307;
	/** 鉄獣パーツ所持数上限 */
	public const int CODE_FAILED_TANK_PARTS_INVENTORY_FULL       = 108308;
	/** 鉄獣パーツ拡張スロットが上限に達している */
	public const int CODE_FAILED_TANK_PARTS_INVENTORY_EXTEND_LIMIT = 108309;
	/** 破損中の鉄獣に搭乗することは出来ない */
	public const int CODE_FAILED_TANK_EQUIP_BROKENTANK	= 108401;
	/** 対象鉄獣が編成中である */
	public const int CODE_FAILED_TANK_EQUIP_FORMEDTANK   = 108402;
	/** 対象パーツが既に装着されている */
	public const int CODE_FAILED_TANK_ALREADY_EQUIPED    = 108403;
	/** 対象パーツが既に取り外されている */
	public const int CODE_FAILED_TANK_ALREADY_REMOVED    = 108404;
	/** 鉄獣に他のパーツが装着されている */
	public const int CODE_FAILED_TANK_PARTS_EQUIPED      = 108405;
	/** 鉄獣修理スロット作成失敗 */
	public const int CODE_FAILED_TANK_REPAIRSLOT_CREATE			= 108501;
	/** 鉄獣修理スロット未存在 */
	public const int CODE_FAILED_TANK_REPAIRSLOT_NOTFOUND		= 108502;
	/** 鉄獣処理予定のスロットが不正 */
	public const int CODE_FAILED_TANK_REPAIRSLOT_USED			= 108503;
	/** 処理中の鉄獣は新たな修理を行うことが出来ない */
	public const int CODE_FAILED_TANK_REPAIRING					= 108504;
	/** 修理の必要性のない鉄獣 */
	public const int CODE_FAILED_TANK_REPAIR_NONEED				= 108505;
	/** 修理終了予定を過ぎていないので処理は実施出来ない */
	public const int CODE_FAILED_TANK_REPAIR_YET_FINISHED		= 108506;
	/** 鉄獣データ未存在：修理対象 */
	public const int CODE_FAILED_TANK_REPAIR_TANK_NOTFOUND		= 108507;
	/** 鉄獣修理データ更新失敗 */
	public const int CODE_FAILED_TANK_REPAIR_UPDATE				= 108508;
	/** 鉄獣修理スロット最大値に達している */
	public const int CODE_FAILED_TANK_REPAIRSLOT_MAX            = 108509;
	/** 鉄獣修理スロット拡張に必要なアイテムが不足している */
	public const int CODE_FAILED_TANK_REPAIRSLOT_EXTEND         = 108510;
	/** 鉄獣修理が既に完了している */
	public const int CODE_FAILED_TANK_REPAIR_ALREADY_FINISHED	= 108511;
	/** 編成中の鉄獣は売却不可 */
	public const int CODE_FAILED_TANK_SELL_FORMEDTANK			= 108601;
	/** 編成中の鉄獣パーツは売却不可 */
	public const int CODE_FAILED_TANK_SELL_FORMEDTANKPARTS		= 108602;
	/** 鉄獣ショップ：対象データ未存在 */
	public const int CODE_FAILED_TANK_BUY_SHOP_NOTFOUND			= 108701;
	/** 鉄獣ショップ：対象鉄獣購入化条件未達成 */
    public const int CODE_FAILED_TANK_BUY_NOT_FULFILLED_CONDITION = 108702;
	/** 鉄獣ショップ：対象鉄獣を購入する為のアイテムが不足している */
    public const int CODE_FAILED_TANK_PAYITEM_SHORTAGE		    = 108703;

	/** 鉄獣編成初期化処理失敗：設定データ作成 */
	public const int CODE_FAILED_FORMATION_SETTING_CREATE        = 109001;
	/** 鉄獣編成初期化処理失敗：小隊編成ボックス作成 */
	public const int CODE_FAILED_FORMATION_PLATOON_SLOT_CREATE   = 109002;
	/** 鉄獣編成初期化処理失敗：戦隊編成ボックス作成 */
	public const int CODE_FAILED_FORMATION_TEAM_SLOT_CREATE      = 109003;
	/** 鉄獣編成初期化処理失敗：クルー編成ボックス作成 */
	public const int CODE_FAILED_FORMATION_CREW_SLOT_CREATE      = 109004;
	/** 鉄獣編成初期化処理失敗：現在の編成セットの作成 */
	public const int CODE_FAILED_FORMATION_SET_INIT              = 109005;
	/** 小隊IDが不正 */
	public const int CODE_FAILED_FORMATION_PLATOONNO_INVALID     = 109101;
	/** 戦隊IDが不正 */
	public const int CODE_FAILED_FORMATION_TEAMNO_INVALID        = 109102;
	/** 戦隊編成処理：リーダー戦隊の戦隊番号が不正 */
	public const int CODE_FAILED_FORMATION_LEADER_TEAMNO_INVALID = 109103;
	/** ポジション番号が不正 */
	public const int CODE_FAILED_FORMATION_POSITIONNO_INVALID    = 109104;
	/** 選択した小隊番号が不正 */
	public const int CODE_FAILED_FORMATION_SELECT_PLATOONNO_INVALID = 109105;
	/** フレンドの小隊番号を指定している */
	public const int CODE_FAILED_FORMATION_FRIEND_PLATOONNO_INVALID = 109106;
	/** 鉄獣編成処理小隊更新処理失敗 */
	public const int CODE_FAILED_FORMATION_PLATOONNO_UPDATE      = 109107;
	/** 戦隊編成処理失敗：戦隊情報不正 */
	public const int CODE_FAILED_FORMATION_TEAM_INVALID          = 109108;
	/** 小隊編成データ未存在 */
	public const int CODE_FAILED_FORMATION_PLATOON_NOTFOUND      = 109109;
	/** 鉄獣編成処理失敗：指定された鉄獣指定重複 */
	public const int CODE_FAILED_FORMATION_TANKID_DUPLICATE      = 109110;
	/** 鉄獣編成処理失敗：指定されたカード指定重複 */
	public const int CODE_FAILED_FORMATION_CARDID_DUPLICATE      = 109111;
	/** 鉄獣編成処理失敗：指定されたアビリティキャラ指定重複 */
	public const int CODE_FAILED_FORMATION_CHARAID_DUPLICATE      = 109112;
	/** 鉄獣編成処理失敗：指定された位置に必須カードが割り当てられていない */
	public const int CODE_FAILED_FORMATION_INDISPENSABLE_CREW_NOTFOUND = 109113;
	/** 鉄獣編成処理失敗：対象のクルー位置情報が定義されていない */
	public const int CODE_FAILED_FORMATION_POSITION_OF_CREW_NOTFOUND = 109114;
	/** 編成処理時のテーブル更新エラー */
    public const int CODE_FAILED_FORMATION_CREATE_UPDATEROWDATA		= 109115;

	/** ガチャマスタ未存在 */
	public const int CODE_FAILED_GACHA_MASTER_NOTFOUND              = 110001;
	/** ガチャボタンマスタ未存在 */
	public const int CODE_FAILED_GACHA_BUTTON_NOTFOUND              = 110002;
	/** ガチャ景品内容マスタ未存在 */
	public const int CODE_FAILED_GACHA_PRIZE_TABLE_NOTFOUND         = 110003;
	/** ガチャの景品グループが指定したIDと不一致 */
	public const int CODE_FAILED_GACHA_PRIZE_GROUP_NOTFOUND         = 110004;
	/** ガチャの景品が抽選結果に該当しない */
	public const int CODE_FAILED_GACHA_PRIZE_NOTFOUND               = 110005;
	/** ガチャの実行に必要な支払いアイテムが足りない */
	public const int CODE_FAILED_GACHA_PAYITEM_SHORTAGE             = 110006;
	/** 指定したガチャ回数が設定とピッタリと一致していない */
	public const int CODE_FAILED_GACHA_PLAYCOUNT_INVALID            = 110007;
	/** 最大ガチャ数を超えた回数を指定している */
	public const int CODE_FAILED_GACHA_PLAYCOUNT_OVER               = 110008;
	/** ガチャ景品カテゴリ不正：鉄獣 */
	public const int CODE_FAILED_GACHA_PRIZE_CATEGORY_INVALID_TANK  = 110009;
	/** ガチャ景品カテゴリ不正：武器パーツ */
	public const int CODE_FAILED_GACHA_PRIZE_CATEGORY_INVALID_WEAPON= 110010;
	/** ガチャ景品カテゴリ不正：装甲パーツ */
	public const int CODE_FAILED_GACHA_PRIZE_CATEGORY_INVALID_ARMOR = 110011;
	/** ガチャ景品カテゴリ不正：駆動パーツ */
	public const int CODE_FAILED_GACHA_PRIZE_CATEGORY_INVALID_DRIVE = 110012;
	/** ガチャ実行結果：鉄獣作成失敗 */
	public const int CODE_FAILED_GACHA_ADD_PRIZE_TANK               = 110013;
	/** ガチャ実行結果：カード作成失敗 */
	public const int CODE_FAILED_GACHA_ADD_PRIZE_CARD               = 110014;
	/** ガチャ実行結果：その他アイテム作成失敗 */
	public const int CODE_FAILED_GACHA_ADD_PRIZE_OTHER              = 110015;
	/** ガチャログの作成失敗 */
	public const int CODE_FAILED_GACHA_LOG_INSERT         			= 110016;
	/** ガチャの種類が不正 */
	public const int CODE_FAILED_GACHA_TYPE_INVALID					= 110017;

	/** 仮想マネーデータ作成失敗 */
	public const int CODE_FAILED_VMONEY_INSERT                      = 111001;
	/** 仮想マネーデータ更新失敗 */
	public const int CODE_FAILED_VMONEY_UPDATE                      = 111002;
	/** 仮想マネー不足 */
	public const int CODE_FAILED_VMONEY_SHORTAGE                    = 111003;

	/** プレイ不可能なPvPステージ */
	public const int CODE_FAILED_PVP_NO_ENTRY_STAGE					= 112001;
	/** PvP：パスワードは作成時に設定のみ可能 */
	public const int CODE_FAILED_PVP_CANNOT_USE_PASSWORD			= 112002;
	/** PvP：期限切れのルームへの入室 */
	public const int CODE_FAILED_PVP_ENTRY_EXPIRED_ROOM				= 112003;

	/** クエストマップマスタ未存在 */
	public const int CODE_FAILED_QUEST_MAP_MASTER_NOTFOUND			= 113001;
	/** クエストエリアマスタ未存在 */
	public const int CODE_FAILED_QUEST_AREA_MASTER_NOTFOUND			= 113002;
	/** クエストステージマスタ未存在 */
	public const int CODE_FAILED_QUEST_STAGE_MASTER_NOTFOUND		= 113003;
	/** クエストステージ：未開放のステージ */
	public const int CODE_FAILED_QUEST_STAGE_NOT_PLAYABLE			= 113004;
	/** クエストステージ：スタミナ不足 */
	public const int CODE_FAILED_QUEST_STAMINA_SHORTAGE				= 113005;
	/** クエストステージ：使用禁止キャラが編成されている */
	public const int CODE_FAILED_QUEST_EXISTS_FORBIDDEN_CHARACTER	= 113006;
	/** クエストステージ：リーダー管轄の鉄獣が大破していてプレイ不可 */
	public const int CODE_FAILED_QUEST_LEADERTEAM_BADLY_DAMAGED		= 113007;
	/** クエストステージ：フラッグ管轄鉄獣が大破していてプレイ不可 */
	public const int CODE_FAILED_QUEST_FLAGTEAM_BADLY_DAMAGED		= 113008;
	/** クエストステージ：編成が不正 */
	public const int CODE_FAILED_QUEST_INVALID_FORMATION			= 113009;
	/** ステージデータ更新失敗 */
	public const int CODE_FAILED_QUEST_STAGEDATA_UPDATE				= 113010;
	/** クエストミッションマスタ未存在 */
	public const int CODE_FAILED_QUEST_MISSION_MASTER_NOTFOUND		= 113101;
	/** クエストミッション：未開放 */
	public const int CODE_FAILED_QUEST_MISSION_NOT_PLAYABLE			= 113102;
	/** クエストミッション：既にクリア済み */
	public const int CODE_FAILED_QUEST_MISSION_ALREADY_CLEARED		= 113103;
	/** クエスト：自分自身には同行出来ない */
	public const int CODE_FAILED_QUEST_ACCOMPANY_MYSELF				= 113201;
	/** クエスト：同行が続いている間は違う相手への同行要求を行うことは出来ない */
	public const int CODE_FAILED_QUEST_ACCOMPANY_INTERVAL			= 113202;
	/** クエスト同行状態更新失敗 */
	public const int CODE_FAILED_QUEST_COMPANION_UPDATE				= 113203;

	/** フレンドリクエスト送信先未存在 */
	public const int CODE_FAILED_FRIEND_REQUEST_TARGET_INVALID		= 114001;
	/** 自分自身は対象に出来ない */
	public const int CODE_FAILED_FRIEND_REQUEST_MYSELF				= 114002;
	/** フレンドリクエスト上限数を超過 */
	public const int CODE_FAILED_FRIEND_REQUEST_MAX					= 114003;
	/** リクエスト中のユーザーへのリクエスト */
	public const int CODE_FAILED_FRIEND_REQUEST_EXISTS				= 114004;
	/** リクエストが作成されていないのにリクエスト返答のアクセスを行っている */
	public const int CODE_FAILED_FRIEND_REQUEST_NOT_EXISTS			= 114005;
	/** 既にフレンドの状態 */
	public const int CODE_FAILED_FRIEND_REQUEST_ALREADY_FRIEND		= 114006;
	/** フレンドリクエスト更新失敗 */
	public const int CODE_FAILED_FRIEND_REQUEST_UPDATE				= 114007;
	/** フレンド更新失敗 */
	public const int CODE_FAILED_FRIEND_UPDATE						= 114008;
	/** フレンド上限超過：自分自身のフレンド上限を超過しているのでフレンド追加処理不可 */
	public const int CODE_FAILED_FRIEND_OVER_MINE					= 114009;
	/** フレンド上限超過：リクエスト先のフレンド上限を超過しているのでフレンド追加処理不可 */
	public const int CODE_FAILED_FRIEND_OVER_REQUESTER				= 114010;
	/** フレンドデータ未存在 */
	public const int CODE_FAILED_FRIEND_NOT_EXISTS					= 114011;


	/** ログイン日時情報作成失敗 */
	public const int CODE_FAILED_LOGIN_DATE_CREATE					= 115001;
	/** ログイン日時情報更新失敗 */
	public const int CODE_FAILED_LOGIN_UPDATE						= 115002;
	/** ログインボーナス報酬受取失敗 */
	public const int CODE_FAILED_LOGIN_REWARD_ACQUIRE				= 115003;

	/** 不正な課金プラットフォーム */
	public const int CODE_FAILED_PAYMENT_INVALID_PLATFORM			= 118001;
	/** アイテム課金がレシート文字列未送信で認証不可能 */
	public const int CODE_FAILED_PAYMENT_RECEIPT_STRING_EMPTY		= 118002;
	/** アイテム課金がサイン文字列未送信で認証不可能 */
	public const int CODE_FAILED_PAYMENT_SIGNATURE_STRING_EMPTY	    = 118003;
	/** アイテム課金認証ログ作成失敗 */
	public const int CODE_FAILED_PAYMENT_RECEIPT_LOG_INSERT			= 118004;
	/** アイテム課金ログのレシートID不正 */
	public const int CODE_FAILED_PAYMENT_RECEIPT_ID_INVALID			= 118005;
	/** アイテム課金ログの更新失敗 */
	public const int CODE_FAILED_PAYMENT_RECEIPT_STATUS_UPDATE		= 118006;
	/** 既に課金完了している */
	public const int CODE_FAILED_PAYMENT_RECEIPT_STATUS_ALREADY_DONE	= 118007;
	/** ショップマスタに課金商品が存在しない：iOS / Android */
	public const int CODE_FAILED_PAYMENT_SHOP_PRODUCT_NOTFOUND		= 118008;
	/** ショップマスタに該当する商品が存在しない：サーバー */
	public const int CODE_FAILED_PAYMENT_SHOP_GOODS_NOTFOUND		= 118009;
	/** 課金アイテム送信失敗 */
	public const int CODE_FAILED_PAYMENT_ITEM_SEND					= 118010;
	/** iOSファミリー共有申請許諾待ちステータス */
	public const int CODE_FAILED_PAYMENT_IOS_FAMILY_SHARE_WAIT		= 118101;
	/** iOSベリファイレシート形式不正 */
	public const int CODE_FAILED_PAYMENT_IOS_VERIFY_RECEIPT			= 118102;
	/** iOSレスポンス結果のステータスが不正 */
	public const int CODE_FAILED_PAYMENT_IOS_RECEIPT_STATUS_INVALID	= 118103;
	/** iOS：レスポンス結果にトランザクションID、オリジナルトランザクションIDのキー要素がない */
	public const int CODE_FAILED_PAYMENT_IOS_TRANSACTION_ID_NOTFOUND = 118104;
	/** Android署名対象データ形式不正 */
	public const int CODE_FAILED_PAYMENT_ANDROID_INVALID_SIGNEDDATA = 118201;
	/** Android署名チェック不一致 */
	public const int CODE_FAILED_PAYMENT_ANDROID_SIGNATURE_CHECK_ERROR = 118202;
	/** 署名含みの返答データに注文番号がない */
	public const int CODE_FAILED_PAYMENT_ANDROID_ORDER_ID_NOTFOUND	= 118203;

	/** 引き継ぎ処理：合言葉作成失敗 */
	public const int CODE_FAILED_TRANSFER_CODE_CREATE               = 119001;
	/** 引き継ぎ処理：合言葉未存在 */
	public const int CODE_FAILED_TRANSFER_CODE_NOTFOUND             = 119002;
	/** 引き継ぎ処理：合言葉使用済みエラー */
	public const int CODE_FAILED_TRANSFER_CODE_ALREADY_USED         = 119003;
	/** 引き継ぎ処理：変更先のユーザー未存在 */
	public const int CODE_FAILED_TRANSFER_USER_NOTFOUND             = 119004;
	/** 引き継ぎ処理：合言葉削除失敗 */
	public const int CODE_FAILED_TRANSFER_CODE_DELETE               = 119005;
	/** 引き継ぎ処理：デバイスID更新失敗 */
	public const int CODE_FAILED_TRANSFER_DEVICEID_UPDATE			= 119006;

	/** お知らせ情報ファイル未存在 */
	public const int CODE_FAILED_INFORMATION_FILE_NOTFOUND			= 120001;

	/** チュートリアル情報更新失敗 */
	public const int CODE_FAILED_TUTORIAL_UPDATE					= 121001;

	/** イベントランキング更新失敗 */
	public const int CODE_FAILED_EVENT_RANKING_UPDATE				    = 122001;
	/** イベント報酬受取データ更新失敗 */
	public const int CODE_FAILED_EVENT_REWARD_RECEIVE_UPDATE		    = 122002;
	/** イベントマッチング除外ユーザー更新対象未存在 */
	public const int CODE_FAILED_EVENT_MATCHING_EXCLUDE_USER_UPDATE_TARGET_NOTFOUND	= 122003;
	/** イベントマッチング除外ユーザー更新処理失敗 */
	public const int CODE_FAILED_EVENT_MATCHING_EXCLUDE_USER_UPDATE = 122004;
	/** イベント報酬受取ステータス不正：フェーズによる報酬受取 */
	public const int CODE_FAILED_EVENT_REWARD_RESULT_PHASE_INVALID  = 122005;
	/** イベント報酬受取ステータス不正：ランキングによる報酬受取 */
	public const int CODE_FAILED_EVENT_REWARD_RESULT_RANKING_INVALID = 122006;
	/** イベント報酬受取ステータスフェーズ更新処理失敗 */
	public const int CODE_FAILED_EVENT_REWARD_RESULT_PHASE_UPDATE = 122007;
	/** イベント報酬受取ステータスランキング更新処理失敗 */
	public const int CODE_FAILED_EVENT_REWARD_RESULT_RANKING_RECEIVE = 122008;
	/** イベントバッチ実行処理失敗 */
	public const int CODE_FAILED_EVENT_BATCH_EXECUTE				= 122051;
	/** PvSイベント実施期間外 */
	public const int CODE_FAILED_EVENT_PVS_EVENT_CLOSED				= 122101;
	/** PvS当該ステージ未開放 */
	public const int CODE_FAILED_EVENT_PVS_EVENT_STAGE_CLOSED		= 122102;
	/** クエストステージマスタ未存在：パラメータ不正 */
	public const int CODE_FAILED_EVENT_PVS_QUEST_STAGE_MASTER_NOTFOUND = 122103;
	/** 配置場所マスタ未存在 */
	public const int CODE_FAILED_EVENT_PVS_QUEST_ENEMY_PLACE_NOTFOUND = 122104;
	/** 敵鉄獣：指定のリーダー不正 */
	public const int CODE_FAILED_EVENT_PVS_ENEMY_LEADER_NOTFOUND	= 122105;
	/** 敵鉄獣：プロフィールマスタ未存在 */
	public const int CODE_FAILED_EVENT_PVS_ENEMY_PROFILE_MASTER_NOTFOUND = 122106;
	/** 敵鉄獣プロフィール未存在 */
	public const int CODE_FAILED_EVENT_PVS_ENEMY_PROFILE_NOTFOUND	= 122107;
	/** ユーザー自己プロフィール未存在 */
	public const int CODE_FAILED_EVENT_PVS_USER_PROFILE_NOTFOUND	= 122108;
	/** PvSマッチンググループのステータス更新失敗 */
	public const int CODE_FAILED_EVENT_PVS_MATCHING_GROUP_STATUS_UPDATE = 122151;
}
