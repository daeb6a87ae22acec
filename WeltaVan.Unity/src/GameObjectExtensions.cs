/*
 * Extension helpers for GameObject: get-or-add and must-exist component lookups, layer assignment
 * over a whole hierarchy, coroutine scheduling, renderer bounds, copying and value animation.
 * Every coroutine helper goes through StartCoroutine, which hosts the routine on a CoroutineOwner
 * component added to the object on first use. DoForever and Animate are both built on DoWhile,
 * which calls its predicate once per loop and waits on Routine.EndOfFrame between calls.
 */
using WeltaVan;
using UnityEngine;
using System.Collections;
using System.Linq;
using System;

namespace WeltaVan{
	
	public static class GameObjectExtensions{

		/// <summary>
		/// Reuses an existing component of type T and adds one only when none is found, so repeated
		/// calls return the same instance.
		/// </summary>
		public static T Component<T>(this GameObject self)
			where T : Component{
			T ret = self.GetComponent<T>();
			if(ret == null){
				ret = self.AddComponent<T>();
			}
			return ret;
		}

		public static T RequiredComponent<T>(this GameObject self)
			where T : Component{
			T ret = self.GetComponent<T>();
			if(ret == null){
				throw new LudemeException("Component {0} not found on {1}".FormatX(typeof(T).Name, self.transform.FullName()));
			}
			return ret;
		}

		/// <summary>
		/// Applies the layer to this object and to every descendant, because Hierarchy yields the
		/// object itself first.
		/// </summary>
		public static void SetLayer(this GameObject self, string layerName){
			int layer = LayerMask.NameToLayer(layerName);
			foreach(Transform child in self.transform.Hierarchy()){
				child.gameObject.layer = layer;
			}
		}

		/// runs the given coroutine on this game object
		public static Coroutine StartCoroutine(this GameObject self, IEnumerator routine){
			// The first call adds a CoroutineOwner to this object; later calls reuse it, so all
			// routines started here share one host component.
			return self.Component<CoroutineOwner>().StartCoroutine(routine);
		}

		/// runs the given callback repeatedly, forever
		public static Coroutine DoForever(this GameObject self, Action what){
			return self.StartCoroutine(ForeverRoutine(what));
		}

		/// runs the given callback in a few seconds
		public static Coroutine Delayed(this GameObject self, Action what, float seconds){
			return self.StartCoroutine(DelayedRoutine(what, seconds));
		}

		#region routines

		public static IEnumerator DelayedRoutine(Action what, float seconds){
			yield return new WaitForSeconds(seconds);
			what();
		}

		/// <summary>
		/// The predicate runs before each wait, so a predicate that returns false at once runs one
		/// time and the routine never yields.
		/// </summary>
		public static IEnumerator DoWhile(Func<bool> what){
			while(what()){
				yield return Routine.EndOfFrame;
			}
		}

		public static IEnumerator ForeverRoutine(Action what){
			return DoWhile(() => {
				what();
				return true;
			});
		}

		#endregion

		#region bounds

		/// <summary>
		/// Recurses depth-first. An inactive object contributes nothing, and neither do its
		/// children. Only an enabled Renderer counts, and each non-null child result is merged in
		/// with Encapsulate. The result is null when no renderer qualifies.
		/// </summary>
		private static Bounds? MaybeBounds(this GameObject self){
			if(!self.activeInHierarchy){
				return null;
			}
			Renderer ours = self.GetComponent<Renderer>();
			Bounds? ret = null;
			if(ours != null && ours.enabled){
				ret = ours.bounds;
			}

			foreach(Transform t in self.transform.Children()){
				Bounds? theirs = t.gameObject.MaybeBounds();
				if(ret == null){
					ret = theirs;
				} else if(theirs != null){
					// Bounds is a struct, so Value yields a copy; the copy is grown and then
					// stored back into ret.
					Bounds clone = ret.Value;
					clone.Encapsulate(theirs.Value);
					ret = clone;
				}
			}

			return ret;
		}

		public static Bounds Bounds(this GameObject self){
			// Value throws InvalidOperationException when MaybeBounds finds no active, enabled
			// renderer.
			return self.MaybeBounds().Value;
		}
		#endregion

		public static GameObject Copy(this GameObject self, bool sibling = true){
			GameObject ret = MonoBehaviour.Instantiate(self) as GameObject;
			if(sibling){
				ret.transform.parent = self.transform.parent;
			}
			ret.transform.position = self.transform.position;
			ret.name = self.name;
			return ret;
		}

		// animates a value from start to end over a given time
		public static void Animate(
			this GameObject self,
			Action<float> onChange,
			float start,
			float end,
			float time
		){
			// A zero or negative duration reports only the end value and starts no coroutine.
			if(time <= 0.0f){
				onChange(end);
				return;
			}
			onChange(start);
			float startTime = Time.time;
			float endTime = startTime + time;
			self.StartCoroutine(DoWhile(() => {
				float currentTime = Time.time;
				// Example: start 0, end 10, time 2, one second elapsed gives lerp 0.5, so the
				// reported value is 5. Mathf.Lerp clamps lerp to 0..1, so a late final frame
				// reports exactly 10.
				float lerp = (currentTime - startTime) / time;
				onChange(Mathf.Lerp(start, end, lerp));

				// Returning false once the end time is reached makes DoWhile stop after this last
				// onChange call.
				return currentTime < endTime;
			}));
		}
	}
}
