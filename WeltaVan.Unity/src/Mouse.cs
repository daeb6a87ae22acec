/*
 * Button indices for Input.GetMouseButton: left 0, right 1, middle 2, used by GUIManager.
 */
namespace WeltaVan {
	public class Mouse
	{
		public static int ButtonLeft = 0;
		public static int ButtonRight = 1;
		public static int ButtonMiddle = 2;
	}
}
