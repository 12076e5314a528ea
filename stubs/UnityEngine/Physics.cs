// Stand-in for Unity's physics, camera and navigation, plain: axis-aligned boxes, a camera looking along +z, agents walking straight.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[field: SerializeField] public bool enabled { get; set; } = true;
		[field: SerializeField] public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		[field: SerializeField] public Vector3 center { get; set; }
		[field: SerializeField] public Vector3 size { get; set; } = Vector3.one;
		internal bool Live => !m_Dead && enabled && gameObject.activeInHierarchy;
		/// <summary>
		/// The transform's rotation and scale are ignored here; Unity's BoxCollider follows both.
		/// </summary>
		internal Vector3 Min => transform.position + center - size * 0.5f;
		internal Vector3 Max => transform.position + center + size * 0.5f;

		internal bool Contains(Vector3 p)
		{
			Vector3 a = Min, b = Max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}

		// Slab test in doubles: rays start far away (see Camera), so floats would lose the hit point.
		internal bool Hit(Ray r, out double t0)
		{
			Vector3 min = Min, max = Max;
			double t1 = double.MaxValue;
			// An origin inside the box leaves t0 at 0 and counts as a hit at distance 0; Unity's
			// Raycast does not detect a collider that contains the origin.
			t0 = 0;
			for (int i = 0; i < 3; i++)
			{
				double o = r.origin[i], d = r.direction[i];
				if (Math.Abs(d) < 1e-12) { if (o < min[i] || o > max[i]) return false; continue; }
				double a = (min[i] - o) / d, b = (max[i] - o) / d;
				t0 = Math.Max(t0, Math.Min(a, b));
				t1 = Math.Min(t1, Math.Max(a, b));
				if (t0 > t1) return false;
			}
			return true;
		}
	}

	public class Collision
	{
		public GameObject gameObject { get; internal set; }
		public Collider collider { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider ? collider.transform : null;
	}

	public static class Physics
	{
		internal static readonly Dictionary<NavMeshAgent, HashSet<BoxCollider>> s_Inside = new Dictionary<NavMeshAgent, HashSet<BoxCollider>>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			double best = maxDistance;
			foreach (var b in Object.Live<BoxCollider>())
				if (b.Live && (layerMask & 1 << b.gameObject.layer) != 0 && !(b.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
					&& b.Hit(ray, out double t) && (found ? t < best : t <= best))
				{
					found = true;
					best = t;
					Vector3 o = ray.origin, d = ray.direction;
					hitInfo = new RaycastHit { collider = b, distance = (float)t, point = new Vector3((float)(o.x + d.x * t), (float)(o.y + d.y * t), (float)(o.z + d.z * t)) };
				}
			return found;
		}

		// Each frame: an agent's position entering or leaving a trigger box, or standing in a solid one.
		internal static void Step()
		{
			// Only agent positions are tested, as points, with no Rigidbody needed; Unity pairs
			// overlapping colliders and needs a Rigidbody.
			var boxes = Object.Live<BoxCollider>().FindAll(b => b.Live);
			foreach (var a in new List<NavMeshAgent>(s_Inside.Keys)) if (!a) s_Inside.Remove(a);
			foreach (var a in Object.Live<NavMeshAgent>())
			{
				if (!a.gameObject.activeInHierarchy) continue;
				if (!s_Inside.TryGetValue(a, out var inside)) s_Inside[a] = inside = new HashSet<BoxCollider>();
				inside.RemoveWhere(b => !b.Live || !b.isTrigger);
				var p = a.transform.position;
				var own = a.GetComponent<Collider>();
				foreach (var b in boxes)
				{
					if (b.gameObject == a.gameObject) continue;
					bool now = b.Contains(p);
					if (!b.isTrigger) { if (now) a.SendMessage("OnCollisionStay", new Collision { gameObject = b.gameObject, collider = b }); continue; }
					string message = now && inside.Add(b) ? "OnTriggerEnter" : !now && inside.Remove(b) ? "OnTriggerExit" : null;
					if (message == null) continue;
					a.SendMessage(message, b);
					if (own) b.SendMessage(message, own);
				}
			}
		}
	}

	public sealed class Camera : Behaviour
	{
		public static Camera main => Object.Live<Camera>().Find(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
		/// <summary>
		/// Screen x and y become world x and y whatever the camera's transform; Unity projects
		/// through the camera.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, -1e6f), Vector3.forward);
		public Vector3 WorldToScreenPoint(Vector3 position) => position;
	}

	public class MeshRenderer : Component { }

	public struct NavMeshHit { public Vector3 position; public bool hit; }
	public struct OffMeshLinkData { public Vector3 endPos { get; internal set; } }

	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			// Always succeeds at the source point; Unity finds the nearest navmesh point within
			// maxDistance and can fail.
			hit = new NavMeshHit { position = sourcePosition, hit = true };
			return true;
		}
	}

	public sealed class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		Vector3 m_Destination;
		public Vector3 destination { get => m_Destination; set => SetDestination(value); }
		public Vector3 velocity { get; private set; }
		public bool hasPath { get; private set; }
		public bool pathPending => false;
		public bool isOnOffMeshLink => false;
		public OffMeshLinkData currentOffMeshLinkData => default(OffMeshLinkData);
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;
		public bool SetDestination(Vector3 target) { m_Destination = target; hasPath = true; return true; }
		public bool Warp(Vector3 newPosition) { transform.position = m_Destination = newPosition; ResetPath(); return true; }
		public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
		public void CompleteOffMeshLink() { }

		// Straight toward the destination at speed (scaled time); stops at stoppingDistance from it.
		internal void Move()
		{
			if (!hasPath || !isActiveAndEnabled) return;
			var pos = transform.position;
			Vector3 to = m_Destination - pos, dir = to.normalized;
			float d = to.magnitude, step = speed * Time.deltaTime;
			if (d <= stoppingDistance || step >= d - stoppingDistance)
			{
				transform.position = d <= stoppingDistance ? pos : m_Destination - dir * stoppingDistance;
				ResetPath();
				return;
			}
			velocity = dir * speed;
			transform.position = pos + dir * step;
		}
	}
}
