/// <summary>
/// Holds scene names as string constants spelled like their identifiers; Quest, Gacha, GachaMovie,
/// Shop, AppMenu, Formation, PvpMenu, Friend, Title, Tutorial and Mypage equal PrefabName constants
/// of the same name, so each pair compares equal as text.
/// </summary>
public static class SceneName
{
	public const string Title				= "Title";
	public const string Startup				= "Startup";
	public const string Tutorial			= "Tutorial";
	public const string Mypage				= "Mypage";
	public const string Quest				= "Quest";
	public const string Gacha				= "Gacha";
	public const string GachaMovie			= "GachaMovie";
	public const string Shop				= "Shop";
	public const string AppMenu				= "AppMenu";
	public const string Battle				= "Battle";
	public const string Result				= "Result";
	public const string Formation			= "Formation";
	public const string PvpMenu				= "PvpMenu";
	public const string Friend				= "Friend";
	public const string CharaSkillUpMovie	= "CharaSkillUpMovie";
	public const string CharaAwakeMovie		= "CharaAwakeMovie";
	public const string Quest_Limited		= "Quest_Limited";
}
