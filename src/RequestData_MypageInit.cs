/*
 * Empty request that returns the whole mypage state in one reply. The reply holds user data,
 * presents, tanks, characters, the login bonus, banners, tutorial state and voice. It also holds
 * the same four display flags and two footer badge fields that the front menu reply carries.
 */
using System;
using LantaTec;

// マイページ初期化要求
[Serializable]
public class RequestData_MypageInit : RequestData_Base {
} // RequestData_MypageInit

// マイページ初期化応答
[Serializable]
public class ResponseData_MypageInit : ResponseData_Base {
		public UserParamData		userData;							// ユーザ情報
		public PresentBoxData[]		presentData;						// プレゼントボックス情報
		public PanzerData_Mypage[]	tanks;								// 戦車情報一覧
		public CharaData_Mypage[]	characters;							// キャラクター情報一覧
		public LoginBonusData		loginBonusData;						// ログインボーナス
		public bool					limited_quest_enable	= false;	// 期間限定クエストが表示可能か
		public bool					quest_new_enable		= false;	// クエストに新しい開放情報があるか
		public bool					menuNewEnable			= false;	// モードが選択可能か
		public bool					competition_enable		= false;	// 競技者リクエストボタンが表示可能か
		public FooterGachaBadgeData	gacha_badge_data;					// ガチャフッターバッジデータ
		public FooterFormationBadgeData	formation_badge_data;			// フォーメーションフッターバッジを表示するか
		public BannerData[]			bannerData;							// MyPageバナー
		public PvSResultData		pvsResultData	= null;				// コインデータ
		/// <summary>
		/// Tutorial progress as an int array, null until it is filled.
		/// </summary>
		public int[]				tutorial_state	= null;				// チュートリアル状態
		public SceneVoiceData		voice			= null;				// ボイスデータ
} // ResponseData_MypageInit
