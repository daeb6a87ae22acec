/*
 * Base for offer views that destroy themselves once answered.
 */
using UnityEngine;
using WeltaVan;
using System;

internal abstract class DuelOfferView : VelrotoObject
{
	public DuelOfferView (ref Action<bool> answer)
	{
		// Through ref, the caller's own delegate gains this handler, so invoking it destroys the
		// view.
		answer += (value) => Destroy();
	}
}
