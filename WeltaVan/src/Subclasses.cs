using System;
using System.Linq;
using System.Collections.Generic;

namespace WeltaVan
{
	/// <summary>
	/// If you use the Subclasses attribute, you can find all of the subclasses of a certain type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class Subclasses : Attribute
	{
		protected static bool CacheValid = false;
		protected static Dictionary<Type, LinkedList<Type>> Cache;

		protected static void ConstructCache()
		{
			Type[] classes = Attributes.Classes<Subclasses>().ToArray();
			Cache = new Dictionary<Type, LinkedList<Type>>();

			foreach(Type cls in classes)
			{
				Cache[cls] = new LinkedList<Type>();
			}

			LinkedList<Type> subs;

			// Linking runs after every key exists, so a subclass listed before its base still gets
			// attached.
			foreach(Type cls in classes)
			{
				// Only the immediate base is checked, so a class whose direct base is unmarked is
				// never listed under any further ancestor.
				if (Cache.TryGetValue(cls.BaseType, out subs))
				{
					subs.AddLast(cls);
				}
			}
		}

		/// <summary>
		/// Gets all the classes marked with Subclasses.
		/// Warning: In some instances (especially when called on a base class), this may
		///          return types that aren't actually subclasses, although you can be sure
		///          it will capture all of the actual subclasses.
		/// </summary>
		/// <returns>The subs.</returns>
		/// <param name="type">The base type to search for.</param>
		public static IEnumerable<Type> Get(Type type, bool recursive = true)
		{
			if (!CacheValid)
			{
				ConstructCache();
			}

			// Throws KeyNotFoundException when the type itself isn't marked with Subclasses, even
			// if marked classes derive from it.
			LinkedList<Type> subclasses = Cache[type];

			foreach (Type subclass in subclasses)
			{
				yield return subclass;

				if (recursive)
				{
					// Depth-first: each child is followed by all its own descendants.
					foreach (Type subsubclass in Get(subclass))
					{
						yield return subsubclass;
					}
				}
			}
		}
	}
}
