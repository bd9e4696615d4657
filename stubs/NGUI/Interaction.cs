// Stand-in for NGUI's event delegates, buttons and controls (UI library, replaced: the host sends OnClick/OnPress/OnHover messages).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[Serializable]
	public class Parameter
	{
		public Object obj;
		public Parameter(Object obj) { this.obj = obj; }
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;
	MethodInfo mMethod;
	Callback mCallback;

	// A callback on a MonoBehaviour is kept as target + method (as NGUI serializes it), so a cloned
	// button calls the clone's component.
	public EventDelegate(Callback call)
	{
		target = call.Target as MonoBehaviour;
		if (target == null) { mCallback = call; return; }
		mMethod = call.Method;
		methodName = call.Method.Name;
	}

	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		MethodInfo m = mMethod ?? target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m == null) { Debug.LogError("Could not find method '" + methodName + "' on " + target.GetType()); return false; }
		ParameterInfo[] pi = m.GetParameters();
		if (pi.Length != (parameters == null ? 0 : parameters.Length)) { Debug.LogError("Failed to call " + methodName + ": wrong number of parameters"); return false; }
		object[] args = new object[pi.Length];
		for (int i = 0; i < pi.Length; i++)
		{
			Object o = parameters[i].obj;
			Type t = pi[i].ParameterType;
			if (t == typeof(GameObject) && o is Component) o = ((Component)o).gameObject;
			else if (typeof(Component).IsAssignableFrom(t) && o is GameObject) o = ((GameObject)o).GetComponent(t);
			args[i] = o;
		}
		m.Invoke(target, args);
		return true;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate ed = new EventDelegate(callback);
		foreach (EventDelegate d in list)
			if (ReferenceEquals(d.target, ed.target) && d.methodName == ed.methodName && Equals(d.mCallback, ed.mCallback)) return d;
		list.Add(ed);
		return ed;
	}

	// As in a release player, an exception in one delegate is logged and the rest still run.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
		{
			try { list[i].Execute(); }
			catch (Exception ex) { Debug.LogError((ex.InnerException ?? ex).Message); }
		}
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	[NonSerialized] public VoidDelegate onClick;
	[NonSerialized] public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener l = go.GetComponent<UIEventListener>();
		return l != null ? l : go.AddComponent<UIEventListener>();
	}
}

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	// The widget tinted by the state colours (default: this object's widget).
	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	enum State { Normal, Hover, Pressed, Disabled }
	State mState;
	Color mDefault;
	bool mInit;

	// Taken from the target widget's colour when first needed, as NGUI does.
	public Color defaultColor
	{
		get { Init(); return mDefault; }
		set { Init(); mDefault = value; SetState(mState); }
	}

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null) { col.enabled = value; SetState(value ? State.Normal : State.Disabled); }
			else enabled = value;
		}
	}

	UIWidget Widget
	{
		get { return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>(); }
	}

	void Init()
	{
		if (mInit) return;
		mInit = true;
		UIWidget w = Widget;
		mDefault = w != null ? w.color : Color.white;
	}

	void SetState(State s)
	{
		Init();
		mState = s;
		UIWidget w = Widget;
		if (w != null) w.color = s == State.Hover ? hover : s == State.Pressed ? pressed : s == State.Disabled ? disabledColor : mDefault;
	}

	void Awake() { Init(); }
	void OnDisable() { if (mInit) SetState(State.Normal); }
	void OnHover(bool isOver) { if (isEnabled) SetState(isOver ? State.Hover : State.Normal); }
	void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal); }

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	// Setting a different value runs onChange with current set to this toggle.
	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			UIToggle before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}

	void OnClick() { if (enabled) value = !value; }
}

public class UISlider : MonoBehaviour
{
	float mValue;
	public float value
	{
		get { return mValue; }
		// Only clamps and stores the value. NGUI's slider also runs its onChange delegates and
		// updates its foreground when the value changes.
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIScrollBar : UISlider
{
	/// <summary>
	/// Only stored and never read. NGUI's scroll bar sizes its foreground from this value.
	/// </summary>
	public float barSize = 1f;
}

public class UIPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	void OnClick() { if (enabled) Play(true); }

	// Plays the clip (the engine stand-in only records it); onFinished runs at the start of the next frame.
	public void Play(bool forward)
	{
		Animation anim = target != null ? target : GetComponentInChildren<Animation>();
		if (anim != null)
		{
			if (string.IsNullOrEmpty(clipName)) anim.Play();
			else anim.Play(clipName);
		}
		Host.Later(() => { if (this != null) EventDelegate.Execute(onFinished); });
	}
}

/// <summary>
/// Holds settings only and never scales anything. NGUI's UIButtonScale tweens the target's scale on
/// hover and press.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
}

/// <summary>
/// Holds settings only and never plays the clip. NGUI's UIPlaySound plays it when its trigger, a
/// click by default, fires.
/// </summary>
public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
	public float pitch = 1f;
}
