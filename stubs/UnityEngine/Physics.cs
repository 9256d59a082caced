// Stand-in for Unity 4's UnityEngine: simple physics on axis-aligned collider bounds (triggers, collisions, raycasts, CharacterController)
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; } return null; }
		}
		// Axis-aligned world box of a local box (center, size), scaled and rotated with the transform.
		internal Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Transform t = transform;
			Vector3 s = t.lossyScale, e = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
			// Contacts, triggers, raycasts and overlaps use only this enclosing box, so a rotated
			// box reports hits at its corners where Unity's exact shape would not.
			Vector3 r = Abs(t.right) * e.x + Abs(t.up) * e.y + Abs(t.forward) * e.z;
			return new Bounds(t.TransformPoint(center), r * 2f);
		}
		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return WorldBox(center, size); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * r);
			}
		}
	}
	// Its mesh is not modelled: a box of `size` (set by the host, 1 by default) around the transform.
	public class MeshCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return WorldBox(Vector3.zero, size); } }
	}

	public class Rigidbody : Component
	{
		bool sleeping;
		Vector3 velocityValue;
		public Vector3 velocity { get { return velocityValue; } set { velocityValue = value; sleeping = false; } }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		// ForceMode.VelocityChange, the only mode the scripts use.
		public void AddForce(Vector3 force, ForceMode mode) { velocity += force; }
		public void Sleep() { velocityValue = Vector3.zero; sleeping = true; }
		// Moved by its velocity only (no gravity or contact response in this stand-in).
		internal void Integrate(float dt) { if (!isKinematic && !sleeping) transform.position += velocityValue * dt; }
	}

	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		public float stepOffset { get; set; } = 0.3f;
		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		float fallSpeed;

		/// <summary>
		/// The capsule is tested as its axis-aligned box, so it catches on edges that Unity's
		/// rounded capsule would pass.
		/// </summary>
		public override Bounds bounds { get { return WorldBox(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f)); } }

		// Moves by motion; blocked sideways by colliders higher than a step, landing on the top of those below.
		public CollisionFlags Move(Vector3 motion)
		{
			Transform t = transform;
			Vector3 start = t.position;
			collisionFlags = CollisionFlags.None;
			var hits = new List<(Collider, Vector3, Vector3)>();
			t.position = start + motion;
			foreach (Collider other in Physics.Solids(this))
			{
				Bounds me = bounds, ob = other.bounds;
				if (!me.Intersects(ob)) continue;
				float lift = ob.max.y - me.min.y;
				if (lift <= stepOffset + 1e-4f || (motion.y < 0 && lift <= -motion.y + 1e-4f))
				{
					t.position += new Vector3(0, lift, 0);
					collisionFlags |= CollisionFlags.Below;
					hits.Add((other, new Vector3(t.position.x, ob.max.y, t.position.z), Vector3.up));
				}
				else if (motion.y > 0 && me.max.y - ob.min.y <= motion.y + 1e-4f)
				{
					t.position -= new Vector3(0, me.max.y - ob.min.y, 0);
					collisionFlags |= CollisionFlags.Above;
					hits.Add((other, new Vector3(t.position.x, ob.min.y, t.position.z), Vector3.down));
				}
				else
				{
					// A side hit throws away the whole horizontal part of the move rather than
					// sliding along the surface as Unity's controller does, so a diagonal move
					// into a wall stops dead.
					t.position = new Vector3(start.x, t.position.y, start.z);
					collisionFlags |= CollisionFlags.Sides;
					Vector3 p = ob.ClosestPoint(start);
					hits.Add((other, p, (start - p).normalized));
				}
			}
			isGrounded = (collisionFlags & CollisionFlags.Below) != 0;
			foreach (var h in hits)
			{
				var hit = new ControllerColliderHit { controller = this, collider = h.Item1, point = h.Item2, normal = h.Item3,
					moveDirection = motion.normalized, moveLength = motion.magnitude };
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			}
			return collisionFlags;
		}

		// Moves at speed (units/second) sideways, with gravity; returns isGrounded.
		public bool SimpleMove(Vector3 speed)
		{
			fallSpeed = isGrounded ? -1f : fallSpeed + Physics.gravity.y * Time.deltaTime;
			Move(new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime);
			if (isGrounded) fallSpeed = 0;
			return isGrounded;
		}
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();
		internal static void Clear() { contacts.Clear(); }

		internal static List<Collider> AllColliders()
		{
			var list = new List<Collider>();
			foreach (GameObject go in EngineHost.Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Collider col && col.enabled && !c.destroyed) list.Add(col);
			return list;
		}
		// Non-trigger colliders a controller can stand on or be blocked by (not its own hierarchy).
		internal static IEnumerable<Collider> Solids(CharacterController cc)
		{
			Transform root = cc.transform.root;
			return AllColliders().Where(c => !c.isTrigger && c != cc && c.transform.root != root);
		}
		static bool InMask(Collider c, int mask) { return ((1 << c.gameObject.layer) & mask) != 0; }

		// One frame: rigidbodies move by velocity, then overlapping bounds give trigger/collision messages.
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in EngineHost.Live())
				if (go.activeInHierarchy) foreach (Rigidbody rb in go.GetComponents<Rigidbody>()) rb.Integrate(dt);
			List<Collider> all = AllColliders();
			var bounds = all.Select(c => c.bounds).ToArray();
			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j])) continue;
					// Trigger pairs are reported even when neither side has a Rigidbody or
					// CharacterController, whereas Unity needs one of them for trigger messages
					// too.
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && a.attachedRigidbody == null && b.attachedRigidbody == null) continue;   // as in Unity: a Rigidbody takes part
					var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					now[key] = trigger;
				}
			foreach (var pair in now)
			{
				bool stay = contacts.ContainsKey(pair.Key);
				// Solid contacts get only OnCollisionEnter, on their first overlapping frame.
				// Unlike Unity, no OnCollisionStay or OnCollisionExit is ever sent, and the bodies
				// are not pushed apart.
				if (pair.Value) Trigger(pair.Key.Item1, pair.Key.Item2, stay ? "OnTriggerStay" : "OnTriggerEnter");
				else if (!stay) Collide(pair.Key.Item1, pair.Key.Item2);
			}
			// As in Unity 4, no exit message when a side was destroyed, deactivated or its collider disabled.
			var current = new HashSet<Collider>(all);
			foreach (var pair in contacts)
				if (pair.Value && !now.ContainsKey(pair.Key) && current.Contains(pair.Key.Item1) && current.Contains(pair.Key.Item2))
					Trigger(pair.Key.Item1, pair.Key.Item2, "OnTriggerExit");
			contacts = now;
		}

		// Messages reach disabled components too; destroyed or inactive ones drop out.
		static void Trigger(Collider a, Collider b, string message)
		{
			if (a.destroyed || b.destroyed) return;
			EngineHost.Safe(() => a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver));
			ToRigidbody(a, b, message);
			if (a.destroyed || b.destroyed) return;
			EngineHost.Safe(() => b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver));
			ToRigidbody(b, a, message);
		}
		// As in Unity, a Rigidbody on a parent object gets its child colliders' trigger messages too.
		static void ToRigidbody(Collider c, Collider other, string message)
		{
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject && !c.destroyed && !other.destroyed)
				EngineHost.Safe(() => rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver));
		}
		static void Collide(Collider a, Collider b)
		{
			if (a.destroyed || b.destroyed) return;
			Vector3 pa = b.bounds.ClosestPoint(a.bounds.center), pb = a.bounds.ClosestPoint(b.bounds.center);
			EngineHost.Safe(() => a.gameObject.SendMessage("OnCollisionEnter", MakeCollision(b, (pa + pb) * 0.5f), SendMessageOptions.DontRequireReceiver));
			if (a.destroyed || b.destroyed) return;
			EngineHost.Safe(() => b.gameObject.SendMessage("OnCollisionEnter", MakeCollision(a, (pa + pb) * 0.5f), SendMessageOptions.DontRequireReceiver));
		}
		static Collision MakeCollision(Collider other, Vector3 point)
		{
			return new Collision { collider = other, contacts = new[] { new ContactPoint { point = point } } };
		}

		internal static bool RaycastCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Bounds b = c.bounds;
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) return false;
			Vector3 p = ray.GetPoint(d), n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(p[i] - b.min[i]) < 1e-3f) n[i] = -1;
				else if (Math.Abs(p[i] - b.max[i]) < 1e-3f) n[i] = 1;
			}
			hit = new RaycastHit { point = p, distance = d, collider = c, normal = n.normalized };
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in AllColliders())
				if (InMask(c, layerMask) && RaycastCollider(c, ray, distance, out RaycastHit h)) hits.Add(h);
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity,
			int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return AllColliders().Where(c => InMask(c, layerMask) && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			return OverlapSphere(position, radius, layerMask).Length > 0;
		}
	}
}
