// Stands in for the Unity engine: meshes, materials, textures and renderers. They keep their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8, ARGB4444, RGB24, RGBA32, ARGB32, RGB565, DXT1, DXT5, ETC_RGB4 }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

		internal Shader() { }

		/// <summary>One shader per name; any name is found.</summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Texture : Object
	{
		/// <summary>A blank texture is one pixel.</summary>
		public int width { get; set; } = 1;
		public int height { get; set; } = 1;
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; internal set; } = TextureFormat.RGBA32;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		int? queue;
		internal Shader shader;

		internal Material() : this(Shader.Find("Diffuse")) { }
		public Material(Shader shader) { this.shader = shader; colors["_Color"] = new Color(1, 1, 1); }
		/// <summary>A copy: later changes to either leave the other alone.</summary>
		public Material(Material source)
		{
			shader = source.shader;
			queue = source.queue;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			name = source.name;
		}

		public Color color { get { return colors["_Color"]; } set { colors["_Color"] = value; } }
		public Texture mainTexture { get { Texture t; textures.TryGetValue("_MainTex", out t); return t; } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		/// <summary>Transparent shaders draw after opaque ones unless a queue is set.</summary>
		public int renderQueue { get { return queue ?? (shader != null && shader.name.Contains("Transparent") ? 3000 : 2000); } set { queue = value; } }
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0], uvs2 = new Vector2[0];
		int[] tris = new int[0];
		internal Bounds bounds;

		internal Mesh Copy() { return new Mesh { verts = verts, uvs = uvs, uvs2 = uvs2, tris = tris, bounds = bounds, name = name }; }

		/// <summary>The arrays are copied in and out, as the engine does.</summary>
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = (Vector2[])value.Clone(); } }
		public Vector2[] uv2 { get { return (Vector2[])uvs2.Clone(); } set { uvs2 = (Vector2[])value.Clone(); } }
		/// <summary>Setting the triangles recalculates the bounds.</summary>
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); RecalculateBounds(); } }

		/// <summary>Nothing is lit, so no normals are kept.</summary>
		public void RecalculateNormals() { }

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Vector3 lo = verts[0], hi = verts[0];
			foreach (var v in verts) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
			bounds = new Bounds((lo + hi) / 2, hi - lo);
		}
	}

	public class MeshFilter : Component
	{
		/// <summary>Art is not loaded, so a filter starts with a blank mesh.</summary>
		Mesh shared = new Mesh();
		[NonSerialized] bool owned;

		/// <summary>Reading gives this filter its own copy of a shared mesh first.</summary>
		public Mesh mesh
		{
			get
			{
				if (!owned) { shared = shared == null ? new Mesh() : shared.Copy(); owned = true; }
				return shared;
			}
			set { shared = value; owned = true; }
		}
		public Mesh sharedMesh { get { return shared; } set { shared = value; owned = false; } }
	}

	public class Renderer : Component
	{
		/// <summary>Art is not loaded, so a renderer starts with a blank material.</summary>
		Material shared = new Material(Shader.Find("Diffuse"));
		[NonSerialized] bool owned;

		public bool enabled { get; set; } = true;

		/// <summary>Reading gives this renderer its own copy of a shared material first.</summary>
		public Material material
		{
			get
			{
				if (!owned) { shared = shared == null ? new Material(Shader.Find("Diffuse")) : new Material(shared); owned = true; }
				return shared;
			}
			set { shared = value; owned = true; }
		}
		public Material sharedMaterial { get { return shared; } set { shared = value; owned = false; } }
		public Material[] sharedMaterials { get { return new[] { shared }; } }

		/// <summary>The world box of the object's mesh or text; an object with neither is a point at its position.</summary>
		public Bounds bounds
		{
			get
			{
				var filter = GetComponent<MeshFilter>();
				var text = GetComponent<TextMesh>();
				var local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : text != null ? text.LocalBounds() : new Bounds();
				var world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				for (int corner = 0; corner < 8; corner++)
				{
					var e = local.extents;
					var p = local.center + new Vector3((corner & 1) == 0 ? -e.x : e.x, (corner & 2) == 0 ? -e.y : e.y, (corner & 4) == 0 ? -e.z : e.z);
					world.Encapsulate(new Bounds(transform.TransformPoint(p), Vector3.zero));
				}
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }
}
