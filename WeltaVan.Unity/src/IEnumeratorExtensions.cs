using System.Collections;

namespace WeltaVan {
	public static class IEnumeratorExtensions {
		/// <summary>
		/// Lets foreach walk an enumerator: each item is what it yields, in order, until it ends.
		/// </summary>
		public static IEnumerable ToIEnumerable(this IEnumerator self) {
			while (self.MoveNext()) {
				yield return self.Current;
			}
		}
	}
}
