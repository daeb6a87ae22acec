/*
 * Is the base for per-player clocks. The public Start and Stop reject a second start or stop of
 * the same state with a ProgrammingException, then defer to the subclass. Overloads without a time
 * use the current UTC time. Remaining time is reported as zero rather than negative once it has
 * run out.
 */
using System;
using WeltaVan;

namespace Chess2 {

    public abstract class Clock {
        protected abstract void _Start(DateTime moveTime, Undo undo);

        public void Start(DateTime moveTime, Undo undo){
            if(IsRunning()) throw new ProgrammingException("Double start clock");
            _Start(moveTime, undo);
        }

        public void Start(Undo undo){
            Start(DateTime.UtcNow, undo);
        }

        protected abstract void _Stop(DateTime moveTime, Undo undo);

        public void Stop(DateTime moveTime, Undo undo){
            if(!IsRunning()) throw new ProgrammingException("Double stop clock");
            _Stop(moveTime, undo);
        }

        public void Stop(Undo undo){
            Stop(DateTime.UtcNow, undo);
        }

        public abstract bool IsRunning();

        protected abstract TimeSpan _TimeRemaining(DateTime at);
        public TimeSpan TimeRemaining(DateTime at){
            var result = _TimeRemaining(at);
            if(result.IsNegative()){
                return TimeSpan.Zero;
            }
            return result;
        }

        public TimeSpan TimeRemaining(){
            return TimeRemaining(DateTime.UtcNow);
        }
    }
}
