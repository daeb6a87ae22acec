/*
 * Plays a curve once on a game object by wrapping it in a legacy clip that drives one property
 * channel of a T component; the clip is named "objectName.channel". The VelrotoObject overload
 * forwards its game object.
 */
namespace WeltaVan
{
	using System;
	using UnityEngine;

	public static class AnimationCurveExtensions
	{
		public static void Play<T>( this AnimationCurve curve, GameObject on, string channel, Animation component = null ) where T : UnityEngine.Object
		{
			var anim = on.Component<Animation>();
			var clip = new AnimationClip();
			clip.legacy = true;
			clip.SetCurve( "", typeof( T ), channel, curve );
			var name = "{0}.{1}".FormatX( on.name, channel );
			anim.AddClip( clip, name );
			anim.Play( name );
		}

		public static void Play<T>( this AnimationCurve curve, VelrotoObject on, string channel ) where T : UnityEngine.Object
		{
			curve.Play<T>( on.gameObject, channel );
		}
	}
}
