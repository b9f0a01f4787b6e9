// Stand-in for the Unity engine's physics: box and sphere colliders (boxes are axis-aligned),
// raycasts and sphere overlaps with layer masks and triggers, trigger and collision messages, and
// rigidbodies that move by their velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class Collision
	{
		public Collider collider;

		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		internal abstract bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal);
		internal abstract bool Contains(Vector3 point);
		internal abstract Vector3 ClosestPoint(Vector3 point);

		internal bool Overlaps(Collider other)
		{
			return other.Contains(ClosestPoint(other.WorldCenter)) || Contains(other.ClosestPoint(WorldCenter));
		}

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		Vector3 HalfExtents
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)) * 0.5f;
			}
		}

		internal override bool Contains(Vector3 point)
		{
			Vector3 d = point - WorldCenter, h = HalfExtents;
			return Math.Abs(d.x) <= h.x + 1e-4f && Math.Abs(d.y) <= h.y + 1e-4f && Math.Abs(d.z) <= h.z + 1e-4f;
		}

		internal override Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 c = WorldCenter, h = HalfExtents;
			return new Vector3(Mathf.Clamp(point.x, c.x - h.x, c.x + h.x), Mathf.Clamp(point.y, c.y - h.y, c.y + h.y), Mathf.Clamp(point.z, c.z - h.z, c.z + h.z));
		}

		internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 c = WorldCenter, h = HalfExtents;
			float[] o = { origin.x - c.x, origin.y - c.y, origin.z - c.z };
			float[] d = { direction.x, direction.y, direction.z };
			float[] e = { h.x, h.y, h.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			float sign = 1f;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (Math.Abs(o[i]) > e[i])
						return false;
					continue;
				}
				float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
				float enter = Math.Min(t1, t2), exit = Math.Max(t1, t2);
				if (enter > near)
				{
					near = enter;
					axis = i;
					sign = d[i] > 0 ? -1f : 1f;
				}
				far = Math.Min(far, exit);
			}
			// A ray that starts inside the box does not hit it, as in the engine.
			if (near > far || near < 0f)
				return false;
			distance = near;
			normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		float WorldRadius
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
			}
		}

		internal override bool Contains(Vector3 point) { return (point - WorldCenter).magnitude <= WorldRadius + 1e-4f; }

		internal override Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 offset = point - WorldCenter;
			return offset.magnitude <= WorldRadius ? point : WorldCenter + offset.normalized * WorldRadius;
		}

		internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
		{
			Vector3 offset = origin - WorldCenter;
			float b = Vector3.Dot(offset, direction);
			float c = offset.sqrMagnitude - WorldRadius * WorldRadius;
			float discriminant = b * b - c;
			distance = 0f;
			normal = Vector3.zero;
			if (c <= 0f || discriminant < 0f)
				return false;
			distance = -b - (float)Math.Sqrt(discriminant);
			if (distance < 0f)
				return false;
			normal = (origin + direction * distance - WorldCenter).normalized;
			return true;
		}
	}

	/// <summary>
	/// Unity's ForceMode also has an Acceleration mode; this stub has only these three.
	/// </summary>
	public enum ForceMode
	{
		Force,
		Impulse,
		VelocityChange
	}

	/// <summary>
	/// Moves its object by velocity each physics step unless kinematic; no gravity.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public float mass = 1f;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange)
				velocity += force;
			else if (mode == ForceMode.Impulse)
				velocity += force / mass;
			else
				velocity += force / mass * Time.deltaTime;
		}

		/// <summary>
		/// A push away from the blast that falls off linearly to nothing at the radius, lifted by
		/// upwardsModifier.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
		{
			Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			float falloff = 1f - Mathf.Clamp01((transform.position - explosionPosition).magnitude / explosionRadius);
			// The push goes in as an impulse, while Unity's four-argument AddExplosionForce
			// applies it with ForceMode.Force.
			AddForce(away.normalized * explosionForce * falloff, ForceMode.Impulse);
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<Collider> Colliders()
		{
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Collider collider in go.components.OfType<Collider>())
				{
					if (collider.enabled && !collider.destroyed)
						yield return collider;
				}
			}
		}

		static bool Accepts(Collider collider, int layerMask, QueryTriggerInteraction triggers)
		{
			if ((layerMask & (1 << collider.gameObject.layer)) == 0)
				return false;
			return !(collider.isTrigger && triggers == QueryTriggerInteraction.Ignore);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			Vector3 dir = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			if (dir.sqrMagnitude == 0f)
				return hits.ToArray();
			foreach (Collider collider in Colliders())
			{
				float distance;
				Vector3 normal;
				if (Accepts(collider, layerMask, queryTriggerInteraction) && collider.Raycast(origin, dir, out distance, out normal) && distance <= maxDistance)
					hits.Add(new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = collider });
			}
			return hits.OrderBy(hit => hit.distance).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Colliders().Where(c => Accepts(c, layerMask, queryTriggerInteraction) && (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
		}

		static void Send(Collider to, string message, object argument)
		{
			HashSet<GameObject> receivers = new HashSet<GameObject> { to.gameObject };
			Rigidbody body = to.attachedRigidbody;
			if (body != null)
				receivers.Add(body.gameObject);
			foreach (GameObject go in receivers)
			{
				foreach (Behaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
				{
					if (behaviour.enabled && go.activeInHierarchy && !behaviour.destroyed)
						Engine.Call(behaviour, message, argument);
				}
			}
		}

		/// <summary>
		/// Moves the rigidbodies, then sends OnTriggerEnter and OnTriggerExit for trigger pairs
		/// that start or stop touching, and OnCollisionEnter for solid pairs where one has a
		/// moving rigidbody. Colliders of one rigidbody do not touch each other.
		/// </summary>
		internal static void Simulate(float deltaTime)
		{
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				Rigidbody body = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
				// Nothing stops or separates overlapping solid bodies, so they pass through each
				// other; Unity's physics would resolve the contact.
				if (body != null && !body.isKinematic && body.velocity.sqrMagnitude > 0f)
					go.transform.position += body.velocity * deltaTime;
			}
			Collider[] all = Colliders().ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
			{
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					// Any two colliders under one root are skipped here, while Unity skips only
					// colliders of the same rigidbody.
					if (a.transform.root == b.transform.root || !a.Overlaps(b))
						continue;
					now.Add((a, b));
					if (touching.Contains((a, b)))
						continue;
					// Trigger messages go out for any overlapping pair even when neither side has
					// a rigidbody, whereas Unity sends them only when one of the two has one.
					if (a.isTrigger || b.isTrigger)
					{
						Send(a, "OnTriggerEnter", b);
						Send(b, "OnTriggerEnter", a);
					}
					else if (IsMoving(a) || IsMoving(b))
					{
						Send(a, "OnCollisionEnter", new Collision { collider = b });
						Send(b, "OnCollisionEnter", new Collision { collider = a });
					}
				}
			}
			// Only trigger pairs get an exit message, and no Stay messages are sent; Unity also
			// sends OnTriggerStay, OnCollisionStay and OnCollisionExit.
			foreach ((Collider a, Collider b) in touching)
			{
				if (now.Contains((a, b)) || !(a.isTrigger || b.isTrigger))
					continue;
				if (!a.destroyed && a.gameObject.activeInHierarchy)
					Send(a, "OnTriggerExit", b);
				if (!b.destroyed && b.gameObject.activeInHierarchy)
					Send(b, "OnTriggerExit", a);
			}
			touching = now;
		}

		static bool IsMoving(Collider collider)
		{
			Rigidbody body = collider.attachedRigidbody;
			return body != null && !body.isKinematic;
		}
	}
}
