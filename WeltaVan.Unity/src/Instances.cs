/*
 * AddChildren registers each direct child of a source object under "sourceName/childName", moves
 * the source under the persistent parent and deactivates it. LoaderHook lets Loader answer
 * GameObject requests from this cache and returns null for anything else, so the next hook is
 * tried.
 */
namespace WeltaVan
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Object = UnityEngine.Object;


	public class Instances
	{
		public static void AddChildren( GameObject source )
		{
			VelrotoObject.DontDestroyOnLoad( source );
			foreach ( var d in source.transform.Children() )
			{
				var go = d.gameObject;
				var id = source.name + "/" + d.name;
				// Dictionary.Add throws on a duplicate key, so registering the same source, or two
				// children with one name, throws ArgumentException.
				Cache.Add( id, go );
			}
			source.SetActive( false );
		}

		internal static Object LoaderHook( string path, Type t )
		{
			if ( t != typeof( GameObject ) )
				return null;

			GameObject go;
			Cache.TryGetValue( path, out go );
			return go;
		}

		private static Dictionary<string, GameObject> Cache = new Dictionary<string, GameObject>();
	}
}
