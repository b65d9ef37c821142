using System;
using System.Collections.Generic;
using System.Reflection;
using DrariLia;
using UnityEngine;
using Xunit;

/// The game started as its players start it: the player's scene registry, the Title scene, taps
/// through the player's commands, the server stand-in in this process and a fresh data folder.
public abstract class PlayerGameTest : ServerGameTest
{
	readonly List<string> m_Exceptions = new List<string>();

	protected PlayerGameTest()
	{
		Application.logMessageReceived += OnLog;
		SaveDataAccessor<SDUserData>.Data = null;
		Player.RegisterScenes();
		Engine.LoadScene(SceneName.Title);
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		SaveDataAccessor<SDUserData>.Data = null;
		base.Dispose();
	}

	void OnLog(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Exception)
		{
			m_Exceptions.Add(condition);
		}
	}

	protected static void Tap(string command)
	{
		Player.Execute(command, 0);
	}

	/// A tap on a button once it shows, where no tutorial mask is up.
	protected static void Click(string path)
	{
		RunUntil(() => Player.Find(path) != null, path);
		Frames(10);
		Assert.False(MaskUp());
		Tap("click " + path);
		Frames(2);
	}

	/// The tutorial's tap mask is up: only its message or what its arrow points at can be tapped.
	protected static bool MaskUp()
	{
		GameObject mask = Player.Find("m_ClickMaskObj");
		return mask != null && mask.GetComponent<UIButton>().isEnabled;
	}

	protected void ReachScene(string name)
	{
		RunUntil(() => Application.loadedLevelName == name && SceneBase.Instance != null && SceneBase.Instance.name == name, "scene " + name);
		Frames(30);
		AssertNoException();
	}

	/// Fails when the game has logged an exception.
	protected void AssertNoException()
	{
		Assert.True(m_Exceptions.Count == 0, string.Join("\n", m_Exceptions));
	}

	protected void StartFromTitle()
	{
		RunUntil(() => Player.Find("m_ButtonStart") != null, "title top");
		Frames(30);
		Tap("click m_ButtonStart");
		ReachScene(SceneName.Startup);
	}

	/// An account on the server, saved on this device as the game saves one: id, pass phrase and
	/// the tutorials read, every one of them (a user who has played before).
	protected ServerAccount SavedUser()
	{
		ServerAccount account;
		lock (Server.State)
		{
			account = Server.State.CreateAccount("Tester", "phrase", string.Empty, "android");
		}
		SaveUser(account.UserId, account.PassPhrase);
		return account;
	}

	static void SaveUser(uint userId, string passPhrase)
	{
		SaveDataAccessor<SDUserData>.Load();
		SDUserData data = SaveDataAccessor<SDUserData>.Data;
		data.user.userID = userId;
		data.user.passPhrase = passPhrase;
		foreach (int tutorial in EveryTutorial())
		{
			data.user.SetTutorialReadFlag(tutorial);
		}
		SaveDataAccessor<SDUserData>.Save();
		SaveDataAccessor<SDUserData>.Data = null;
	}

	/// Every tutorial the game has (TutorialType's numbers).
	protected static IEnumerable<int> EveryTutorial()
	{
		foreach (FieldInfo tutorial in typeof(LantaTec.TutorialType).GetFields())
		{
			yield return (int)tutorial.GetValue(null);
		}
	}

	/// Taps the list row that shows this text, as a player picks an area, a stage or a companion.
	protected static void TapRow(string text)
	{
		RunUntil(() => LabelShowing(text) != null, text);
		Frames(30);
		Transform row = LabelShowing(text).transform;
		while (row.GetComponent<UIButton>() == null)
		{
			row = row.parent;
		}
		Tap("click " + PathOf(row));
		Frames(30);
	}

	protected static UILabel LabelShowing(string text)
	{
		foreach (GameObject go in Engine.SceneObjects())
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && go.activeInHierarchy && label.text == text)
			{
				return label;
			}
		}
		return null;
	}

	protected static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// Reads the tutorial's message to its end and taps to go on.
	protected static void ReadTutorialMessage()
	{
		RunUntil(() => Player.Find("m_ObjTap") != null, "a tutorial message", 10000);
		Tap("click m_ClickMaskObj");
		Frames(2);
	}

	/// Readies each turn of a battle, leaving the tanks to their orders, until the condition holds.
	protected static void ReadyEachTurnUntil(Func<bool> condition, string what)
	{
		RunUntil(() =>
		{
			GameObject ready = Player.Find("m_ReadyButton");
			if (ready != null && ready.GetComponent<UIButton>().isEnabled)
			{
				Tap("click m_ReadyButton");
			}
			return condition();
		}, what, 20000);
	}
}
