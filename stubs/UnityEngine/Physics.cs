// Stand-in for UnityEngine's physics: raycasts against the enabled box and sphere colliders of active
// objects (real ray math in world space), and rigidbodies that move by their velocity and gravity each
// fixed step. There are no collisions: the host delivers collisions and triggers.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal abstract bool Intersect(Ray ray, out RaycastHit hit);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>The ray in the box's local space against its slabs; a flat box (size 0 on an axis) still counts.</summary>
		internal override bool Intersect(Ray ray, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int axis = 0;
			float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, mina = { min.x, min.y, min.z }, maxa = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(da[i]) < 1e-12f)
				{
					if (oa[i] < mina[i] || oa[i] > maxa[i]) return false;
					continue;
				}
				float t1 = (mina[i] - oa[i]) / da[i], t2 = (maxa[i] - oa[i]) / da[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tNear) { tNear = t1; axis = i; }
				tFar = Math.Min(tFar, t2);
				if (tNear > tFar + 1e-6f) return false;
			}
			if (tFar < 0f) return false;
			// In this stub, a ray that starts inside the box hits at its own origin with distance
			// 0; Unity's raycasts do not detect a collider the ray starts inside.
			float t = Math.Max(tNear, 0f);
			Vector3 localPoint = o + d * t;
			Vector3 localNormal = axis == 0 ? new Vector3(-Math.Sign(da[0]), 0, 0) : axis == 1 ? new Vector3(0, -Math.Sign(da[1]), 0) : new Vector3(0, 0, -Math.Sign(da[2]));
			Vector3 point = transform.TransformPoint(localPoint);
			hit = new RaycastHit { collider = this, point = point, normal = transform.TransformDirection(localNormal).normalized, distance = Vector3.Distance(ray.origin, point) };
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override bool Intersect(Ray ray, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 scale = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
			Vector3 c = transform.TransformPoint(center);
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float disc = b * b - (oc.sqrMagnitude - r * r);
			if (disc < 0f) return false;
			float t = -b - (float)Math.Sqrt(disc);
			// In this stub, a ray that starts inside the sphere takes the exit point as its hit;
			// Unity reports no hit for a collider the ray starts inside.
			if (t < 0f) t = -b + (float)Math.Sqrt(disc);
			if (t < 0f) return false;
			Vector3 point = ray.GetPoint(t);
			hit = new RaycastHit { collider = this, point = point, normal = (point - c).normalized, distance = t };
			return true;
		}
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool isKinematic;
		public bool useGravity = true;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		/// <summary>Pushes away from the explosion (lifted by upwardsModifier), fading to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 away = transform.position - from;
			float distance = Vector3.Distance(transform.position, explosionPosition);
			if (explosionRadius > 0f && distance > explosionRadius) return;
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce(away.normalized * explosionForce * falloff, mode);
		}

		internal override void EngineFixedUpdate()
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * Time.fixedDeltaTime;
			transform.position += velocity * Time.fixedDeltaTime;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = ~4;

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.Intersect(ray, out RaycastHit hit) && hit.distance <= maxDistance) hits.Add(hit);
			}
			// This stub returns hits nearest first; Unity leaves the order of RaycastAll results
			// undefined.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Ray ray) { return Raycast(ray, out RaycastHit hit); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}
	}
}
