using System;

namespace Chess2 {
#pragma warning disable CS1591
    
    [Serializable]
    abstract class GamePhase {
        public abstract InputType WillAskForInputType(Situation situation);

        public Boolean WillAskForInput(Situation situation){
            return WillAskForInputType(situation) != InputType.None;
        }

        public abstract void Do(Todo todo, Undo undo, Game game);

        /// <summary>
        /// Returns null when no input is needed. Otherwise it throws, so any phase that asks for
        /// input must override this.
        /// </summary>
        public virtual Color? ToAct(Situation situation) {
            if(!WillAskForInput(situation)) {
                return null;
            }
            throw new NotImplementedException();
        }
    }
}
