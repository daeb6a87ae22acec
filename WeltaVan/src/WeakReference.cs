/*
 * Typed view of WeakReference: Target casts to and from T, and each constructor passes straight to
 * the base one.
 */
using System;
using System.Runtime.Serialization;

namespace WeltaVan
{
	public class WeakReference<T> : WeakReference
	{
		public WeakReference(T target) : base(target) { }
		public WeakReference(T target, bool trackResurrection) : base(target, trackResurrection) { }
		protected WeakReference(SerializationInfo info, StreamingContext context) : base(info, context) { }


		public new T Target
		{
			get { return (T)base.Target; }
			set { base.Target = value; }
		}
	}
}
