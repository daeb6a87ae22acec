namespace WeltaVan
{
	using UnityEngine;

	/// <summary>
	/// Has no members; it is a VelrotoBehavior that can be added to a game object.
	/// </summary>
	public class CoroutineOwner : VelrotoBehavior
	{
	}
}
