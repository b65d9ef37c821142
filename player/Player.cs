// Stand-in for the Unity player, the host that starts the game: it registers each scene name of
// SceneName.cs with its scene class, loads the first scene (Title) and runs frames until the game
// quits (or --frames N). Taps come from standard input, one command a line, read between frames:
//   click PATH          sends OnClick to the object at PATH, as a tap does (a UIButton runs its onClick)
//   send PATH METHOD    sends the message METHOD to the object at PATH, as a button wired to it would
//   input PATH TEXT     sets a UIInput's value and fires its events
//   tap X Y             a finger's tap at a screen point, as Input reports it over the next two frames
//                       (the toolkit presses and releases the collider under it: UICamera.ProcessTouches)
//   drag PATH DX DY     drags the scroll view at PATH (or above it) by DX, DY, as a finger does; on a
//                       slider, moves its thumb DX along its bar
//   screen              prints the active objects with their labels' text, sprite names, buttons,
//                       inputs, toggles and sliders
//   frames N            runs N frames, at 30 a second as the game runs
//   quit
// PATH is an object's path from its root (Title/Top/StartButton), the end of one, or a name.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Player
{
	static readonly BlockingCollection<string> s_Commands = new BlockingCollection<string>();

	public static int Main(string[] args)
	{
		int maxFrames = -1;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--frames")
			{
				maxFrames = int.Parse(args[i + 1]);
			}
		}
		RegisterScenes();
		Engine.LoadScene(SceneName.Title);
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				s_Commands.Add(line);
			}
		});
		reader.IsBackground = true;
		reader.Start();
		int frames = 0;
		while (!Engine.IsQuit && (maxFrames < 0 || frames < maxFrames))
		{
			string command;
			if (s_Commands.TryTake(out command, 1000 / 30))
			{
				frames += Execute(command.Trim(), maxFrames < 0 ? int.MaxValue : maxFrames - frames);
				continue;
			}
			Engine.Step();
			frames++;
		}
		return 0;
	}

	/// Registers each name of SceneName.cs with the class named after it ("Quest_Limited" runs QuestScene).
	public static void RegisterScenes()
	{
		// Touches reach the objects under them through the toolkit, as its camera does each frame.
		Engine.InputHandler = UICamera.ProcessTouches;
		Assembly game = typeof(SceneName).Assembly;
		foreach (FieldInfo field in typeof(SceneName).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			string name = (string)field.GetValue(null);
			Type type = game.GetType(name.Split('_')[0] + "Scene");
			if (type == null)
			{
				Console.Error.WriteLine("[player] no scene class for " + name);
				continue;
			}
			Engine.RegisterScene(name, type);
		}
	}

	/// Runs one command; returns the frames it ran.
	public static int Execute(string command, int frameBudget)
	{
		string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return 0;
		}
		GameObject target = words.Length > 1 ? Find(words[1]) : null;
		switch (words[0])
		{
			case "frames":
				int count = Math.Min(int.Parse(words[1]), frameBudget);
				for (int i = 0; i < count && !Engine.IsQuit; i++)
				{
					Engine.Step();
					Thread.Sleep(1000 / 30);
				}
				return count;
			case "click":
				if (Check(target, command))
				{
					target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				}
				return 0;
			case "send":
				if (Check(target, command) && words.Length > 2)
				{
					target.SendMessage(words[2], SendMessageOptions.DontRequireReceiver);
				}
				return 0;
			case "input":
				UIInput input = target != null ? target.GetComponent<UIInput>() : null;
				if (input == null)
				{
					Console.Error.WriteLine("[player] no UIInput at " + (words.Length > 1 ? words[1] : ""));
					return 0;
				}
				input.value = words.Length > 2 ? words[2] : string.Empty;
				input.Submit();
				return 0;
			case "tap":
				string[] point = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Engine.Tap(new Vector2(float.Parse(point[1], CultureInfo.InvariantCulture), float.Parse(point[2], CultureInfo.InvariantCulture)));
				return 0;
			case "drag":
				string[] move = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				UIProgressBar bar = target != null ? target.GetComponent<UIProgressBar>() : null;
				if (bar != null)
				{
					bar.value += float.Parse(move[2], CultureInfo.InvariantCulture) / (bar.foregroundWidget != null ? bar.foregroundWidget.width : 100);
					return 0;
				}
				UIScrollView view = target != null ? target.GetComponentInParent<UIScrollView>() : null;
				if (view == null)
				{
					Console.Error.WriteLine("[player] no scroll view at " + (words.Length > 1 ? words[1] : ""));
					return 0;
				}
				view.Drag(new Vector2(float.Parse(move[2], CultureInfo.InvariantCulture), float.Parse(move[3], CultureInfo.InvariantCulture)));
				return 0;
			case "screen":
				Console.Out.Write(Screen());
				Console.Out.Flush();
				return 0;
			case "quit":
				Application.Quit();
				return 0;
			default:
				Console.Error.WriteLine("[player] unknown command: " + command);
				return 0;
		}
	}

	static bool Check(GameObject target, string command)
	{
		if (target == null)
		{
			Console.Error.WriteLine("[player] no active object for: " + command);
		}
		return target != null;
	}

	/// The active object at a path from its root, at the end of a path, or with a name.
	public static GameObject Find(string path)
	{
		GameObject byName = null;
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (!go.activeInHierarchy)
			{
				continue;
			}
			string full = PathOf(go.transform);
			if (full == path)
			{
				return go;
			}
			if (byName == null && (full.EndsWith("/" + path, StringComparison.Ordinal) || go.name == path))
			{
				byName = go;
			}
		}
		return byName;
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	/// The screen as text: each active object under its parent, with what it shows.
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject go in Engine.SceneObjects())
		{
			if (go.transform.parent == null && go.activeInHierarchy)
			{
				Print(go.transform, 0, text);
			}
		}
		return text.ToString();
	}

	static void Print(Transform t, int depth, StringBuilder text)
	{
		text.Append(' ', depth * 2).Append(t.name);
		foreach (Component c in t.GetComponents<Component>())
		{
			if (c is UILabel label && label.enabled)
			{
				text.Append(" [label \"").Append(label.text).Append("\"]");
			}
			else if (c is UISprite sprite && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
			{
				text.Append(" [sprite ").Append(sprite.spriteName).Append(']');
			}
			else if (c is UIButton button)
			{
				text.Append(button.isEnabled ? " [button]" : " [button disabled]");
			}
			else if (c is UIInput input)
			{
				text.Append(" [input \"").Append(input.value).Append("\"]");
			}
			else if (c is UIToggle toggle)
			{
				text.Append(toggle.value ? " [toggle on]" : " [toggle off]");
			}
			else if (c is UISlider slider)
			{
				text.Append(" [slider ").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture)).Append(']');
			}
		}
		text.Append('\n');
		foreach (Transform child in t)
		{
			if (child.gameObject.activeSelf)
			{
				Print(child, depth + 1, text);
			}
		}
	}
}
