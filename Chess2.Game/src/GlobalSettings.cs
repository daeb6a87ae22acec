/// <summary>
/// Settings of the build, the same for the whole run.
/// </summary>
public static class GlobalSettings
{
	/// <summary>
	/// Side-by-side stereoscopic output: the stereoscopic cameras draw the left half of the screen
	/// and the normal ones the right half. Set for a stereoscopic build, before the Startup scene
	/// runs; off otherwise.
	/// </summary>
	public static bool Use3D = false;
}
