/*
 * Unity message hook that invokes the callbacks collected by GlobalCallbacks.
 */
using UnityEngine;

namespace WeltaVan{
	public class GlobalCallbacksHelper : VelrotoBehavior{
		void OnLevelWasLoaded(){
			GlobalCallbacks._OnLevelWasLoaded();
		}
	}
	
}
