// Stand-in for UnityEngine's physics (plain: axis-aligned collider boxes, rigidbodies pushed out of overlaps, trigger messages, raycasts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
		FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	/// <summary>
	/// Members are numbered 0 to 3 here; Unity numbers them Force 0, Impulse 1, VelocityChange 2,
	/// Acceleration 5, so casts to or from int differ.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f;
		public bool useGravity = true, isKinematic;
		public RigidbodyConstraints constraints;
		internal Vector3 accel;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public bool freezeRotation
		{
			get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
			set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			if (mode == ForceMode.Force) accel += force / mass;
			else if (mode == ForceMode.Acceleration) accel += force;
			else if (mode == ForceMode.Impulse) velocity += force / mass;
			else velocity += force;
		}

		internal bool Frozen(int axis, bool turn = false) => ((int)constraints & (2 << axis + (turn ? 3 : 0))) != 0;
	}

	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		protected abstract Vector3 LocalCenter { get; }
		protected abstract Vector3 LocalSize { get; }
		protected virtual bool Round => false;

		// World axis-aligned box: the local box scaled and turned by the transform, then boxed again.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale, size = Vector3.Scale(LocalSize, s);
				if (Round) { float m = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Bounds(t.TransformPoint(LocalCenter), LocalSize * m); }
				Vector3 r = t.rotation * new Vector3(size.x, 0, 0), u = t.rotation * new Vector3(0, size.y, 0), f = t.rotation * new Vector3(0, 0, size.z);
				return new Bounds(t.TransformPoint(LocalCenter), new Vector3(Math.Abs(r.x) + Math.Abs(u.x) + Math.Abs(f.x),
					Math.Abs(r.y) + Math.Abs(u.y) + Math.Abs(f.y), Math.Abs(r.z) + Math.Abs(u.z) + Math.Abs(f.z)));
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		protected override Vector3 LocalCenter => center;
		protected override Vector3 LocalSize => size;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		protected override Vector3 LocalCenter => center;
		protected override Vector3 LocalSize => Vector3.one * (2 * radius);
		protected override bool Round => true;
	}

	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f;
		protected override Vector3 LocalCenter => center;
		protected override Vector3 LocalSize => Vector3.one * (2 * radius);
		protected override bool Round => true;
		// Turns per minute of a wheel rolling along the body's forward speed.
		public float rpm
		{
			// Derived from the body's forward speed here; in Unity rpm comes from the wheel's own
			// simulated rotation.
			get
			{
				Rigidbody rb = attachedRigidbody;
				return rb == null ? 0 : Vector3.Dot(rb.velocity, transform.forward) / (2 * Mathf.PI * radius) * 60f;
			}
		}
	}

	/// <summary>
	/// Collision here carries only the other collider; Unity's Collision also gives contact points,
	/// relative velocity and impulse.
	/// </summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody => collider.attachedRigidbody;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>(), triggers = new HashSet<(Collider, Collider)>();
		// The project's layer collision matrix: pairs of layers that never touch.
		static HashSet<(int, int)> ignored = new HashSet<(int, int)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore) ignored.Add((layer1, layer2)); else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
		}

		static bool Ignored(Collider a, Collider b) => ignored.Contains((a.gameObject.layer, b.gameObject.layer)) || ignored.Contains((b.gameObject.layer, a.gameObject.layer));

		static List<Collider> Live()
		{
			var list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.enabled) list.Add(c);
			return list;
		}

		static bool Touch(Bounds a, Bounds b, float eps)
		{
			for (int i = 0; i < 3; i++) if (a.min[i] > b.max[i] + eps || a.max[i] < b.min[i] - eps) return false;
			return true;
		}

		static bool Has(HashSet<(Collider, Collider)> set, Collider a, Collider b) => set.Contains((a, b)) || set.Contains((b, a));

		static void Send(Collider self, string message, object arg)
		{
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Simulate(float dt)
		{
			List<Collider> all = Live();
			var body = new Dictionary<Collider, Rigidbody>();
			foreach (Collider c in all) body[c] = c.attachedRigidbody;
			var touching = new HashSet<(Collider, Collider)>();
			var events = new List<Action>();

			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				Vector3 a = rb.accel;
				rb.accel = Vector3.zero;
				if (rb.isKinematic) continue;
				Vector3 v = rb.velocity + (a + (rb.useGravity ? gravity : Vector3.zero)) * dt;
				for (int i = 0; i < 3; i++) if (rb.Frozen(i)) v[i] = 0;
				rb.transform.position += v * dt;
				Vector3 w = rb.angularVelocity;
				for (int i = 0; i < 3; i++) if (rb.Frozen(i, true)) w[i] = 0;
				if (w != Vector3.zero) rb.transform.rotation = Quaternion.AngleAxis(w.magnitude * Mathf.Rad2Deg * dt, w) * rb.transform.rotation;
				bool rests = false;
				foreach (Collider c in all)
				{
					if (c.isTrigger || body[c] != rb) continue;
					foreach (Collider o in all)
					{
						if (o.isTrigger || body[o] == rb || Ignored(c, o)) continue;
						Bounds cb = c.bounds, ob = o.bounds;
						if (!Touch(cb, ob, 1e-3f)) continue;
						if (!Has(touching, c, o)) touching.Add((c, o));
						if (body[o] != null) continue; // two bodies only report their contact: only the static world pushes
						// A body that came down onto another's top lands on it (so seams between pieces of a floor don't stop it);
						// otherwise push out along the free axis of least penetration. The motion into the surface stops.
						int axis = -1; float push = 0, land = ob.max.y - cb.min.y;
						if (!rb.Frozen(1) && land > 0 && land <= 0.01f - v.y * dt) { axis = 1; push = land; }
						else for (int i = 0; i < 3; i++)
						{
							if (rb.Frozen(i)) continue;
							float up = ob.max[i] - cb.min[i], down = cb.max[i] - ob.min[i];
							float p = up < down ? up : -down;
							if (axis < 0 || Math.Abs(p) < Math.Abs(push)) { axis = i; push = p; }
						}
						if (axis < 0 || Math.Abs(push) <= 0 || !Touch(cb, ob, 0)) continue;
						Vector3 d = Vector3.zero; d[axis] = push;
						rb.transform.position += d;
						if (v[axis] * push < 0) v[axis] = 0;
						rests |= axis == 1 && push > 0;
					}
				}
				// Resting on something, a body free to turn about its x axis tips level onto its base (gravity's torque, plainly).
				Vector3 f = rb.transform.forward;
				f.y = 0;
				if (rests && !rb.Frozen(0, true) && f != Vector3.zero) rb.transform.rotation = Quaternion.Slerp(rb.transform.rotation, Quaternion.LookRotation(f), 10 * dt);
				rb.velocity = v;
			}

			// Only OnCollisionEnter is ever sent here; Unity also sends OnCollisionStay while
			// contact lasts and OnCollisionExit when it ends.
			foreach (var (c, o) in touching)
			{
				if (Has(contacts, c, o)) continue;
				events.Add(() => Send(c, "OnCollisionEnter", new Collision { collider = o }));
				events.Add(() => Send(o, "OnCollisionEnter", new Collision { collider = c }));
			}
			contacts = touching;

			var inside = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger || body[a] == null && body[b] == null || body[a] == body[b] && body[a] != null || a.gameObject == b.gameObject || Ignored(a, b)) continue;
					if (!Touch(a.bounds, b.bounds, 0)) continue;
					inside.Add((a, b));
					string m = Has(triggers, a, b) ? "OnTriggerStay" : "OnTriggerEnter";
					events.Add(() => { Send(a, m, b); Send(b, m, a); });
				}
			// Pairs that separated while both stay live get an exit; a disabled or destroyed side drops silently.
			foreach (var (a, b) in triggers)
				if (!Has(inside, a, b) && body.ContainsKey(a) && body.ContainsKey(b))
					events.Add(() => { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); });
			triggers = inside;

			foreach (Action e in events) e();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(ray, out _, maxDistance, layerMask);

		// Nearest collider box (triggers too) the ray enters within maxDistance; boxes holding the origin are not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			bool found = false;
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (!c.bounds.Slab(ray, out float d, out int axis) || axis < 0 || d > maxDistance || found && d >= hitInfo.distance) continue;
				Vector3 n = Vector3.zero; n[axis] = ray.direction[axis] > 0 ? -1 : 1;
				hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c };
				found = true;
			}
			return found;
		}

		// Colliders whose box comes within radius of the position.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var list = new List<Collider>();
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				Vector3 nearest = Vector3.Max(b.min, Vector3.Min(b.max, position));
				if ((nearest - position).sqrMagnitude <= radius * radius) list.Add(c);
			}
			return list.ToArray();
		}
	}
}
