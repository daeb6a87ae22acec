/*
 * Stores one untyped value on a game object. Value<T> casts it back and throws
 * InvalidCastException if T does not match the stored type.
 */
namespace WeltaVan
{
	using UnityEngine;

	public class Data : VelrotoBehavior
	{
		public object Value_;

		public T Value<T>()
		{
			return ( T ) Value_;
		}
	}
}
