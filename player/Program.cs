// The start: a console program that does the host's part, what Unity does when it opens the game. It
// registers the placeholders, loads MainScene and runs frames of 1/60 s, reading one command a line
// from standard input, and prints what the game logs and shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
	const string Help = "commands: down|up|press KEY, click|touch|release PATH, frames N, wait SECONDS, " +
		"send OBJECT METHOD [ARG], device VERSION, language NAME, pause, resume, status, quit";

	static readonly Dictionary<Component, string> texts = new Dictionary<Component, string>();
	static HashSet<string> shown = new HashSet<string>();
	static string lastStatus = "";

	public static int Main(string[] args)
	{
		string data = args.Length > 0 ? args[0] : Host.DataPath;
		Placeholders.Register();
		Host.Reset(data, false);
		Host.OnLog = Console.WriteLine;
		Host.OnText = (c, text) =>
		{
			if (texts.TryGetValue(c, out var old) && old == text) return;
			texts[c] = text;
			Console.WriteLine("[Text] " + PathOf(c.transform) + " = " + text.Replace("\n", " "));
		};
		Console.WriteLine("data folder: " + data);
		Console.WriteLine(Help);
		Host.LoadScene("MainScene");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// A command and its argument, which may hold spaces (object names such as "image (1)").
			var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Console.WriteLine("> " + line.Trim());
			try
			{
				if (!Run(words)) return 0;
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
			{
				Console.WriteLine("? " + Help);
			}
			if (Host.QuitCount > 0)
			{
				Console.WriteLine("[Quit]");
				return 0;
			}
		}
		return 0;
	}

	static bool Run(string[] w)
	{
		switch (w[0])
		{
			case "quit": return false;
			case "down": Host.KeyDown(Key(w[1])); Step(1); break;
			case "up": Host.KeyUp(Key(w[1])); Step(1); break;
			case "press": Host.KeyDown(Key(w[1])); Step(1); Host.KeyUp(Key(w[1])); Step(1); break;
			case "click": PointerInput.Click(Find(w[1])); Step(1); break;
			case "touch": PointerInput.Enter(Find(w[1])); PointerInput.Down(Find(w[1])); Step(1); break;
			case "release": PointerInput.Up(Find(w[1])); PointerInput.Exit(Find(w[1])); Step(1); break;
			case "frames": Step(int.Parse(w[1])); break;
			case "wait": Step((int)Math.Round(float.Parse(w[1]) * 60)); break;
			case "device": AndroidActivity.sysVersion = int.Parse(w[1]); break;
			case "language": Host.SystemLanguage = Enum.Parse<SystemLanguage>(w[1], true); break;
			case "pause": Host.Pause(true); Step(1); break;
			case "resume": Host.Pause(false); Step(1); break;
			case "status": lastStatus = ""; Report(); break;
			case "send":
				// A message from the native side, as UnitySendMessage delivers it to an object by name.
				var words = w[1].Split(' ', 3);
				var target = Find(words[0]);
				words = words.Skip(1).ToArray();
				foreach (var c in target?.GetComponents<MonoBehaviour>() ?? new MonoBehaviour[0])
				{
					if (words.Length > 1) Host.Call(c, words[0], words[1]); else Host.Call(c, words[0]);
				}
				Step(1);
				break;
			default: Console.WriteLine("? " + Help); break;
		}
		return true;
	}

	static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

	static GameObject Find(string path)
	{
		var g = GameObject.Find(path);
		if (g == null) Console.WriteLine("no active object at " + path);
		return g;
	}

	static void Step(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Host.Frame(1 / 60f);
			Report();
		}
	}

	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	/// <summary>Prints popups and messages opened or closed under the canvas, and the hero and room when they change.</summary>
	static void Report()
	{
		var canvas = UnityEngine.Object.FindObjectOfType<Canvas>();
		var now = new HashSet<string>();
		if (canvas != null)
		{
			foreach (Transform t in canvas.transform)
			{
				if (t.name.EndsWith("(Clone)") || t.name == "PopupMap") if (t.gameObject.activeSelf) now.Add(t.name);
			}
		}
		foreach (var n in now.Except(shown)) Console.WriteLine("[Open] " + n);
		foreach (var n in shown.Except(now)) Console.WriteLine("[Closed] " + n);
		shown = now;
		var hero = UnityEngine.Object.FindObjectOfType<Hero>();
		if (hero == null) return;
		var p = hero.transform.position;
		string status = string.Format("[Hero] x={0:F1} y={1:F1} {2}{4}  [Room] {3}", p.x, p.y, hero.getState(), UserInfo.getIns().currentRoom ? UserInfo.getIns().currentRoom.m_info.roomId.ToString() : "none", YUtil.isHeroCanResponse ? "" : " (input locked)");
		if (status != lastStatus) Console.WriteLine(status);
		lastStatus = status;
	}
}
