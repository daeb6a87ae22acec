using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using WeltaVan;

/// <summary>
/// Plays the steps of a display one after another, so the board, stones and screens show the game
/// in order even though the game moves on at once. Each step returns the seconds to wait before the
/// next one starts. A step added while another plays goes right after it, before the steps queued
/// earlier; a sequence of steps is read one step at a time, when its turn comes.
/// Steps may be added from any thread; they wait for Execute, and then play on the owner's frames.
/// </summary>
public class DisplayScheduler
{
	readonly LinkedList<IEnumerator<Func<float>>> Queue = new LinkedList<IEnumerator<Func<float>>>();

	/// <summary>
	/// The sequence whose step is playing, and the thread playing it.
	/// </summary>
	LinkedListNode<IEnumerator<Func<float>>> Playing;
	int PlayingThread;

	bool Executing;
	bool Killed;
	float WaitUntil;

	/// <summary>
	/// While set, every step plays as soon as Execute is called, without the waits, so a game
	/// already under way is shown at once.
	/// </summary>
	public bool Instant;

	public DisplayScheduler(GameObject owner)
	{
		owner.AddComponent<Pump>().Scheduler = this;
	}

	public void Add(ScheduledItem item)
	{
		Add(() => item.Play());
	}

	public void Add(Func<float> step)
	{
		Add(new Func<float>[] { step });
	}

	public void Add(IEnumerable<Func<float>> steps)
	{
		lock (Queue)
		{
			if (Killed)
				return;
			var sequence = steps.GetEnumerator();
			if (Playing != null && PlayingThread == Thread.CurrentThread.ManagedThreadId)
				Queue.AddBefore(Playing, sequence);
			else
				Queue.AddLast(sequence);
		}
	}

	/// <summary>
	/// Plays what has been added: at once when Instant, else from the owner's next frame on.
	/// Steps added later wait for the next Execute.
	/// </summary>
	public void Execute()
	{
		lock (Queue)
		{
			if (Killed)
				return;
			Executing = true;
			// A step that calls Execute is already inside the loop below.
			if (!Instant || Playing != null)
				return;
		}
		Play();
	}

	/// <summary>
	/// Drops every step, and ignores those added later: the display is gone.
	/// </summary>
	public void Kill()
	{
		lock (Queue)
		{
			Killed = true;
			Executing = false;
			Queue.Clear();
		}
	}

	/// <summary>
	/// Plays steps until one asks for a wait, or none is left.
	/// </summary>
	void Play()
	{
		while (true)
		{
			LinkedListNode<IEnumerator<Func<float>>> node;
			lock (Queue)
			{
				if (Killed || Queue.Count == 0)
				{
					Executing = false;
					return;
				}
				node = Playing = Queue.First;
				PlayingThread = Thread.CurrentThread.ManagedThreadId;
			}

			float wait = 0;
			try
			{
				// The sequence's own code, up to its next step, runs in MoveNext.
				if (node.Value.MoveNext())
					wait = node.Value.Current();
				else
					lock (Queue)
						if (node.List != null)
							Queue.Remove(node);
			}
			finally
			{
				lock (Queue)
					Playing = null;
			}

			if (wait > 0 && !Instant)
			{
				WaitUntil = Time.time + wait;
				return;
			}
		}
	}

	/// <summary>
	/// Gives the scheduler the owner's frames; it goes with the owner.
	/// </summary>
	class Pump : MonoBehaviour
	{
		public DisplayScheduler Scheduler;

		void Update()
		{
			if (Scheduler.Executing && Time.time >= Scheduler.WaitUntil)
				Scheduler.Play();
		}
	}
}
