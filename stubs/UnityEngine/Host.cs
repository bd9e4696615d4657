// Stand-in for the Unity player loop (scenes, frames, messages, coroutines, Invoke) plus Time, Application, Screen, SystemInfo, WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Host
	{
		internal class Timer { public MonoBehaviour owner; public string method; public double at; public float rate; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Timer> invokes = new List<Timer>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
		static readonly List<Component> pending = new List<Component>();
		static readonly List<Action> later = new List<Action>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static int building;
		static int? levelToLoad;
		internal static int frame;

		public static bool quitRequested { get; internal set; }

		public static void RegisterScene(int index, string name, Action build) => scenes[index] = (name, build);

		// The prefab leaves the scene: no messages, not found, never awoken. Build it inside Host.Build so Awake never runs.
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			foreach (Transform t in prefab.GetComponentsInChildren<Transform>(true))
			{
				t.go.prefab = true;
				objects.Remove(t.go);
			}
			prefabs[path] = prefab;
		}

		// Creates objects as a scene load does: Awake/OnEnable of everything made inside run when it returns.
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { building--; }
			if (building > 0) return;
			Component[] woken = pending.ToArray();
			pending.Clear();
			foreach (Component c in woken)
			{
				c.pending = false;
				if (!c.go.prefab && c.go.activeInHierarchy) Wake(c);
			}
		}

		// The player's first scene (as in Unity, no OnLevelWasLoaded for it).
		public static void LoadFirst(int index) { if (Known(index)) Load(index, false); }
		public static void LoadFirst(string name) { int i = IndexOf(name); if (Known(i, name)) Load(i, false); }
		public static void Later(Action action) => later.Add(action);
		public static void Frames(int n) { for (int i = 0; i < n; i++) Step(); }

		// Frames until that much game time has passed (or as many real seconds while time is stopped).
		public static void Wait(float seconds)
		{
			double end = Time.now + seconds - 1e-6, realEnd = Time.real + seconds - 1e-6;
			while (Time.now < end && (Time.timeScale > 0 || Time.real < realEnd)) Step();
		}

		public static void Step()
		{
			frame++;
			Action[] due = later.ToArray();
			later.Clear();
			foreach (Action a in due) Try(a);
			// Each frame advances game time by exactly 0.02 s times timeScale, so 50 frames make
			// one game second at timeScale 1, unlike Unity, whose deltaTime follows the real time
			// each frame took.
			Time.dt = 0.02f * Time.timeScale;
			Time.now += Time.dt;
			Time.sinceLoad += Time.dt;
			Time.real += 0.02;
			foreach (MonoBehaviour m in Behaviours()) if (Live(m) && !m.started) Begin(m);
			while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-9)
			{
				Time.fixedNow += Time.fixedDeltaTime;
				Time.inFixed = true;
				Pass("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixed = false;
			}
			Pass("Update");
			foreach (Coroutine r in routines.ToArray())
			{
				if (r.done) continue;
				if (r.owner.destroyed) { r.done = true; continue; }
				if (r.frame >= frame || r.wait is WaitForSeconds && Time.now + 1e-6 < r.until || r.wait is WWW w && !w.isDone || r.wait is Coroutine c && !c.done) continue;
				Advance(r);
			}
			routines.RemoveAll(r => r.done);
			foreach (Timer t in invokes.ToArray())
			{
				while (invokes.Contains(t) && t.at <= Time.now + 1e-6)
				{
					if (t.owner.destroyed) { invokes.Remove(t); break; }
					if (t.rate > 0) t.at += t.rate; else invokes.Remove(t);
					if (!Send(t.owner, t.method, null, out _))
					{
						Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
						invokes.Remove(t);
					}
				}
			}
			Pass("LateUpdate");
			// OnGUI runs once per frame here, unlike Unity, which calls it several times a frame,
			// once for each GUI event such as Layout and Repaint.
			Pass("OnGUI");
			GUI.EndPass();
			var dying = doomed.ToArray();
			doomed.Clear();
			foreach (var d in dying) if (d.at <= Time.now + 1e-6) Kill(d.obj); else doomed.Add(d);
			Input.EndFrame();
			PlayerPrefs.Flush();
			if (levelToLoad is int level) { levelToLoad = null; Load(level, true); }
		}

		// Destroys everything at once and clears scenes, prefabs, queues, input and time (for tests).
		public static void Reset()
		{
			foreach (GameObject g in objects.Concat(prefabs.Values))
			{
				g.destroyed = true;
				foreach (Component c in g.comps) c.destroyed = true;
			}
			objects.Clear(); prefabs.Clear(); scenes.Clear(); pending.Clear(); later.Clear();
			routines.Clear(); invokes.Clear(); doomed.Clear();
			building = 0; frame = 0; levelToLoad = null; quitRequested = false;
			Time.now = Time.fixedNow = Time.sinceLoad = Time.real = 0; Time.dt = 0; Time.inFixed = false;
			Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
			Application.loadedLevel = 0; Application.loadedLevelName = "";
			Debug.isDebugBuild = false;
			Input.Reset(); GUI.Reset();
		}

		internal static int IndexOf(string name) => scenes.Where(s => s.Value.name == name).Select(s => s.Key).DefaultIfEmpty(-1).First();
		internal static bool Known(int index, string name = null)
		{
			if (scenes.ContainsKey(index)) return true;
			Debug.LogError("Level '" + (name ?? "") + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
			return false;
		}
		internal static void RequestLoad(int index) => levelToLoad = index;

		static void Load(int index, bool announce)
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.tr.parentT == null && !g.keep) Kill(g);
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].name;
			Time.sinceLoad = 0;
			Build(scenes[index].build);
			if (announce) foreach (MonoBehaviour m in Behaviours()) if (!m.destroyed && m.go.activeInHierarchy) Send(m, "OnLevelWasLoaded", index, out _);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject g in objects.ToArray()) foreach (Component c in g.comps) if (c is MonoBehaviour m) list.Add(m);
			return list;
		}

		static bool Live(MonoBehaviour m) => !m.destroyed && m.awoken && !m.pending && m.enabledF && m.go.activeInHierarchy;
		static void Begin(MonoBehaviour m) { m.started = true; Send(m, "Start", null, out _); }

		static void Pass(string name)
		{
			foreach (MonoBehaviour m in Behaviours())
			{
				if (!Live(m)) continue;
				if (!m.started) Begin(m);
				if (Live(m)) Send(m, name, null, out _);
			}
		}

		static void Try(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

		internal static void Added(Component c)
		{
			if (c.go.prefab) return;
			if (building > 0) { c.pending = true; pending.Add(c); }
			else if (c.go.activeInHierarchy) Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			Call(c, "Awake");
			if (c is Behaviour b && b.enabledF && !c.destroyed && c.go.activeInHierarchy && !b.onEnabled) { b.onEnabled = true; Call(c, "OnEnable"); }
			// As in Unity, what a component destroys of itself in its Awake goes at once: no Start, Update or OnGUI.
			foreach (var d in doomed.ToArray())
				if (d.at <= Time.now + 1e-6 && (d.obj == c || d.obj == c.go)) { doomed.Remove(d); Kill(d.obj); }
		}

		// g's activeInHierarchy changed: wake/enable or disable it and its active children.
		internal static void Propagate(GameObject g, bool on)
		{
			if (g.prefab) return;
			foreach (Component c in g.comps.ToArray())
			{
				if (g.activeInHierarchy != on) return;
				if (c.destroyed || c.pending) continue;
				if (on && !c.awoken) Wake(c);
				else if (c is Behaviour b && b.onEnabled != (on && b.enabledF)) { b.onEnabled = on; Call(c, on ? "OnEnable" : "OnDisable"); }
				if (!on && c is MonoBehaviour m) StopRoutines(m, null);
			}
			foreach (Transform k in g.tr.kids.ToArray()) if (k.go.activeF) Propagate(k.go, on);
		}

		internal static void Kill(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) { g.activeF = false; Propagate(g, false); }
				KillTree(g);
				g.tr.parentT?.kids.Remove(g.tr);
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			else if (o is Component c)
			{
				if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Call(c, "OnDisable"); }
				if (c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}

		static void KillTree(GameObject g)
		{
			foreach (Transform k in g.tr.kids.ToArray()) KillTree(k.go);
			foreach (Component c in g.comps.ToArray()) { if (c.awoken) Call(c, "OnDestroy"); c.destroyed = true; }
			g.destroyed = true;
			objects.Remove(g);
		}

		internal static void Message(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject g in targets.ToArray())
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.comps.ToArray())
						if (c is MonoBehaviour m && !m.destroyed) received |= Send(m, name, value, out _);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void Call(Component c, string name) { if (c is MonoBehaviour m) Send(m, name, null, out _); }

		// Runs the named method (any access, declared anywhere below MonoBehaviour) with 0 or 1 argument; an IEnumerator result runs as a coroutine.
		internal static bool Send(MonoBehaviour m, string name, object arg, out Coroutine co)
		{
			co = null;
			MethodInfo[] ms = Methods(m.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo pick = ms.FirstOrDefault(x => arg != null && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
				?? ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
			ParameterInfo[] ps = pick.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				object result = pick.Invoke(m, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (result is IEnumerator e) co = StartRoutine(m, e, name);
			}
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}

		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo[] ms))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) list.Add(mi);
				methods[(type, name)] = ms = list.ToArray();
			}
			return ms;
		}

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string method)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var r = new Coroutine { owner = owner, e = e, method = method };
			routines.Add(r);
			Advance(r);
			return r;
		}

		static void Advance(Coroutine r)
		{
			bool more;
			try { more = r.e.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); more = false; }
			if (!more) { r.done = true; return; }
			r.wait = r.e.Current;
			r.frame = frame;
			if (r.wait is WaitForSeconds w) r.until = Time.now + w.seconds;
		}

		internal static void StopRoutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine r in routines) if (r.owner == owner && (which == null || which(r))) r.done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator e;
		internal string method;
		internal object wait;
		internal double until;
		internal int frame;
		internal bool done;
	}

	public static class Time
	{
		internal static double now, fixedNow, sinceLoad, real;
		internal static float dt;
		internal static bool inFixed;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime => inFixed ? fixedDeltaTime : dt;
		public static float time => (float)(inFixed ? fixedNow : now);
		public static float timeSinceLevelLoad => (float)sinceLoad;
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// The platform comes from the UNITY_PLATFORM variable and falls back to WebGLPlayer,
		/// unlike Unity, which reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get; internal set; } =
			Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.WebGLPlayer;
		public static string absoluteURL { get; internal set; } = Environment.GetEnvironmentVariable("ABSOLUTE_URL") ?? "";

		// The load happens at the end of the current frame.
		public static void LoadLevel(int index) { if (Host.Known(index)) Host.RequestLoad(index); }
		public static void LoadLevel(string name) { int i = Host.IndexOf(name); if (Host.Known(i, name)) Host.RequestLoad(i); }
		/// <summary>
		/// This only sets Host.quitRequested and the program keeps running until the host acts on
		/// it, unlike Unity, where Quit ends the player.
		/// </summary>
		public static void Quit() => Host.quitRequested = true;
		/// <summary>
		/// The URL is only printed to the console, unlike Unity, which opens it; ExternalCall and
		/// ExternalEval below likewise print instead of running script in the web page.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL(" + url + ")");
		public static void ExternalCall(string functionName, params object[] args) =>
			Console.WriteLine("Application.ExternalCall(" + string.Join(", ", new object[] { functionName }.Concat(args)) + ")");
		public static void ExternalEval(string script) => Console.WriteLine("Application.ExternalEval(" + script + ")");
	}

	public static class Screen
	{
		/// <summary>
		/// Width, height and dpi are fixed starting values that tests may change, unlike Unity,
		/// where they follow the real screen or window.
		/// </summary>
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 600;
		public static float dpi { get; internal set; } = 96f;
		public static bool fullScreen { get; set; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Taken from the DEVICE_ID variable or else the machine name, unlike Unity, which derives
		/// the identifier from the device itself.
		/// </summary>
		public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("DEVICE_ID") ?? Environment.MachineName;
	}

	// Fetches an absolute http(s) URL for real; a relative one resolves against Application.absoluteURL.
	public class WWW
	{
		static readonly HttpClient http = new HttpClient();
		readonly Task<byte[]> task;
		readonly string failure;

		public WWW(string url)
		{
			try
			{
				Uri u = new Uri(url, UriKind.RelativeOrAbsolute);
				if (!u.IsAbsoluteUri || u.Scheme != "http" && u.Scheme != "https")
				{
					if (Application.absoluteURL == "") { failure = "Cannot resolve relative URL '" + url + "': Application.absoluteURL is empty"; return; }
					u = new Uri(new Uri(Application.absoluteURL), url);
				}
				task = http.GetByteArrayAsync(u);
			}
			catch (Exception e) { failure = e.Message; }
		}

		public bool isDone => task == null || task.IsCompleted;
		public string error => task == null ? failure : task.IsFaulted ? task.Exception.InnerException.Message : null;
		public string text => task != null && task.IsCompletedSuccessfully ? Encoding.UTF8.GetString(task.Result) : "";
	}
}
