/*
 * Implements timing with stored remaining time plus the moment the current move began. While
 * running, time left is the stored amount minus the elapsed time. Start and stop each push an undo
 * action that restores the fields they change.
 */
using System;

namespace Chess2 {

    public abstract class BasicClock : Clock {
        /// <summary>
        /// Time left as of the last stop, not counting a move in progress.
        /// </summary>
        protected TimeSpan Remaining;
        protected DateTime? Started; //When current move began

        public override Boolean IsRunning(){
            return Started.HasValue;
        }

        protected override TimeSpan _TimeRemaining(DateTime at){
            var result = Remaining;
            if(IsRunning()){
                result -= (at - Started.Value);
            }
            return result;
        }

        protected override void _Start(DateTime moveTime, Undo undo){
            if(undo != null){
                //Attempt to maintain state correctness. Not atomic but close enough in practise
                var oldStarted = Started;
                undo.Push(delegate {
                    Started = oldStarted;
                });
            }
            Started = moveTime;
        }

        /// <summary>
        /// Charges the elapsed move time and stops. For example, 60s remaining, started at 10:00:00
        /// and stopped at 10:00:15 leaves 45s.
        /// </summary>
        protected override void _Stop(DateTime moveTime, Undo undo){
            if(undo != null){
                var oldRemaining = Remaining;
                var oldStarted = Started;
                undo.Push(delegate {
                    Remaining = oldRemaining;
                    Started = oldStarted;
                });
            }
            Remaining -= moveTime - Started.Value;
            Started = null;
        }
    }

}
