/*
 * Creates a new material from this one with Material's copy constructor, so the copy can be
 * changed separately.
 */
namespace WeltaVan
{
	using UnityEngine;

	public static class MaterialExtensions
	{
		public static Material ShallowCopy( this Material self )
		{
			return new Material( self );
		}
	}
}
