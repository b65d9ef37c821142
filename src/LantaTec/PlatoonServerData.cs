using System;

namespace LantaTec
{
	/// <summary>
	/// サーバーとやり取りする小隊編成. 空のチームは team に含まない.
	/// </summary>
	[Serializable]
	public class PlatoonServerData
	{
		public int					platoon_no;			// 小隊番号
		public int					leader_team_no;		// 隊長チームの番号
		public int					flag_team_no;		// フラッグ車チームの番号(0はなし)
		public int					pvp_ai_type;		// PvP時のAIタイプ(EPlatoonAIType)
		public TeamServerData[]		team;				// チーム
	}
}
