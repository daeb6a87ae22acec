/*
 * Is a Fischer-style clock: each time it starts, the increment is added to the remaining time,
 * capped at the maximum.
 */
using System;

namespace Chess2 {

    public class FischerTime: BasicClock {
        TimeSpan Max;
        TimeSpan Increment;

        public FischerTime(TimeSpan initial, TimeSpan max, TimeSpan increment) {
            Remaining = initial;
            Max = max;
            Increment = increment;
        }

        protected override void _Start(DateTime at, Undo undo) {
            //Must update remaining before starting, because that defines the total number of seconds elapsed
            if(undo!= null){
                var oldRemaining = Remaining;
                undo.Push(delegate{
                    Remaining = oldRemaining;
                });
            }
            // For example, 50s remaining with a 10s increment and a 55s maximum becomes 55s.
            Remaining += Increment;
            if(Remaining > Max){
                Remaining = Max;
            }
            // The base start pushes its own undo after the one above, so both fields are restored.
            base._Start(at, undo);
        }
    }
}
