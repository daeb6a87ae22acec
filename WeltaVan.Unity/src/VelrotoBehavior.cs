/*
 * Base behaviour whose ToString returns its XML serialization, or a type-named fallback if
 * serialization throws. Destroy removes the component at once outside play mode and deferred
 * during play.
 */
namespace WeltaVan
{
	using System;
	using UnityEngine;

	public class VelrotoBehavior : MonoBehaviour
	{
		public override string ToString()
		{
			try
			{
				return Serialize.ToXml( this );
			}
			catch ( Exception )
			{
				return string.Format( "[{0}]: Could not serialize", GetType() );
			}
		}

		public void Destroy()
		{
			// Outside play mode Unity does not allow deferred Destroy, so DestroyImmediate is used
			// there.
			if ( !Application.isPlaying )
				DestroyImmediate( this );
			else
				Destroy( this );
		}
	}
}
