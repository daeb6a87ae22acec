/*
 * Its constructor takes a parent and player data and changes nothing.
 */
using WeltaVan;
using Chess2.Networking;
using UnityEngine;

public class PortraitView
{
	public PortraitView(GameObject parent, PlayerData model)
	{
	}
}
