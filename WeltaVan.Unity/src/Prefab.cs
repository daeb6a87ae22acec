/*
 * Wraps an unparented copy of a loaded prefab resource in a VelrotoObject.
 */
using WeltaVan;
using UnityEngine;

namespace WeltaVan{
	public class Prefab : VelrotoObject{
		public Prefab(string resource) : base(Loader.Load<GameObject>(resource).Copy(false), false){
		}
	}
}
