/*
 * Named values for Unity's built-in render queues, from background up to overlay.
 */
using UnityEngine;

/* Render queue values.*/ 
public static class RenderQueue
{
	public const int Background  = 1000;
	public const int Geometry    = 2000;
	public const int AlphaTest   = 2450;
	public const int Transparent = 3000;
	public const int Overlay     = 4000;
}
