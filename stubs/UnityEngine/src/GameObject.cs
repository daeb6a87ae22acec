// Stands in for the Unity engine: game objects, the holders of components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; internal set; } = true;
		internal bool persistent, asset, blank;
		readonly Transform t;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var type in components) AddComponent(type);
		}

		/// <summary>An asset is kept out of the scene: it gets no messages and no level load removes it.</summary>
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			t = new Transform();
			t.go = this;
			components.Add(t);
			if (!asset) Engine.objects.Add(this);
		}

		/// <summary>
		/// Stands in for missing art: an object with a renderer, and so with bounds. A script that
		/// sits on a part of the art (one that requires a component, as a text script needs its
		/// TextMesh), or the art's mesh filter, is there, with that part, once the code asks for it.
		/// </summary>
		internal static GameObject Blank(string name, bool asset)
		{
			var made = new GameObject(name, asset) { blank = true };
			made.AddComponent<MeshRenderer>();
			return made;
		}

		/// <summary>
		/// The first active object of that name, or of that path of names ("A/B"). Scenes are not
		/// written, so when none exists a blank object of that name is made.
		/// </summary>
		public static GameObject Find(string name)
		{
			var parts = name.Trim('/').Split(new[] { '/' }, 2);
			var found = Engine.objects.FirstOrDefault(o => o.name == parts[0] && o.activeInHierarchy) ?? Blank(parts[0], false);
			return parts.Length == 1 ? found : found.transform.Find(parts[1]).gameObject;
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public bool activeInHierarchy { get { return !destroyed && activeSelf && (t.parent == null || t.parent.gameObject.activeInHierarchy); } }

		/// <summary>Scripts under an object that becomes active get Awake; ones under one that goes inactive lose their coroutines.</summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			if (value) Engine.AwakeAll();
			else Engine.routines.RemoveAll(r => !r.Alive);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the components it requires first; Awake runs at once when the object is active.</summary>
		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.required) == null) AddComponent(r.required);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy && !asset) Engine.Awake(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is Behaviour && !asset) Engine.behaviours.Add((Behaviour)c);
		}

		internal Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType) ?? (blank && (type == typeof(MeshFilter) || typeof(MonoBehaviour).IsAssignableFrom(type) && type.IsDefined(typeof(RequireComponent), true)) ? AddComponent(type) : null); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }

		public Camera camera { get { return GetComponent<Camera>() ?? AddComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>() ?? (Renderer)AddComponent<MeshRenderer>(); } }
	}
}
