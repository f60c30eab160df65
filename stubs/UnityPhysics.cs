// Stand-in for the Unity engine's physics, kept plain: rigidbodies move by their velocity and slow
// by their drag (no gravity); sphere and box colliders (boxes stay axis-aligned); trigger and
// collision messages when a moving sphere starts to overlap another collider; raycasts by layer.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine {

	public enum ForceMode { Impulse }

	public class Rigidbody : Component {

		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public float mass = 1;
		bool _IsKinematic;

		/// <summary>
		/// A kinematic body is moved only by its transform, so it keeps no velocity.
		/// </summary>
		public bool isKinematic {
			get => _IsKinematic;
			set {
				_IsKinematic = value;
				if(value) {
					velocity = Vector3.zero;
				}
			}
		}

		public void AddForce(Vector3 force, ForceMode mode) {
			velocity = velocity + force * (1 / mass);
		}
	}

	public abstract class Collider : Component {

		public bool isTrigger;
		public Vector3 center;

		internal Vector3 WorldCenter => transform.position + center;

		/// <summary>
		/// The point of this collider nearest to p.
		/// </summary>
		internal abstract Vector3 Nearest(Vector3 p);

		/// <summary>
		/// How far along the ray (direction normalised) it meets this collider, or -1.
		/// </summary>
		internal abstract float Cast(N.Vector3 origin, N.Vector3 direction);
	}

	public class SphereCollider : Collider {

		public float radius = 0.5f;

		internal override Vector3 Nearest(Vector3 p) {
			N.Vector3 offset = (N.Vector3)p - (N.Vector3)WorldCenter;
			return (N.Vector3)WorldCenter + (offset.Length() > radius ? N.Vector3.Normalize(offset) * radius : offset);
		}

		internal override float Cast(N.Vector3 origin, N.Vector3 direction) {
			N.Vector3 offset = origin - (N.Vector3)WorldCenter;
			float b = N.Vector3.Dot(offset, direction);
			float d = b * b - offset.LengthSquared() + radius * radius;
			return d < 0 ? -1 : -b - MathF.Sqrt(d);
		}
	}

	public class BoxCollider : Collider {

		public Vector3 size = new Vector3(1, 1, 1);

		internal override Vector3 Nearest(Vector3 p) {
			return N.Vector3.Clamp(p, (N.Vector3)WorldCenter - (N.Vector3)size / 2, (N.Vector3)WorldCenter + (N.Vector3)size / 2);
		}

		internal override float Cast(N.Vector3 origin, N.Vector3 direction) {
			N.Vector3 low = ((N.Vector3)WorldCenter - (N.Vector3)size / 2 - origin) / direction;
			N.Vector3 high = ((N.Vector3)WorldCenter + (N.Vector3)size / 2 - origin) / direction;
			N.Vector3 near = N.Vector3.Min(low, high), far = N.Vector3.Max(low, high);
			float enter = Math.Max(near.X, Math.Max(near.Y, near.Z));
			float exit = Math.Min(far.X, Math.Min(far.Y, far.Z));
			return enter <= exit && exit >= 0 ? Math.Max(enter, 0) : -1;
		}
	}

	public class Collision {
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
	}

	public static class Physics {

		internal static HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<T> Active<T>() where T : Component {
			return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().ToList();
		}

		/// <summary>
		/// Moves each non-kinematic body in small steps (so nothing is passed through) and sends
		/// OnTriggerEnter or OnCollisionEnter to both sides when its sphere starts to overlap a collider;
		/// a solid one pushes it back out and bounces it off.
		/// </summary>
		internal static void Step() {
			foreach(Rigidbody body in Active<Rigidbody>().Where(b => !b.isKinematic)) {
				body.velocity = body.velocity * Math.Max(0, 1 - body.drag * Time.deltaTime);
				SphereCollider sphere = body.GetComponent<SphereCollider>();
				int steps = 1 + (int)(MathF.Sqrt(body.velocity.sqrMagnitude) * Time.deltaTime / 0.1f);
				List<Collider> others = Active<Collider>().Where(c => sphere != null && c != sphere).ToList();
				for(int i = 0; i < steps && body.gameObject.activeInHierarchy; i++) {
					body.transform.position += body.velocity * (Time.deltaTime / steps);
					foreach(Collider other in others) {
						N.Vector3 away = (N.Vector3)sphere.WorldCenter - (N.Vector3)other.Nearest(sphere.WorldCenter);
						if(away.Length() >= sphere.radius) {
							Touching.Remove((sphere, other));
							continue;
						}
						bool entered = Touching.Add((sphere, other));
						if(sphere.isTrigger || other.isTrigger) {
							if(entered) {
								other.gameObject.SendMessage("OnTriggerEnter", sphere, SendMessageOptions.DontRequireReceiver);
								sphere.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
							}
							continue;
						}
						if(away.Length() > 0) {
							body.transform.position += (Vector3)(N.Vector3.Normalize(away) * (sphere.radius - away.Length()));
							if(N.Vector3.Dot(body.velocity, away) < 0) {
								body.velocity = N.Vector3.Reflect(body.velocity, N.Vector3.Normalize(away));
							}
						}
						if(entered) {
							other.gameObject.SendMessage("OnCollisionEnter", new Collision(), SendMessageOptions.DontRequireReceiver);
							sphere.gameObject.SendMessage("OnCollisionEnter", new Collision(), SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			N.Vector3 d = N.Vector3.Normalize(direction);
			return Active<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0)
				.Select(c => new RaycastHit { collider = c, distance = c.Cast(origin, d) })
				.Where(h => h.distance >= 0 && h.distance <= maxDistance).OrderBy(h => h.distance).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = RaycastAll(origin, direction, maxDistance, layerMask).FirstOrDefault();
			return hitInfo.collider != null;
		}
	}
}
