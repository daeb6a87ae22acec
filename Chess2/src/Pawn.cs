/*
 * Implements a pawn whose forward direction, start rank and promotion rank depend on its color.
 * Moves takes the Attack moves from the base moves, then adds one-step and two-step forward moves,
 * wraps any move landing on the promotion rank in a Promotion, and finally adds an en passant
 * capture if one is open. A two-step move is an EnPassantable that records the skipped square and
 * the mover's color in the Situation. On the opponent's turn, EnPassantMove reads that record to
 * build an EnPassant, which captures sideways and then moves the pawn onto the skipped square.
 */
using System;
using System.Collections.Generic;
using WeltaVan;

namespace Chess2
{
    [Serializable]
    public class Pawn : Piece
    {
        /// <summary>
        /// One step forward for this pawn: Dy is -1 for Dark and +1 for every other team.
        /// </summary>
        private readonly SquareDelta YUp;
        internal bool IsPromoting;

        public Pawn(Player owner)
            : base(owner)
        {
            if (Team == Color.Dark)
            {
                YUp = new SquareDelta(0, -1);
            }
            else
            {
                YUp = new SquareDelta(0, 1);
            }
        }
        
        private Rank StartRank()
        {
            if (Team == Color.Dark)
            {
                return Rank.Seven;
            }
            return Rank.Two;
        }
        
        private Rank PromotionRank()
        {
            if (Team == Color.Dark)
            {
                return Rank.One;
            }
            return Rank.Eight;
        }
        
        protected virtual bool CanMove2X(Square me)
        {
            return me.Rank == StartRank();
        }

        /// <summary>
        /// Yields the two forward diagonal squares and drops any that fall off the board, so a pawn
        /// on an edge file yields only one.
        /// </summary>
        public override IEnumerable<Square> Threats(Board board, Square me)
        {
            int dy = YUp.Dy;
            foreach (Square threat in new Square[2]
                                      {
                                          new Square(me.X - 1, me.Y + dy),
                                          new Square(me.X + 1, me.Y + dy)
                                      })
            {
                if (Board.Contains(threat))
                {
                    yield return threat;
                }
            }
        }
        
        /// <summary>
        /// Only Attack moves are kept from the base moves. Forward steps are added here instead,
        /// and the two-step move is tried only when the single step is empty and the pawn stands on
        /// its start rank.
        /// </summary>
        internal virtual IEnumerable<Teleport> MovesBeforePromotion(Situation situation, Square me)
        {
            foreach (Move move in base.Moves(situation, me))
            {
                Attack attack = move as Attack;
                if (attack != null)
                {
                    yield return attack;
                }
            }
            Square forwardSquare = me + YUp;
            if (situation.Position.GetPiece(forwardSquare) == null)
            {
                yield return Teleport.New(me, forwardSquare);
                if (CanMove2X(me))
                {
                    Square doubleSquare = forwardSquare + YUp;
                    if (situation.Position.GetPiece(doubleSquare) == null)
                    {
                        yield return new EnPassantable(me, doubleSquare, forwardSquare);
                    }
                }
            }
        }
        
        private EnPassant EnPassantMove(Situation situation, Square me)
        {
            // Applies only when an en passant square is recorded and the color recorded with it is
            // the defender's, that is, the opponent made the two-step move.
            if (situation.EnPassant.HasValue && (situation.EnPassantColor == situation.Round.Defender.Color))
            {
                Square attackable = situation.EnPassant.Value;
                foreach (Square threat in this.Threats(situation.Position, me))
                {
                    if (attackable.Equals(threat))
                    {
                        // This is the square one step behind the skipped square in this pawn's
                        // direction, where the two-stepped pawn now stands. For example, a light
                        // pawn on e5 facing a d7-d5 move gets d6 as attackable and d5 as the
                        // square to capture on.
                        Square from = attackable - YUp;
                        Piece piece = situation.Position.GetPiece(from);
                        if ((piece != null) && Piece.CaptureValid(situation, this, piece, me, from))
                        {
                            return new EnPassant(me, from, attackable);
                        }
                    }
                }
            }
            return null;
        }
        
        public override IEnumerable<Move> Moves(Situation situation, Square me)
        {
            situation.Matchup.Team(Team);
            foreach (Teleport teleport in MovesBeforePromotion(situation, me))
            {
                Square end = teleport.To;
                // A capture is wrapped here too when it lands on the promotion rank, because
                // MovesBeforePromotion yields Attack moves as Teleports.
                if (end.Rank == PromotionRank())
                {
                    yield return new Promotion(teleport);
                }
                else
                {
                    yield return teleport;
                }
            }
            EnPassant enPassantMove = EnPassantMove(situation, me);
            if (enPassantMove != null)
            {
                yield return enPassantMove;
            }
        }
        
        public override string NiceName()
        {
            return "Pawn";
        }
        
        public override string Notation()
        {
            return "P";
        }
        
        /// <summary>
        /// While IsPromoting is set the pawn duels as a rook; otherwise it duels as a pawn.
        /// </summary>
        public override DuelingRank DuelingStrength()
        {
            if (IsPromoting)
            {
                return DuelingRank.Rook;
            }
            return DuelingRank.Pawn;
        }
        
        internal override bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            // True only when the king sits one step forward and one file to either side. For
            // example, a non-Dark pawn on e4 attacks a king on d5 or f5.
            SquareDelta delta = king - me;
            return (delta.Dy == YUp.Dy) && (Math.Abs(delta.Dx) == 1);
        }
        
        [Serializable]
        internal class EnPassantable : Teleport
        {
            /// <summary>
            /// The square the pawn skipped over; it is stored in the situation as the en passant
            /// target.
            /// </summary>
            public readonly Square Attackable;
            
            public EnPassantable(Square from, Square to, Square attackable)
                : base(from, to)
            {
                Attackable = attackable;
            }
            
            public override Capture Resolve(Situation situation, Undo undo)
            {
                if (undo != null)
                {
                    // Saves the previous en passant square and color so undo can put back whatever
                    // an earlier two-step move had recorded.
                    var restore = situation.EnPassant;
                    Color restoreColor = situation.EnPassantColor;
                    undo.Push(() =>
                    {
                        situation.EnPassant = restore;
                        situation.EnPassantColor = restoreColor;
                    });
                }
                situation.EnPassant = Attackable;
                // The mover's color is stored, so EnPassantMove's defender check matches on the
                // opponent's next turn.
                situation.EnPassantColor = situation.Round.Attacker.Color;
                return base.Resolve(situation, undo);
            }
        }

        [Serializable]
        class EnPassant : Move
        {
            readonly Square Start;
            readonly Square Attack;
            readonly Square Teleport;

            public EnPassant(Square start, Square attack, Square teleport)
            {
                Start = start;
                Attack = attack;
                Teleport = teleport;
            }

            public override Square RepresentativeSquare()
            {
                return Attack;
            }

            public override string Notation()
            {
                return Chess2.Attack.New(Start, Attack).Notation();
            }

            /// <summary>
            /// Captures on the enemy pawn's square, then attaches the step onto the skipped square
            /// as the capture's FollowUp rather than resolving it here.
            /// </summary>
            public override Capture Resolve(Situation situation, Undo undo)
            {
                Capture capture = Chess2.Attack.New(Start, Attack).Resolve(situation, undo);
                capture.FollowUp = Chess2.Teleport.New(Attack, Teleport);
                return capture;
            }
        }
    }
}
