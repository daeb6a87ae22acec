/*
 * Transform traversal and naming. Children yields the direct children in index order. Descendants
 * walks the subtree depth-first and leaves out the starting transform, and Hierarchy yields that
 * transform first and then its descendants. Child throws with the full path when the named child
 * is missing, and FullName builds that path by joining names with "/".
 */
using WeltaVan;
using UnityEngine;
using System.Collections.Generic;

namespace WeltaVan{
	public static partial class TransformExtensions{
		
		public static IEnumerable<Transform> Hierarchy(this Transform self){
			yield return self;
			// Example: A with children B (which holds C) and D yields A, B, C, D.
			foreach(Transform child in self.Descendants()){
				yield return child;
			}
		}

		public static IEnumerable<Transform> Descendants(this Transform self){
			foreach(Transform child in self.Children()){
				foreach(Transform leaf in child.Hierarchy()){
					yield return leaf;
				}
			}
		}

		public static IEnumerable<Transform> Children(this Transform self){
			// childCount is read again on each step, so iterating while adding or removing
			// children changes what is visited.
			for(int childI = 0; childI < self.childCount; childI++){
				yield return self.GetChild(childI);
			}
		}

		public static Transform Child(this Transform self, string name){
			Transform ret = self.FindChild(name);
			if(ret == null){
				throw new LudemeException(
					"Could not find {0} under {1}".FormatX(
						name,
						self.FullName()
					)
				);
			}
			return ret;
		}

		public static string FullName(this Transform self){
			Transform up = self.parent;
			if(up == null){
				return self.name;
			} else {
				// Recurses up to the root; for example, Item under Menu under Root gives
				// "Root/Menu/Item".
				return up.FullName() + "/" + self.name;
			}
		}
	}
}
