// The start: plays the host's part. It registers the scenes and prefabs, then plays a session
// script, one action a line (see README).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	const string DefaultSession = "frames 5\nclick GuestLoginButton\nframes 5\nprint loadedLevel";

	public static void Main(string[] args)
	{
		Register();
		string[] lines = (args.Length > 0 ? File.ReadAllText(args[0]) : DefaultSession).Split('\n')
			.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
		if (lines.Length > 0 && lines[0].StartsWith("scene "))
			Host.LoadFirst(lines[0].Substring(6));
		else
			Host.LoadFirst(0);
		foreach (string line in lines)
		{
			Console.WriteLine("> " + line);
			Play(line);
			if (Host.quitRequested)
			{
				Console.WriteLine("Application.Quit");
				break;
			}
		}
	}

	// The scenes by build index and name, and the prefabs they load.
	public static void Register()
	{
		Host.RegisterScene(0, "Login", LoginScene.Build);
		Host.RegisterScene(1, "Title Menu", TitleMenuScene.Build);
		Host.RegisterScene(2, "MainDesert", RaceScene.Build);
		Host.RegisterScene(3, "Desert", DesertScene.Build);
		Host.RegisterScene(4, "Kongregate", KongregateScene.Build);
		Host.Build(TitleMenuScene.Prefabs);
		Host.Build(RaceScene.Prefabs);
		Host.Build(DesertScene.Prefabs);
	}

	public static void Play(string line)
	{
		string[] w = line.Split(' ', 3);
		string arg = w.Length > 1 ? line.Substring(w[0].Length + 1) : "";
		switch (w[0])
		{
			case "scene": break;
			case "frames": Host.Frames(int.Parse(arg)); break;
			case "wait": Host.Wait(float.Parse(arg)); break;
			case "click": Find(arg)?.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); break;
			case "press": Find(arg)?.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver); break;
			case "release": Find(arg)?.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
			case "keyup": Input.ReleaseKey((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
			case "gui": GUI.QueueClick(arg); break;
			case "type":
				UILabel input = Find(w[1])?.GetComponentInChildren<UILabel>();
				if (input != null) input.text = w.Length > 2 ? w[2] : "";
				break;
			case "print":
				if (arg == "loadedLevel")
				{
					Console.WriteLine("loadedLevel: " + Application.loadedLevel + " " + Application.loadedLevelName);
					break;
				}
				GameObject go = GameObject.Find(arg);
				UILabel label = go != null ? go.GetComponent<UILabel>() : null;
				Console.WriteLine(arg + ": " + (label != null ? "\"" + label.text + "\"" : go != null ? "active" : "not active"));
				break;
			default: Console.WriteLine("unknown action: " + line); break;
		}
	}

	// The active object of that name, as NGUI's camera would hit it.
	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) Console.WriteLine("no active object named " + name);
		return go;
	}
}
