/*
 * A singleton created on first use that survives scene loads and relays Unity's level-loaded
 * message to every registered callback, using a GlobalCallbacksHelper it attaches to itself.
 */
using System;
using UnityEngine;

namespace WeltaVan{
	public class GlobalCallbacks : VelrotoObject{
		#region instance
		static GlobalCallbacks Instance = null;
		public GlobalCallbacks() : base(){
			if(GlobalCallbacks.Instance != null){
				throw new System.NotImplementedException("Already has instance");
			}
			GlobalCallbacks.Instance = this;
			this.DontDestroyOnLoad();
			this.gameObject.AddComponent<GlobalCallbacksHelper>();
		}

		
		/// <summary>
		/// Creates the instance on demand; a second explicit construction throws.
		/// </summary>
		private static void CheckHasInstance(){
			if(GlobalCallbacks.Instance == null){
				new GlobalCallbacks();
			}
		}
		#endregion

		public static void OnLevelWasLoaded(Action callback){
			CheckHasInstance();
			GlobalCallbacks._OnLevelWasLoaded += callback;
		}

		internal static Action _OnLevelWasLoaded = () => {};
	}
}
