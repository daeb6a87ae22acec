/*
 * RequiredComponent returns a component or throws LudemeException naming the type and the object's
 * path. The Animate overloads build legacy clips: the Vector3, Vector4 and Quaternion forms make
 * one linear or ease-in-out curve per component and hand them to the curve-list form. That form
 * binds curve i to "parameter.x/y/z/w" on type T, adds the clip to the object's Animation under
 * "objectName.parameter", plays it and returns its state. The pairs form does the same for several
 * parameters in one clip.
 */
namespace WeltaVan
{
	using System.Collections.Generic;
	using UnityEngine;

	public static class ComponentExtensions
	{
		public static T RequiredComponent<T>( this Component self ) where T : Component
		{
			var res = self.GetComponent<T>();
			if ( res == null )
				throw new LudemeException( "Component {0} not found on {1}".FormatX( typeof( T ).Name, self.transform.FullName() ) );

			return res;
		}

		#region animations
		public static AnimationState Animate<T>( this T self, string parameter, Vector3 end, float time, bool linear = false ) where T : Component
		{
			// Reads the start value by reflection. A name that is not a public property makes
			// GetProperty return null so the call throws, and a property that is not a Vector3
			// fails the cast.
			var property = ( Vector3 ) typeof( T ).GetProperty( parameter ).GetValue( self, null );

			return self.Animate( parameter, property, end, time, linear );
		}

		public static AnimationState Animate<T>( this T self, string parameter, Vector3 start, Vector3 end, float time, bool linear = false ) where T : Component
		{
			AnimationCurve x, y, z;

			// linear true gives linear curves. False gives ease-in-out curves.
			if ( linear )
			{
				x = AnimationCurve.Linear( 0, start.x, time, end.x );
				y = AnimationCurve.Linear( 0, start.y, time, end.y );
				z = AnimationCurve.Linear( 0, start.z, time, end.z );
			}
			else
			{
				x = AnimationCurve.EaseInOut( 0, start.x, time, end.x );
				y = AnimationCurve.EaseInOut( 0, start.y, time, end.y );
				z = AnimationCurve.EaseInOut( 0, start.z, time, end.z );
			}

			// The curves are passed in x, y, z order because their index picks the suffix from
			// XYZW.
			return self.Animate( parameter, new AnimationCurve[] { x, y, z } );
		}

		/// <summary>
		/// Maps a curve's position to its member suffix, so a curve list longer than four throws
		/// IndexOutOfRangeException.
		/// </summary>
		private static readonly string[] XYZW = { "x", "y", "z", "w" };

		public static AnimationState Animate<T>( this T self,
												 Pairs<string, IEnumerable<AnimationCurve>> xyzws )
			where T : Component
		{
			var clip = new AnimationClip();
			clip.legacy = true;
			// All parameters share one clip, so they play together on one timeline.
			foreach ( var kv in xyzws )
			{
				var parameter = kv.Key;
				var curves = kv.Value;
				foreach ( var curve in curves.Enumerate() )
				{
					clip.SetCurve
					( "",
					  typeof( T ),
					  "{0}.{1}".FormatX( parameter, XYZW[ curve.Index ] ),
					  curve.Element
					 );
				}
			}

			// The parameter names are joined with "+", so an object "Ship" with keys position and
			// rotation gives "Ship.position+rotation".
			var name = "{0}.{1}".FormatX( self.gameObject.name, StringExtensions.Join( "+", xyzws.Keys() ) );
			var anim = self.gameObject.Component<Animation>();
			anim.AddClip( clip, name );
			anim.Play( name );

			// Returns the state registered under the clip's name.
			return anim[ name ];


		}

		public static AnimationState Animate<T>( this T self, string parameter,
												 IEnumerable<AnimationCurve> xyzw )
			where T : Component
		{
			var clip = new AnimationClip();
			clip.legacy = true;

			foreach ( var curve in xyzw.Enumerate() )
			{
				clip.SetCurve
				( "",
				  typeof( T ),
				  "{0}.{1}".FormatX( parameter, XYZW[ curve.Index ] ),
				  curve.Element
				 );
			}

			// The name depends only on the object and the parameter, so animating the same
			// parameter again reuses "Ship.localPosition", for example.
			var name = "{0}.{1}".FormatX( self.gameObject.name, parameter );
			var anim = self.gameObject.Component<Animation>();
			anim.AddClip( clip, name );
			anim.Play( name );

			return anim[ name ];
		}

		/// <summary>
		/// Binds one ease-in-out curve straight to the parameter name, with no component suffix,
		/// and returns nothing.
		/// </summary>
		public static void Animate<T>( this T self, string parameter, float start, float end, float time ) where T : Component
		{
			var curve = AnimationCurve.EaseInOut( 0, start, time, end );
			var anim = self.gameObject.Component<Animation>();
			var clip = new AnimationClip();
			clip.legacy = true;
			clip.SetCurve( "", typeof( T ), parameter, curve );
			var name = "{0}.{1}".FormatX( self.gameObject.name, parameter );
			anim.AddClip( clip, name );
			anim.Play( name );
		}

		public static AnimationState Animate<T>( this T self, string parameter, Vector4 start, Vector4 end, float time, bool linear = false ) where T : Component
		{
			AnimationCurve w, x, y, z;

			if ( linear )
			{
				w = AnimationCurve.Linear( 0, start.w, time, end.w );
				x = AnimationCurve.Linear( 0, start.x, time, end.x );
				y = AnimationCurve.Linear( 0, start.y, time, end.y );
				z = AnimationCurve.Linear( 0, start.z, time, end.z );
			}
			else
			{
				w = AnimationCurve.EaseInOut( 0, start.w, time, end.w );
				x = AnimationCurve.EaseInOut( 0, start.x, time, end.x );
				y = AnimationCurve.EaseInOut( 0, start.y, time, end.y );
				z = AnimationCurve.EaseInOut( 0, start.z, time, end.z );
			}

			// The curves are built w, x, y, z but passed x, y, z, w, so index 3 gets the "w"
			// suffix.
			return self.Animate( parameter, new AnimationCurve[] { x, y, z, w } );
		}

		public static AnimationState Animate<T>( this T self, string parameter, Quaternion start, Quaternion end, float time, bool linear = false ) where T : Component
		{
			// Each of the four converted values is eased on its own, so in-between values are
			// per-component blends of the two ends.
			return self.Animate( parameter, start.ToVector4(), end.ToVector4(), time, linear );
		}
		#endregion
	}
}
