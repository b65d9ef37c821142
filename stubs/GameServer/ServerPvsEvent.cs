// Part of the stand-in for the game's server: the official match (PvS) event. One event is held from
// the day the server starts: a week of matches against another user's platoon moved by the AI, then a
// day of results. Its small catalogue (schedule, the stages with their entry costs in AP, grades and
// ranking rewards) is here; the standings are computed from the results of the event's battles.
using System;
using System.Collections.Generic;
using LantaTec;

public class ServerPvsEvent
{
	/// <summary>公式戦のステージ: 番号、バトルのステージ、消費弾薬 (AP)、勝利で得る段位ポイント.</summary>
	public class Stage
	{
		public int stage_no;
		public int stage_id;
		public int cost;
		public int win_point;
	}

	/// <summary>段位: 必要ポイント、名前、報酬.</summary>
	public class Grade
	{
		public int point;
		public string name;
		public int item_id;
		public int num;
	}

	/// <summary>ランキング報酬: 順位の範囲と報酬.</summary>
	public class RankingReward
	{
		public int rank_from;
		public int rank_to;
		public int[] item_ids;
		public int[] nums;
	}

	/// <summary>本戦の日数と結果発表の日数.</summary>
	public const int OPEN_DAYS = 7;
	public const int RESULT_DAYS = 1;
	/// <summary>勝利以外で得る段位ポイント.</summary>
	public const int LOSE_POINT = 10;
	/// <summary>ランキングの表示数と、自分の前後に出す数.</summary>
	public const int RANKING_TOP = 100;
	public const int RANKING_AROUND = 5;
	/// <summary>結果の順位と段位を高い方の文字で出す境目.</summary>
	public const int POSITION_BORDER = 3;
	public const int GRADE_BORDER = 3;

	public static readonly Stage[] Stages =
	{
		new Stage { stage_no = 1, stage_id = 1, cost = 5, win_point = 100 },
		new Stage { stage_no = 2, stage_id = 1, cost = 10, win_point = 200 },
	};

	public static readonly Grade[] Grades =
	{
		new Grade { point = 0, name = "二等兵", item_id = ServerCatalogue.ITEM_GAME_MONEY, num = 1000 },
		new Grade { point = 100, name = "一等兵", item_id = ServerCatalogue.ITEM_FREE_STONE, num = 5 },
		new Grade { point = 300, name = "軍曹", item_id = ServerCatalogue.ITEM_GACHA_TICKET, num = 1 },
		new Grade { point = 600, name = "曹長", item_id = ServerCatalogue.ITEM_FREE_STONE, num = 20 },
	};

	public static readonly RankingReward[] RankingRewards =
	{
		new RankingReward { rank_from = 1, rank_to = 1, item_ids = new int[] { ServerCatalogue.ITEM_FREE_STONE, ServerCatalogue.ITEM_GACHA_TICKET }, nums = new int[] { 30, 1 } },
		new RankingReward { rank_from = 2, rank_to = 3, item_ids = new int[] { ServerCatalogue.ITEM_FREE_STONE }, nums = new int[] { 20 } },
		new RankingReward { rank_from = 4, rank_to = 100, item_ids = new int[] { ServerCatalogue.ITEM_GAME_MONEY }, nums = new int[] { 3000 } },
	};

	/// <summary>開催の始まり (サーバーが始まった日).</summary>
	public DateTime Start = DateTime.UtcNow.Date;

	/// <summary>公式戦のバトル: battle id -> 公式戦のステージ.</summary>
	public readonly Dictionary<int, Stage> Battles = new Dictionary<int, Stage>();

	/// <summary>終わった公式戦の結果をマイページで見て、報酬を受け取ったユーザー.</summary>
	public readonly HashSet<uint> Settled = new HashSet<uint>();

	public DateTime OpenEnd { get { return Start.AddDays(OPEN_DAYS); } }

	public DateTime End { get { return OpenEnd.AddDays(RESULT_DAYS); } }

	public bool IsOpen(DateTime now)
	{
		return Start <= now && now < OpenEnd;
	}

	public bool IsEnded(DateTime now)
	{
		return now >= End;
	}

	public static Stage FindStage(int stageNo)
	{
		return Array.Find(Stages, s => s.stage_no == stageNo);
	}

	//----------------------------------------------------------------
	/// <summary>
	/// The event as pvp/Init shows it: its rule and schedule (whole, main and result days), and the
	/// schedule it is in now (none once it has ended).
	/// </summary>
	public PvSEventData EventData(DateTime now)
	{
		PvSEventData data = new PvSEventData();
		data.current_schedule_type = IsOpen(now) ? (int)EPvSScheduleType.eOpen : IsEnded(now) ? (int)EPvSScheduleType.eWhole : (int)EPvSScheduleType.eResult;
		data.under_calculation = false;
		data.rule_type = ServerCatalogue.FindStage(Stages[0].stage_id).rule_type;
		data.cost_limit = 0;
		data.topographical_icon = string.Empty;
		data.schedule = new PvSEventScheduleData[]
		{
			Schedule(EPvSScheduleType.eWhole, Start, End),
			Schedule(EPvSScheduleType.eOpen, Start, OpenEnd),
			Schedule(EPvSScheduleType.eResult, OpenEnd, End),
		};
		return data;
	}

	private static PvSEventScheduleData Schedule(EPvSScheduleType type, DateTime from, DateTime to)
	{
		PvSEventScheduleData schedule = new PvSEventScheduleData();
		schedule.schedule_type = (int)type;
		schedule.start_date = ServerState.UnixTime(from);
		schedule.end_date = ServerState.UnixTime(to);
		return schedule;
	}

	/// <summary>
	/// The standings of every user who has a result of the event (of its battles up to lastBattle):
	/// points, grade, battles and wins, the best first (points, then wins, then the earlier user).
	/// </summary>
	public List<PvSUserData> Ranking(ServerState state, int lastBattle = int.MaxValue)
	{
		Dictionary<uint, PvSUserData> users = new Dictionary<uint, PvSUserData>();
		foreach (KeyValuePair<int, Stage> played in Battles)
		{
			ServerBattle battle;
			if (played.Key > lastBattle || !state.Battles.TryGetValue(played.Key, out battle))
			{
				continue;
			}
			foreach (KeyValuePair<uint, int> result in battle.Results)
			{
				PvSUserData user;
				if (!users.TryGetValue(result.Key, out user))
				{
					user = FriendRoutes.Profile<PvSUserData>(state.Accounts[result.Key]);
					users.Add(result.Key, user);
				}
				bool win = result.Value == (int)Battle.ResultType.Win;
				user.battle_count++;
				user.battle_count_win += win ? 1 : 0;
				user.point += win ? played.Value.win_point : LOSE_POINT;
			}
		}
		List<PvSUserData> ranking = new List<PvSUserData>(users.Values);
		ranking.Sort((a, b) => a.point != b.point ? b.point.CompareTo(a.point)
			: a.battle_count_win != b.battle_count_win ? b.battle_count_win.CompareTo(a.battle_count_win) : a.user_id.CompareTo(b.user_id));
		for (int i = 0; i < ranking.Count; i++)
		{
			ranking[i].ranking_position = i + 1;
			SetGrade(ranking[i]);
		}
		return ranking;
	}

	/// <summary>
	/// The user's standing (after the event's battles up to lastBattle; out of the ranking, with no
	/// battle, when the user has no result yet).
	/// </summary>
	public PvSUserData User(ServerState state, ServerAccount account, int lastBattle = int.MaxValue)
	{
		PvSUserData user = Ranking(state, lastBattle).Find(u => u.user_id == (int)account.UserId);
		if (user == null)
		{
			user = FriendRoutes.Profile<PvSUserData>(account);
			SetGrade(user);
		}
		return user;
	}

	/// <summary>
	/// The result page of one of the event's battles (else null): the points it gave, the user's
	/// standing before it and after it, the grades from the one before to one past the one after
	/// (the lowest first; past the highest grade, one no points reach), and the rewards of the grades
	/// it reached (given with the others once the event has ended).
	/// </summary>
	public ResultShadowData Result(ServerState state, ServerAccount account, int battleId)
	{
		if (!Battles.ContainsKey(battleId))
		{
			return null;
		}
		ResultShadowData data = new ResultShadowData();
		data.event_enable = IsOpen(state.Now);
		data.before_user_data = User(state, account, battleId - 1);
		data.after_user_data = User(state, account, battleId);
		data.get_grade_point = data.after_user_data.point - data.before_user_data.point;
		List<EventRankTableData> table = new List<EventRankTableData>();
		for (int rank = data.before_user_data.event_rank; rank <= data.after_user_data.event_rank + 1; rank++)
		{
			table.Add(new EventRankTableData { event_rank = rank, rank_name = (rank <= Grades.Length) ? Grades[rank - 1].name : string.Empty, point = (rank <= Grades.Length) ? Grades[rank - 1].point : int.MaxValue });
		}
		data.grade_table = table.ToArray();
		List<GradeRewardData> rewards = new List<GradeRewardData>();
		for (int rank = data.before_user_data.event_rank + 1; rank <= data.after_user_data.event_rank; rank++)
		{
			ItemData item = ServerCatalogue.Item(Grades[rank - 1].item_id, Grades[rank - 1].num);
			GradeRewardData reward = new GradeRewardData { event_rank = rank };
			ServerCatalogue.CopyItem(item, reward);
			rewards.Add(reward);
		}
		data.grade_reward = rewards.ToArray();
		return data;
	}

	private static void SetGrade(PvSUserData user)
	{
		int grade = GradeOf(user.point);
		user.event_rank = grade + 1;
		user.rank_name = Grades[grade].name;
		user.point_start = Grades[grade].point;
		user.point_next = (grade + 1 < Grades.Length) ? Grades[grade + 1].point : 0;
	}

	private static int GradeOf(int point)
	{
		int grade = 0;
		while (grade + 1 < Grades.Length && Grades[grade + 1].point <= point)
		{
			grade++;
		}
		return grade;
	}

	public static PvSRewardData[] GradeRewards()
	{
		return Array.ConvertAll(Grades, g => new PvSRewardData { point = g.point, rank_name = g.name, itemDatas = new ItemData[] { ServerCatalogue.Item(g.item_id, g.num) } });
	}

	public static PvSRewardData[] RankingRewardData()
	{
		return Array.ConvertAll(RankingRewards, r => new PvSRewardData { rank_from = r.rank_from, rank_to = r.rank_to, itemDatas = Items(r) });
	}

	private static ItemData[] Items(RankingReward reward)
	{
		ItemData[] items = new ItemData[reward.item_ids.Length];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = ServerCatalogue.Item(reward.item_ids[i], reward.nums[i]);
		}
		return items;
	}

	/// <summary>
	/// Once the event has ended, the first time a user who took part asks: the user's final place and
	/// grade, the ranking reward of that place, and the rewards (the ranking reward and those of every
	/// grade reached) put in the present box. Else null.
	/// </summary>
	public PvSResultData Settle(ServerState state, ServerAccount account)
	{
		if (!IsEnded(state.Now) || Settled.Contains(account.UserId))
		{
			return null;
		}
		PvSUserData user = Ranking(state).Find(u => u.user_id == (int)account.UserId);
		if (user == null)
		{
			return null;
		}
		Settled.Add(account.UserId);

		PvSResultData result = new PvSResultData();
		result.ranking_position = user.ranking_position;
		result.position_border = POSITION_BORDER;
		result.event_rank = user.event_rank;
		result.rank_name = user.rank_name;
		result.rank_border = GRADE_BORDER;
		RankingReward reward = Array.Find(RankingRewards, r => r.rank_from <= user.ranking_position && user.ranking_position <= r.rank_to);
		result.ranking_start = (reward == null) ? user.ranking_position : reward.rank_from;
		result.ranking_end = (reward == null) ? user.ranking_position : reward.rank_to;
		result.reward_list = (reward == null) ? new ItemData[0] : Items(reward);
		foreach (ItemData item in result.reward_list)
		{
			state.AddPresent(account, "運営", "公式戦 ランキング報酬", user.ranking_position + "位の報酬です。", item);
		}
		for (int grade = 0; grade < user.event_rank; grade++)
		{
			state.AddPresent(account, "運営", "公式戦 段位報酬", Grades[grade].name + "の報酬です。", ServerCatalogue.Item(Grades[grade].item_id, Grades[grade].num));
		}
		return result;
	}
}
