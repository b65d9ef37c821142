using UnityEngine;
using System;
using LantaTec;

// PvP初期化要求パケット
[Serializable]
public class RequestData_PvPInit : RequestData_Base {
} // RequestData_PvPInit

// PvP初期化応答パケット
[Serializable]
public class ResponseData_PvPInit : ResponseData_Base{
		public FormationServerSetting	setting			= null;
		public PlatoonServerData[] 		platoonData		= null;
		public CharaData[] 				charaData		= null;
		public PanzerData[] 			panzerData		= null;
		public PanzerPartsData[] 		partsData		= null;
		public int						card_num_max	= 0;	// キャラカード最大数
		public int						tank_num_max	= 0;	// 戦車最大数
		public int						parts_num_max	= 0;	// 戦車パーツ最大数
		public string					topographical_icon; // 地形アイコン名
		public PvSEventData				eventData		= null;		// イベント情報
		public int						stamina_vmoney_value;	// スタミナ回復の消費VMoney
		/// <summary>
		/// In seconds; the polling requests below use it as the gap between calls.
		/// </summary>
		public float					request_interval_sec;	// リクエストのポーリング間隔
		public SceneVoiceData			voice			= null;
} // ResponseData_PvPInit

// 対人戦参加要求パケット
[Serializable]
public class RequestData_PvPCreateRoom : RequestData_Base{

	public int	recruit_type = 0;	// 対戦募集タイプ
	public int	rule_type = 0;		// ルールタイプ
	/// <summary>
	/// The room password, which the password room list search looks up.
	/// </summary>
	public string	password;		// ルームパスワード
	
} // RequestData_PvPCreateRoom

[Serializable]
public class ResponseData_PvPCreateRoom : ResponseData_Base{
		public BattleRoomData	room_data;
} // ResponseData_PvPCreateRoom

// バトル入室要求 (リクエストなので創られたルームに入室できる持ち時間内)
[Serializable]
public class RequestData_PvPEntryRoom : RequestData_Base {
		public int	battle_id;	// バトルID
} // RequestData_PvPEntryRoom

// バトル入室応答
[Serializable]
public class ResponseData_PvPEntryRoom : ResponseData_Base {
		/// <summary>
		/// The list includes the requesting user.
		/// </summary>
		public UserProfileData[]	entry_users;	// 入室済みユーザー情報(自分含む)
} // ResponseData_PvPEntryRoom

// バトル入室キャンセル要求
[Serializable]
public class RequestData_PvPCancelRoomEntry : RequestData_Base {
		public int	battle_id;	// バトルID
} // RequestData_PvPCancelRoomEntry

// バトル入室キャンセル応答
[Serializable]
public class ResponseData_PvPCancelRoomEntry : ResponseData_Base {
		public bool	is_canceled;
} // ResponseData_PvPCancelRoomEntry

// バトル入室確認ポーリング要求
[Serializable]
public class RequestData_PvPWaitRoomEntryPolling : RequestData_Base {
		public int	battle_id;	// バトルID
} // RequestData_PvPWaitRoomEntryPolling

// バトル入室確認ポーリング応答
[Serializable]
public class ResponseData_PvPWaitRoomEntryPolling : ResponseData_Base {
		/// <summary>
		/// Keep polling with the battle ID until this turns true.
		/// </summary>
		public bool					is_gather_member	= false;// メンバー集まったか
		public UserProfileData[] 	entry_users			= null;	// プロフィール情報リスト
} // ResponseData_PvPWaitRoomEntryPolling

// PvP入室ユーザーデータ
[Serializable]
public class PvPEntryUserData {
		public int			user_id;
		public string		name;
		public int			level;				// ユーザーレベル
		public int			rank;				// ユーザーランク
		public string		leader_resource;	// リーダーのリソースID
		public string		model_resource;		// 戦車のリソースID
		public TeamRankTotal	team_rank_param = null;	// チームランク値
} // PvPEntryUserData

// PvP準備要求パケット
[Serializable]
public class RequestData_PvPReadyRoom : RequestData_Base{
		public int	battle_id;	// バトルID
} // RequestData_PvPReadyRoom

// PvP準備応答パケット
[Serializable]
public class ResponseData_PvPReadyRoom : ResponseData_Base{
} // ResponseData_PvPReadyRoom

// PvP開始待ちポーリング要求パケット
[Serializable]
public class RequestData_PvPWaitRoomReadyPolling : RequestData_Base{
		public int	battle_id;	// バトルID
} // RequestData_PvPWaitRoomReadyPolling

// PvP開始待ちポーリング応答パケット
[Serializable]
public class ResponseData_PvPWaitRoomReadyPolling : ResponseData_Base{
		public bool	is_start;		// 開始するか
		/// <summary>
		/// When true the room has broken up, so polling should end rather than wait for is_start.
		/// </summary>
		public bool	is_breakup;		// ブレイクアップしたか
} // ResponseData_PvPWaitRoomReadyPolling

// 部屋取得要求
[Serializable]
public class RequestData_PvPGetRoomList : RequestData_Base{
		public int	recruit_type;	// 対戦募集タイプ
		public int	rule_type;		// ルールタイプ
} // RequestData_PvPGetRoomList

// 部屋取得応答
[Serializable]
public class ResponseData_PvPGetRoomList : ResponseData_Base{
		public BattleRoomData[] room_list;
} // ResponseData_PvPGetRoomList

/// <summary>
/// Used both for open rooms and, through CopyData, for battle history entries.
/// </summary>
[Serializable]
public class BattleRoomData{
	// バトルID
	public int	battle_id;
	// 解説者ID
	public int	enemy_id;
	// 部屋タイプ
	public int	room_type;
	// ルールタイプ
	public int	rule_type;
	// 対戦募集タイプ
	public int	recruit_type;
	// オーナーユーザーID
	public int	owner_user_id;
	// 現在の参加人数
	public int	cur_member_num;
	// 最大参加人数
	public int	max_member_num;
	// 期限残り時間
	public int	left_time;
	// オーナープロフィール情報
	public UserProfileData		owner_profile;
	// 結果
	public int	result;		// 結果 1=勝利 0=敗北 2=引き分け
	/// <summary>
	/// Only filled for history entries; result holds 1 for a win, 0 for a loss, 2 for a draw.
	/// </summary>
	public int	play_date_timestamp;// バトル日時タイムスタンプ
	// 登録済みフレンドかどうか
	public bool	register;
	public BattleRoomData(){
	}

	/// <summary>
	/// The rival becomes the owner, and the room-only fields are zeroed because a history entry has
	/// no live room. The argument must not be null.
	/// </summary>
	public void CopyData( BattleHistoryData hist ){
		battle_id			= hist.battle_id;
		rule_type			= 0;
		recruit_type		= 0;
		owner_user_id		= hist.rival_user_id;
		cur_member_num		= 0;
		max_member_num		= 0;
		left_time			= 0;
		register			= hist.is_friend;
		owner_profile		= hist.rival_profile;
		result				= hist.result;
		play_date_timestamp	= hist.play_date_timestamp;
	}
} // BattleRoomData

// パスワード部屋取得要求
[Serializable]
public class RequestData_PvPGetPasswordRoomList : RequestData_Base{
		public string	password;	// ルームパスワード
} // RequestData_PvPGetPasswordRoomList

// パスワード部屋取得応答
[Serializable]
public class ResponseData_PvPGetPasswordRoomList : ResponseData_Base{
		public BattleRoomData[] room_list;
} // ResponseData_PvPGetPasswordRoomList

// 対戦履歴を取得する
[Serializable]
public class RequestData_PvPGetHistory : RequestData_Base{
} // RequestData_PvPGetHistory

// 対戦履歴取得応答
[Serializable]
public class ResponseData_PvPGetHistory : ResponseData_Base{
		public BattleHistoryData[]	history_list;
} // ResponseData_PvPGetHistory

// コイン対戦初期化要求
[Serializable]
public class RequestData_PvPEventInit : RequestData_Base {
} // RequestData_PvPEventInit

// コイン対戦初期化応答
[Serializable]
public class ResponseData_PvPEventInit : ResponseData_Base {
		public bool				event_enable;			// イベント開催中か
		public bool				under_calculation;		// 集計中か
		public PvSUserData		userData;				// ユーザー情報
		public PvSRewardData[]	rewardRankings;			// 報酬情報(ランキング報酬)
		public PvSRewardData[]	rewardGrades;			// 報酬情報(階級報酬)
		public int[]			costs			=null;	// コストラベル
		public int[]			stage_no		=null;	// ステージ番号
} // ResponseData_PvPEventInit

// コイン対戦for ランキング情報要求
[Serializable]
public class RequestData_PvPEventGetRankingList : RequestData_Base {
} // RequestData_PvPEventGetRankingList

// コイン対戦for ランキング情報応答
[Serializable]
public class ResponseData_PvPEventGetRankingList : ResponseData_Base {
		public bool				under_calculation;	// 集計中か
		public PvSUserData[] 	tatalRankingList;	// 世界ランキング情報
		public PvSUserData[]	localRankingList;	// 地域ランキング情報
} // ResponseData_PvPEventGetRankingList

// コイン対戦 部屋を作る 要求
[Serializable]
public class RequestData_PvPEventCreateRoom : RequestData_Base {
		public int event_stage_no; // ステージ番号;
} // RequestData_PvPEventCreateRoom

// コイン対戦 部屋を作る 応答
[Serializable]
public class ResponseData_PvPEventCreateRoom : ResponseData_Base {
		public int	battle_id;
		public PvSUserData[]	entry_users;
} // ResponseData_PvPEventCreateRoom

// 乱入対戦 部屋を作る 要求
[Serializable]
public class RequestData_PvDCreateRoom : RequestData_Base {
		public int	recruit_type;	// 対戦募集タイプ
		public int	rule_type;		// ルールタイプ
		public string	password;	// ルームパスワード
		public int	enemy_id;		// 解説者ID
} // RequestData_PvDCreateRoom

// 乱入対戦 部屋を作る 応答
[Serializable]
public class ResponseData_PvDCreateRoom : ResponseData_Base {
		public int				battle_id;		// バトルID
		public int				enemy_id;		// 解説者ID
		public PvDUserData[]	entry_users;
} // ResponseData_PvDCreateRoom
