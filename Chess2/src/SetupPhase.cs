/*
 * Is the opening phase: it needs no input, places the initial position, queues a RoundPhase, and
 * notifies the view that the board changed.
 */
using System;

namespace Chess2 {
    [Serializable]
    class SetupPhase: GamePhase {
        public override InputType WillAskForInputType(Situation situation){
            return InputType.None;
        }

        public override void Do(Todo todo, Undo undo, Game game){
            Setup.Initial(game.Situation, undo);
            todo.Push(new RoundPhase(), undo);
            game.View.OnBoardUpdated();
        }

        public override Color? ToAct(Situation situation){
            return Color.Light;
        }
    }

}
