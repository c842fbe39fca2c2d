// Stand-in for the Unity engine's physics: boxes in world space, gravity, stopping at solid colliders,
// trigger and collision messages, ray and sphere queries. No rotation dynamics, no real physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public struct LayerMask
	{
		static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "" };
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		/// <summary>The game's own layers are numbered from 8 in the order their names are first asked for.</summary>
		public static int NameToLayer(string name)
		{
			lock (_names) {
				int index = _names.IndexOf(name);
				if (index >= 0) return index;
				if (_names.Count >= 32) return -1;
				// Unity's NameToLayer returns -1 for a name not set up in the project's layer
				// settings. Here an unknown name takes the next free number, and -1 comes only
				// once all 32 are in use.
				_names.Add(name);
				return _names.Count - 1;
			}
		}
	}

	public class Collider : Component
	{
		bool _enabled = true;
		public bool isTrigger;

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		public Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		internal bool Solid { get { return !destroyed && _enabled && gameObject.active && (attachedRigidbody == null || attachedRigidbody.detectCollisions); } }

		/// <summary>The box that the collider fills in world space.</summary>
		public Bounds bounds { get { return WorldBox(); } }

		internal virtual Bounds WorldBox()
		{
			Bounds local = LocalBox();
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 e = local.extents;
			var extents = new Vector3(
				Math.Abs(m.m00) * e.x + Math.Abs(m.m01) * e.y + Math.Abs(m.m02) * e.z,
				Math.Abs(m.m10) * e.x + Math.Abs(m.m11) * e.y + Math.Abs(m.m12) * e.z,
				Math.Abs(m.m20) * e.x + Math.Abs(m.m21) * e.y + Math.Abs(m.m22) * e.z);
			return new Bounds(m.MultiplyPoint3x4(local.center), extents * 2);
		}

		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBox() { return new Bounds(center, size); }
	}

	/// <summary>A sphere: its box keeps its size however it is turned.</summary>
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds LocalBox() { return new Bounds(center, Vector3.one * radius * 2); }

		internal override Bounds WorldBox()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Math.Abs(s.x), Mathf.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2);
		}
	}

	/// <summary>An upright capsule: its box is the box round its axis and radius, so turning it about its axis keeps it.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		internal override Bounds LocalBox() { return new Bounds(center, new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2)); }

		internal override Bounds WorldBox()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.z));
			Vector3 axis = transform.up * Mathf.Max(0, height * 0.5f * Math.Abs(s.y) - r);
			var extents = new Vector3(Math.Abs(axis.x) + r, Math.Abs(axis.y) + r, Math.Abs(axis.z) + r);
			return new Bounds(transform.TransformPoint(center), extents * 2);
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true, isKinematic, detectCollisions = true, freezeRotation;
		public float mass = 1, drag, angularDrag = 0.05f, sleepVelocity = 0.14f, sleepAngularVelocity = 0.14f;
		[NoCopy] internal Vector3? moveTo, lastStep;
		/// <summary>
		/// This stub only ever sets _sleeping to false, so IsSleeping always returns false. Unity
		/// puts a body to sleep once it slows below its thresholds.
		/// </summary>
		[NoCopy] bool _sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		/// <summary>
		/// The velocity changes at once, even on a kinematic body, and Step applies it once
		/// isKinematic is cleared. Unity ignores AddForce on a kinematic body and applies forces
		/// during the next simulation step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			_sleeping = false;
			switch (mode) {
				case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		/// <summary>
		/// Unity's default mode for this overload is ForceMode.Force, but this stub applies an
		/// impulse, with no fixedDeltaTime factor and no division by mass. Unity applies the full
		/// force at any distance when the radius is 0. Here the body returns early unless it sits
		/// exactly on the explosion point, and at that point the falloff divides by zero.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius)
		{
			Vector3 away = position - explosionPosition;
			if (away.magnitude > radius) return;
			AddForce(away.normalized * force * (1 - away.magnitude / radius), ForceMode.Impulse);
		}

		public void MovePosition(Vector3 target) { moveTo = target; }
		public void WakeUp() { _sleeping = false; }
		public bool IsSleeping() { return _sleeping; }

		internal Collider[] Colliders { get { return gameObject.GetComponentsInChildren<Collider>().Where(c => c.attachedRigidbody == this).ToArray(); } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = ~(1 << 2);
		const float Skin = 0.001f;
		static readonly HashSet<long> _ignored = new HashSet<long>();
		static HashSet<long> _triggers = new HashSet<long>(), _contacts = new HashSet<long>();
		static readonly Dictionary<int, Collider> _byId = new Dictionary<int, Collider>();

		static long Pair(Collider a, Collider b)
		{
			int x = Math.Min(a.GetInstanceID(), b.GetInstanceID()), y = Math.Max(a.GetInstanceID(), b.GetInstanceID());
			return ((long)x << 32) | (uint)y;
		}

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (a == null || b == null) return;
			if (ignore) _ignored.Add(Pair(a, b));
			else _ignored.Remove(Pair(a, b));
		}

		static List<Collider> _colliders;
		static int _collidersAt = -1;

		static List<Collider> AllColliders()
		{
			if (_collidersAt != Engine.changes) {
				_colliders = Engine.SceneObjects().SelectMany(go => go.GetComponents<Collider>()).ToList();
				_collidersAt = Engine.changes;
			}
			var all = new List<Collider>();
			foreach (Collider c in _colliders) if (c.Solid) all.Add(c);
			return all;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x < b.max.x - Skin && a.max.x > b.min.x + Skin && a.min.y < b.max.y - Skin && a.max.y > b.min.y + Skin && a.min.z < b.max.z - Skin && a.max.z > b.min.z + Skin;
		}

		/// <summary>One fixed step: moves the bodies, stops them at solid colliders, sends collision and trigger messages.</summary>
		internal static void Step(float dt)
		{
			List<Collider> all = AllColliders();
			var boxes = all.ToDictionary(c => c, c => c.bounds);
			var contacts = new HashSet<long>();
			foreach (Rigidbody body in all.Select(c => c.attachedRigidbody).Where(b => b != null).Distinct().ToList()) {
				Collider[] colliders = body.Colliders;
				// The body's boxes follow it when it is put elsewhere.
				void Rebox() { foreach (Collider c in colliders) if (boxes.ContainsKey(c)) boxes[c] = c.bounds; }
				if (body.moveTo.HasValue) {
					body.position = body.moveTo.Value;
					body.moveTo = null;
					Rebox();
				}
				if (body.isKinematic || body.IsSleeping()) {
					body.lastStep = body.position;
					continue;
				}
				if (body.useGravity) body.velocity += gravity * dt;
				if (body.drag > 0) body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
				Collider[] own = colliders.Where(c => !c.isTrigger && c.Solid).ToArray();
				Vector3 velocity = body.velocity;
				// A body put elsewhere by its transform since the last step goes there as if it moved, so it stops
				// at what is solid on the way, as the engine pushes a body back out of what it was put into.
				Vector3 moved = body.lastStep.HasValue ? body.position - body.lastStep.Value : Vector3.zero;
				if (moved != Vector3.zero) {
					body.position = body.lastStep.Value;
					Rebox();
				}
				for (int pass = 0; pass < 6; pass++) {
					int axis = pass % 3;
					int a = axis == 0 ? 1 : axis == 1 ? 0 : 2;
					float delta = pass < 3 ? moved[a] : velocity[a] * dt;
					if (delta == 0) continue;
					foreach (Collider mine in own) {
						Bounds box = boxes[mine];
						foreach (Collider other in all) {
							if (other.isTrigger || other.attachedRigidbody == body || _ignored.Contains(Pair(mine, other))) continue;
							Bounds wall = boxes[other];
							if (!OverlapExcept(box, wall, a)) continue;
							float gap = delta > 0 ? wall.min[a] - box.max[a] : wall.max[a] - box.min[a];
							if (delta > 0 ? gap < -Skin || gap >= delta : gap > Skin || gap <= delta) continue;
							delta = Math.Abs(gap) < Skin ? 0 : gap;
							if (pass >= 3) velocity[a] = 0;
							long pair = Pair(mine, other);
							contacts.Add(pair);
							// Only OnCollisionEnter is sent, once for each pair newly in contact.
							// Unity also sends OnCollisionStay on each step of contact and
							// OnCollisionExit when the pair separates.
							if (!_contacts.Contains(pair)) {
								// Both sides get the moving body's velocity, whatever the other
								// body is doing. Unity's relativeVelocity is the velocity of the
								// two bodies relative to each other.
								Engine.Notify(body.gameObject, "OnCollisionEnter", new Collision { collider = other, relativeVelocity = body.velocity });
								Engine.Notify(other.gameObject, "OnCollisionEnter", new Collision { collider = mine, relativeVelocity = body.velocity });
							}
						}
					}
					Vector3 step = Vector3.zero;
					step[a] = delta;
					body.position += step;
					Rebox();
				}
				body.velocity = velocity;
				body.lastStep = body.position;
				if (body.velocity.magnitude < body.sleepVelocity && body.sleepVelocity > 0 && contacts.Count > 0) body.velocity = Vector3.zero;
			}
			_contacts = contacts;
			Triggers(all, boxes);
		}

		static bool OverlapExcept(Bounds a, Bounds b, int axis)
		{
			for (int i = 0; i < 3; i++)
				if (i != axis && !(a.min[i] < b.max[i] - Skin && a.max[i] > b.min[i] + Skin)) return false;
			return true;
		}

		static void Triggers(List<Collider> all, Dictionary<Collider, Bounds> boxes)
		{
			var now = new HashSet<long>();
			_byId.Clear();
			foreach (Collider c in all) _byId[c.GetInstanceID()] = c;
			foreach (Collider trigger in all.Where(c => c.isTrigger)) {
				foreach (Collider other in all) {
					if (other == trigger || trigger.attachedRigidbody == null && other.attachedRigidbody == null) continue;
					if (other.attachedRigidbody != null && other.attachedRigidbody == trigger.attachedRigidbody) continue;
					if (!Overlap(boxes[trigger], boxes[other])) continue;
					long pair = Pair(trigger, other);
					if (!now.Add(pair)) continue;
					string message = _triggers.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
					Tell(trigger, other, message);
					Tell(other, trigger, message);
				}
			}
			foreach (long gone in _triggers.Where(p => !now.Contains(p))) {
				_byId.TryGetValue((int)(gone >> 32), out Collider a);
				_byId.TryGetValue((int)(uint)gone, out Collider b);
				if (a != null && b != null) {
					Tell(a, b, "OnTriggerExit");
					Tell(b, a, "OnTriggerExit");
				}
			}
			_triggers = now;
		}

		static void Tell(Collider self, Collider other, string message)
		{
			Engine.Notify(self.gameObject, message, other);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) Engine.Notify(body.gameObject, message, other);
		}

		static IEnumerable<RaycastHit> Hits(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			direction = direction.normalized;
			foreach (Collider c in AllColliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				// Because enter starts at 0, an origin inside a box still gives a hit at distance
				// 0, with a zero normal if no slab entry lies ahead. Unity's raycasts do not
				// detect colliders that contain the ray's origin.
				float enter = 0, exit = distance;
				int hitAxis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++) {
					if (Math.Abs(direction[i]) < 1e-6f) {
						if (origin[i] < b.min[i] || origin[i] > b.max[i]) miss = true;
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / direction[i], t2 = (b.max[i] - origin[i]) / direction[i];
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > enter) { enter = t1; hitAxis = i; }
					exit = Math.Min(exit, t2);
					if (enter > exit) miss = true;
				}
				if (miss) continue;
				Vector3 normal = Vector3.zero;
				if (hitAxis >= 0) normal[hitAxis] = -Math.Sign(direction[hitAxis]);
				yield return new RaycastHit { collider = c, distance = enter, point = origin + direction * enter, normal = normal };
			}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = Hits(origin, direction, distance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(origin, direction, out RaycastHit hit, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Hits(origin, direction, distance, layerMask).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, (end - start).magnitude, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		static Vector3 Closest(Bounds b, Vector3 p)
		{
			return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return AllColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (Closest(c.bounds, position) - position).sqrMagnitude <= radius * radius).ToArray();
		}
	}
}
