// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform (plain, in-process).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objName = "";

		public string name
		{
			get => this is Component c ? c.go.objName : objName;
			set { if (this is Component c) c.go.objName = value; else objName = value; }
		}

		public override string ToString() => name + " (" + GetType().FullName + ")";

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			if (a is null || b is null) return (a is null || a.destroyed) && (b is null || b.destroyed);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

		public static Object Instantiate(Object original) => Clone(original, false, default, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, true, position, rotation);

		public static void Destroy(Object obj, float t = 0f) { if (!(obj is null)) Host.doomed.Add((obj, Time.now + t)); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			if (g == null) return;
			while (g.tr.parentT != null) g = g.tr.parentT.go;
			g.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		/// <summary>
		/// Only components are matched, so asking for typeof(GameObject) finds nothing in this
		/// stub, unlike Unity, which returns the active GameObjects for that type.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in Host.objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.comps) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		// Deep copy of a GameObject hierarchy; references into the original hierarchy point at the copy's parts.
		static Object Clone(Object original, bool posed, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				var o = (Object)original.MemberwiseClone();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<(Component from, Component to)>();
			GameObject root = CloneTree(src, null, map, made);
			root.name = src.name + "(Clone)";
			if (posed) { root.tr.position = position; root.tr.rotation = rotation; }
			foreach (var (from, to) in made)
			{
				// Every instance field of the component's own classes is copied, private and
				// [NonSerialized] ones included, unlike Unity, whose Instantiate copies only
				// serialized fields and leaves the rest as the constructor and field initializers
				// set them.
				for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(to, Copy(f.GetValue(from), map));
				if (to is Behaviour b) b.onEnabled = false;
				if (to is MonoBehaviour m) m.started = false;
			}
			foreach (var (_, to) in made) Host.Added(to);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> made)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeF = src.activeF };
			map[src] = g;
			map[src.tr] = g.tr;
			g.tr.lp = src.tr.lp; g.tr.lr = src.tr.lr; g.tr.ls = src.tr.ls;
			if (parent != null) { g.tr.parentT = parent; parent.kids.Add(g.tr); }
			foreach (Component c in src.comps)
			{
				if (c is Transform) continue;
				// The copy is made without running a constructor or field initializers, unlike
				// Unity, where a new component's constructor runs.
				var n = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
				n.go = g;
				g.comps.Add(n);
				map[c] = n;
				made.Add((c, n));
			}
			foreach (Transform k in src.tr.kids) CloneTree(k.go, g.tr, map, made);
			return g;
		}

		// Arrays, lists, dictionaries and [Serializable] game classes are copied, as Unity's serializer does.
		static object Copy(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object u) return map.TryGetValue(u, out object m) ? m : u;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate) return v;
			// Through the map, a plain object reached twice is copied once, so shared and cyclic
			// references stay shared in the clone, unlike Unity's serializer, which writes each
			// reference to a plain serializable class out as a separate value.
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a && a.Rank == 1)
			{
				var n = (Array)a.Clone();
				map[v] = n;
				for (int i = 0; i < n.Length; i++) n.SetValue(Copy(a.GetValue(i), map), i);
				return n;
			}
			// Dictionaries are copied too, unlike Unity's serializer, which does not serialize
			// Dictionary fields, so a Unity clone has them as its constructor and initializers
			// leave them.
			if (t.GetConstructor(Type.EmptyTypes) != null && (v is IList || v is IDictionary))
			{
				object n = Activator.CreateInstance(t);
				map[v] = n;
				if (v is IList l) foreach (object e in l) ((IList)n).Add(Copy(e, map));
				else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)n)[e.Key] = Copy(e.Value, map);
				return n;
			}
			if (GameSerializable(t))
			{
				object n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				for (Type x = t; x != null; x = x.BaseType)
					foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, Copy(f.GetValue(v), map));
				return n;
			}
			return v;
		}

		// A [Serializable] class of the game's own (not the runtime's), which Unity's serializer keeps.
		internal static bool GameSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool activeF = true, prefab, keep;
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when a tag that is not
		/// defined in the project is set or searched for; FindGameObjectsWithTag here simply gives
		/// an empty array for such a tag.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Host.objects.Add(this);
			tr = new Transform { go = this };
			comps.Add(tr);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => activeF;
		public bool activeInHierarchy => activeF && (tr.parentT == null || tr.parentT.go.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeF == value) return;
			bool was = activeInHierarchy;
			activeF = value;
			if (was != activeInHierarchy) Host.Propagate(this, !was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is MonoBehaviour) SerializedDefaults(c);
			c.go = this;
			comps.Add(c);
			Host.Added(c);
			return c;
		}

		// As the inspector does, serialized fields left null start as empty arrays, lists, strings and new serializable objects.
		static void SerializedDefaults(object c)
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized) continue;
					if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft.IsClass && GameSerializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c));
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				list.AddRange(comps.OfType<T>());
				foreach (Transform k in tr.kids) list.AddRange(k.go.GetComponentsInChildren<T>(includeInactive));
			}
			return list.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = tr; t != null; t = t.parentT) { T c = t.go.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			Host.Message(new[] { this }, methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			var up = new List<GameObject>();
			for (Transform t = tr; t != null; t = t.parentT) up.Add(t.go);
			Host.Message(up, methodName, value, options);
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);

		// Active objects only; a path "a/b" walks down from an object named "a" ("/a/b" from a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in Host.objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy || g.name != parts[0] || (name.StartsWith("/") && g.tr.parentT != null)) continue;
				if (parts.Length == 1) return g;
				Transform t = g.tr.Find(parts[1]);
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Host.objects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, pending;

		public GameObject gameObject => go;
		public Transform transform => go.tr;
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, null, options);
	}

	public class Behaviour : Component
	{
		internal bool enabledF = true, onEnabled;

		public bool enabled
		{
			get => enabledF;
			set
			{
				if (enabledF == value) return;
				enabledF = value;
				if (!awoken || pending || destroyed || !go.activeInHierarchy || onEnabled == value) return;
				onEnabled = value;
				Host.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			if (!Host.Send(this, methodName, value, out Coroutine co)) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return co;
		}
		public void StopCoroutine(string methodName) => Host.StopRoutines(this, r => r.method == methodName);
		public void StopCoroutine(IEnumerator routine) => Host.StopRoutines(this, r => r.e == routine);
		public void StopCoroutine(Coroutine routine) => Host.StopRoutines(this, r => r == routine);
		public void StopAllCoroutines() => Host.StopRoutines(this, null);

		public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Timer { owner = this, method = methodName, at = Time.now + time });
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Host.invokes.Add(new Host.Timer { owner = this, method = methodName, at = Time.now + time, rate = repeatRate });
		public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		public bool IsInvoking() => Host.invokes.Any(i => i.owner == this);
		public bool IsInvoking(string methodName) => Host.invokes.Any(i => i.owner == this && i.method == methodName);

		public static void print(object message) => Debug.Log(message);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> kids = new List<Transform>();
		internal Vector3 lp, ls = new Vector3(1, 1, 1);
		internal Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 position
		{
			get => parentT == null ? lp : parentT.TransformPoint(lp);
			set => lp = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? lr : parentT.rotation * lr;
			set => lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		// Keeps the world pose, as in Unity.
		public Transform parent
		{
			get => parentT;
			set
			{
				if (value == parentT) return;
				bool was = go.activeInHierarchy;
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				parentT?.kids.Remove(this);
				parentT = value;
				value?.kids.Add(this);
				position = wp;
				rotation = wr;
				ls = value == null ? ws : Div(ws, value.lossyScale);
				if (was != go.activeInHierarchy) Host.Propagate(go, !was);
			}
		}
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

		// Direct children by name, "a/b" for deeper ones (inactive ones too, as in Unity).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.kids.FirstOrDefault(k => k.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string name) => Find(name);

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p) => Div(Quaternion.Inverse(rotation) * (p - position), lossyScale);

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
		public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
			position += relativeTo == Space.Self ? rotation * translation : translation;

		static Vector3 Div(Vector3 a, Vector3 b) =>
			new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
	}
}
