// Stand-in for the Unity engine: 2D trigger colliders and the per-frame overlap pass (OnTriggerEnter2D / OnTriggerExit2D).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		private static Dictionary<(int, int), (Collider2D, Collider2D)> smContacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();

		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }

		/// <summary>World-space shape: centre and the two half-extent axes (a circle uses the radius only).</summary>
		private struct Shape
		{
			public Vector2 center;
			public Vector2 axisX;
			public Vector2 axisY;
			public float radius;
			public bool circle;
		}

		private Shape WorldShape()
		{
			var shape = new Shape { center = transform.TransformPoint(offset) };
			if (this is CircleCollider2D c)
			{
				Vector3 scale = transform.lossyScale;
				shape.circle = true;
				shape.radius = c.radius * System.Math.Max(System.Math.Abs(scale.x), System.Math.Abs(scale.y));
			}
			else if (this is BoxCollider2D b)
			{
				shape.axisX = (Vector2)transform.TransformPoint(offset + new Vector2(b.size.x / 2, 0)) - shape.center;
				shape.axisY = (Vector2)transform.TransformPoint(offset + new Vector2(0, b.size.y / 2)) - shape.center;
			}
			return shape;
		}

		private static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		private static Vector2 Unit(Vector2 v) { float m = v.magnitude; return m > 0 ? v / m : v; }

		private static bool Overlap(Shape a, Shape b)
		{
			if (a.circle && b.circle)
			{
				return (a.center - b.center).sqrMagnitude < (a.radius + b.radius) * (a.radius + b.radius);
			}
			if (a.circle || b.circle)
			{
				Shape circle = a.circle ? a : b, box = a.circle ? b : a;
				Vector2 d = circle.center - box.center, ux = Unit(box.axisX), uy = Unit(box.axisY);
				float px = System.Math.Clamp(Dot(d, ux), -box.axisX.magnitude, box.axisX.magnitude);
				float py = System.Math.Clamp(Dot(d, uy), -box.axisY.magnitude, box.axisY.magnitude);
				return (circle.center - (box.center + ux * px + uy * py)).sqrMagnitude < circle.radius * circle.radius;
			}
			foreach (Vector2 axis in new[] { a.axisX, a.axisY, b.axisX, b.axisY })
			{
				Vector2 n = Unit(axis);
				float reach = System.Math.Abs(Dot(a.axisX, n)) + System.Math.Abs(Dot(a.axisY, n)) + System.Math.Abs(Dot(b.axisX, n)) + System.Math.Abs(Dot(b.axisY, n));
				if (System.Math.Abs(Dot(b.center - a.center, n)) >= reach)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Tests every pair of active, enabled colliders (one at least a trigger) and sends enter/exit on changes.</summary>
		internal static void RunTriggerPass()
		{
			List<Collider2D> colliders = EngineLoop.ActiveComponents<Collider2D>().FindAll(c => c.enabled);
			List<Shape> shapes = colliders.ConvertAll(c => c.WorldShape());
			var contacts = new Dictionary<(int, int), (Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					// Layers and Rigidbody2D are not checked here; in Unity a trigger pair also
					// needs a Rigidbody2D on one side and layers that the collision matrix lets
					// collide.
					if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && Overlap(shapes[i], shapes[j]))
					{
						contacts[(System.Math.Min(a.GetInstanceID(), b.GetInstanceID()), System.Math.Max(a.GetInstanceID(), b.GetInstanceID()))] = (a, b);
					}
				}
			}
			// Only enter and exit messages are sent here; Unity also sends OnTriggerStay2D on
			// every physics step while a pair stays in contact.
			foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> pair in contacts)
			{
				if (!smContacts.ContainsKey(pair.Key))
				{
					Notify("OnTriggerEnter2D", pair.Value.Item1, pair.Value.Item2);
				}
			}
			foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> pair in smContacts)
			{
				if (!contacts.ContainsKey(pair.Key))
				{
					Notify("OnTriggerExit2D", pair.Value.Item1, pair.Value.Item2);
				}
			}
			smContacts = contacts;
		}

		private static void Notify(string message, Collider2D a, Collider2D b)
		{
			if (!a.gameObject.mDestroyed)
			{
				a.gameObject.SendMessage(message, b);
			}
			if (!b.gameObject.mDestroyed)
			{
				b.gameObject.SendMessage(message, a);
			}
		}

		internal static void ResetContacts() { smContacts.Clear(); }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
	}
}
