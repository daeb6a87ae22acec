// Stands in for the Unity engine: the position, rotation and scale of a game object in its parent's hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component
	{
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position
		{
			get { return up == null ? localPosition : up.TransformPoint(localPosition); }
			set { localPosition = up == null ? value : up.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return up == null ? localRotation : up.rotation * localRotation; }
			set { localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value; }
		}

		Vector3 lossyScale { get { return up == null ? localScale : Vector3.Scale(up.lossyScale, localScale); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return Quaternion.Rotate(rotation, Vector3.forward); } }
		internal Transform root { get { return up == null ? this : up.root; } }

		/// <summary>Reparenting keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return up; }
			set
			{
				Vector3 p = position, s = lossyScale;
				var r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
				localScale = up == null ? s : Vector3.Divide(s, up.lossyScale);
			}
		}

		internal void SetParent(Transform parent)
		{
			if (up != null) up.children.Remove(this);
			up = parent;
			if (up != null) up.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>The child at that path of names ("A/B"); scenes are not written, so a missing one is made blank.</summary>
		public Transform FindChild(string name) { return Find(name); }
		internal Transform Find(string path)
		{
			var at = this;
			foreach (var part in path.Split('/'))
			{
				var next = at.children.Find(c => c.name == part);
				if (next == null)
				{
					next = GameObject.Blank(part, gameObject.asset).transform;
					next.SetParent(at);
				}
				at = next;
			}
			return at;
		}

		/// <summary>Moves along this object's own axes.</summary>
		public void Translate(Vector3 by) { position += Quaternion.Rotate(rotation, by); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		/// <summary>Turns about this object's own axes by Euler angles in degrees.</summary>
		public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }

		internal Vector3 TransformPoint(Vector3 p)
		{
			p = Quaternion.Rotate(localRotation, Vector3.Scale(p, localScale)) + localPosition;
			return up == null ? p : up.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (up != null) p = up.InverseTransformPoint(p);
			return Vector3.Divide(Quaternion.Rotate(Quaternion.Inverse(localRotation), p - localPosition), localScale);
		}
	}
}
