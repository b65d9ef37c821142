using System;
using LantaTec;

// リザルト初期化要求
[Serializable]
public class RequestData_ResultInit : RequestData_Base {
		public int		battle_id;			// バトルID
		/// <summary>
		/// Sent together with battle_id to select the matching result.
		/// </summary>
		public int		enemy_id;			// 解説者ID
} // RequestData_ResultInit

// リザルト初期化
[Serializable]
public class ResponseData_ResultInit : ResponseData_Base {
	/// <summary>
	/// Before and after snapshots let the result screen show what changed, such as experience
	/// gains.
	/// </summary>
	public PlatoonServerData		before_platoon_data;	// 編成データ
	public CharaData[]				before_chara_data;		// キャラクター設定データ
	public PanzerData[]				before_panzer_data;		// パンツァー設定データ
	
	public PlatoonServerData		after_platoon_data;		// 編成データ
	public CharaData[]				after_chara_data;		// キャラクター設定データ
	public PanzerData[]				after_panzer_data;		// パンツァー設定データ
	
	public ResultCMNData			common_data;			// リザルト 共通データ
	/// <summary>
	/// Only the block for the battle mode played is expected to be filled.
	/// </summary>
	public ResultSingleData			single_data;			// リザルト クエストデータ
	public ResultShadowData			shadow_data;			// リザルト 影武者データ
	public ResultSyncData			sync_data;				// リザルト 同期対戦データ
} // ResponseData_ResultInit
