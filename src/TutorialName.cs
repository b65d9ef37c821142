/// <summary>
/// Holds tutorial keys as string constants, each value being its identifier in lower case, e.g.
/// FORCED_QUEST_AREA is "forced_quest_area". The keys fall into runs marked by shared prefixes such
/// as battle_first, battle_second and forced_, plus stage names ending in _stage. Being const, each
/// literal is copied into every caller at compile time, so a changed value reaches another assembly
/// only after that assembly is rebuilt.
/// </summary>
public static class TutorialName
{
	/// <summary>
	/// TUTORIAL_TEST1 stands alone; the three BATTLE_DEMO_OPERATION keys after it differ only in
	/// their final digit.
	/// </summary>
	public const string TUTORIAL_TEST1					= "tutorial_test1";
	public const string BATTLE_DEMO_OPERATION1			= "battle_demo_operation1";
	public const string BATTLE_DEMO_OPERATION2			= "battle_demo_operation2";
	public const string BATTLE_DEMO_OPERATION3			= "battle_demo_operation3";
	/// <summary>
	/// STARTUP1 to STARTUP3 differ only in the digit; their values start with "startup", which
	/// differs in case from SceneName.Startup's "Startup", so an ordinal
	/// StartsWith(SceneName.Startup) test does not match them.
	/// </summary>
	public const string STARTUP1						= "startup1";
	public const string STARTUP2						= "startup2";
	public const string STARTUP3						= "startup3";
	/// <summary>
	/// The battle_first keys share that prefix; suffixes such as 1_1 and 2_1 are part of the value,
	/// written with an underscore between the numbers.
	/// </summary>
	public const string BATTLE_FIRST_START				= "battle_first_start";
	public const string BATTLE_FIRST_OPERATION1_1		= "battle_first_operation1_1";
	public const string BATTLE_FIRST_OPERATION1_2		= "battle_first_operation1_2";
	public const string BATTLE_FIRST_OPERATION1_3		= "battle_first_operation1_3";
	public const string BATTLE_FIRST_ACTION1			= "battle_first_action1";
	public const string BATTLE_FIRST_OPERATION2_1		= "battle_first_operation2_1";
	/// <summary>
	/// The battle_second run repeats the shape of battle_first and adds five result keys ending in
	/// _1 to _5; battle_first has no result key here.
	/// </summary>
	public const string BATTLE_SECOND_START				= "battle_second_start";
	public const string BATTLE_SECOND_OPERATION1_1		= "battle_second_operation1_1";
	public const string BATTLE_SECOND_OPERATION1_2		= "battle_second_operation1_2";
	public const string BATTLE_SECOND_OPERATION1_3		= "battle_second_operation1_3";
	public const string BATTLE_SECOND_OPERATION2_1		= "battle_second_operation2_1";
	public const string BATTLE_SECOND_OPERATION2_2		= "battle_second_operation2_2";
	public const string BATTLE_SECOND_RESULT_1			= "battle_second_result_1";
	public const string BATTLE_SECOND_RESULT_2			= "battle_second_result_2";
	public const string BATTLE_SECOND_RESULT_3			= "battle_second_result_3";
	public const string BATTLE_SECOND_RESULT_4			= "battle_second_result_4";
	public const string BATTLE_SECOND_RESULT_5			= "battle_second_result_5";
	/// <summary>
	/// Every forced_ key begins with "forced_"; FORCED_FORMATION_TOP is "forced_formation_top", a
	/// different string from FORMATION_TOP's "formation_top", so the forced and plain forms are
	/// never interchangeable.
	/// </summary>
	public const string FORCED_MYPAGE					= "forced_mypage";
	public const string FORCED_MYPAGE_TO_CHARA_GACHA	= "forced_mypage_to_chara_gacha";
	public const string FORCED_CHARA_GACHA				= "forced_chara_gacha";
	public const string FORCED_CHARA_GACHA_DRAW			= "forced_chara_gacha_draw";
	public const string FORCED_CHARA_GACHA_RESULT		= "forced_chara_gacha_result";
	public const string FORCED_MYPAGE_TO_FORMATION		= "forced_mypage_to_formation";
	public const string FORCED_FORMATION_TOP			= "forced_formation_top";
	public const string FORCED_FORMATION_PLATOON1		= "forced_formation_platoon1";
	public const string FORCED_FORMATION_TEAM1			= "forced_formation_team1";
	public const string FORCED_FORMATION_TEAM2			= "forced_formation_team2";
	public const string FORCED_FORMATION_TEAM3			= "forced_formation_team3";
	public const string FORCED_FORMATION_TEAM4			= "forced_formation_team4";
	public const string FORCED_FORMATION_PLATOON2		= "forced_formation_platoon2";
	public const string FORCED_MYPAGE_TO_QUEST			= "forced_mypage_to_quest";
	public const string FORCED_QUEST_AREA				= "forced_quest_area";
	public const string FORCED_QUEST_STAGE				= "forced_quest_stage";
	public const string FORCED_QUEST_STAGE_DETAIL1		= "forced_quest_stage_detail1";
	public const string FORCED_QUEST_FRIEND				= "forced_quest_friend";
	public const string FORCED_QUEST_STAGE_DETAIL2		= "forced_quest_stage_detail2";
	public const string FORCED_MYPAGE_TO_PANZER_GACHA	= "forced_mypage_to_panzer_gacha";
	public const string FORCED_PANZER_GACHA				= "forced_panzer_gacha";
	public const string FORCED_PANZER_GACHA_DRAW		= "forced_panzer_gacha_draw";
	public const string FORCED_PANZER_GACHA_RESULT		= "forced_panzer_gacha_result";
	/// <summary>
	/// MYPAGE is "mypage", which differs only in case from SceneName.Mypage and PrefabName.Mypage
	/// ("Mypage"); ordinal == treats them as unequal.
	/// </summary>
	public const string MYPAGE							= "mypage";
	
	/// <summary>
	/// These keys carry no forced_ prefix; several match the ends of forced_ keys, e.g.
	/// "quest_area" is the tail of "forced_quest_area", so an EndsWith test would match both.
	/// </summary>
	public const string FORMATION_TOP		= "formation_top";
	public const string FORMATION_TOP_REPAIR= "formation_top_repair";
	public const string PANZER_LIST			= "panzer_list";
	public const string PANZER_PARTS_LIST	= "panzer_parts_list";
	public const string PANZER_REPAIR		= "panzer_repair";
	public const string PANZER_BUY			= "panzer_buy";
	public const string FORMATION_PLATOON	= "formation_platoon";
	public const string FORMATION_TEAM		= "formation_team";
	public const string FORMATION_PANZER	= "formation_panzer";
	public const string FORMATION_CHARA		= "formation_chara";
	public const string CHARACTER_LIST		= "character_list";
	public const string CHARACTER_SKILL_UP	= "character_skill_up";
	public const string CHARACTER_AWAKE		= "character_awake";
	public const string CHARACTER_ALBUM		= "character_album";
	public const string QUEST_AREA			= "quest_area";
	public const string QUEST_STAGE			= "quest_stage";
	public const string QUEST_STAGE_DETAIL	= "quest_stage_detail";
	public const string QUEST_FRIEND		= "quest_friend";
	public const string PVP_TOP				= "pvp_top";
	public const string PVP_TRAINING		= "pvp_training";
	/// <summary>
	/// PVS_OFFICIAL_COMPETITION begins with pvs while its neighbours begin with pvp, so a
	/// StartsWith("pvp") test does not include it.
	/// </summary>
	public const string PVP_CONDITION_SELECT= "pvp_condition_select";
	public const string PVS_OFFICIAL_COMPETITION	= "pvs_official_competition";
	public const string SHOP_TOP			= "shop_top";
	public const string QUEST_EVENT			= "quest_event";

	/// <summary>
	/// These keys lack the first or second word of the battle_first and battle_second runs, so
	/// "battle_operation2_1" shares only "battle_" with "battle_first_operation2_1".
	/// </summary>
	public const string BATTLE_OPERATION2_1 = "battle_operation2_1";
	public const string BATTLE_OPERATION2_2 = "battle_operation2_2";
	public const string BATTLE_OPERATION2_3 = "battle_operation2_3";
	public const string BATTLE_OPERATION3_1	= "battle_operation3_1";
	public const string BATTLE_OPERATION3_2	= "battle_operation3_2";
	
	// ステージスキップ用
	public const string COMMAND_STAGE	= "command_stage";
	/// <summary>
	/// Each key from here to PRAVDA_1_STAGE ends in "_stage", and a digit inside the name, as in
	/// "oarai_1_stage", stays part of the value.
	/// </summary>
	public const string TOPOGRAPHY_STAGE	= "topography_stage";
	public const string TEAM_SKILL_STAGE	= "team_skill_stage";
	public const string PANZER_M_STAGE	= "panzer_m_stage";
	public const string PANZER_L_STAGE	= "panzer_l_stage";
	public const string CITY_AREA_STAGE	= "city_area_stage";
	public const string OARAI_1_STAGE	= "oarai_1_stage";
	public const string WASTELAND_AREA_STAGE	= "wasteland_area_stage";
	public const string GLORIANA_1_STAGE	= "gloriana_1_stage";
	public const string THUNDERS_1_STAGE	= "thunders_1_stage";
	public const string SNOWY_FIELD_STAGE	= "snowy_field_stage";
	public const string PRAVDA_1_STAGE	= "pravda_1_stage";
}
