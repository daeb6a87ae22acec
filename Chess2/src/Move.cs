/*
 * Move is the base for anything a player can do on a turn. It defines notation, a square to show
 * in the interface, and Resolve, which applies the move and returns a Capture. Serialization is
 * the notation string.
 */
using System;
using System.Linq;

namespace Chess2
{
    [Serializable]
    public abstract class Move
    {
        public abstract string Notation();

        public abstract Square RepresentativeSquare();

        public abstract Capture Resolve(Situation situation, Undo undo = null);

        public virtual int RepresentativeButton()
        {
            return 0;
        }

        /// <summary>
        /// Finds the pseudo-legal moves whose notation matches and keeps the legal ones. First
        /// throws InvalidOperationException if none remain.
        /// </summary>
        public static Move Deserialize(string move, Situation current)
        {
            var potentialMoves = current.Turn.PseudoLegalMoves(current).Where(potential => potential.Notation() == move);
            potentialMoves = current.Turn.LegalMoves(current, potentialMoves, true);
            return potentialMoves.First();
        }

        public string Serialize()
        {
            return Notation();
        }

        public virtual bool CanDuel()
        {
            return true;
        }
    }
}
