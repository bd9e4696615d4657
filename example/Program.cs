// The start: plays the host's part. It registers the scenes and prefabs, then plays a session
// script, one action a line (see README).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
			case "pos": // pos NAME: where an object is and how it is turned (and how fast its rigidbody moves)
				Transform t = Find(arg)?.transform;
				if (t != null) Console.WriteLine(arg + " at " + t.position + " turned " + t.eulerAngles + (t.GetComponent<Rigidbody>() is Rigidbody rb ? " moving " + rb.velocity : ""));
				break;
			case "sendnum": // sendnum NAME METHOD NUMBER: a message with a float, as a racer's script would send
				string[] f = line.Split(' ');
				Find(f[1])?.SendMessage(f[2], float.Parse(f[3]));
				break;
			case "pref": PlayerPrefs.SetInt(w[1], int.Parse(w[2])); break; // a saved number, as an earlier run left it
			case "seed": UnityEngine.Random.seed = int.Parse(arg); break; // fixes the random sequence, as a replayed run
			case "join": Console.WriteLine(PhotonNetwork.room == null ? "no room to join" : arg + " joined as player " + PhotonNetwork.AddRemotePlayer(arg).ID); break; // a remote player joins the room
			case "rpc": // rpc PLAYERID NAME METHOD [NUMBER ...]: that remote player's RPC with numbers reaches the object's view
				string[] r = line.Split(' ');
				PhotonNetwork.RemoteRPC(Find(r[2])?.GetComponent<PhotonView>(), r[3], PhotonNetwork.playerList.FirstOrDefault(p => p.ID == int.Parse(r[1])), r.Skip(4).Select(n => n.Contains('.') ? (object)float.Parse(n) : int.Parse(n)).ToArray());
				break;
			case "room": PhotonNetwork.AddRemoteRoom(w[1], 1, 4, new ExitGames.Client.Photon.Hashtable { { "hostName", w[1] }, { "level", int.Parse(w[2]) } }); break;
			case "send": // the web page's SendMessage: send NAME METHOD [ARG]
				string[] m = (w.Length > 2 ? w[2] : "").Split(' ', 2);
				Find(w[1])?.SendMessage(m[0], m.Length > 1 ? m[1] : null, SendMessageOptions.DontRequireReceiver);
				break;
			case "type":
				UILabel input = Find(w[1])?.GetComponentInChildren<UILabel>();
				if (input != null) input.text = w.Length > 2 ? w[2] : "";
				break;
			case "print":
				if (arg == "gui")
				{
					Console.WriteLine("gui: " + string.Join(" | ", GUI.shown).Replace("\n", "; "));
					break;
				}
				if (arg == "loadedLevel")
				{
					Console.WriteLine("loadedLevel: " + Application.loadedLevel + " " + Application.loadedLevelName);
					break;
				}
				GameObject go = GameObject.Find(arg);
				UILabel label = go != null ? go.GetComponent<UILabel>() : null;
				Console.WriteLine(arg + ": " + (label != null ? "\"" + label.text + "\"" : go != null ? "active" : "not active"));
				break;
			case "add": // add NAME TYPE [FIELD=VALUE ...]: a script dropped on an object (a new root if none), its inspector filled before its Awake
				string[] a = line.Split(' ');
				int k = Array.FindIndex(a, s => s.Contains('='));
				if (k < 0) k = a.Length;
				string target = string.Join(" ", a, 1, k - 2);
				Host.Build(() =>
				{
					Component c = (GameObject.Find(target) ?? new GameObject(target)).AddComponent(GameType(a[k - 1]));
					foreach (string[] kv in a.Skip(k).Select(s => s.Split('=', 2))) Set(c, kv[0], Value(Field(c, kv[0]).FieldType, kv[1]));
				});
				break;
			case "field": // field NAME TYPE FIELD: that component's field (or property), as the inspector shows it
				string[] q = line.Split(' ');
				Component shown = Find(string.Join(" ", q, 1, q.Length - 3))?.GetComponent(GameType(q[q.Length - 2]));
				if (shown == null) break;
				object v = Field(shown, q[q.Length - 1])?.GetValue(shown) ?? shown.GetType().GetProperty(q[q.Length - 1])?.GetValue(shown);
				Console.WriteLine(line.Substring(6) + ": " + (v is Array list ? string.Join(", ", list.Cast<object>()) : v));
				break;
			case "point": InputToEvent.Point(Find(arg)); break; // the mouse is over that object
			case "mouse": Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0); break;
			case "mousedown": Input.PressMouseButton(int.Parse(arg)); break;
			case "mouseup": Input.ReleaseMouseButton(int.Parse(arg)); break;
			default: Console.WriteLine("unknown action: " + line); break;
		}
	}

	// The active object of that name, as NGUI's camera would hit it ("NAME#N": the Nth of that name, from 0).
	static GameObject Find(string name)
	{
		int n = name.LastIndexOf('#');
		GameObject go = n < 0 ? GameObject.Find(name) : UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
			.Where(g => g.name == name.Substring(0, n)).ElementAtOrDefault(int.Parse(name.Substring(n + 1)));
		if (go == null) Console.WriteLine("no active object named " + name);
		return go;
	}

	// For the scene builders: an inspector field, private ones too, as the editor sets it.
	public static void Set(object o, string field, object value) => Field(o, field).SetValue(o, value);

	static FieldInfo Field(object o, string field) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

	// A class of the game (or of the engine), by name, as the editor's Add Component lists them.
	static Type GameType(string name) => typeof(Host).Assembly.GetType(name) ?? typeof(Host).Assembly.GetType("UnityEngine." + name);

	// An inspector value: a number, true/false, text, an active object's name (the object, or its component of the field's
	// type), names joined by commas for an array; a GUISkin is a placeholder skin with one custom style.
	static object Value(Type type, string text)
	{
		if (type.IsArray)
		{
			string[] names = text.Split(',');
			Array array = Array.CreateInstance(type.GetElementType(), names.Length);
			for (int i = 0; i < names.Length; i++) array.SetValue(Value(type.GetElementType(), names[i]), i);
			return array;
		}
		if (type == typeof(GUISkin)) return new GUISkin { name = text, customStyles = new[] { new GUIStyle() } };
		if (type == typeof(GameObject)) return Find(text);
		if (typeof(Component).IsAssignableFrom(type)) return Find(text)?.GetComponent(type);
		return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	// For the scene builders: a new object, under parent when one is given.
	public static GameObject Make(string name, GameObject parent = null)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}
}
