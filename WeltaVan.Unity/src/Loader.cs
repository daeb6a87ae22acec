/*
 * Resolves assets by asking a chain of hooks in order until one returns an object. The chain is
 * Instances' registered children, then a per-type cache, then Resources under "Placeholder/", then
 * Resources at the path itself. The cache hook fills itself by calling Load again, so a first load
 * passes through the chain twice.
 */
namespace WeltaVan
{
	using System;
	using System.Diagnostics;
	using System.Collections.Generic;
	using UnityEngine;
	using Object = UnityEngine.Object;

	public static class Loader
	{
		/// <summary>
		/// Built on first access to Hooks. The list is public, so callers can add or reorder hooks.
		/// </summary>
		private static LinkedList<Func<string, Type, Object>> hooks;
		private static TimeSpan TotalTime = TimeSpan.FromMilliseconds( 0 );

		private static Object CacheHook( string path, Type type )
		{
			var dict = Cache[ type ];

			Object result;
			if ( !dict.TryGetValue( path, out result ) )
			{
				// A null entry is stored before recursing so that the nested Load finds the key,
				// gets null from this hook and falls through to Resources. For example, a first
				// load of "ui/x" runs the chain twice and stores the result, and later calls
				// return the stored object.
				dict[ path ] = null;
				result = Loader.Load( path, type );
				dict[ path ] = result;
			}
			return result;
		}

		public static LinkedList<Func<string, Type, Object>> Hooks
		{
			get
			{
				if ( hooks == null )
				{
					hooks = new LinkedList<Func<string, Type, Object>>();
					hooks.AddLast( Instances.LoaderHook );
					hooks.AddLast( Loader.CacheHook );
					// Placeholder copies are tried before the real path, so one placed there wins.
					hooks.AddLast( (path, t) => Resources.Load( "Placeholder/" + path, t ) );
					hooks.AddLast( (path, t) => {
					               	if ( Logging )
					               		Logger.Log( "Loading from disk {0}".FormatX( path ) );
					               	return Resources.Load( path, t );
					               } );
				}

				return hooks;
			}
		}

		public static T Load<T>( string path ) where T : Object
		{
			// A hook that returns an object of another type makes this cast throw
			// InvalidCastException.
			return ( T ) Loader.Load( path, typeof( T ) );
		}

		public static bool HasAddedEditorHooks = false;

		public static bool Logging = false;

		/// <summary>
		/// Never returns null: throws LudemeException when no hook produces an object. TotalTime
		/// adds every call, so a load made through the cache hook is counted twice, once for the
		/// outer call and once for the nested one.
		/// </summary>
		public static Object Load( string path, Type t )
		{
			var watch = Stopwatch.StartNew();

			Object result = null;
			foreach ( var hook in Hooks )
			{
				// A null result passes the request on, and the first non-null result ends the
				// walk.
				result = hook( path, t );
				if ( result != null )
					break;
			}

			var elapsed = watch.Elapsed;
			TotalTime += elapsed;
			// Only loads slower than 10ms are logged, together with the running total.
			if ( Logging && elapsed > TimeSpan.FromMilliseconds( 10 ) )
				Logger.Log( "More than 10ms {0} - {1} - {2} - {3}".FormatX( t.Name, path, elapsed, TotalTime ) );

			if ( result == null )
				throw new LudemeException( "Could not find resource of type {1}: {0}".FormatX( path, t ) );

			return result;
		}

		private static DefaultDict<Type, Dictionary<string, Object>> Cache = new DefaultDict<Type, Dictionary<string, Object>>(
			_ => new Dictionary<string, Object>()
			);
	}
}
