/// <summary>
/// Gathers string constants whose values are spelled exactly like their identifiers, mostly grouped
/// by a shared leading word with blank lines between groups. Because each is const, the compiler
/// copies the literal into every place that uses it, so a changed value reaches another assembly
/// only when that assembly is rebuilt. Several values equal SceneName constants of the same name;
/// the two classes agree by text alone, so editing one side without the other breaks any comparison
/// between them.
/// </summary>
public static class PrefabName
{
	/// <summary>
	/// AppMenu holds the same text as SceneName.AppMenu, and the ordinal == comparison C# uses for
	/// strings treats them as equal, so either works wherever a plain string is expected.
	/// </summary>
	public const string AppMenu 						= "AppMenu";
	public const string AppMenuButton 					= "AppMenuButton";
	public const string AppMenuTop 						= "AppMenuTop";
	/// <summary>
	/// BattleAttackArrow sits with the AppMenu names but begins with Battle, so a
	/// StartsWith("Battle") test picks it up along with the group below.
	/// </summary>
	public const string BattleAttackArrow 				= "BattleAttackArrow";

	/// <summary>
	/// BattleAutoOrderListItem is BattleAutoOrder with ListItem appended, e.g. "BattleAutoOrder" +
	/// "ListItem" equals this constant; the class does not keep that pattern everywhere, as
	/// MypageListItemEvent places ListItem in the middle.
	/// </summary>
	public const string BattleAutoOrder 				= "BattleAutoOrder";
	public const string BattleAutoOrderListItem 		= "BattleAutoOrderListItem";

	/// <summary>
	/// BattleButtonAllready and BattleButtonMenu differ after the shared BattleButton prefix; each
	/// value must stay identical to its identifier letter for letter, since nothing here maps one
	/// spelling to another.
	/// </summary>
	public const string BattleButtonAllready 			= "BattleButtonAllready";
	public const string BattleButtonMenu 				= "BattleButtonMenu";

	public const string BattleButtonMission 			= "BattleButtonMission";
	/// <summary>
	/// BattleCaptainSkillEnemy starts with the full text of BattleCaptainSkill, so a
	/// StartsWith("BattleCaptainSkill") test matches both values, while an exact == test matches
	/// only one.
	/// </summary>
	public const string BattleCaptainSkill 				= "BattleCaptainSkill";
	public const string BattleCaptainSkillEnemy 		= "BattleCaptainSkillEnemy";
	public const string BattleCharaIcon 				= "BattleCharaIcon";
	/// <summary>
	/// BattleCharaIconController extends BattleCharaIcon the same way, so a prefix test on
	/// BattleCharaIcon also catches the controller name.
	/// </summary>
	public const string BattleCharaIconController 		= "BattleCharaIconController";
	public const string BattleContinue 					= "BattleContinue";
	public const string BattleContinueCancel 			= "BattleContinueCancel";
	public const string BattleCountDownTime 			= "BattleCountDownTime";
	public const string BattleCourceArrow 				= "BattleCourceArrow";
	/// <summary>
	/// The two finish names put an underscore before Lose and Win, unlike most values here;
	/// "BattleCutinFinish_" + "Win" gives BattleCutinFinish_Win, while "BattleCutinFinishWin"
	/// matches nothing in this class.
	/// </summary>
	public const string BattleCutinFinish_Lose 			= "BattleCutinFinish_Lose";
	public const string BattleCutinFinish_Win 			= "BattleCutinFinish_Win";
	public const string BattleCutinStartAction 			= "BattleCutinStartAction";
	public const string BattleCutinStartOperation 		= "BattleCutinStartOperation";
	public const string BattleDamagePopup 				= "BattleDamagePopup";
	public const string BattleFontCritical 				= "BattleFontCritical";
	public const string BattleFontMiss 					= "BattleFontMiss";
	public const string BattleGhostPanzer 				= "BattleGhostPanzer";
	public const string BattleHeader 					= "BattleHeader";
	public const string BattleHpGauge 					= "BattleHpGauge";
	public const string BattleMapDetailMenu 			= "BattleMapDetailMenu";

	public const string BattleMapPanel 					= "BattleMapPanel";
	public const string BattleMessageBalloonLarge 		= "BattleMessageBalloonLarge";
	public const string BattleMessageBalloonSmall 		= "BattleMessageBalloonSmall";
	public const string BattleMessageTroubleInfo 		= "BattleMessageTroubleInfo";
	/// <summary>
	/// BattleMessegeLose is a different string from BattleCutinFinish_Lose; the two are not aliases
	/// even though both end in Lose.
	/// </summary>
	public const string BattleMessegeLose 				= "BattleMessegeLose";
	public const string BattleMinimap 					= "BattleMinimap";
	public const string BattleMinimapIcon 				= "BattleMinimapIcon";
	public const string BattleOperationMenu 			= "BattleOperationMenu";
	public const string BattlePanzer 					= "BattlePanzer";
	public const string BattlePauseMenu 				= "BattlePauseMenu";
	public const string BattleReroadGauge 				= "BattleReroadGauge";
	public const string BattleResultWindow 				= "BattleResultWindow";
	public const string BattleStartMissonInfo 			= "BattleStartMissonInfo";
	public const string BattleTargetLock 				= "BattleTargetLock";
	public const string BattleTeamSkill 				= "BattleTeamSkill";
	public const string BattleTransitPoint 				= "BattleTransitPoint";

	/// <summary>
	/// From here to CmnWinPlatoonSelect every value starts with Cmn; CmnAppSystem shares its tail
	/// with DialogAppSystem below, and the prefixes keep the two distinct.
	/// </summary>
	public const string CmnAppSystem 					= "CmnAppSystem";
	public const string CmnArrowDown 					= "CmnArrowDown";
	public const string CmnArrowUp 						= "CmnArrowUp";
	public const string CmnButtonClose 					= "CmnButtonClose";
	public const string CmnButtonCloseWide 				= "CmnButtonCloseWide";
	public const string CmnButtonDecide 				= "CmnButtonDecide";
	public const string CmnButtonNo 					= "CmnButtonNo";
	public const string CmnButtonReturn 				= "CmnButtonReturn";
	/// <summary>
	/// CmnButtonSort, CmnButtonSortL and the later CmnSort are three separate strings;
	/// CmnButtonSort is a prefix of CmnButtonSortL, so only exact comparison tells them apart.
	/// </summary>
	public const string CmnButtonSort 					= "CmnButtonSort";
	public const string CmnButtonSortL 					= "CmnButtonSortL";
	public const string CmnButtonYes 					= "CmnButtonYes";
	public const string CmnCheckBox 					= "CmnCheckBox";
	public const string CmnChrDetailInfo 				= "CmnChrDetailInfo";
	public const string CmnConnecting 					= "CmnConnecting";
	/// <summary>
	/// CmnEffectTouch and CmnTouchEffect further down use the same words in opposite order and are
	/// different strings, so swapping one constant for the other changes the value used.
	/// </summary>
	public const string CmnEffectTouch 					= "CmnEffectTouch";
	public const string CmnEventResult 					= "CmnEventResult";
	public const string CmnFade 						= "CmnFade";
	public const string CmnFooter 						= "CmnFooter";
	public const string CmnGetObject 					= "CmnGetObject";
	public const string CmnGlobal 						= "CmnGlobal";
	public const string CmnHeader 						= "CmnHeader";
	public const string CmnLoginBonus 					= "CmnLoginBonus";
	public const string CmnLoginStamp 					= "CmnLoginStamp";
	/// <summary>
	/// The three CmnMessage values differ only in the last word: Shout, Voice or Whisper.
	/// </summary>
	public const string CmnMessageShout 				= "CmnMessageShout";
	public const string CmnMessageVoice 				= "CmnMessageVoice";
	public const string CmnMessageWhisper 				= "CmnMessageWhisper";
	public const string CmnNoticeExpertUp 				= "CmnNoticeExpertUp";
	public const string CmnNowLoading 					= "CmnNowLoading";
	public const string CmnOperationWait 				= "CmnOperationWait";
	public const string CmnOptionMenu 					= "CmnOptionMenu";
	public const string CmnPanzerAttackRange 			= "CmnPanzerAttackRange";
	public const string CmnPanzerDetailInfo 			= "CmnPanzerDetailInfo";
	public const string CmnPanzerDetailMenu 			= "CmnPanzerDetailMenu";
	/// <summary>
	/// The Cmn prefix is part of this value: PanzerPartsCatalog + "ListItem" gives
	/// "PanzerPartsCatalogListItem", which does not equal CmnPanzerPartsCatalogListItem.
	/// </summary>
	public const string CmnPanzerPartsCatalogListItem 	= "CmnPanzerPartsCatalogListItem";
	public const string CmnProfileWindow 				= "CmnProfileWindow";
	/// <summary>
	/// CmnPvsResultWindow and ResultPvs both contain Pvs but hold unrelated text; neither is
	/// derived from the other.
	/// </summary>
	public const string CmnPvsResultWindow 				= "CmnPvsResultWindow";

	/// <summary>
	/// CmnShopPanzerSoulListItem is CmnShopPanzerSoul with ListItem appended, the same pattern as
	/// BattleAutoOrderListItem.
	/// </summary>
	public const string CmnShopPanzerSoul 				= "CmnShopPanzerSoul";
	public const string CmnShopPanzerSoulListItem 		= "CmnShopPanzerSoulListItem";
	public const string CmnSort 						= "CmnSort";
	public const string CmnTitleMaintenance 			= "CmnTitleMaintenance";
	public const string CmnTouchEffect 					= "CmnTouchEffect";
	public const string CmnTransferCodeInputWindow 		= "CmnTransferCodeInputWindow";
	public const string CmnTransferCodePublishWindow 	= "CmnTransferCodePublishWindow";
	public const string CmnWebInfo 						= "CmnWebInfo";
	public const string CmnWinPlatoonSelect 			= "CmnWinPlatoonSelect";

	/// <summary>
	/// BackGround opens the Dialog run without the Dialog prefix, and its capital G is part of the
	/// value, so "Background" would not compare equal under ordinal ==.
	/// </summary>
	public const string BackGround 						= "BackGround";
	public const string DialogAppSystem 				= "DialogAppSystem";
	public const string DialogSimple 					= "DialogSimple";
	public const string DialogWindowAlert 				= "DialogWindowAlert";
	public const string DialogWindowAttention 			= "DialogWindowAttention";
	public const string DialogWindowClearReward 		= "DialogWindowClearReward";
	/// <summary>
	/// The three frame names differ only in the final letter: L, M or S.
	/// </summary>
	public const string DialogWindowFrameL 				= "DialogWindowFrameL";
	public const string DialogWindowFrameM 				= "DialogWindowFrameM";
	public const string DialogWindowFrameS 				= "DialogWindowFrameS";
	public const string DialogWindowScrollList 			= "DialogWindowScrollList";
	public const string DialogWindowYesNo 				= "DialogWindowYesNo";
	/// <summary>
	/// The ef_ values are the only ones in lower case with underscores and two-digit suffixes;
	/// ef_c_hit_01 and ef_c_hit_02, like the two smoke values, differ only in that suffix.
	/// </summary>
	public const string ef_ba_shot_01 					= "ef_ba_shot_01";
	public const string ef_c_bafu_01 					= "ef_c_bafu_01";
	public const string ef_c_dbafu_01 					= "ef_c_dbafu_01";
	public const string ef_c_flash_01 					= "ef_c_flash_01";
	public const string ef_c_hit_01 					= "ef_c_hit_01";
	public const string ef_c_hit_02 					= "ef_c_hit_02";
	public const string ef_c_smoke_01 					= "ef_c_smoke_01";
	public const string ef_c_smoke_02 					= "ef_c_smoke_02";

	/// <summary>
	/// The Chara values pair a screen name with a list item, e.g. CharaCatalog with
	/// CharaCatalogListItem and CharaAlbum with CharaAlbumListItem, each following the
	/// append-ListItem pattern.
	/// </summary>
	public const string CharaAlbum 						= "CharaAlbum";
	public const string CharaAlbumListItem 				= "CharaAlbumListItem";
	public const string CharaAwakeResult 				= "CharaAwakeResult";
	public const string CharaCatalog 					= "CharaCatalog";
	public const string CharaCatalogListItem 			= "CharaCatalogListItem";
	public const string CharaMaterialSelect 			= "CharaMaterialSelect";
	public const string CharaRegister 					= "CharaRegister";
	public const string CharaRegisterListItem 			= "CharaRegisterListItem";
	public const string CharaSell 						= "CharaSell";
	public const string CharaSkillUpResult 				= "CharaSkillUpResult";
	public const string CharaWindowSkillUpConfirm 		= "CharaWindowSkillUpConfirm";

	/// <summary>
	/// Formation equals SceneName.Formation; FormationTop ("FormationTop") and
	/// TutorialName.FORMATION_TOP ("formation_top") differ in case and underscore, so they never
	/// compare equal.
	/// </summary>
	public const string Formation 						= "Formation";
	public const string FormationCharaComposition 				= "FormationCharaComposition";
	public const string FormationCharaCompositionListItem 		= "FormationCharaCompositionListItem";
	public const string FormationPanzerComposition 				= "FormationPanzerComposition";
	public const string FormationPanzerCompositionListItem 		= "FormationPanzerCompositionListItem";
	public const string FormationPanzerDetailMenu 				= "FormationPanzerDetailMenu";
	public const string FormationPlatoonComposition 			= "FormationPlatoonComposition";
	public const string FormationPlatoonCustom 					= "FormationPlatoonCustom";
	public const string FormationPlatoonCustomListItem	 		= "FormationPlatoonCustomListItem";
	public const string FormationScrollViewPlatoon 				= "FormationScrollViewPlatoon";
	public const string FormationScrollViewTeam 				= "FormationScrollViewTeam";
	public const string FormationTeamComposition 				= "FormationTeamComposition";
	public const string FormationTeamCompositionListItem 		= "FormationTeamCompositionListItem";
	public const string FormationTop	 						= "FormationTop";

	/// <summary>
	/// PanzerCatalogListItem and PanzerRepairFactoryListItem follow the append-ListItem pattern on
	/// PanzerCatalog and PanzerRepairFactory.
	/// </summary>
	public const string PanzerCatalog 					= "PanzerCatalog";
	public const string PanzerCatalogListItem 			= "PanzerCatalogListItem";
	/// <summary>
	/// PanzerFrameBuy and PanzerWindowFrameBuy are separate strings even though both end in
	/// FrameBuy.
	/// </summary>
	public const string PanzerFrameBuy 					= "PanzerFrameBuy";
	public const string PanzerPartsCatalog 				= "PanzerPartsCatalog";
	public const string PanzerPartsChangeCustom 		= "PanzerPartsChangeCustom";
	public const string PanzerRepairFactory 			= "PanzerRepairFactory";
	public const string PanzerRepairFactoryListItem 	= "PanzerRepairFactoryListItem";
	public const string PanzerRepairSelectPanzer 		= "PanzerRepairSelectPanzer";
	public const string PanzerSell 						= "PanzerSell";
	public const string PanzerWindowFrameBuy 			= "PanzerWindowFrameBuy";

	/// <summary>
	/// Friend equals SceneName.Friend and is a prefix of every other value in this run, so only an
	/// exact comparison singles it out.
	/// </summary>
	public const string Friend 				= "Friend";
	public const string FriendCodeSerch 	= "FriendCodeSerch";
	public const string FriendList 			= "FriendList";
	public const string FriendListItem 		= "FriendListItem";
	public const string FriendMenuWindow	 = "FriendMenuWindow";
	public const string FriendTop 			= "FriendTop";

	/// <summary>
	/// Gacha equals SceneName.Gacha and GachaMovie equals SceneName.GachaMovie; GachaButtonListItem
	/// has no GachaButton constant before it, so it is not built from another value here.
	/// </summary>
	public const string Gacha 						= "Gacha";
	public const string GachaButtonGetChrIcon 		= "GachaButtonGetChrIcon";
	public const string GachaButtonListItem 		= "GachaButtonListItem";
	public const string GachaButtonPanzer 			= "GachaButtonPanzer";
	public const string GachaButtonStudent 			= "GachaButtonStudent";
	public const string GachaContent 				= "GachaContent";
	public const string GachaPageListItem 			= "GachaPageListItem";
	public const string GachaResult 				= "GachaResult";
	public const string GachaSelect 				= "GachaSelect";
	public const string GachaTenContinueResult 		= "GachaTenContinueResult";
	public const string GachaTop 					= "GachaTop";
	public const string GachaWindowAccept 			= "GachaWindowAccept";
	public const string GachaMovie 					= "GachaMovie";

	/// <summary>
	/// Mypage equals SceneName.Mypage, while TutorialName.MYPAGE is "mypage"; ordinal == treats
	/// "Mypage" and "mypage" as different strings.
	/// </summary>
	public const string Mypage 					= "Mypage";
	public const string MypageCharacter 		= "MypageCharacter";
	public const string MypageEventBanner 		= "MypageEventBanner";
	public const string MypageGadget 			= "MypageGadget";
	public const string MypageListItemEvent 	= "MypageListItemEvent";
	public const string MypageListItemPresentBox = "MypageListItemPresentBox";
	public const string MypagePanzer 			= "MypagePanzer";
	public const string MypageTop 				= "MypageTop";
	public const string MypageWindowPresentBox 	= "MypageWindowPresentBox";

	/// <summary>
	/// PvpMenu equals SceneName.PvpMenu, and every value below it in this run starts with that
	/// text.
	/// </summary>
	public const string PvpMenu 					= "PvpMenu";

	public const string PvpMenuConsumeMunition 		= "PvpMenuConsumeMunition";
	public const string PvpMenuEventEntrance 		= "PvpMenuEventEntrance";
	public const string PvpMenuGradeReward 			= "PvpMenuGradeReward";
	public const string PvpMenuGradeRewardListItem 	= "PvpMenuGradeRewardListItem";
	public const string PvpMenuListItemCondition 	= "PvpMenuListItemCondition";
	public const string PvpMenuListItemRival 		= "PvpMenuListItemRival";
	public const string PvpMenuRakingListItem 		= "PvpMenuRakingListItem";
	public const string PvpMenuRankingAround 		= "PvpMenuRankingAround";
	public const string PvpMenuRankingReward 		= "PvpMenuRankingReward";
	public const string PvpMenuRankingRewardListItem = "PvpMenuRankingRewardListItem";
	public const string PvpMenuSelectPerson 		= "PvpMenuSelectPerson";
	public const string PvpMenuSelectRival 			= "PvpMenuSelectRival";
	public const string PvpMenuSelectType 			= "PvpMenuSelectType";
	public const string PvpMenuTop 					= "PvpMenuTop";
	public const string PvpMenuVs 					= "PvpMenuVs";
	public const string PvpMenuWindowPassword 		= "PvpMenuWindowPassword";
	public const string PvpMenuWindowSelectCondition = "PvpMenuWindowSelectCondition";
	public const string PvpMenuWindowStageMake 		= "PvpMenuWindowStageMake";

	/// <summary>
	/// Quest equals SceneName.Quest, while SceneName.Quest_Limited has no PrefabName counterpart in
	/// this class.
	/// </summary>
	public const string Quest 					= "Quest";
	public const string QuestAttackRestrict 	= "QuestAttackRestrict";
	public const string QuestListItem 			= "QuestListItem";
	public const string QuestListItemArea 		= "QuestListItemArea";
	public const string QuestListItemFriend 	= "QuestListItemFriend";
	public const string QuestListItemStage 		= "QuestListItemStage";
	public const string QuestSelectFriend 		= "QuestSelectFriend";
	public const string QuestSelectStage 		= "QuestSelectStage";
	public const string QuestStageCheck 		= "QuestStageCheck";
	public const string QuestTop 				= "QuestTop";

	/// <summary>
	/// Each value in this run starts with Result, yet none is exactly "Result", the text of
	/// SceneName.Result, so an exact match against that scene name finds none of them.
	/// </summary>
	public const string ResultCharaInfo 					= "ResultCharaInfo";
	public const string ResultClearReward 					= "ResultClearReward";
	public const string ResultItemListItem 					= "ResultItemListItem";
	public const string ResultLevelUp 						= "ResultLevelUp";
	public const string ResultPlatoonInfo 					= "ResultPlatoonInfo";
	public const string ResultPvs 							= "ResultPvs";
	public const string ResultStudentLvUpInfo 				= "ResultStudentLvUpInfo";
	public const string ResultTrainingReward 				= "ResultTrainingReward";
	public const string ResultTutorialWindow 				= "ResultTutorialWindow";
	public const string ResultWinFriend 					= "ResultWinFriend";
	/// <summary>
	/// Shop equals SceneName.Shop, and ShopTop extends it with Top, the same shape as FormationTop,
	/// GachaTop and QuestTop.
	/// </summary>
	public const string Shop 								= "Shop";
	public const string ShopTop 							= "ShopTop";

	/// <summary>
	/// Title equals SceneName.Title, and TitleTop extends it with Top.
	/// </summary>
	public const string Title 				= "Title";
	public const string TitleTop 			= "TitleTop";

	/// <summary>
	/// Tutorial equals SceneName.Tutorial; TurorialRegister, as it stands, does not begin with the
	/// text "Tutorial", so a StartsWith(Tutorial) test does not match it.
	/// </summary>
	public const string TurorialRegister 	= "TurorialRegister";
	public const string Tutorial 			= "Tutorial";
}
