using System.Linq;
using UnityEngine;
using WeltaVan;

/// <summary>
/// Swaps placeholders of the exported scene for the objects meant to be there.
/// </summary>
public static class ReplaceView
{
	/// <summary>
	/// Puts source, or a copy of it when copy is set, in the placeholder's place: the same parent,
	/// name, local position, rotation and scale. The placeholder is destroyed at the end of the
	/// frame. Returns the object now in its place.
	/// </summary>
	public static GameObject Replace(this GameObject placeholder, GameObject source, bool copy)
	{
		var replacement = copy ? source.Copy(false) : source;
		var from = placeholder.transform;
		var to = replacement.transform;

		to.parent = from.parent;
		to.localPosition = from.localPosition;
		to.localRotation = from.localRotation;
		to.localScale = from.localScale;
		replacement.name = placeholder.name;

		placeholder.Destroy(false);
		return replacement;
	}

	/// <summary>
	/// The exported scene bakes each label's text into a mesh. This hides that mesh and shows the
	/// text instead, in a live "Label" child centred on it; a label already replaced gets the new
	/// text.
	/// </summary>
	public static TextMeshX ReplaceLabel(this GameObject baked, string text)
	{
		var label = baked.transform.Children().FirstOrDefault(child => child.name == "Label");
		if (label == null)
		{
			var bounds = baked.renderer.bounds;
			baked.renderer.enabled = false;

			label = new GameObject("Label").transform;
			label.parent = baked.transform;
			label.position = bounds.center;
			label.localRotation = Quaternion.identity;
			label.gameObject.layer = baked.layer;
			var mesh = label.gameObject.AddComponent<TextMesh>();
			mesh.anchor = TextAnchor.MiddleCenter;
			label.gameObject.renderer.material = mesh.font.material;
		}

		var x = label.gameObject.Component<TextMeshX>();
		x.Text = text;
		return x;
	}
}
