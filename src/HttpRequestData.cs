/// <summary>
/// アプリメニューの基礎データ表示のリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_AppMenuInit : RequestData_Base
{
}

/// <summary>
/// アプリメニューの基礎データ表示のレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_AppMenuInit : ResponseData_Base
{
}

/// <summary>
/// アプリメニューのユーザー名変更のリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_AppMenuChangeUserName : RequestData_Base
{
	/** ユーザー名 */
	public string user_name;
}

/// <summary>
/// アプリメニューのユーザー名変更のレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_AppMenuChangeUserName : ResponseData_Base
{
	/** ユーザー名 */
	public string user_name;
}

/// <summary>
/// アプリメニューのサポート情報のリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_AppMenuSupportInit : RequestData_Base
{
}

/// <summary>
/// アプリメニューのサポート情報のレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_AppMenuSupportInit : ResponseData_Base
{
	/** フレンドコード */
	public string friend_code;
}

/// <summary>
/// アプリメニューの引き継ぎ用情報のリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_AppMenuTransferInit : RequestData_Base
{
}

/// <summary>
/// アプリメニューの引き継ぎ用情報のレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_AppMenuTransferInit : ResponseData_Base
{
	/** 引き継ぎ用の合言葉 */
	public string transfer_code;
}

/// <summary>
/// バトル開始時に呼び出す通信処理のリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_BattleInit : RequestData_Base
{
	/** バトルインスタンスID */
	public int battle_id;

	/** 敵ID */
	public int enemy_id;

	/** デモ用：true：デモ実行, false:通常バトル */
	public bool is_demo;
}

/// <summary>
/// バトル開始時に呼び出す通信処理のレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_BattleInit : ResponseData_Base
{
	/** バトルインスタンスID */
	public int battle_id;

	/** ルーム種別 */
	public int room_type;

	/** ルール種別 */
	public int rule_type;
	
	/** ターン制限数 */
	public int turn_limit;

	/** 乱数シード */
	public uint random_seed;

	/** ステージ名 */
	public string stage_name;

	/** リソースパス：地面 */
	public string resource_map;

	/** リソースパス：空・海 */
	public string resource_place;

	/** イベント名 */
	public string event_name;

	/** 定数テーブルデータ */
	public BattleConstValueData const_values;

	/** エントリーユーザー情報 */
	public BattleEntryUserData[] entry_users;

	/** 戦隊スキルパラメータ */
	public BattleTeamSkillParamData team_skill_param;

	/** ドロップ候補鉄獣 */
	public BattleDropItemData[] drop_items;

	/** バトルミッションデータ */
	public LantaTec.MissionData mission_data;

	/** 復活可能かどうか */
	public bool continue_enable;

	/** 復活に必要な値：仮想マネーの数 */
	public int continue_price;

	/** 仮想マネー所有数 */
	public int virtual_money = 0;

	/** 戦況BGM */
	public BattleSituationBGMData situation_bgm;

	/** ボイスリスト */
	public BattleVoiceGroupData[] voice_list;

	/** チュートリアルのバトルかどうか */
	public bool is_tutorial;
}

/// <summary>
/// バトル定数テーブル情報データ
/// </summary>
[System.Serializable]
public class BattleConstValueTableData
{
	/** 最小値 */
	public int min;
	
	/** 最大値 */
	public int max;
	
	/** 値 */
	public int value;
}

/// <summary>
/// バトルパンツァー情報データ
/// </summary>
[System.Serializable]
public class BattlePanzerData
{
	/** ユーザーID */
	public uint user_id;
	
	/** 鉄獣ID */
	public int tank_id;
	
	/** 鉄獣アイテムID */
	public int item_id;

	/** 順序 */
	public int order_no;

	/** 名称 */
	public string name_model;
	
	/** 名称 略式 */
	public string short_name_model;

	/** 分類 */
	public string classification;

	/** リソース */
	public string resource;

	/** リーダーかどうか */
	public bool is_leader;

	/** フラッグかどうか */
	public bool is_flag;

	/** AIタイプ */
	public int ai_type;
	
	/** AIリソース */
	public string ai_resource;
	
	/** HP現在値 */
	public int hp_current;
	
	/** HP最大値 */
	public int hp_max;
	
	/** 攻撃力 */
	public int attack_total;
	
	/** 防御力 */
	public int defense_total;
	
	/** 命中 */
	public int hit_total;
	
	/** 回避 */
	public int evade_total;
	
	/** 装填 */
	public int load_speed_total;
	
	/** 移動 */
	public int moving_force_total;
	
	/** 旋回 */
	public int turn_speed_total;
	
	/** 地形：不整地：得意・不得意 */
	public bool aptitude_uneven;
	
	/** 地形：雪原：得意・不得意 */
	public bool aptitude_snowfield;
	
	/** 地形：水辺：得意・不得意 */
	public bool aptitude_waterside;
	
	/** 地形：砂地：得意・不得意 */
	public bool aptitude_sands;
	
	/** 攻撃射程 */
	public string attack_range;

	/** 搭乗しているクルー */
	public BattleCrewData[] crew_data;

	/// <summary>
	/// ハッシュ用に名称を抜いたコピーを作る
	/// </summary>
	public BattlePanzerData ShallowCopyForHash()
	{
		// MemberwiseClone copies every field by value, so reference fields such as crew_data end
		// up pointing at the same array as the original. Nulling a field on the copy leaves the
		// original untouched, but writing into crew_data elements through the copy would change
		// the original's crew too. Any field added to this class later is carried into the copy,
		// and so into whatever is built from it, unless it is also cleared below.
		BattlePanzerData copy = (BattlePanzerData)base.MemberwiseClone();

		// Only the two name fields are cleared, so two panzers that differ only in display name
		// produce equal copies. Every stat, flag, resource path and the crew_data reference stay
		// in place.
		copy.name_model = null;
		// The copy uses null here rather than an empty string, so any code that reads this field
		// from the copy has to accept null.
		copy.short_name_model = null;

		// The copy is a separate object that the caller owns, but it still shares crew_data with
		// the source. To clear crew names and skills as well, call
		// BattleCrewData.ShallowCopyForHash on each element instead of editing the shared array.
		return copy;
	}
}

/// <summary>
/// バトルクルー情報データ
/// </summary>
[System.Serializable]
public class BattleCrewData
{
	/** 番号 */
	public int position_no;
	
	/** 名称 */
	public string position_name;
	
	/** キャラID */
	public int card_id;
	
	/** キャラアイテムID */
	public int item_id;
	
	/** キャラレベル */
	public int level;

	/** レアリティ */
	public int rarity;
	
	/** キャラ名 */
	public string name;

	/** キャラ名 略式 */
	public string short_name;

	/** リソース(アイコン画像) */
	public string resource;
	
	/** リソースタイプ */
	public string resource_type;
	
	/** ボイスグループID */
	public int voice_group_id;

	/** リーダースキル */
	public LantaTec.SkillData leader_skill;

	/** 戦隊スキル */
	public LantaTec.SkillData team_skill;

	/// <summary>
	/// ハッシュ用に名称とスキルを抜いたコピーを作る
	/// </summary>
	public BattleCrewData ShallowCopyForHash()
	{
		// This is also a shallow clone, so reference fields other than the ones cleared below are
		// shared with the original. The number fields, resource, resource_type and voice_group_id
		// are kept, and so are any fields added later unless they are cleared here.
		BattleCrewData copy = (BattleCrewData)base.MemberwiseClone();
		// The display text fields are set to null only on the copy, so crews that differ only in
		// position or character naming give equal copies.
		copy.position_name = null;
		copy.name = null;
		copy.short_name = null;
		// Clearing the skill references on the copy never touches the SkillData objects the
		// original still holds. It only removes them from what the copy carries, so two crews
		// whose skills differ but whose other fields match give equal copies.
		copy.leader_skill = null;
		copy.team_skill = null;

		// Both fields stay null on the returned object. A caller that needs the skills must read
		// them from the original, not from this copy.
		return copy;
	}
}

/// <summary>
/// バトル：戦隊スキルパラメータ情報データ
/// </summary>
[System.Serializable]
public class BattleTeamSkillParamData
{
	/** 抽選回数 */
	public int lot_count;
	
	/** 抽選スロット数 */
	public int lot_slot_num;
	
	/** パンツァー数の最小値 */
	public int panzer_num_min;
}

/// <summary>
/// バトル：ドロップ鉄獣情報データ
/// </summary>
[System.Serializable]
public class BattleDropItemData
{
	/** レアリティ：銅 */
	public const int RARIRY_COPPER = 1;
	/** レアリティ：銀 */
	public const int RARIRY_SILVER = 2;
	/** レアリティ：金 */
	public const int RARIRY_GOLD = 3;

	/** ユーザーID */
	public uint user_id;
	
	/** 鉄獣ID */
	public int tank_id;
	
	/** レアリティ */
	public int rarity;
}

/// <summary>
/// バトル：戦況BGM情報データ
/// </summary>
[System.Serializable]
public class BattleSituationBGMData
{
	/** 通常時 */
	public string normal;

	/** 有利時 */
	public string superior;
	
	/** 不利時 */
	public string inferior;

	/** 敵リーダースキル名 */
	public string enemy_leader_skill;
}

/// <summary>
/// バトル：ボイスグループ情報データ
/// </summary>
[System.Serializable]
public class BattleVoiceGroupData
{
	/** ボイスグループID */
	public int voice_group_id;

	/** ボイス種別リスト */
	public BattleVoiceTypeData[] voice_type_list;
}

/// <summary>
/// バトル：ボイス種別グループ情報データ
/// </summary>
[System.Serializable]
public class BattleVoiceTypeData
{
	/** ボイス種別 */
	public int voice_type;

	/** 再生用ボイスデータ */
	public BattleVoiceData[] voice_data_list;
}

/// <summary>
/// バトル：ボイス情報データ
/// </summary>
[System.Serializable]
public class BattleVoiceData
{
	/** ボイスID */
	public int voice_id;

	/** ボイス読み込み-リソースパス */
	public string list_resource;

	/** ボイス再生-リソースパス */
	public string resource;

	/** 文言 */
	public string word;

	/** 再生確率（％） */
	public int	rate;

	/** 対象クルー */
	public BattleCrewData	target_crew;
}

/// <summary>
/// バトル開始通知のリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_BattleReady : RequestData_Base
{
	/** バトルインスタンスID */
	public int battle_id;
	
	/** デモ用：true：デモ実行, false:通常バトル */
	public bool is_demo;
}

/// <summary>
/// バトル開始通知のレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_BattleReady : ResponseData_Base
{
}

/// <summary>
/// バトル開始通知ポーリングのリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_BattleWaitReadyPolling : RequestData_Base
{
	/** バトルインスタンスID */
	public int battle_id;
}

/// <summary>
/// バトル開始通知ポーリングのレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_BattleWaitReadyPolling : ResponseData_Base
{
	/** バトル開始フラグ */
	public bool is_start;
}

/// <summary>
/// バトルコマンド送信のリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_BattleSendCommand : RequestData_Base
{
	/** バトルインスタンスID */
	public int battle_id;
	
	/** 現在のターン */
	public int current_turn;
	
	/** コマンド情報 */
	public BattleCommandData command;
}

/// <summary>
/// バトルコマンド送信のレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_BattleSendCommand : ResponseData_Base
{
}

/// <summary>
/// バトルコマンドポーリングのリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_BattleCommandPolling : RequestData_Base
{
	/** バトルインスタンスID */
	public int battle_id;
}

/// <summary>
/// バトルコマンドポーリングのレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_BattleCommandPolling : ResponseData_Base
{
	/** 対戦相手離脱フラグ */
	public bool op_exited;
	
	/** 対戦相手離脱結果 */
	public int op_result;
	
	/** コマンド取得成功フラグ */
	public bool get_data;
	
	/** 現在のターン */
	public int turn;
	
	/** コマンド情報 */
	public BattleCommandData[] commands;
}

/// <summary>
/// バトルターン終了報告のリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_BattleCompleteTurn : RequestData_Base
{
	/** バトルインスタンスID */
	public int battle_id;
	
	/** 現在のターン */
	public int current_turn;
}

/// <summary>
/// バトルターン終了報告のレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_BattleCompleteTurn : ResponseData_Base
{
}

/// <summary>
/// バトルターン終了報告ポーリングのリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_BattleWaitFinishTurnPolling : RequestData_Base
{
	/** バトルインスタンスID */
	public int battle_id;
	
	/** 現在のターン */
	public int current_turn;
}

/// <summary>
/// バトルターン終了報告ポーリングのレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_BattleWaitFinishTurnPolling : ResponseData_Base
{
	/** 対戦相手離脱フラグ */
	public bool op_exited;
	
	/** 対戦相手離脱結果 */
	public int op_result;
	
	/** ターン終了 */
	public bool turn_finished;
}

/// <summary>
/// バトルリザルトのリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_BattleResult : RequestData_Base
{
	/** 自動送信フラグ */
	public bool auto_send;
	
	/** バトルインスタンスID */
	public int battle_id;
	
	/** 敵ID */
	public int enemy_id;
	
	/** 終了ターン */
	public int finish_turn;
	
	/** バトル結果 */
	public int result;
	
	/** 生存パンツァー情報 */
	public BattleResultAlivePanzerData[] alive_list;
	
	/** 戦闘不能パンツァー情報 */
	public BattleResultDefeatPanzerData[] defeat_list;

}

/// <summary>
/// バトルリザルトの生存隊のリクエストパラメータ
/// </summary>
[System.Serializable]
public class BattleResultAlivePanzerData
{
	/** 所属ユーザーID */
	public int user_id;

	/** 鉄獣管理ID */
	public int tank_id;
	
	/** 現在HP */
	public int hp_current;
	
	/** 撃破数 */
	public int defeat_count;
}

/// <summary>
/// バトルリザルトの戦闘不能隊のリクエストパラメータ
/// </summary>
[System.Serializable]
public class BattleResultDefeatPanzerData
{
	/** 所属ユーザーID */
	public uint user_id;
	
	/** 鉄獣管理ID */
	public int tank_id;
	
	/** 鉄獣アイテムID */
	public int item_id;
	
	/** ターン数 */
	public int turn;
	
	/** ターン内フレーム */
	public int battle_frame;
}

/// <summary>
/// バトルリザルトのレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_BattleResult : ResponseData_Base
{
}

/// <summary>
/// 仮想マネーでのバトル復活のリクエストパラメータ
/// </summary>
[System.Serializable]
public class RequestData_BattleContinue : RequestData_Base
{
	/** バトルインスタンスID */
	public int battle_id;
}

/// <summary>
/// 仮想マネーでのバトル復活のレスポンスパラメータ
/// </summary>
[System.Serializable]
public class ResponseData_BattleContinue : ResponseData_Base
{
	/** 仮想マネー所有数 */
	public int virtual_money = 0;
}
