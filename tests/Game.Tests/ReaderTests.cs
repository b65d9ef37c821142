/*
 * Tests the AI and map readers on files built in memory by MakeFile, checking both the values read
 * and what Unity logged. A log hook added in the constructor and removed in Dispose collects every
 * Error-level message into m_Errors. That lets each test assert that a good file logs nothing and
 * a rejected one logs exactly its expected messages. A refused file is reported both by a null
 * return and by the logged error.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using AI;
using Ionic.Zlib;
using MEMap;
using UnityEngine;
using Xunit;

/// The AI and map readers on files made here: a 16-byte header (ID, version, type at byte 12) and
/// zlib-compressed UTF-8 JSON.
public class ReaderTests : GameTest
{
	/// <summary>
	/// Only LogType.Error entries are kept, so warnings and exceptions never change these counts.
	/// </summary>
	readonly List<string> m_Errors = new List<string>();

	public ReaderTests()
	{
		// xUnit creates a new instance for each test, so each test hooks its own empty list.
		Application.logMessageReceived += OnLog;
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		base.Dispose();
	}

	void OnLog(string text, string stackTrace, LogType type)
	{
		if (type == LogType.Error)
		{
			m_Errors.Add(text);
		}
	}

	/// <summary>
	/// The header is 16 bytes: the id from byte 0, "1.0" from byte 6 and the type at byte 12, with
	/// every other byte left zero. For "MemMap" that would overlap, but "MEMap" is 5 bytes (0–4),
	/// so byte 5 stays zero. An id over 16 bytes makes CopyTo throw.
	/// </summary>
	static byte[] MakeFile(string id, byte type, string json)
	{
		byte[] head = new byte[16];
		Encoding.UTF8.GetBytes(id).CopyTo(head, 0);
		Encoding.UTF8.GetBytes("1.0").CopyTo(head, 6);
		head[12] = type;
		MemoryStream body = new MemoryStream();
		// leaveOpen is true because disposing the ZlibStream writes its last compressed block;
		// body is complete only after this block ends and must stay readable.
		using (ZlibStream zlib = new ZlibStream(body, CompressionMode.Compress, true))
		{
			byte[] text = Encoding.UTF8.GetBytes(json);
			zlib.Write(text, 0, text.Length);
		}
		MemoryStream file = new MemoryStream();
		file.Write(head, 0, head.Length);
		// WriteTo copies the whole buffer whatever body's Position is.
		body.WriteTo(file);
		return file.ToArray();
	}

	/// <summary>
	/// The hexIds are laid out so that cell (x, y) is index y*3+x: (2,0) is the swamp (2) and (1,1)
	/// the rock (3).
	/// </summary>
	const string MapJson = "{\"textureName\":\"map01\",\"size\":{\"x\":3,\"y\":2},"
		+ "\"hexTypes\":[{\"id\":1,\"name\":\"平地\",\"type\":0,\"speed\":0,\"diff_speed\":0},"
		+ "{\"id\":2,\"name\":\"沼\",\"type\":2,\"no_entry\":false,\"speed\":-0.25,\"diff_speed\":-0.5,\"prm_diff_defense\":-10},"
		+ "{\"id\":3,\"name\":\"岩\",\"type\":1,\"no_entry\":true}],"
		+ "\"hexIds\":[1,1,2, 1,3,1]}";

	[Fact]
	public void ReadAIGivesTheParametersOfTheFileAndDefaultsForTheRest()
	{
		AIInfo info = new AIReader().ReadAI(MakeFile("AI", 0, "{\"target_type\":1,\"search_range\":8,\"think_interval\":30}"));

		Assert.NotNull(info);
		Assert.Equal((int)AIInfo.TargetType.WEAK, info.target_type);
		Assert.Equal(8, info.search_range);
		Assert.Equal(30, info.think_interval);
		// defense_range is not in the JSON, so this 3 is the reader's default.
		Assert.Equal(3, info.defense_range);
		Assert.Empty(m_Errors);
	}

	[Fact]
	public void ReadAIOfBrokenJsonLogsAnErrorAndGivesNull()
	{
		Assert.Null(new AIReader().ReadAI(MakeFile("AI", 0, "{\"target_type\":")));
		Assert.Equal(new[] { "ERR : aiFile json errors." }, m_Errors);
	}

	[Fact]
	public void ReadMapGivesTheHexOfEachCell()
	{
		MEMapData map = new MEMapReader().ReadMap(MakeFile("MEMap", (byte)MEMapHeadBinary.TYPE.MAP, MapJson));

		Assert.NotNull(map);
		Assert.Equal("map01", map.textureName);
		Assert.Equal(new Vector2i(3, 2), map.size);
		MEMapHex swamp = map.GetHexInfo(new Vector2i(2, 0));
		Assert.Equal("沼", swamp.name);
		Assert.Equal(-0.5f, swamp.diff_speed);
		Assert.Equal(-10, swamp.prm_diff_defense);
		Assert.True(map.GetHexInfo(new Vector2i(1, 1)).no_entry);
		Assert.Equal(1, map.GetHexInfo(new Vector2i(0, 1)).id);
		// Cells outside the 3×2 grid on either side give null rather than throwing.
		Assert.Null(map.GetHexInfo(new Vector2i(3, 0)));
		Assert.Null(map.GetHexInfo(new Vector2i(0, -1)));
		Assert.Empty(m_Errors);
	}

	[Fact]
	public void ReadMapOfAnotherTypeOrBrokenJsonLogsAnErrorAndGivesNull()
	{
		MEMapReader reader = new MEMapReader();

		// The map JSON is valid; only the header's type byte makes this file fail.
		Assert.Null(reader.ReadMap(MakeFile("MEMap", (byte)MEMapHeadBinary.TYPE.FIRST_POSITION, MapJson)));
		Assert.Null(reader.ReadMap(MakeFile("MEMap", (byte)MEMapHeadBinary.TYPE.MAP, "[1,2")));

		Assert.Equal(2, m_Errors.Count);
		Assert.StartsWith("ERR : タイプが違います。マップデータではありません。", m_Errors[0]);
		Assert.Equal("ERR : マップファイル json errors.", m_Errors[1]);
	}

	[Fact]
	public void ReadFirstPositionGivesThePlacesAndRejectsAMapFile()
	{
		MEMapReader reader = new MEMapReader();
		string json = "{\"pos\":[{\"panzerId\":1,\"hex\":{\"x\":2,\"y\":3},\"dir\":0},{\"panzerId\":10001,\"hex\":{\"x\":9,\"y\":3},\"dir\":3}]}";

		MEMapFirstPositionData place = reader.ReadFirstPosition(MakeFile("MEMap", (byte)MEMapHeadBinary.TYPE.FIRST_POSITION, json));

		Assert.Equal(2, place.pos.Count);
		Assert.Equal(10001, place.pos[1].panzerId);
		Assert.Equal(new Vector2i(9, 3), place.pos[1].hex);
		Assert.Equal(3, place.pos[1].dir);
		Assert.Empty(m_Errors);

		Assert.Null(reader.ReadFirstPosition(MakeFile("MEMap", (byte)MEMapHeadBinary.TYPE.MAP, MapJson)));
		Assert.Single(m_Errors);
		Assert.StartsWith("ERR : タイプが違います。初期配置データではありません。", m_Errors[0]);
	}
}
