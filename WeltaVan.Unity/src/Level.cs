/*
 * Swap starts an async level replace and returns null while a previous swap is still loading. Its
 * first call registers a level-loaded callback that clears Loading, which allows the next swap.
 * Add starts an additive load; once its Update sees the operation done, it calls the callback and
 * destroys itself.
 */
namespace WeltaVan
{
	using System;
	using UnityEngine;
	using Object = UnityEngine.Object;

	public static class Level
	{
		public static AsyncOperation Swap( string levelName )
		{
			if ( Loading != null )
				return null;

			if ( !HasSetup )
			{
				// The HasSetup flag ensures this callback is registered only once, however many
				// swaps follow.
				GlobalCallbacks.OnLevelWasLoaded( () =>
				{
					Loading = null;
				} );
				HasSetup = true;
			}

			if ( Loading != null )
				return null;

			Loading = Application.LoadLevelAsync( levelName );
			return Loading;
		}

		private static AsyncOperation Loading;

		private static bool HasSetup;


		public class Add : VelrotoObject
		{
			public Add( string name, Action callback )
			{
				Loading = Application.LoadLevelAdditiveAsync( name );
				Callback = callback;
			}

			private AsyncOperation Loading;
			private Action Callback;

			public override void Update()
			{
				if ( Loading.isDone )
				{
					Callback();
					Destroy();
				}
			}
		}
	}
}
