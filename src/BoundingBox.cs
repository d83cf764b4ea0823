/*
 * Axis-aligned 2D box that grows one point at a time.
 */
using UnityEngine;

public struct BoundingBox
{
	public Vector2 min;
	public Vector2 max;

	public static BoundingBox Create()
	{
		// Starts inverted so that the first Encapsulate sets both corners to that point; Center
		// and Extents mean nothing until then.
		return new BoundingBox(){ min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue) };
	}

	public void Encapsulate(Vector2 vector)
	{
		min.x = Mathf.Min(min.x, vector.x);
		min.y = Mathf.Min(min.y, vector.y);

		max.x = Mathf.Max(max.x, vector.x);
		max.y = Mathf.Max(max.y, vector.y);
	}

	public Vector2 Center{ get{ return (min + max) * 0.5f; } }
	public Vector2 Extents{ get{ return (max - min) * 0.5f; } }
}
