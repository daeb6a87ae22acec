/*
 * Shows a player's stone supply as sprites cloned from six template slots, and animates stones
 * being gained and spent. Templates and clones live in static per-side, per-color TopBottomInfo
 * records that outlive any one view. StoneGenerator treats the slots as a stack. Spent stones move
 * to a holding row and shrink away only after the next piece move, and every animation is queued
 * on the DisplayScheduler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeltaVan;
using UnityEngine;
using Chess2;
using Color = Chess2.Color;

public class StonesView {
	internal class TopBottomInfo {
		public readonly string Name;
		public readonly List<GameObject> OriginalViews = new List<GameObject>();
		public readonly List<GameObject> CreatedViews = new List<GameObject>();
		
		public TopBottomInfo(string name) {
			Name = name;
		}
		
		public void DeInitialize() {
			// Destruction is deferred: the clean-up is appended to PreInitialize and runs when the
			// next StonesView is built.
			PreInitialize += () => {
				foreach (var view in CreatedViews) {
					ObjectExtensions.Destroy(view, false);
				}
				CreatedViews.Clear();
			};
		}
		
		public void Initialize(GameObject parent) {
			// Templates are gathered only once, from children named 1 to 6 under Stones plus the
			// color name.
			if (OriginalViews.Count == 0) { //initialize for the first time
				var stonesRoot = parent.transform.Child("Stones" + Name).gameObject.transform;
				
				for (int i = 0; i < numStones; i++) {
					int x = i + 1;
					var go = stonesRoot.Child(x.ToString()).gameObject;
					
					OriginalViews.Add(go);
				}
			}
		}
	}
	
	private class StoneGenerator {
		private readonly TopBottomInfo Source;
		private int iAddNext = 0;
		private int iRemoveNext = -1;
		/// <summary>
		/// iAddNext is the next empty slot and iRemoveNext is the highest filled one. Arrays are
		/// indexed directly, so the number of stones held must stay between 0 and 6.
		/// </summary>
		private readonly GameObject[] CurrentViews = new GameObject[numStones];

		public StoneGenerator(StoneBag bag, TopBottomInfo source) {
			Source = source;
			
			AddStones(bag.Count);
		}
		
		public List<GameObject> AddStones(int count) {
			var result = new List<GameObject>(count);
			
			for (int i = 0; i < count; i++) {
				var orig = Source.OriginalViews[iAddNext];
				// Clones keep the template's scale and position but are made visible. Every clone
				// stays in CreatedViews until clean-up, including clones that were removed.
				var go = orig.Copy(true);
				go.transform.localScale = orig.transform.localScale;
				go.transform.localPosition = orig.transform.localPosition;
				go.renderer.enabled = true;
				Source.CreatedViews.Add(go);
				result.Add(go);
				
				CurrentViews[iAddNext] = go;
				
				iRemoveNext = iAddNext;
				iAddNext++;
			}
			
			return result;
		}
		
		public List<GameObject> RemoveStones(int count) {
			var result = new List<GameObject>(count);
			
			for (int i = 0; i < count; i++) {
				// Example: with three stones held, removing two returns slots 2 and then 1, and
				// leaves iAddNext at 1 and iRemoveNext at 0.
				var view = CurrentViews[iRemoveNext];
				
				result.Add(view);
				CurrentViews[iRemoveNext] = null;
				
				iAddNext = iRemoveNext;
				iRemoveNext--;
			}
			
			return result;
		}
	}
		
	private static Action PreInitialize = () => {};
	private static TopBottomInfo TopDark = new TopBottomInfo("Dark");
	private static TopBottomInfo TopLight = new TopBottomInfo("Light");
	private static TopBottomInfo BottomDark = new TopBottomInfo("Dark");
	private static TopBottomInfo BottomLight = new TopBottomInfo("Light");
	private const float AnimLength = 1.5f;
	private const int numStones = 6;
	
	internal TopBottomInfo Info;
	private Vector3 DisabledOffset;
	private StoneGenerator Generator;
	private FlushEvent FlushDestroyedStones = new FlushEvent();
	/// <summary>
	/// Counts down from 3 as stones are spent to pick each one's holding slot, and is reset on each
	/// piece move.
	/// </summary>
	private int IBid = 3;
	const int IBidReset = 3;
	
	//============================================================================================================================
	//============================================================================================================================
	
	
	public StonesView(GameObject parent, Situation situation, StoneBag model, Color color, bool top, DisplayScheduler scheduler) {
		// Any clean-up queued by an earlier view's DeInitialize runs exactly once here, before new
		// clones are made.
		var preInitialize = PreInitialize;
		PreInitialize = () => {};
		preInitialize();
		
		situation.PieceMoved += (p, f, t) => {
			var sch = new ScheduledItem();
			// After a piece moves, the held stones shrink away and the holding row starts again
			// from slot 2.
			sch.Play = () => {
				IBid = IBidReset;
				FlushDestroyedStones.Notify();
				return 0;
			};
			scheduler.Add(sch);
		};
	
		if (top) {
			Info = color == Color.Light ? TopLight : TopDark;
			DisabledOffset = new Vector3(0, -124, -50);
		}
		else {
			Info = color == Color.Light ? BottomLight : BottomDark;
			DisabledOffset = new Vector3(0, 295, -50);
			
			if (Platforms.Current.Input().Pointy()) {
				DisabledOffset.y = 124;
			}
		}
		
		Info.Initialize(parent);
		Generator = new StoneGenerator(model, Info);
		
		model.OnGained += where => GainStone(where, scheduler);
		model.OnDestroyed += count => DestroyStones(count, scheduler);
	}
	
	//======================================================================================
	
	private static void AnimateScale(float start, float end, float wait, float time, Pairs<string, IEnumerable<AnimationCurve>> curves) {
		var list = new List<AnimationCurve>();
		
		foreach (var i in 3.Count()) {
			var curve = new AnimationCurve();
			curve.AddKey(new Keyframe(0, start));
			// A hold key is added only when there is a real delay, so no second key lands at time
			// 0.
			if (wait != 0) {
				curve.AddKey(new Keyframe(wait, start));
			}
			curve.AddKey(new Keyframe(wait + time, end));
			list.Add(curve);
		}
		
		curves.Add("localScale", list);
	}
	
	//======================================================================================
	
	private void GainStone(Square? where, DisplayScheduler scheduler) {
		var schedule = new ScheduledItem();
		
		schedule.Play = () => {
			foreach (var stone in Generator.AddStones(1)) {
				var end = stone.transform.localPosition;
				var start = stone.transform.localPosition;
				
				// Without a square, a stone comes in from DisabledOffset.y beyond its slot: 124
				// above it on top, and 295 below it on the bottom.
				end.y -= DisabledOffset.y;
				if (where != null) {
					var square = (Square)where;

					end.y = 0;
					end = BoardView.MoveTo(end, square);
					// The square's world point becomes a viewport point scaled to a 1920 by 1080
					// layout whose top edge is y 0. For example, viewport (0.5, 0.75) becomes
					// (960, -270).
					end = MenuSceneScript.Cameras().First().WorldToViewportPoint(end);
					end.x *= 1920;
					end.y = (end.y - 1) * 1080;
					end.z = start.z;
					
					// A parentless object placed at that point keeps its world position when it is
					// parented, so reading its local position converts the point into the stone
					// parent's space.
					var target = new GameObject();
					target.transform.localPosition = end;
					target.transform.parent = stone.transform.parent;
					end = target.transform.localPosition;
					ObjectExtensions.Destroy(target, false);
				}
				
				var curves = new Pairs<string, IEnumerable<AnimationCurve>>();
				// The curves run from end to start, so the stone flies into its slot over 1.5 s
				// while its scale grows from zero during the first 0.5 s.
				curves.Add("localPosition", new AnimationCurve[] {
					AnimationCurve.Linear(0, end.x, AnimLength, start.x),
					AnimationCurve.Linear(0, end.y, AnimLength, start.y),
					AnimationCurve.Linear(0, end.z, AnimLength, start.z),
				});
				AnimateScale(0, 1, 0, AnimLength * 1f / 3, curves);
				schedule.Animation(stone.transform, curves);
				
				schedule.Sound(SoundBanks.GameStonesLarge, null, 0);
				schedule.Sound(SoundBanks.GameStonesSmall, null, AnimLength);
			}
			
			return 0.1f;
		};
		
		scheduler.Add(schedule);
	}
	
	//======================================================================================
	
	private void DestroyOneStone(GameObject stone, ScheduledItem schedule, DisplayScheduler scheduler, float y) {
		// The pre-decrement gives the first spent stone slot 2's x, then slot 1's, then slot 0's,
		// so at most three stones can be spent between piece moves.
		float x = Info.OriginalViews[--IBid].transform.localPosition.x;
		var start = stone.transform.localPosition;
		var end = stone.transform.localPosition;
		end.x = x;
		end.y = y;
		end.z = stone.transform.localPosition.z + DisabledOffset.z;
		
		schedule.Animation(stone.transform, "localPosition", end, 1, false);
		schedule.Sound(SoundBanks.GameStonesSmall, null, 0);
		
		// Removal waits for the next piece move, and start is re-read at that point so the shrink
		// begins from wherever the stone then is.
		FlushDestroyedStones.AddObserver(() => {
			var flushSchedule = new ScheduledItem();
			
			flushSchedule.Play = () => {
				start = stone.transform.localPosition;
				
				var curves = new Pairs<string, IEnumerable<AnimationCurve>>();
				curves.Add("localPosition", new AnimationCurve[] {
					AnimationCurve.Linear(0, start.x, AnimLength * 1f / 3, end.x),
					AnimationCurve.Linear(0, start.y, AnimLength * 1f / 3, end.y),
					AnimationCurve.Linear(0, start.z, AnimLength * 1f / 3, end.z),
				});
				AnimateScale(1, 0, 0, AnimLength * 1f / 3, curves);
				flushSchedule.Animation(stone.transform, curves);
				
				flushSchedule.Sound(SoundBanks.GameStonesLarge, null, 0);
				
				return 0;
			};
			
			scheduler.Add(flushSchedule);
		});
	}
	
	//======================================================================================
	
	private void DestroyStones(int count, DisplayScheduler scheduler) {
		var schedule = new ScheduledItem();
		
		schedule.Play = () => {
			// The holding row sits DisabledOffset.y from slot 0's height: 124 below it on top, and
			// 295 above it on the bottom.
			float y = Info.OriginalViews[0].transform.localPosition.y + DisabledOffset.y;
			var stones = Generator.RemoveStones(count);
			
			foreach (var stone in stones) {
				DestroyOneStone(stone, schedule, scheduler, y);
			}
			
			return 0;
		};

		scheduler.Add(schedule);
	}
}
