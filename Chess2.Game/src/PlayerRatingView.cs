/*
 * Replaces the rating label with the rank score in textColor, and renders it only when the rank
 * level is above zero.
 */
using WeltaVan;
using Chess2.Networking;
using UnityEngine;

public class PlayerRatingView
{
	public GameObject View { get; protected set; }

	public PlayerRatingView(GameObject parent, PlayerData data, Color textColor)
	{
		GameObject ratingGameObject = parent.transform.Child("Elements").Child("text_ELO").gameObject;
		View = ratingGameObject.ReplaceLabel(data.Rank.Score.ToString()).gameObject;
		View.renderer.enabled = data.Rank.Level > 0;
		View.GetComponent<TextMeshX>().Color = textColor;
	}
}
