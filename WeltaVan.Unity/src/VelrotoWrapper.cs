/*
 * Wraps an existing GameObject, calling the VelrotoObject constructor with wrapper set to true.
 */
using UnityEngine;
using WeltaVan;

namespace WeltaVan {
	public class VelrotoWrapper : VelrotoObject {
		public VelrotoWrapper(GameObject original) : base(original, true) {

		}
	}
}
