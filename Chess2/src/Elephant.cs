/*
 * The Elephant is a rook whose moves reach at most three squares along a rank or file. Meeting a
 * piece starts a Rampage, which crushes the pieces in its path one at a time. Each capture chains
 * a follow-up Rampage with the steps left over. The Elephant may capture friends, and can itself
 * be captured only by an attacker within two squares in both axes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeltaVan;

namespace Chess2
{
    [Serializable]
    public class Elephant : Rook
    {
        public Elephant(Player owner) : base(owner) {}

        /// <summary>
        /// Empty squares become Teleports, up to MaxDistance. The first occupied square ends that
        /// direction, offering the Rampage only if IsValid accepts it. Under
        /// ElephantMustRampageMax, that means only when the full three steps are open.
        /// </summary>
        override public IEnumerable<Move> Moves(Situation situation, Square me)
        {
            var board = situation.Position;
            foreach (var direction in Board.Orthogonal)
            {
                var path = me;
                for (var i = 1; i <= Rampage.MaxDistance; i++)
                {
                    path += direction;
                    if (!Board.Contains(path))
                    {
                        break;
                    }
                    var occupant = board.GetPiece(path);
                    if (occupant == null)
                    {
                        yield return Teleport.New(me, path);
                        continue;
                    }
                    var continuation = new Rampage(situation, me, direction);
                    if (!continuation.IsValid(situation))
                    {
                        break;
                    }
                    yield return continuation;
                    break;
                }
            }
        }
        
        /// <summary>
        /// The base rule applies first. The attacker must then start within two squares on both
        /// axes: from (0,0) to (0,3) is refused, from (2,2) to (0,0) allowed.
        /// </summary>
        protected override bool IsCapturableBy(Situation situation, Piece attacker, Square from, Square to)
        {
            if (!base.IsCapturableBy(situation, attacker, from, to))
            {
                return false;
            }
            var travelOffset = from - to;
            if (Math.Abs(travelOffset.Dx) > 2 || Math.Abs(travelOffset.Dy) > 2)
            {
                return false;
            }
            return true;
        }

        protected override bool CanCaptureFriend(Situation situation)
        {
            return true;
        }

        /// <summary>
        /// A Rampage is a charge of RemainingDistance steps in one Direction from Start.
        /// </summary>
        [Serializable]
        internal class Rampage : Move
        {
            public const int MaxDistance = 3;

            public int RemainingDistance { get; protected set; }

            private readonly Square Start;
            private readonly SquareDelta Direction;
            /// <summary>
            /// Starts true and is reset only by the follow-up constructor.
            /// </summary>
            private readonly bool CanDuel_ = true;

            public Rampage(Situation situation, Square start, SquareDelta direction)
            {
                Start = start;
                Direction = direction;
                SetRemainingDistance(situation);
            }
            
            /// <summary>
            /// The public constructor runs first and computes a distance from the board. The passed
            /// remainingDistance then overwrites it, keeping the chain within the original three
            /// steps.
            /// </summary>
            private Rampage(Situation situation, Square start, SquareDelta direction, int remainingDistance, 
                Capture following, Elephant.Rampage original)
                : this(situation, start, direction)
            {
                if (situation.Rules.CanDuelFirstEnemyInRampage)
                {
                    // Dueling survives into the follow-up only if the previous rampage could duel
                    // and the capture just made hit a friendly piece.
                    CanDuel_ = original.CanDuel_ && following.Attacker.Team == following.Defender.Team;
                }
                else
                {
                    CanDuel_ = false;
                }
                RemainingDistance = remainingDistance;
            }

            override public bool CanDuel()
            {
                return CanDuel_;
            }

            /// <summary>
            /// Notation is written as if it were a plain attack from Start to the final square.
            /// </summary>
            override public string Notation()
            {
                return Attack.New(Start, RepresentativeSquare()).Notation();
            }

            /// <summary>
            /// Walks from Start one square at a time. The first occupied square is resolved as an
            /// Attack from Start. Example: with three steps and a piece two squares away, that
            /// capture carries a follow-up Rampage from the captured square with one step left.
            /// With no piece in range, it resolves as a Teleport to the last square walked.
            /// </summary>
            override public Capture Resolve(Situation situation, Undo undo)
            {
                var traveller = Start;
                for (var i = 1; i <= RemainingDistance; i++)
                {
                    var destination = traveller + Direction;
                    if (situation.Position.GetPiece(destination) != null)
                    {
                        var capture = Attack.New(Start, destination).Resolve(situation, undo);
                        var remainingDistance_ = RemainingDistance - i;
                        if (remainingDistance_ > 0)
                        {
                            capture.FollowUp = new Rampage(situation, destination, Direction, remainingDistance_,
                                capture, this);
                        }
                        return capture;
                    }
                    traveller = destination;
                }
                return Teleport.New(Start, traveller).Resolve(situation, undo);
            }

            override public Square RepresentativeSquare()
            {
                return Start + Direction*RemainingDistance;
            }

            /// <summary>
            /// Under the max rule, only a full three-step rampage counts; otherwise any positive
            /// distance does.
            /// </summary>
            internal bool IsValid(Situation situation)
            {
                if (situation.Rules.ElephantMustRampageMax)
                {
                    return RemainingDistance == Rampage.MaxDistance;
                }
                return RemainingDistance > 0;
            }

            /// <summary>
            /// Counts how far the charge can go. It stops before the board edge and before a piece
            /// that CaptureValid rejects, with Start given as the from square. It stops on a King.
            /// Example: empty, capturable piece, then board edge gives 2.
            /// </summary>
            internal void SetRemainingDistance(Situation situation)
            {
                var from = Start;
                var me = situation.Position.GetPiece(Start);
                RemainingDistance = 0;
                for (var i = 1; i <= Rampage.MaxDistance; i++)
                {
                    var square = from + Direction;
                    if (!Board.Contains(square))
                    {
                        break;
                    }
                    var piece = situation.Position.GetPiece(square);
                    if (piece != null)
                    {
                        if (!Piece.CaptureValid(situation, me, piece, Start, square))
                        {
                            break;
                        }
                    }
                    from = square;
                    RemainingDistance = i;

                    if (piece is King)
                    {
                        break;
                    }
                }
            }
        }

        public override string NiceName()
        {
            return "Elephant";
        }

        /// <summary>
        /// The king must share a rank or file and lie at most three squares away. A Rampage is
        /// built from this square toward it, using a direction derived from the delta by
        /// Util.Clamp. The king counts as threatened if that rampage is valid and travels at least
        /// the distance to the king.
        /// </summary>
        internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            var delta = king - me;
            if (delta.Dx != 0 && delta.Dy != 0)
            {
                return false;
            }
            var distance = Math.Abs(delta.Dx == 0 ? delta.Dy : delta.Dx);
            if (distance > Rampage.MaxDistance)
            {
                return false;
            }
            var direction = new SquareDelta(Util.Clamp(-1, 1, delta.Dx), Util.Clamp(-1, 1, delta.Dy));
            var rampage = new Rampage(situation, me, direction);
            return rampage.IsValid(situation) && !(rampage.RemainingDistance < distance);
        }
    }
}
