using UnityEngine;
using WeltaVan;
using Ludeme.Pages;
using Ludeme.Notation.DL;
using System;

/// <summary>
/// Base for offer screens answered with a true or false value.
/// </summary>
internal abstract class DuelOfferView : LudemeObject
{
	public DuelOfferView (Action<bool> answer)
	{
		answer += (value) => Destroy();
	}
}
