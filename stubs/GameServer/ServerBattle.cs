// Part of the stand-in for the game's server: one battle room, kept from its creation to its result:
// the init data it was opened with (answered again on battle/Init and checked by battle/Resume), who
// is ready, the commands sent for each turn, the turns each player has finished and the results.
using System;
using System.Collections.Generic;

public class ServerBattle
{
	public int BattleId;
	public DateTime Created;
	public ServerCatalogue.Stage Stage;

	/// <summary>
	/// The users who play it (an NPC is not one of them).
	/// </summary>
	public readonly List<uint> Players = new List<uint>();

	/// <summary>
	/// What battle/Init answers, made when the room was created.
	/// </summary>
	public ResponseData_BattleInit Init;

	public readonly HashSet<uint> Ready = new HashSet<uint>();

	/// <summary>
	/// The latest turn a command was sent for.
	/// </summary>
	public int Turn = 0;

	/// <summary>
	/// turn -> user -> command.
	/// </summary>
	public readonly Dictionary<int, Dictionary<uint, BattleCommandData>> Commands = new Dictionary<int, Dictionary<uint, BattleCommandData>>();

	/// <summary>
	/// user -> the latest turn that user has finished.
	/// </summary>
	public readonly Dictionary<uint, int> Completed = new Dictionary<uint, int>();

	/// <summary>
	/// user -> sent result (Battle.ResultType).
	/// </summary>
	public readonly Dictionary<uint, int> Results = new Dictionary<uint, int>();

	public int ContinueCount = 0;

	/// <summary>
	/// The companion who lent a tank (0: none) and the friend points taking it gave.
	/// </summary>
	public uint Companion = 0;
	public int FriendPoint = 0;

	/// <summary>
	/// user -> the enemy tanks that user's result reports as destroyed.
	/// </summary>
	public readonly Dictionary<uint, BattleResultDefeatPanzerData[]> Defeats = new Dictionary<uint, BattleResultDefeatPanzerData[]>();

	/// <summary>
	/// user -> the result screen's data, made (and its rewards granted) on the first result/Init.
	/// </summary>
	public readonly Dictionary<uint, ResponseData_ResultInit> ResultData = new Dictionary<uint, ResponseData_ResultInit>();

	/// <summary>
	/// Every player has sent a result.
	/// </summary>
	public bool Finished
	{
		get { return Results.Count >= Players.Count; }
	}

	/// <summary>
	/// The result of a player other than this user who has left (retired or finished), else -1.
	/// </summary>
	public int OpponentResult(uint userId)
	{
		foreach (KeyValuePair<uint, int> result in Results)
		{
			if (result.Key != userId)
			{
				return result.Value;
			}
		}
		return -1;
	}
}
