using Chess2.Networking;
using UnityEngine;
using WeltaVan;

/// <summary>
/// A player's rank badge: the title of the rank's category, e.g. "Knight+" for KNIGHT_PLUS. The
/// caller places Parent.
/// </summary>
public class CategoryView
{
	public Transform Parent { get; protected set; }

	public CategoryView(Ranking rank)
	{
		var badge = new GameObject("CategoryView");
		var text = badge.AddComponent<TextMeshX>();
		badge.renderer.material = badge.GetComponent<TextMesh>().font.material;
		text.Text = rank.Title().ToString().Replace("_PLUS", "+").ToLowerInvariant().Capitalize();
		Parent = badge.transform;
	}
}
