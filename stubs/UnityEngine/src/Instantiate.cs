// Stands in for the Unity engine: copying a game object with its children and components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>
		/// Components are made afresh and take the fields the engine would save: for scripts the
		/// public or [SerializeField] ones of value, string or engine-object type. References to
		/// objects inside the copied tree point at their copies. Awake runs once all is copied.
		/// </summary>
		internal static GameObject Clone(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
				CopyFields((Component)pair.Key, (Component)pair.Value, map);
			foreach (var c in map.Values.OfType<Component>().ToList())
				if (c.gameObject.activeInHierarchy) Awake(c);
			return copy;
		}

		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
		{
			var to = new GameObject(from.name, false) { activeSelf = from.activeSelf, layer = from.layer, blank = from.blank };
			map[from] = to;
			map[from.transform] = to.transform;
			to.transform.SetParent(parent);
			to.transform.localPosition = from.transform.localPosition;
			to.transform.localRotation = from.transform.localRotation;
			to.transform.localScale = from.transform.localScale;
			foreach (var c in from.components.Where(c => !(c is Transform)))
			{
				var made = (Component)Activator.CreateInstance(c.GetType(), true);
				to.Attach(made);
				map[c] = made;
			}
			foreach (var child in from.transform.children) CopyTree(child.gameObject, to.transform, map);
			return to;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); type != typeof(Object); type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Engine).Assembly;
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && Saved(f.FieldType)
						&& (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						f.SetValue(to, Remap(f.GetValue(from), map));
			}
		}

		static bool Saved(Type t)
		{
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsArray && Saved(t.GetElementType()));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var array = value as Array;
			if (array != null)
			{
				var copy = (Array)array.Clone();
				if (!copy.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			Object mapped;
			return value is Object && map.TryGetValue((Object)value, out mapped) ? mapped : value;
		}
	}
}
