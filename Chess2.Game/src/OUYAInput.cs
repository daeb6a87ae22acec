/*
 * Input mapping that OUYAPlatform installs. Pointy is always false, Camera and Pause throw, and
 * CursorPosition returns the first touch's position, or null when there are no touches.
 */
using WeltaVan;
using UnityEngine;

public class OUYAInput : InputMappings
{
	public OUYAInput()
	{
	}

	public Vector2 Camera()
	{
		throw new LibraryUsageException("Only call this function on OUYA");
	}

	public bool Pause()
	{
		throw new LibraryUsageException("Only call this function on OUYA");
	}

	public bool Pointy()
	{
		return false;
	}

	public Vector2? CursorPosition()
	{
		foreach (Touch touch in Input.touches)
			return touch.position;
		return null;
	}
}
