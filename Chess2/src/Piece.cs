/*
 * Piece is the base for all pieces. Subclasses provide Threats, the squares they reach, and Moves
 * turns those into Teleports onto empty squares and Attacks on occupied ones. A capture is allowed
 * only when both the attacker and the defender agree through their overridable hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Chess2
{
    [Serializable]
    public abstract class Piece
    {
        public Color Team { get; private set; }

        public Piece(Player owner)
        {
            Team = owner.Color;
        }

        public abstract string NiceName();

        /// <summary>
        /// Occupied threat squares become Attacks only if CaptureValid allows them; otherwise they
        /// are dropped.
        /// </summary>
        public virtual IEnumerable<Move> Moves(Situation situation, Square me)
        {
            var board = situation.Position;
            foreach (var threat in Threats(board, me))
            {
                var occupant = board.GetPiece(threat);
                if (occupant == null)
                {
                    yield return Teleport.New(me, threat);
                    continue;
                }

                if (!CaptureValid(situation, this, occupant, me, threat))
                {
                    continue;
                }

                yield return Attack.New(me, threat);
            }
        }

        /// <summary>
        /// A capture needs both sides to agree. Example: a friend-capturing attacker still fails
        /// against a King whose IsCapturableBy forbids allies.
        /// </summary>
        public static bool CaptureValid(Situation situation, Piece attacker, Piece defender, Square from, Square to)
        {
            return attacker.CanCapture(situation, defender, from, to) && defender.IsCapturableBy(situation, attacker, from, to);
        }

        public abstract IEnumerable<Square> Threats(Board board, Square me);
        /// <summary>
        /// By default a piece can be taken by an enemy, or by a friend whose CanCaptureFriend
        /// allows it.
        /// </summary>
        protected virtual bool IsCapturableBy(Situation situation, Piece attacker, Square from, Square to)
        {
            return Team != attacker.Team || attacker.CanCaptureFriend(situation);
        }

        protected virtual bool CanCapture(Situation situation, Piece defender, Square from, Square to)
        {
            return Team != defender.Team || CanCaptureFriend(situation);
        }

        /// <summary>
        /// Called on the defender: allies never duel, and otherwise the defender's rank decides
        /// whether it may challenge the attacker's rank.
        /// </summary>
        public bool CanDuel(Piece attacker)
        {
            if (Team == attacker.Team)
                return false;
            return DuelingStrength().CanInitiateDuel(attacker.DuelingStrength());
        }

        public virtual IEnumerable<Move> Privileges(Situation state, Square at)
        {
            yield break;
        }

        protected virtual bool CanCaptureFriend(Situation situation)
        {
            return false;
        }

        public abstract DuelingRank DuelingStrength();
        public abstract string Notation();

        /// <summary>
        /// The fallback regenerates this piece's threats and checks whether the king's square is
        /// among them.
        /// </summary>
        internal virtual bool ReverseKingThreat(Square king, Square me, Situation situation)
        {
            return Threats(situation.Position, me).Contains(king);
        }
    }
}
