// Stand-in for NGUI's tweens and layout helpers (UI library, replaced: linear tweens on the frame loop, plain layout).
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mFactor;

	protected abstract void OnUpdate(float factor);

	// Adds the tween to go (or reuses it) and starts it from the start.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.enabled = true;
		return comp;
	}

	// After Begin has set from/to: a zero duration jumps to the end at once.
	protected void BeginDone()
	{
		if (duration > 0f) return;
		mFactor = 1f;
		OnUpdate(1f);
		enabled = false;
	}

	public void ResetToBeginning()
	{
		mFactor = 0f;
		OnUpdate(0f);
	}

	/// <summary>
	/// Plays once with no delay and no loop or ping-pong, and the factor moves linearly. In NGUI's
	/// tweener, the style and animation curve shape each frame's value.
	/// </summary>
	void Update()
	{
		mFactor = duration > 0f ? Mathf.Clamp01(mFactor + Time.deltaTime / duration) : 1f;
		OnUpdate(mFactor);
		if (mFactor == 1f)
		{
			enabled = false;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = null; }
		}
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect Rect { get { UIRect r = GetComponent<UIRect>(); return r != null ? r : GetComponentInChildren<UIRect>(); } }

	public float value
	{
		get { UIRect r = Rect; return r != null ? r.alpha : 1f; }
		set { UIRect r = Rect; if (r != null) r.alpha = value; }
	}

	protected override void OnUpdate(float factor) { value = from + (to - from) * factor; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		comp.BeginDone();
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor) { value = from + (to - from) * factor; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace = false)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = comp.value;
		comp.to = pos;
		comp.BeginDone();
		return comp;
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start() { Reposition(); }

	// Children in name order, one cell apart (rows go down), keeping each child's z.
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform) list.Add(t);
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, 0f - cellHeight * y, z)
				: new Vector3(cellWidth * y, 0f - cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

/// <summary>
/// Does nothing. NGUI's scroll view handles dragging, momentum and clipping of its contents.
/// </summary>
public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;

	/// <summary>
	/// Copies the world position directly. NGUI's UIFollowTarget maps the target through the game
	/// camera's viewport into the UI camera's space.
	/// </summary>
	void LateUpdate() { if (target != null) transform.position = target.position; }
}

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;

	void OnEnable() { Recenter(); }

	// Picks the active child nearest the parent's (the scroll view's) position and moves this object so it sits there.
	public void Recenter()
	{
		Vector3 centre = transform.parent != null ? transform.parent.position : Vector3.zero;
		Transform best = null;
		float bestDist = float.MaxValue;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeSelf) continue;
			float d = Vector3.Distance(t.position, centre);
			if (d < bestDist) { bestDist = d; best = t; }
		}
		if (best == null) return;
		centeredObject = best.gameObject;
		transform.position += centre - best.position;
	}
}
