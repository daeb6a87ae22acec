/*
 * The Tiger is a bishop that reaches only two diagonal squares. It captures by pouncing: it takes
 * the target, then jumps straight back to where it started. Moves wraps every attack from the base
 * bishop move logic into a Pounce, while plain moves pass through unchanged.
 */
using System;
using System.Collections.Generic;

namespace Chess2
{
    [Serializable]
    public class Tiger : Bishop
    {
        public Tiger(Player owner) : base(owner) { }

        /// <summary>
        /// Yields up to two squares per diagonal. An occupied square is yielded and then ends that
        /// diagonal, so a piece on the first square hides the second.
        /// </summary>
        public override IEnumerable<Square> Threats(Board board, Square me)
        {
            foreach (var direction in Board.Diagonal)
            {
                var position = me;
                for (var i = 1; i < 3; i++)
                {
                    position += direction;
                    if (!Board.Contains(position))
                    {
                        break;
                    }
                    yield return position;
                    var occupant = board.GetPiece(position);
                    if (occupant != null)
                    {
                        break;
                    }
                }
            }
        }

        public override string NiceName()
        {
            return "Tiger";
        }

        /// <summary>
        /// Wraps an Attack and reuses its notation and display square.
        /// </summary>
        [Serializable]
        class Pounce : Move
        {
            protected readonly Attack First;

            public Pounce(Attack first)
            {
                First = first;
            }

            public override string Notation()
            {
                return First.Notation();
            }

            /// <summary>
            /// After the capture resolves, the follow-up is a Teleport from the target square back
            /// to the origin.
            /// </summary>
            public override Capture Resolve(Situation situation, Undo undo)
            {
                var capture = First.Resolve(situation, undo);
                capture.FollowUp = Teleport.New(First.To, First.From);
                return capture;
            }

            public override Square RepresentativeSquare()
            {
                return First.RepresentativeSquare();
            }
        }

        /// <summary>
        /// Only Attacks are wrapped; Teleports to empty squares are yielded as they are.
        /// </summary>
        public override IEnumerable<Move> Moves(Situation situation, Square me)
        {
            foreach (var move in base.Moves(situation, me))
            {
                var attack = move as Attack;
                if (attack != null)
                {
                    yield return new Pounce(attack);
                }
                else
                {
                    yield return move;
                }
            }
        }

        /// <summary>
        /// True for diagonals within two squares: (2,-2) is true, (3,3) is false. Blocking is not
        /// checked.
        /// </summary>
        internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            var offset = king - me;
            return Math.Abs(offset.Dx) == Math.Abs(offset.Dy) && Math.Abs(offset.Dx) < 3;
        }
    }
}
