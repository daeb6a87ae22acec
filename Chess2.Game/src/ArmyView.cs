using WeltaVan;
using Chess2;
using UnityEngine;

class ArmyView
{
	public ArmyView(GameObject parent, Army model, bool top)
	{
		var insigniaGO = parent.transform.Child("Insignia").gameObject;
		insigniaGO = insigniaGO.Replace(Insignias.InsigniaSource(model.GetType().Name), true);

		Transform playerNameTransform = parent.transform.Child("Elements").Child("text_playername");
		Bounds playerNameBounds = playerNameTransform.renderer.bounds;
		Bounds insigniaBounds = insigniaGO.renderer.bounds;

		// Moves the insignia so its edge meets the name text: its top to the name's bottom
		// normally, its bottom to the name's top when top is true (as PlayerView places the
		// rank badge: below the rating on the bottom panel, above it on the top one).
		float dY = insigniaBounds.max.y - playerNameBounds.min.y;
		if (top)
		{
			dY = insigniaBounds.min.y - playerNameBounds.max.y;
		}

		Vector3 oldPosition = insigniaGO.transform.position;
		insigniaGO.transform.position = new Vector3(oldPosition.x, oldPosition.y - dY, oldPosition.z);
	}
}
