using System;
using System.Collections.Generic;
using System.Linq;
using WeltaVan;

namespace Chess2
{
    public class Situation
    {
        public readonly RulesVersion Rules;
        public readonly Board Position;
        public readonly Matchup Matchup;

        /// <summary>
        /// Starting each event with an empty handler means raising it never hits a null delegate,
        /// even with no subscribers.
        /// </summary>
        public event Action<Piece, /* from */ Square, /* to */ Square> PieceMoved = (piece, from, to) =>
        {
            // Nothing.
        };

        public event Action<Piece, /* to */ Square> PieceAdded = (piece, to) =>
        {
            // Nothing.
        };

        public event Action<Piece, Square /* from */> PieceRemoved = (piece, from) =>
        {
            // Nothing.
        };

        public Square? EnPassant;
        public Color   EnPassantColor;

        public Round Round { get; set; }
        public Turn  Turn  { get; set; }

        /// <summary>
        /// When false, CheckingSquares yields nothing and Game.IsCheckmate returns false.
        /// </summary>
        public Boolean EnableChecks = true;
        public readonly MoveCounter Counter = new MoveCounter();

        internal readonly Todo Todo = new Todo();
        /// <summary>
        /// Set by Game while a phase runs and null between steps.
        /// </summary>
        internal GamePhase Doing;

        public readonly Bag<Significance> Repetitions = new Bag <Significance>();

        public Situation(Matchup matchup, RulesVersion rules)
        {
            this.Rules       = rules;
            this.Matchup     = matchup;
            this.Position    = new Board();
        }

        [Serializable]
        public class MoveCounter
        {
            public Int32 Total { get; protected set; }
            public Int32 SinceReset { get; protected set; }

            /// <summary>
            /// Both counts go up by one, and with an undo one reversal restores both.
            /// </summary>
            public void Increment(Undo undo)
            {
                Total += 1;
                SinceReset += 1;

                if (undo != null)
                {
                    undo.Push(() =>
                    {
                        Total -= 1;
                        SinceReset -= 1;
                    });
                }
            }

            /// <summary>
            /// Only SinceReset is zeroed and Total is kept. If SinceReset was 7, it becomes 0, and
            /// the undo adds 7 back when undos run in reverse order.
            /// </summary>
            public void Reset(Undo undo)
            {
                {
                    var restore = SinceReset;

                    SinceReset = 0;

                    if (undo != null)
                    {
                        undo.Push(() =>
                        {
                            SinceReset += restore;
                        });
                    }
                }
            }
        }

        [Serializable]
        public class Significance : IEquatable<Significance>
        {
            public readonly String Hash;

            /// <summary>
            /// Builds the repetition key. It writes "D" when Dark attacks, then any en passant
            /// square, then the attacker's and defender's stone counts. Next, for each square in
            /// Board.All order, it writes runs of empty squares as a count, then the piece notation
            /// (lowercased for Light) and each privilege move in parentheses. Three empty squares
            /// followed by a Light piece with notation "K" give "3k".
            /// </summary>
            public Significance(Situation state)
            {
                var sb = new System.Text.StringBuilder();
                String notation;
                Int32 blanks = 0;

                if (state.Round.Attacker.Color == Color.Dark) { sb.Append("D"); }
                if (state.EnPassant.HasValue) { sb.Append(state.EnPassant.Value.Notation()); }
                sb.Append(state.Round.Attacker.Stones.Count);
                sb.Append(state.Round.Defender.Stones.Count);

                foreach (var square in Board.All())
                {
                    var piece = state.Position.GetPiece(square);

                    if (piece == null)
                    {
                        blanks++;

                        continue;
                    }

                    // A count is written only when a piece follows, so empty squares after the
                    // last piece add nothing.
                    if (blanks != 0)
                    {
                        sb.Append(blanks);
                        blanks = 0;
                    }

                    notation = piece.Notation();

                    if (piece.Team == Color.Light)
                    {
                        notation = notation.ToLower();
                    }

                    sb.Append(notation);

                    foreach (Move privilege in piece.Privileges(state, square))
                    {
                        sb.Append("(");
                        sb.Append(privilege.Notation());
                        sb.Append(")");
                    }
                }

                this.Hash = sb.ToString();
            }

            /// <summary>
            /// Hashing and equality both use Hash alone, so Repetitions counts identical keys
            /// together.
            /// </summary>
            public override Int32 GetHashCode()
            {
                return Hash.GetHashCode();
            }

            public Boolean Equals(Significance other)
            {
                return Hash == other.Hash;
            }
        }

        public Boolean IsFirstMoveTurnHack()
        {
            foreach (var step in Todo.Remaining)
            {
                if (step is TurnPhase)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lazy: yields each square holding one of the team's kings that the opponent's army
        /// threatens, and is evaluated only when enumerated.
        /// </summary>
        public IEnumerable<Square> CheckingSquares(Player team)
        {
            if (!this.EnableChecks) yield break;

            var ally  = team.Color;
            var enemy = team.Opponent;

            foreach (var square in this.Position.Kings(ally))
            {
                if (enemy.Army.KingThreat(square, this, ally))
                {
                    yield return square;
                }
            }
        }

        public Color? ToAct()
        {
            if (this.Doing == null)
            {
                if (Todo.Count == 0) { return null; }

                return Todo.Peek().ToAct(this);
            }

            return this.Doing.ToAct(this);
        }

        public InputType WillAskForInputType()
        {
            if (this.Doing == null)
            {
                if (Todo.Count == 0) { return InputType.None; }

                return Todo.Peek().WillAskForInputType(this);
            }

            return this.Doing.WillAskForInputType(this);
        }

        /// <summary>
        /// Compares exact types, so a subclass of TurnPhase on top does not count.
        /// </summary>
        public Boolean TimeToMove()
        {
            return Todo.Peek().GetType() == typeof(TurnPhase);
        }

        /// <summary>
        /// Events are raised only when undo is null; the same holds for the add and remove methods
        /// below.
        /// </summary>
        public void MovedPiece(Piece piece, Square from, Square to, Undo undo = null)
        {
            if (undo == null)
            {
                this.PieceMoved(piece, from, to);
            }
        }

        public void AddedPiece(Piece piece, Square to, Undo undo = null)
        {
            if (undo == null)
            {
                this.PieceAdded(piece, to);
            }
        }

        public void RemovedPiece(Piece piece, Square from, Undo undo = null)
        {
            if (undo == null)
            {
                this.PieceRemoved(piece, from);
            }
        }
    }
}
