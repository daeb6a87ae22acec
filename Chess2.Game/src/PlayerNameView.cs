/*
 * Replaces the player-name label with the username and tints it textColor.
 */
using WeltaVan;
using Chess2.Networking;
using UnityEngine;

public class PlayerNameView
{
	public PlayerNameView(GameObject parent, PlayerData data, Color textColor)
	{
		GameObject textGameObject = parent.transform.Child("Elements").Child("text_playername").gameObject;
		parent = textGameObject.ReplaceLabel(data.Username).gameObject;
		parent.GetComponent<TextMeshX>().Color = textColor;
	}
}
