// Stand-in for Unity's 2D physics: circle colliders, overlap and cast queries, and trigger
// enter/exit messages between active colliders, checked once a frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		internal virtual float WorldRadius
		{
			get { return 0; }
		}

		internal bool Overlaps(Vector2 point, float radius)
		{
			return ((Vector3)point - transform.position).magnitude <= WorldRadius + radius;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override float WorldRadius
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return radius * Mathf.Max(System.Math.Abs(scale.x), System.Math.Abs(scale.y));
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		private static HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

		private static List<Collider2D> Active()
		{
			return GameObject.s_All.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.GetComponents<Collider2D>()).ToList();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
		{
			return Active().Where(c => c.Overlaps(point, radius)).ToArray();
		}

		/// <summary>
		/// The colliders that a circle touches anywhere along its way from origin.
		/// </summary>
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance)
		{
			Vector2 end = origin + direction * distance;
			return Active().Where(c => c.Overlaps(origin, radius) || c.Overlaps(end, radius))
				.Select(c => new RaycastHit2D { collider = c }).ToArray();
		}

		internal static void Reset()
		{
			s_Touching.Clear();
		}

		/// <summary>
		/// Sends OnTriggerEnter2D to both sides of each pair that starts to overlap and
		/// OnTriggerExit2D to each pair that stops (or loses a side).
		/// </summary>
		internal static void Step()
		{
			var colliders = Active();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					var a = colliders[i];
					var b = colliders[j];
					if (a.gameObject != b.gameObject && a.Overlaps(b.transform.position, b.WorldRadius))
					{
						now.Add((a, b));
					}
				}
			}
			foreach (var pair in s_Touching.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))).ToList())
			{
				Send(pair, "OnTriggerExit2D");
			}
			var before = s_Touching;
			s_Touching = new HashSet<(Collider2D, Collider2D)>();
			foreach (var pair in now)
			{
				bool known = before.Contains(pair) || before.Contains((pair.Item2, pair.Item1));
				s_Touching.Add(pair);
				if (!known)
				{
					Send(pair, "OnTriggerEnter2D");
				}
			}
		}

		private static void Send((Collider2D a, Collider2D b) pair, string message)
		{
			foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
			{
				if (!self.gameObject.activeInHierarchy)
				{
					continue;
				}
				foreach (var behaviour in self.gameObject.GetComponents<MonoBehaviour>())
				{
					behaviour.Message(message, other);
				}
			}
		}
	}
}
