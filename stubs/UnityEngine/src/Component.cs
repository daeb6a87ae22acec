// Stands in for the Unity engine: components, behaviours and the scripts' base class with coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Camera camera { get { return go.camera; } }
		public Renderer renderer { get { return go.renderer; } }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool awoken, started;

		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield now; the engine resumes it from then on.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(this, routine);
			if (c.Step()) Engine.routines.Add(c);
			return c;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>Resumes once the scaled game time has moved on by the given seconds.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal object waitingFor;
		internal int yieldFrame;
		internal float resumeAt;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal bool Alive { get { return !done && owner != null && owner.gameObject.activeInHierarchy; } }

		/// <summary>Ready in the end-of-frame phase for WaitForEndOfFrame; otherwise from the next frame on, once its wait is over.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (waitingFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || yieldFrame >= Time.frameCount) return false;
			if (waitingFor is WaitForSeconds) return Time.time >= resumeAt;
			if (waitingFor is AsyncOperation) return ((AsyncOperation)waitingFor).isDone;
			if (waitingFor is Coroutine) return ((Coroutine)waitingFor).done;
			return true;
		}

		/// <summary>Runs to the next yield; false once the routine has ended or thrown.</summary>
		internal bool Step()
		{
			try
			{
				done = !routine.MoveNext();
			}
			catch (Exception e)
			{
				done = true;
				Engine.Report(e);
			}
			if (done) return false;
			waitingFor = routine.Current;
			yieldFrame = Time.frameCount;
			if (waitingFor is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)waitingFor).seconds;
			return true;
		}
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal readonly string level;
		internal readonly bool additive;
		internal AsyncOperation(string level, bool additive) { this.level = level; this.additive = additive; }

		public bool isDone { get; internal set; }
	}
}
