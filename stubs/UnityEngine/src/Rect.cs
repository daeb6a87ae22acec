// Stands in for the Unity engine: rectangles, bounding boxes and rays.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	/// <summary>An axis-aligned box held as its center and half-size.</summary>
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }

		public Vector3 size { get { return extents * 2; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		/// <summary>Grows this box to hold the other one too.</summary>
		public void Encapsulate(Bounds other)
		{
			Vector3 lo = Vector3.Min(min, other.min), hi = Vector3.Max(max, other.max);
			center = (lo + hi) / 2;
			extents = (hi - lo) / 2;
		}
	}

	public struct Ray
	{
		internal Vector3 origin, direction;

		internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}
}
