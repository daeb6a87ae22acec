/*
 * Turns a polled axis value into discrete repeat events. Each frame the value's size is added to
 * an accumulator for its current direction, and a change of sign starts the sum over. Once the sum
 * passes RepeatThreshold, the matching callback fires and the sum resets; for example, 0.4 per
 * frame with a threshold of 1 gives 0.4, 0.8, 1.2 and fires on the third frame.
 */
namespace WeltaVan
{
	using System;
	using UnityEngine;

	public class AxisHandler : VelrotoBehavior
	{
		public Func<float> GetValue;
		public Action OnRepeatPositive;
		public Action OnRepeatNegative;
		public float RepeatThreshold = 1;

		private float LastValue;
		private float Accumulation;

		void Start()
		{
			LastValue = GetValue();
		}

		void Update()
		{
			var value = GetValue();

			if ( value > 0 )
			{
				if ( LastValue < 0 )
					Accumulation = 0;

				Accumulation += value;

				// The test is strict, so a sum that lands exactly on the threshold does not fire
				// yet.
				if ( Accumulation > RepeatThreshold )
				{
					OnRepeatPositive();
					Accumulation = 0;
				}
			}
			else
			{
				if ( LastValue > 0 )
					Accumulation = 0;

				// Zero values also take this branch: subtracting a negative value adds its size,
				// and zero leaves the sum unchanged.
				Accumulation -= value;

				if ( Accumulation > RepeatThreshold )
				{
					OnRepeatNegative();
					Accumulation = 0;
				}
			}

			LastValue = value;
		}
	}
}
