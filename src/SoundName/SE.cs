/*
 * Holds sound-effect names as string constants, each value spelled exactly like its own
 * identifier, so callers write SoundName.SE.x instead of a raw literal. UserInfoController passes
 * gamemoney_consume and panzersoul_consume to SEPlayer.PlayOneShot this way.
 */
namespace SoundName
{
	/// <summary>
	/// Has only const members, and their values are inlined into calling code at compile time, so
	/// changing a value takes effect only where callers are rebuilt.
	/// </summary>
	public class SE
	{
		public const string achievement = "achievement";
		/// <summary>
		/// Identifier and value are both spelled alart, and callers must use that spelling.
		/// </summary>
		public const string alart = "alart";
		public const string back_return = "back_return";
		public const string button_push = "button_push";
		public const string cancel = "cancel";
		public const string container_open = "container_open";
		public const string count = "count";
		public const string formation_change = "formation_change";
		public const string gamemoney_consume = "gamemoney_consume";
		public const string gasha_door_open = "gasha_door_open";
		public const string gasha_kirakira = "gasha_kirakira";
		public const string heavy_panzer_attack = "heavy_panzer_attack";
		public const string heavy_panzer_hit = "heavy_panzer_hit";
		public const string item_drop = "item_drop";
		public const string leader_skill = "leader_skill";
		public const string light_panzer_attack = "light_panzer_attack";
		public const string light_panzer_hit = "light_panzer_hit";
		public const string lose = "lose";
		public const string middle_panzer_attack = "middle_panzer_attack";
		public const string middle_panzer_hit = "middle_panzer_hit";
		public const string panzer_drive = "panzer_drive";
		public const string panzer_remodel = "panzer_remodel";
		public const string panzer_repair = "panzer_repair";
		public const string panzersoul_buy = "panzersoul_buy";
		public const string panzersoul_consume = "panzersoul_consume";
		public const string parameter_down = "parameter_down";
		public const string parameter_up = "parameter_up";
		public const string pve_start = "pve_start";
		public const string pvp_start = "pvp_start";
		/// <summary>
		/// The three powerup names differ only by their numeric suffix.
		/// </summary>
		public const string skill_powerup_01 = "skill_powerup_01";
		public const string skill_powerup_02 = "skill_powerup_02";
		public const string skill_powerup_03 = "skill_powerup_03";
		public const string swipe = "swipe";
		public const string team_skill = "team_skill";
		public const string time_up = "time_up";
		public const string win = "win";
	}
}
