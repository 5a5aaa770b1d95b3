// Stands in for the Unity engine (UnityEngine.dll), which can't run here: a plain physics step
// (rigid bodies, wheel colliders, raycasts against boxes, triggers). No physics engine is rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	[Flags]
	public enum RigidbodyConstraints {
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic, freezeRotation;
		public RigidbodyConstraints constraints;
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		internal Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			if (isKinematic) return;
			switch (mode) {
				case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) {
			AddForce(force, mode);
			if (isKinematic) return;
			Vector3 torque = Vector3.Cross(position - worldCenterOfMass, force);
			float scale = mode == ForceMode.Force ? Time.fixedDeltaTime / mass : mode == ForceMode.Impulse ? 1 / mass : mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1;
			angularVelocity += torque * (scale / Inertia());
		}

		// A plain scalar moment of inertia per unit mass, from the size of the body's solid colliders.
		float Inertia() {
			Bounds? b = Physics.SolidBounds(this);
			Vector3 s = b.HasValue ? b.Value.size : Vector3.one;
			// Only the x and y sizes count, and one value serves every axis, where Unity works out
			// an inertia tensor per axis from the colliders' shapes.
			return Math.Max(0.1f, (s.x * s.x + s.y * s.y) / 12f);
		}

		internal void Step(float dt) {
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Math.Max(0, 1 - drag * dt);
			angularVelocity *= Math.Max(0, 1 - angularDrag * dt);
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			if (freezeRotation) angularVelocity = Vector3.zero;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
			RestOnGround();
		}

		// The body does not sink into a solid static collider (one with no rigid body) below its centre:
		// it is lifted onto it. Other bodies are no ground here.
		void RestOnGround() {
			Bounds? b = Physics.SolidBounds(this);
			if (!b.HasValue) return;
			RaycastHit hit;
			if (Physics.RaycastFiltered(new Ray(b.Value.center + Vector3.up * b.Value.extents.y, Vector3.down), out hit, b.Value.size.y, c => !c.isTrigger && c.attachedRigidbody == null)) {
				transform.position += Vector3.up * (b.Value.size.y - hit.distance);
				if (velocity.y < 0) velocity.y = 0;
			}
		}
	}

	public class Collider : Component {
		public bool enabled = true, isTrigger;
		internal virtual Vector3 boxCenter { get { return Vector3.zero; } }
		internal virtual Vector3 boxSize { get { return Vector3.one; } }
		public Rigidbody attachedRigidbody {
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		public Bounds bounds {
			get {
				Vector3 h = boxSize * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(boxCenter), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(new Bounds(transform.TransformPoint(boxCenter + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)), Vector3.zero));
				return b;
			}
		}
		// The ray against this box in its own space; the distance or -1.
		internal float Cast(Ray ray, out Vector3 normal) {
			normal = Vector3.up;
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			// A box scaled to nothing (a portal shrinking away) can't be hit.
			if (d.sqrMagnitude == 0) return -1;
			Bounds box = new Bounds(boxCenter, boxSize);
			float t = box.IntersectRay(new Ray(o, d));
			if (t < 0) return -1;
			t /= d.magnitude;
			Vector3 p = o + d.normalized * (t * d.magnitude), rel = p - box.center, e = box.extents;
			float[] r = { Math.Abs(rel.x) / Math.Max(e.x, 1e-6f), Math.Abs(rel.y) / Math.Max(e.y, 1e-6f), Math.Abs(rel.z) / Math.Max(e.z, 1e-6f) };
			int axis = r[0] >= r[1] && r[0] >= r[2] ? 0 : r[1] >= r[2] ? 1 : 2;
			Vector3 n = axis == 0 ? new Vector3(Math.Sign(rel.x), 0, 0) : axis == 1 ? new Vector3(0, Math.Sign(rel.y), 0) : new Vector3(0, 0, Math.Sign(rel.z));
			normal = (transform.rotation * n).normalized;
			return (transform.TransformPoint(p) - ray.origin).magnitude;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
		internal override Vector3 boxCenter { get { return center; } }
		internal override Vector3 boxSize { get { return size; } }
	}

	public struct JointSpring { public float spring, damper; }
	public struct WheelFrictionCurve { public float stiffness; }
	public struct WheelHit {
		public Collider collider;
		public Vector3 point, normal;
		public float sidewaysSlip;
	}

	public class WheelCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 1, motorTorque, brakeTorque;
		public JointSpring suspensionSpring = new JointSpring { spring = 5500, damper = 1000 };
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1 };
		public float rpm { get; private set; }
		internal override Vector3 boxCenter { get { return center; } }
		internal override Vector3 boxSize { get { return Vector3.one * radius * 2; } }
		bool grounded;
		WheelHit lastHit;

		public bool GetGroundHit(out WheelHit hit) { hit = lastHit; return grounded; }

		internal void Step(float dt, int wheelsOnBody) {
			Rigidbody body = attachedRigidbody;
			grounded = false;
			if (body == null || body.isKinematic) return;
			Vector3 origin = transform.TransformPoint(center), up = transform.up, fwd = transform.forward, side = transform.right;
			RaycastHit hit;
			float length = suspensionDistance + radius;
			Vector3 pointVelocity = body.velocity + Vector3.Cross(body.angularVelocity, origin - body.worldCenterOfMass);
			float vf = Vector3.Dot(pointVelocity, fwd), vs = Vector3.Dot(pointVelocity, side);
			rpm = vf / (2 * Mathf.PI * radius) * 60;
			// Only enabled non-trigger colliders with no rigid body count as ground for the wheel,
			// whereas Unity's wheel colliders also stand on colliders of other rigid bodies.
			if (!Physics.RaycastFiltered(new Ray(origin, -up), out hit, length, c => !c.isTrigger && c.attachedRigidbody == null && !Physics.Ignored(this, c)))
				return;
			grounded = true;
			lastHit = new WheelHit { collider = hit.collider, point = hit.point, normal = hit.normal, sidewaysSlip = vs };
			float compression = length - hit.distance;
			float share = body.mass / Math.Max(1, wheelsOnBody);
			float push = Math.Max(0, suspensionSpring.spring * compression - suspensionSpring.damper * Vector3.Dot(pointVelocity, up));
			push = Math.Min(push, share * 200f);
			Vector3 force = up * push + fwd * (motorTorque / radius);
			float brake = Math.Min(brakeTorque / radius, Math.Abs(vf) * share / dt);
			force -= fwd * (Math.Sign(vf) * brake);
			force -= side * (vs * share / dt * Math.Min(1, sidewaysFriction.stiffness));
			body.AddForceAtPosition(force, origin);
		}
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) {
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); } else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}
		internal static bool Ignored(Collider a, Collider b) { return ignored.Contains((a, b)); }

		static IEnumerable<Collider> Colliders() {
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components) if (c is Collider && ((Collider)c).enabled && !c.destroyed) yield return (Collider)c;
		}

		internal static Bounds? SolidBounds(Rigidbody body) {
			Bounds? b = null;
			foreach (Collider c in Colliders())
				if (!c.isTrigger && !(c is WheelCollider) && c.attachedRigidbody == body) {
					if (b == null) b = c.bounds; else { Bounds u = b.Value; u.Encapsulate(c.bounds); b = u; }
				}
			return b;
		}

		/// <summary>
		/// No layer mask is taken, so every enabled collider may be hit, while Unity's default
		/// Raycast skips the Ignore Raycast layer; every collider is also cast as a box, whatever
		/// its shape.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) { return RaycastFiltered(ray, out hit, float.MaxValue, null); }

		/// <summary>Hits enabled colliders' boxes, nearest first (wheel colliders are not solid).</summary>
		internal static bool RaycastFiltered(Ray ray, out RaycastHit hit, float distance, Func<Collider, bool> filter) {
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (Collider c in Colliders()) {
				if (c is WheelCollider || (filter != null && !filter(c))) continue;
				Vector3 normal;
				float d = c.Cast(ray, out normal);
				if (d >= 0 && d <= distance && d < hit.distance) hit = new RaycastHit { distance = d, point = ray.GetPoint(d), normal = normal, collider = c };
			}
			return hit.collider != null;
		}

		internal static void Step(float dt) {
			Collider[] all = Colliders().ToArray();
			foreach (IGrouping<Rigidbody, WheelCollider> wheels in all.OfType<WheelCollider>().GroupBy(w => w.attachedRigidbody))
				foreach (WheelCollider w in wheels) w.Step(dt, wheels.Count());
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy) { Rigidbody r = go.GetComponent<Rigidbody>(); if (r != null) r.Step(dt); }
			// Only trigger enter and exit messages are sent: there is no OnTriggerStay and no
			// OnCollision message, which Unity sends for touching and colliding bodies.
			Triggers(Colliders().Where(c => !(c is WheelCollider)).ToArray());
		}

		static void Triggers(Collider[] all) {
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			Bounds[] bounds = all.Select(c => c.bounds).ToArray();
			Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++) {
					if (!all[i].isTrigger && !all[j].isTrigger) continue;
					if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j] || Ignored(all[i], all[j])) continue;
					// Overlap is tested on world axis-aligned bounds, so a rotated box reaches
					// others sooner than with Unity's test of the real shapes.
					if (bounds[i].Intersects(bounds[j])) now.Add((all[i], all[j]));
				}
			foreach ((Collider a, Collider b) in now)
				if (!touching.Contains((a, b))) { Message(a, "OnTriggerEnter", b); Message(b, "OnTriggerEnter", a); }
			foreach ((Collider a, Collider b) in touching)
				if (!now.Contains((a, b)) && !a.destroyed && !b.destroyed) { Message(a, "OnTriggerExit", b); Message(b, "OnTriggerExit", a); }
			touching = now;
		}

		static void Message(Collider to, string method, Collider other) {
			if (to.destroyed || !to.gameObject.activeInHierarchy) return;
			// Disabled scripts get no message here, while Unity sends trigger messages to disabled
			// MonoBehaviours as well.
			foreach (Component c in to.gameObject.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed) Engine.Send(c, method, other);
		}
	}

	public static class LayerMask {
		static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string name) {
			// An unknown name is added as a new layer and its index is returned, whereas Unity
			// gives -1 for a name that is not defined.
			if (!names.Contains(name)) names.Add(name);
			return names.IndexOf(name);
		}
	}
}
