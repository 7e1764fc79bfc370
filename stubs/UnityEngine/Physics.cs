// Stand-in for Unity's physics in the plane of the screen: box colliders (3D and 2D) as boxes in
// x and y, trigger messages, falling rigidbodies, and the camera's ray against box colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;

		/// <summary>A force over one physics step, on a mass of 1.</summary>
		public void AddForce(Vector3 force)
		{
			velocity += force * Time.fixedDeltaTime;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
	}

	public struct RaycastHit
	{
		public Collider collider;

		public Transform transform
		{
			get { return collider.transform; }
		}
	}

	/// <summary>An orthographic camera looking along z.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public Ray ScreenPointToRay(Vector3 point)
		{
			float height = 2 * orthographicSize;
			float width = height * Screen.width / Screen.height;
			Vector3 origin = transform.position + new Vector3((point.x / Screen.width - 0.5f) * width, (point.y / Screen.height - 0.5f) * height, 0);
			return new Ray { origin = origin, direction = Vector3.forward };
		}

		/// <summary>Where a world point shows on the screen, in pixels.</summary>
		public Vector2 WorldToScreenPoint(Vector3 world)
		{
			float height = 2 * orthographicSize;
			float width = height * Screen.width / Screen.height;
			Vector3 d = world - transform.position;
			return new Vector2((d.x / width + 0.5f) * Screen.width, (d.y / height + 0.5f) * Screen.height);
		}
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static IEnumerable<T> Live<T>() where T : Component
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => c);
		}

		static bool Overlap(Vector3 a, Vector2 aSize, Vector3 b, Vector2 bSize)
		{
			return Mathf.Abs(a.x - b.x) * 2 < aSize.x + bSize.x && Mathf.Abs(a.y - b.y) * 2 < aSize.y + bSize.y;
		}

		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			BoxCollider best = Live<BoxCollider>()
				.Where(c => c.enabled && Overlap(c.transform.position + c.center, c.size, ray.origin, Vector2.zero))
				.OrderBy(c => c.transform.position.z + c.center.z)
				.FirstOrDefault();
			hit = new RaycastHit { collider = best };
			return best != null;
		}

		/// <summary>
		/// One physics step: rigidbodies fall and move, OnTriggerEnter goes to both objects of a 3D
		/// pair when they first overlap, and OnTriggerStay2D to a 2D pair while they overlap.
		/// </summary>
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody body in Live<Rigidbody>().ToList())
			{
				if (body.useGravity)
				{
					body.velocity += new Vector3(0, -9.81f, 0) * dt;
				}
				body.transform.position += body.velocity * dt;
			}

			List<BoxCollider> boxes = Live<BoxCollider>().Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if ((a.isTrigger || b.isTrigger) && Overlap(a.transform.position + a.center, a.size, b.transform.position + b.center, b.size))
					{
						now.Add((a, b));
						if (!touching.Contains((a, b)))
						{
							Message(a.gameObject, "OnTriggerEnter", b);
							Message(b.gameObject, "OnTriggerEnter", a);
						}
					}
				}
			}
			touching = now;

			List<BoxCollider2D> boxes2D = Live<BoxCollider2D>().Where(c => c.enabled).ToList();
			for (int i = 0; i < boxes2D.Count; i++)
			{
				for (int j = i + 1; j < boxes2D.Count; j++)
				{
					BoxCollider2D a = boxes2D[i], b = boxes2D[j];
					if ((a.isTrigger || b.isTrigger) && Overlap(a.transform.position + (Vector3)a.offset, a.size, b.transform.position + (Vector3)b.offset, b.size))
					{
						Message(a.gameObject, "OnTriggerStay2D", b);
						Message(b.gameObject, "OnTriggerStay2D", a);
					}
				}
			}
		}

		static void Message(GameObject go, string message, object other)
		{
			foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (behaviour && go.activeInHierarchy)
				{
					Engine.Send(behaviour, message, other);
				}
			}
		}
	}
}
