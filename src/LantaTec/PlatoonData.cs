/*
 * Keeps one platoon as a fixed array of five TeamData created empty, and derives its total cost,
 * flag team and rank from them. Convert rebuilds the teams from a PlatoonServerData by breaking
 * every team up, then looking up each listed tank and crew member by id in the caller's arrays.
 * The getters skip null teams, while Convert expects every element to exist.
 */
using System;

namespace LantaTec
{
	/// <summary>
	/// 小隊(チーム1～5の集まり). クライアントの編成データ.
	/// サーバーの PlatoonServerData から Convert で組み立てる. teamArray の各チームは常に存在する.
	/// </summary>
	[Serializable]
	public class PlatoonData
	{
		/// <summary>
		/// 1小隊のチーム数.
		/// </summary>
		public const int TEAM_MAX = 5;

		/// <summary>
		/// 戦車ランク(ERankPanzer)の各文字ランクの境目. E, D, C, B, A, S の順.
		/// </summary>
		private static readonly int[] RANK_BORDER =
		{
			(int)ERankPanzer.eRankE, (int)ERankPanzer.eRankD, (int)ERankPanzer.eRankC,
			(int)ERankPanzer.eRankB, (int)ERankPanzer.eRankA, (int)ERankPanzer.eRankS,
		};

		public int			platoon_no;			// 小隊番号
		public int			pvp_ai_type;		// PvP時のAIタイプ(EPlatoonAIType)
		public bool			friendly_forces;	// フレンドに貸し出す小隊か
		public TeamData[]	teamArray;			// チーム(番号1～TEAM_MAX)

		public PlatoonData() : this(0)
		{
		}

		/// <summary>
		/// 空のチームを TEAM_MAX 個持つ小隊を作る.
		/// </summary>
		public PlatoonData(int platoon_no)
		{
			this.platoon_no = platoon_no;
			teamArray = new TeamData[TEAM_MAX];
			for (int i = 0; i < TEAM_MAX; i++)
			{
				// Team numbers are 1-based, so index 0 holds team 1, and Convert finds teams by
				// this number.
				teamArray[i] = new TeamData(platoon_no, i + 1);
			}
		}

		/// <summary>
		/// 小隊番号.
		/// </summary>
		public int No { get { return platoon_no; } }

		/// <summary>
		/// フレンドに貸し出す小隊か.
		/// </summary>
		public bool FriendlyForces
		{
			get { return friendly_forces; }
			set { friendly_forces = value; }
		}

		/// <summary>
		/// PvP時のAIタイプ(EPlatoonAIType).
		/// </summary>
		public int AIType { get { return pvp_ai_type; } }

		/// <summary>
		/// 総コスト(各チームのコストの合計).
		/// </summary>
		public int Cost
		{
			get
			{
				int cost = 0;
				foreach (TeamData team in teamArray)
				{
					if (team != null)
					{
						cost += team.Cost;
					}
				}
				return cost;
			}
		}

		/// <summary>
		/// フラッグ車チームの番号. いなければ0.
		/// </summary>
		public int FlagTeamNo
		{
			get
			{
				// Teams are scanned in array order, so if more than one is flagged, the lowest
				// index wins.
				foreach (TeamData team in teamArray)
				{
					if (team != null && team.Flag)
					{
						return team.No;
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// 小隊ランク(ERankPlatoon). 戦車のいるチームの戦車ランクの平均から求める.
		/// 文字ランクの境目の間を3等分し、下から「その文字」「+」「次の文字の-」とする.
		/// 例: 平均が C(300) と B(500) の間の 380 なら Cランク+.
		/// </summary>
		public int Rank
		{
			get
			{
				int total = 0;
				int count = 0;
				foreach (TeamData team in teamArray)
				{
					// Only teams with a tank count, so a platoon with two tanks averages just
					// those two.
					if (team != null && !team.IsEmpty)
					{
						total += team.panzer.data.Rank;
						count++;
					}
				}
				if (count == 0)
				{
					return (int)ERankPlatoon.eRankEMinus;
				}
				float average = (float)total / count;
				int last = RANK_BORDER.Length - 1;
				// Strictly above the S border gives S+, while an average exactly on it falls
				// through to the loop and gives plain S.
				if (average > RANK_BORDER[last])
				{
					return (int)ERankPlatoon.eRankSPlus;
				}
				// Walks the borders from the top down to find the highest one the average reaches.
				// Each letter index i maps to three ERankPlatoon steps added to eRankE.
				for (int i = last; i >= 0; i--)
				{
					if (average < RANK_BORDER[i])
					{
						continue;
					}
					if (i == last)
					{
						return i * 3 + (int)ERankPlatoon.eRankE;
					}
					// rate is how far the average sits between this border and the next, from 0 up
					// to 1. For example, a rate of 0.7 fails both thirds and returns the next
					// letter's minus rank.
					float rate = (average - RANK_BORDER[i]) / (RANK_BORDER[i + 1] - RANK_BORDER[i]);
					if (rate < 1f / 3f)
					{
						return i * 3 + (int)ERankPlatoon.eRankE;
					}
					if (rate < 2f / 3f)
					{
						return i * 3 + (int)ERankPlatoon.eRankEPlus;
					}
					return (i + 1) * 3 + (int)ERankPlatoon.eRankEMinus;
				}
				return (int)ERankPlatoon.eRankEMinus;
			}
		}

		/// <summary>
		/// サーバーの小隊編成から組み立てる. 戦車とキャラは ID で配列から探す.
		/// 小隊番号はコンストラクタで渡したものを使い、見つからない戦車・キャラの枠は空のまま.
		/// </summary>
		public void Convert(PlatoonServerData data, PanzerData[] panzerArray, CharaData[] charaArray)
		{
			int leader_team_no = (data != null && data.leader_team_no > 0) ? data.leader_team_no : 1;
			// Every team is cleared before data is read, so teams missing from the server list end
			// up empty and unflagged. When data is null, all teams do.
			foreach (TeamData team in teamArray)
			{
				team.BreakUp();
				team.platoon_no = platoon_no;
				team.leader_team_no = leader_team_no;
			}
			if (data == null)
			{
				return;
			}
			pvp_ai_type = data.pvp_ai_type;
			if (data.team == null)
			{
				return;
			}

			foreach (TeamServerData server_team in data.team)
			{
				if (server_team == null)
				{
					continue;
				}
				// Teams are matched by number, not position, and a team_no outside 1 to TEAM_MAX
				// is logged and skipped.
				TeamData team = Array.Find(teamArray, x => x.No == server_team.team_no);
				if (team == null)
				{
					CMNDebug.LogWarning("PlatoonData.Convert: team_no " + server_team.team_no + " is out of range");
					continue;
				}
				if (server_team.tank_id != 0 && panzerArray != null)
				{
					// If no tank matches the id, Array.Find returns null and the team keeps no
					// tank.
					team.SetPanzer(Array.Find(panzerArray, x => x != null && x.tank_id == server_team.tank_id));
				}
				if (server_team.crew != null && charaArray != null)
				{
					foreach (TeamCharaServerData crew in server_team.crew)
					{
						CharaData chara = (crew != null) ? Array.Find(charaArray, x => x != null && x.card_id == crew.card_id) : null;
						if (chara == null)
						{
							continue;
						}
						// TakeOnBoard does not set the lock flag, so it is copied afterwards to
						// the slot now holding this same CharaData instance.
						team.TakeOnBoard(chara, crew.seat_type);
						foreach (TeamCharaData slot in team.charaArray)
						{
							if (slot.data == chara)
							{
								slot.lock_recommend = crew.lock_recommend;
							}
						}
					}
				}
				team.Flag = (server_team.team_no == data.flag_team_no);
			}
		}
	}
}
