// Stand-in for the Unity engine: layers, BoxCollider and Physics.Raycast against the boxes of active objects on the asked layers.
using System;

namespace UnityEngine
{
	/// <summary>A fixed layer table: the engine's built-in layers and, from 8, the layers the game names.</summary>
	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Map", "City", "Build", "BuildUI", "servermap" };
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		/// <summary>The layer's number, or -1 for a name not in the table.</summary>
		public static int NameToLayer(string name) { return string.IsNullOrEmpty(name) ? -1 : Array.IndexOf(names, name); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		// The distance along the ray where it enters the collider; false when it misses or starts inside.
		internal virtual bool Intersect(Ray ray, out float distance) { distance = 0f; return false; }
	}

	/// <summary>A box given by center and size in the object's local space, so the transform moves, scales and turns it.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			// In local space the ray keeps its parameter, so the entry parameter is the world distance.
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			if (near > far || near < 0f) return false;
			distance = near;
			return true;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		/// <summary>The nearest enabled collider on an active object whose layer is in the mask, within maxDistance.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject g in GameObject.All())
			{
				if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (Component c in g.components)
				{
					Collider col = c as Collider;
					float dist;
					if (col == null || !col.enabled || col.destroyed || !col.Intersect(ray, out dist)) continue;
					if (dist > maxDistance || (found && dist >= hitInfo.distance)) continue;
					hitInfo = new RaycastHit { collider = col, distance = dist, point = ray.GetPoint(dist) };
					found = true;
				}
			}
			return found;
		}
	}
}
