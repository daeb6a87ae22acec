/// <summary>
/// Destroys a Unity object either at once with DestroyImmediate or deferred with Destroy, as the
/// immediate flag chooses.
/// </summary>
public static class ObjectExtensions
{
	public static void Destroy( this UnityEngine.Object self, bool immediate = false )
	{
		if ( immediate )
			UnityEngine.Object.DestroyImmediate( self );
		else
			UnityEngine.Object.Destroy( self );
	}
}
