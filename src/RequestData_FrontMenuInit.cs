/*
 * Empty request that returns the front menu state: user data, four display flags that default to
 * false, and badge data for the gacha and formation footers. The mypage init reply carries the
 * same flags and badge fields.
 */
using System;
using LantaTec;

// フロントメニュー初期化要求
[Serializable]
public class RequestData_FrontMenuInit : RequestData_Base {
} // RequestData_FrontMenuInit

// フロントメニュー初期化応答
[Serializable]
public class ResponseData_FrontMenuInit : ResponseData_Base {
		public UserParamData		userData;							// ユーザ情報
		public bool					limited_quest_enable	= false;	// 期間限定クエストが表示可能か
		public bool					quest_new_enable		= false;	// クエストに新しい開放情報があるか
		public bool					menuNewEnable			= false;	// モードが選択可能か
		public bool					competition_enable		= false;	// 競技者リクエストボタンが表示可能か
		public FooterGachaBadgeData	gacha_badge_data;					// ガチャフッターバッジデータ
		public FooterFormationBadgeData	formation_badge_data;			// フォーメーションフッターバッジを表示するか
} // ResponseData_FrontMenuInit
