// Part of the stand-in for the game's server: a PvP room waiting for its players (pvp/CreateRoom).
// It holds the battle id its battle will be opened under once the second player has entered.
using System;
using System.Collections.Generic;

public class ServerRoom
{
	public const int MEMBER_MAX = 2;
	/// <summary>募集の期限 (秒).</summary>
	public const int LIMIT_SEC = 300;

	public int BattleId;
	public int RecruitType;
	public int RuleType;
	public string Password = string.Empty;
	public DateTime Created;

	/// <summary>
	/// The users in the room, the owner first.
	/// </summary>
	public readonly List<uint> Members = new List<uint>();

	/// <summary>
	/// The battle, opened when the room is full (null before).
	/// </summary>
	public ServerBattle Battle;

	/// <summary>
	/// The owner left before the room was full.
	/// </summary>
	public bool Closed = false;

	public uint Owner { get { return Members.Count > 0 ? Members[0] : 0; } }

	public int LeftTime(DateTime now)
	{
		return Math.Max(0, LIMIT_SEC - (int)(now - Created).TotalSeconds);
	}
}
