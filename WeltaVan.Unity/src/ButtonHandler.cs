/*
 * Polls a button each frame. While it is held, OnDown fires every frame, OnFirstDown fires on the
 * press frame, and OnRepeat fires on the first held frame and then each time MinRepeatInterval
 * seconds have passed.
 */
namespace WeltaVan
{
	using System;
	using UnityEngine;

	public class ButtonHandler : VelrotoBehavior
	{
		public Func<bool> GetButton;
		public Action OnDown = () => { };
		public Action OnRepeat = () => { };
		public Action OnFirstDown = () => { };
		public float MinRepeatInterval;

		private bool WasDown;
		private float RepeatNext;

		void Start()
		{
			RepeatNext = 0;
			// Seeding from the current state means a button already held at start does not fire
			// OnFirstDown.
			WasDown = GetButton();
		}

		void Update()
		{
			var isDown = GetButton();

			if ( isDown )
			{
				OnDown();

				if ( !WasDown )
					OnFirstDown();

				RepeatNext -= Time.deltaTime;

				if ( RepeatNext < 0 )
				{
					OnRepeat();
					RepeatNext = MinRepeatInterval;
				}
			}
			else
			{
				// Resetting on release lets the next press repeat at once.
				RepeatNext = 0;
			}

			WasDown = isDown;
		}
	}
}
