// Replacement for Holoville HOTween (tweening): To/From tweens of Vector3 and Quaternion (given as euler Vector3) members, run on the frame loop.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only two ease types exist here; the real HOTween offers many more, such as cubic, elastic
	/// and bounce curves.
	/// </summary>
	public enum EaseType { Linear, EaseInOutQuad }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal float delay;
		internal int loops = 1;
		internal EaseType ease = EaseType.Linear;
		internal Action onStart, onComplete;

		public TweenParms Prop(string propName, object endValue) { props.Add(new KeyValuePair<string, object>(propName, endValue)); return this; }
		public TweenParms Delay(float delay) { this.delay = delay; return this; }
		public TweenParms AutoKill(bool active) { return this; } // a finished tween is always removed: nothing here can rewind it
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms Loops(int loops) { this.loops = loops; return this; }
		public TweenParms OnStart(Action function) { onStart = function; return this; }
		public TweenParms OnComplete(Action function) { onComplete = function; return this; }
	}

	public class Tweener
	{
		class Prop { public MemberInfo member; public bool quat; public Vector3 a, b; }

		readonly object target;
		readonly float duration;
		readonly TweenParms p;
		readonly List<Prop> props = new List<Prop>();
		float time;
		bool started, killed;

		internal Tweener(object target, float duration, TweenParms parms, bool from)
		{
			this.target = target; this.duration = duration; p = parms;
			foreach (KeyValuePair<string, object> kv in parms.props) {
				Prop pr = new Prop();
				pr.member = (MemberInfo)target.GetType().GetProperty(kv.Key) ?? target.GetType().GetField(kv.Key);
				object cur = Get(pr.member);
				pr.quat = cur is Quaternion;
				// Only Vector3 and Quaternion members can be tweened here: any other type, such as
				// a float or Color that HOTween itself tweens, throws an InvalidCastException at
				// this cast.
				Vector3 now = pr.quat ? ((Quaternion)cur).eulerAngles : (Vector3)cur, given = (Vector3)kv.Value;
				pr.a = from ? given : now;
				pr.b = from ? now : given;
				if (pr.quat)
					pr.b = pr.a + new Vector3(Wrap(pr.b.x - pr.a.x), Wrap(pr.b.y - pr.a.y), Wrap(pr.b.z - pr.a.z));
				props.Add(pr);
			}
			if (from)
				Apply(0f);
		}

		public void Kill() { killed = true; }

		static float Wrap(float d) { return ((d % 360f) + 540f) % 360f - 180f; }

		object Get(MemberInfo m) { return m is PropertyInfo pi ? pi.GetValue(target) : ((FieldInfo)m).GetValue(target); }

		void Apply(float t)
		{
			foreach (Prop pr in props) {
				Vector3 v = pr.a + (pr.b - pr.a) * t;
				object value = pr.quat ? (object)Quaternion.Euler(v) : v;
				if (pr.member is PropertyInfo pi) pi.SetValue(target, value); else ((FieldInfo)pr.member).SetValue(target, value);
			}
		}

		// Returns true when the tween is over (finished, killed or its target destroyed).
		internal bool Step(float dt)
		{
			if (killed || (target is UnityEngine.Object o && o == null))
				return true;
			time += dt;
			float run = time - p.delay;
			if (run < 0f)
				return false;
			if (!started) {
				started = true;
				if (p.onStart != null) p.onStart();
			}
			int loop = duration > 0f ? (int)(run / duration) : int.MaxValue;
			if (p.loops >= 0 && loop >= Math.Max(1, p.loops)) {
				Apply(1f);
				if (p.onComplete != null) p.onComplete();
				return true;
			}
			float t = (run - loop * duration) / duration;
			Apply(p.ease == EaseType.EaseInOutQuad ? (t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t)) : t);
			return false;
		}
	}

	public static class HOTween
	{
		class Runner : MonoBehaviour
		{
			internal readonly List<Tweener> tweens = new List<Tweener>();

			void Update()
			{
				foreach (Tweener t in tweens.ToArray())
					if (t.Step(Time.deltaTime))
						tweens.Remove(t);
			}
		}

		static Runner runner;

		static Tweener Add(Tweener t)
		{
			if (runner == null) {
				GameObject go = new GameObject("HOTween");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			runner.tweens.Add(t);
			return t;
		}

		public static Tweener To(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, false)); }
		public static Tweener From(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, true)); }
	}
}
