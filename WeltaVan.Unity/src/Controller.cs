/*
 * An empty abstract base class; Controlled requires its type argument to derive from it.
 */
using UnityEngine;
using WeltaVan;

namespace WeltaVan {
	public abstract class Controller
	{
	}
}
