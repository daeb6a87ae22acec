// Stands in for the Unity engine: colliders and ray casts. No geometry is computed: the host says which object is under the pointer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		int value;

		/// <summary>The layer of that name; scenes are not written, so a new name takes the next free layer.</summary>
		public static int NameToLayer(string layerName)
		{
			if (!names.Contains(layerName) && names.Count < 32) names.Add(layerName);
			return names.IndexOf(layerName);
		}

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public static class Physics
	{
		/// <summary>Host: the object the pointer is over, or null.</summary>
		public static GameObject UnderPointer { get; set; }

		/// <summary>Hits the enabled collider of the object under the pointer when its layer is in the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			var target = UnderPointer;
			if (target == null || !target.activeInHierarchy || (layerMask & (1 << target.layer)) == 0) return false;
			var collider = target.GetComponent<Collider>();
			if (collider == null || !collider.enabled) return false;
			hit.collider = collider;
			return true;
		}
	}
}
