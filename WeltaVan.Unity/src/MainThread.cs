/*
 * Queues actions from any thread and runs them during Update on the Unity main thread.
 * CreateInstance must run first during play, because Execute reads the static Instance.
 */
using System;
using System.Collections.Generic;
using WeltaVan;
using UnityEngine;

namespace WeltaVan{

	[ExecuteInEditMode]
	public class MainThread : VelrotoObject{
		static MainThread Instance;

		public static void CreateInstance(){
			if(Application.isPlaying){
				Instance = new MainThread();
			}
		}

		protected Queue<Action> Do = new Queue<Action>();

		protected MainThread(){
			this.DontDestroyOnLoad();
		}

		public static void Execute(Action what){
			lock(Instance.Do){
				Instance.Do.Enqueue(what);
			}
		}

		public override void Update(){
			Action work;
			while(true){
				lock(this.Do){
					if(this.Do.Count < 1){
						return;
					}
					work = this.Do.Dequeue();
				}
				// Runs outside the lock, so an action may enqueue more work without blocking; that
				// work is drained in the same Update.
				work();
			}
		}
	}
}
