using WeltaVan;
using System.Collections;
using UnityEngine;

namespace WeltaVan {
	/// <summary>
	/// Runs coroutines under one hidden object that outlives scene loads.
	/// </summary>
	public class Routine {
		public static YieldInstruction EndOfFrame = new WaitForEndOfFrame();

		static GameObject GlobalOwner;

		static IEnumerator StartWrap(IEnumerator routine, GameObject owner) {
			foreach (var obj in routine.ToIEnumerable()) {
				yield return obj;
			}
			// The routine's own owner is destroyed once the routine ends; the others run on.
			owner.Destroy(false); // Remove the helper object after the routine is completed.
		}

		public static void Start(IEnumerator routine) {
			// Coroutines only run in play mode, so starting one in the editor throws.
			if (!Application.isPlaying) {
				throw new ProgrammingException("Cannot run a coroutine when editing");
			}
			SetupOwner();
			// Each routine gets its own owner under the global one, which keeps it across loads.
			var owner = new GameObject("RoutineOwner");
			owner.transform.parent = GlobalOwner.transform;
			owner.StartCoroutine(StartWrap(routine, owner));
		}

		public static void DoForever(System.Action what) {
			SetupOwner();
			GlobalOwner.DoForever(what);
		}

		static void SetupOwner() {
			if (GlobalOwner == null) {
				GlobalOwner = new GameObject("GlobalRoutineOwner");
				// Kept across scene loads so routines are not cut off by a scene change.
				Object.DontDestroyOnLoad(GlobalOwner);
			}
		}
	}

}
