// Stands in for the Unity engine: the base of every engine object. A destroyed object compares equal to null.
using System;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>Destroys at the end of the current frame.</summary>
		public static void Destroy(Object obj) { if (obj != null) Engine.toDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		/// <summary>Keeps the hierarchy the object sits in through level loads.</summary>
		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component).gameObject;
			go.transform.root.gameObject.persistent = true;
		}

		/// <summary>A copy at the scene root; a game object is copied with its children and scripts.</summary>
		public static Object Instantiate(Object original)
		{
			var go = original as GameObject;
			return go != null ? Engine.Clone(go) : (Object)original.MemberwiseClone();
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type required;
		public RequireComponent(Type required) { this.required = required; }
	}

	/// <summary>Has no effect here: nothing runs in an editor.</summary>
	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}
}
