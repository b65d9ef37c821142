/*
 * Quest packets. Init sends a map ID and a limited-quest flag, and receives user data, formation
 * setting, map, platoons, characters, tanks, parts, storage caps and the stamina recovery cost.
 * Create room sends a stage, a platoon index and a friend choice, and receives a battle ID.
 * Further pairs recover stamina and list the companions for a stage.
 */
using System;
using LantaTec;

// クエスト初期化要求
[Serializable]
public class RequestData_QuestInit : RequestData_Base {
		public int		map_id;					// リクエストされたマップのID
		/// <summary>
		/// Chooses between the limited-time quests and the regular ones for this map.
		/// </summary>
		public bool		limited;				// 期間限定クエストか
} // RequestData_QuestInit

// クエスト初期化
[Serializable]
public class ResponseData_QuestInit : ResponseData_Base {
		public UserParamData				userData		= null;	// ユーザ情報
		public FormationServerSetting		setting			= null;	// セレクタ設定情報
		public MapData						mapData			= null;	// マップ情報(ターゲット,背景画像)
		public PlatoonServerData[] 			platoonData		= null;	// 編成情報
		public CharaData[] 					charaData		= null;	// キャラ情報
		public PanzerData[] 				panzerData		= null;	// パンツァー情報
		public PanzerPartsData[] 			partsData		= null;	// 戦車パーツ情報
		public int							card_num_max	= 0;	// キャラカード最大数
		public int							tank_num_max	= 0;	// 戦車最大数
		public int							parts_num_max	= 0;	// 戦車パーツ最大数
		/// <summary>
		/// The stamina recovery cost, shown here before the separate recover-stamina request spends
		/// it.
		/// </summary>
		public int							stamina_vmoney_value = 0;	// スタミナ回復の消費VMoney
		public SceneVoiceData				voice			= null;	// ボイス情報
} // ResponseData_QuestInit

// クエスト作成要求
[Serializable]
public class RequestData_QuestCreateRoom : RequestData_Base {
		public int		select_stage_id;		// リクエストされたステージのID
		/// <summary>
		/// An index into the platoon data returned by init.
		/// </summary>
		public int		select_platoon_no;		// リクエストされた編成のインデックス
		/// <summary>
		/// Two IDs are reserved: -1 asks for a random friend and 0 for an AI partner; any other
		/// value names one friend.
		/// </summary>
		public int		friend_user_id;			// リクエストされたフレンドユーザーID(-1: ランダム, 0: AI)
} // RequestData_QuestCreateRoom

// クエスト作成応答
[Serializable]
public class ResponseData_QuestCreateRoom : ResponseData_Base {
		public int		battle_id;
} // ResponseData_QuestCreateRoom

// クエストスタミナ回復実行要求
[Serializable]
public class RequestData_QuestRecoverStamina : RequestData_Base {
} // RequestData_QuestRecoverStamina

// クエストスタミナ回復実行応答
[Serializable]
public class ResponseData_QuestRecoverStamina : ResponseData_Base {
		/// <summary>
		/// Before and after pairs: with vmoney 100 before and 90 after, the recovery cost 10;
		/// stamina works the same way.
		/// </summary>
		public int					vmoney_before;			// 回復前電網値
		public int					vmoney_after;			// 回復後電網値
		public int					stamina_before;			// 回復前スタミナ
		public int					stamina_after;			// 回復後スタミナ
} // ResponseData_QuestRecoverStamina

// 協力要請者フレンドリスト取得要求
[Serializable]
public class RequestData_QuestGetCampanionList : RequestData_Base {
		/// <summary>
		/// Companions are listed for one stage, the same ID kind that create room sends as
		/// select_stage_id.
		/// </summary>
		public int		stage_id;		// リクエストされたステージID
} // RequestData_QuestGetCampanionList

// 協力要請者フレンドリスト取得応答
[Serializable]
public class ResponseData_QuestGetCampanionList : ResponseData_Base {
		public FriendTeamData[] campanion_list;	// 協力要請者リスト
} // ResponseData_QuestGetCampanionList
