// Stand-in for the engine's physics: no simulation. Colliders have world bounds that the queries
// (Raycast, RaycastAll, OverlapSphere, Collider.Raycast) test with layer masks; forces change a
// Rigidbody's velocity by the ForceMode rules; joints are data.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		internal static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (GameObject go in Engine.Live())
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
					foreach (Component c in go.components)
						if (c is Collider && ((Collider)c).enabled) yield return (Collider)c;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask).ToList())
			{
				RaycastHit h;
				if (c.Raycast(ray, out h, distance)) hits.Add(h);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return RaycastAll(new Ray(origin, direction), distance, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hit = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			var r = new List<Collider>();
			foreach (Collider c in Colliders(-1))
			{
				Bounds b = c.bounds;
				Vector3 closest = Vector3.Max(b.min, Vector3.Min(b.max, position));
				if ((closest - position).sqrMagnitude <= radius * radius) r.Add(c);
			}
			return r.ToArray();
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		/// <summary>The world bounds of the local box this collider covers.</summary>
		public virtual Bounds bounds { get { return transform.WorldBounds(new Bounds(Vector3.zero, Vector3.one)); } }

		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float d;
			Bounds b = bounds;
			if (!b.IntersectRay(ray, out d) || d > distance) return false;
			hit.point = ray.GetPoint(d);
			hit.distance = d;
			hit.collider = this;
			hit.normal = Normal(b, hit.point);
			return true;
		}

		static Vector3 Normal(Bounds b, Vector3 p)
		{
			Vector3 l = p - b.center, e = b.extents;
			float bx = e.x == 0 ? 0 : Math.Abs(l.x / e.x), by = e.y == 0 ? 0 : Math.Abs(l.y / e.y), bz = e.z == 0 ? 0 : Math.Abs(l.z / e.z);
			if (bx >= by && bx >= bz) return new Vector3(Mathf.Sign(l.x), 0, 0);
			if (by >= bz) return new Vector3(0, Mathf.Sign(l.y), 0);
			return new Vector3(0, 0, Mathf.Sign(l.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds { get { return transform.WorldBounds(new Bounds(center, size)); } }
	}

	/// <summary>
	/// Queries test this collider as its bounding cube, so a ray or sphere touching only a corner
	/// of that cube counts as a hit. Unity's sphere shape would miss there.
	/// </summary>
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f);
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		static Vector3 Change(Vector3 f, ForceMode mode, float mass)
		{
			switch (mode)
			{
				case ForceMode.Force: return f * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / mass;
				default: return f;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			// The velocity changes at once, with no collision response, drag or constraints. In
			// Unity the force is applied at the next physics step, so velocity read straight after
			// this call is unchanged there.
			velocity += Change(force, mode, mass);
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic) return;
			// Torque is divided by mass here. Unity divides by the inertia tensor, so angular
			// results differ for any body that is not a unit sphere.
			angularVelocity += Change(torque, mode, mass);
		}

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.position, force), mode);
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }

		/// <summary>Pushes away from the centre, falling off linearly to nothing at radius (full force with radius 0).</summary>
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier, ForceMode mode)
		{
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (radius > 0f && dist > radius) return;
			float scale = radius > 0f ? 1f - dist / radius : 1f;
			Vector3 dir = dist > 1e-5f ? d / dist : Vector3.up;
			// The upwards modifier is added to the direction's y before normalising. Unity instead
			// treats the explosion as centred that far below its real position.
			dir.y += upwardsModifier;
			AddForce(dir.normalized * force * scale, mode);
		}

		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier) { AddExplosionForce(force, explosionPosition, radius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius) { AddExplosionForce(force, explosionPosition, radius, 0f, ForceMode.Force); }
	}

	public struct JointLimits
	{
		public float min, max, minBounce, maxBounce;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 axis = Vector3.right;
		public float breakForce = Mathf.Infinity;
		public float breakTorque = Mathf.Infinity;
	}

	public class HingeJoint : Joint
	{
		public bool useLimits;
		public JointLimits limits;
	}

	public class FixedJoint : Joint { }

	public class ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		readonly GameObject other;

		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;

		/// <summary>The impulse of the hit; here the relative velocity the player gives the collision.</summary>
		public Vector3 impactForceSum { get { return relativeVelocity; } }

		internal Collision(GameObject other, Vector3 relativeVelocity, Vector3 point)
		{
			this.other = other;
			this.relativeVelocity = relativeVelocity;
			// The single contact's normal is always straight up, whatever surfaces met. Unity
			// reports the real contact normal.
			contacts = new[] { new ContactPoint { point = point, normal = Vector3.up } };
		}

		public GameObject gameObject { get { return other; } }
		public Transform transform { get { return other.transform; } }
		public Collider collider { get { return other.GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return other.GetComponent<Rigidbody>(); } }
	}
}
