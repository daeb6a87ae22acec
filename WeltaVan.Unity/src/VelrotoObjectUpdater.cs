using WeltaVan;

namespace WeltaVan {
	/// <summary>
	/// Forwards Unity's Update and OnDestroy to a plain VelrotoObject.
	/// </summary>
	public class VelrotoObjectUpdater : VelrotoBehavior
	{
		public VelrotoObject obj;

		private void Update()
		{
			obj.Update();
		}

		private void OnDestroy()
		{
			// Destroying without obj set throws, naming the object's full path.
			if (obj == null) {
				throw new System.NullReferenceException("Missing VelrotoObject for {0}".FormatX(gameObject.transform.FullName()));
			}
			obj.OnDestroy();
		}
	}
}
