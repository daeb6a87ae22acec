/*
 * Is a clock whose remaining time is set from outside. If it is running, the start moment is also
 * reset so that elapsed time counts from the update.
 */
using System;

namespace Chess2 {

    public class DummyClock : BasicClock {

        public virtual void Update(TimeSpan remaining, DateTime when){
            Remaining = remaining;
            if(Started != null){
                Started = when;
            }
        }
    }
}
