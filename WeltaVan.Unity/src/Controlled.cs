/*
 * A MonoBehaviour that creates its own ControllerType instance when constructed, using the new()
 * constraint.
 */
using UnityEngine;
using WeltaVan;

namespace WeltaVan {
	public class Controlled<ControllerType> : MonoBehaviour where ControllerType : Controller, new() {
		public ControllerType Controller { get; set; }
		public Controlled() {
			Controller = new ControllerType();
		}
	}
}
