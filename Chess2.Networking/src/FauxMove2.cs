/*
 * Move that keeps only another move's notation, read once at construction. Notation returns that
 * saved text, while RepresentativeSquare and Resolve throw NotImplementedException, so it can be
 * shown but not played or resolved.
 */
using System;

namespace Chess2.Networking {
    [Serializable]
    public class FauxMove2: Move {
        public string OriginalNotation;
        
        public FauxMove2(Move original) {
            OriginalNotation = original.Notation();
        }

        public override Square RepresentativeSquare() {
            throw new NotImplementedException("Tried to represent FauxMove");
        }

        public override Capture Resolve(Situation situation, Undo undo) {
            throw new NotImplementedException("Tried to resolve FauxMove");
        }

        public override string Notation() {
            return OriginalNotation;
        }
    }
}
