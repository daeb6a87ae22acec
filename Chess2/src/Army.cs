/*
 * Army is the base for each side's piece set: it supplies the factory methods that build pieces,
 * the promotion ranks and turn structure, and check detection. Check detection is two-stage:
 * KingThreats lists candidate squares and KingThreat confirms them through each occupant's
 * ReverseKingThreat. Armies are serialized as their index in Armies, or rebuilt from their class
 * name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WeltaVan;

namespace Chess2
{
    [Serializable]
    public abstract class Army
    {
        /// <summary>
        /// The generator is shared by all armies, so SelectRandom locks on it before drawing.
        /// </summary>
        protected static readonly Random Random = Util.NextRandom();

        /// <summary>
        /// The order here must match the cases in Deserialize(int), because Serialize returns a
        /// type's index in this list.
        /// </summary>
        public static readonly ReadOnlyCollection<Type> Armies = new ReadOnlyCollection<Type>(
            new[] { typeof(Animals), typeof(Classic), typeof(Empowered), typeof(Nemesis), typeof(Reaper), typeof(TwoKings) }
        );

        public static Army SelectRandom()
        {
            lock (Random)
            {
                return Deserialize(Random.Next(Armies.Count));
            }
        }

        public virtual IEnumerable<Turn> Turns()
        {
            yield return new Turn();
        }

        public virtual Piece Pawn(Player owner)
        {
            return new Pawn(owner);
        }

        public virtual Piece Knight(Player owner)
        {
            return new Knight(owner);
        }

        public virtual Piece Bishop(Player owner)
        {
            return new Bishop(owner);
        }

        public virtual Piece Rook(Player owner)
        {
            return new Rook(owner);
        }

        public virtual Piece Queen(Player owner)
        {
            return new Queen(owner);
        }

        public virtual Piece King(Player owner)
        {
            return new King(owner);
        }

        /// <summary>
        /// Matching is case-insensitive through ToUpper, so "q" and "Q" both build this army's
        /// queen. Any other letter throws ArgumentException.
        /// </summary>
        public Piece FromNotation(string notation, Player owner)
        {
            switch (notation.ToUpper())
            {
                case "K": return King(owner);
                case "Q": return Queen(owner);
                case "R": return Rook(owner);
                case "N": return Knight(owner);
                case "B": return Bishop(owner);
                case "P": return Pawn(owner);
                default: throw new ArgumentException("{0} is not among KQRNBP".FormatX(notation));
            }
        }

        /// <summary>
        /// The default army may promote to knight, bishop, rook or queen, in that order.
        /// </summary>
        public virtual IEnumerable<PromotionRank> Promotions()
        {
            yield return PromotionRank.KNIGHT;
            yield return PromotionRank.BISHOP;
            yield return PromotionRank.ROOK;
            yield return PromotionRank.QUEEN;
        }

        /// <summary>
        /// Queen and knight shapes are generated from the target square. Since queen rays end at
        /// the first piece they meet, each candidate square holds at most the nearest piece on its
        /// line.
        /// </summary>
        protected virtual IEnumerable<Square> KingThreats(Square at, Situation situation)
        {
            foreach (var piece in new Piece[] {new Classic().Queen(situation.Round.Attacker), new Classic().Knight(situation.Round.Attacker)})
            {
                foreach (var threat in piece.Threats(situation.Position, at))
                {
                    yield return threat;
                }
            }
        }

        /// <summary>
        /// A candidate counts only if it holds a piece not of colour who, and that piece confirms
        /// through ReverseKingThreat that it could reach the target from where it stands.
        /// </summary>
        public bool KingThreat(Square at, Situation situation, Color who)
        {
            foreach (var potentialThreat in KingThreats(at, situation))
            {
                var piece = situation.Position.GetPiece(potentialThreat);
                if (piece != null && !piece.Team.Equals(who) && piece.ReverseKingThreat(at, potentialThreat, situation))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// If this type is not listed in Armies, IndexOf yields -1.
        /// </summary>
        public int Serialize()
        {
            return Armies.IndexOf(GetType());
        }

        /// <summary>
        /// Accepts only 0 to 5; anything else throws ArgumentOutOfRangeException.
        /// </summary>
        public static Army Deserialize(int serialization)
        {
            switch (serialization)
            {
                case 0: return new Animals();
                case 1: return new Classic();
                case 2: return new Empowered();
                case 3: return new Nemesis();
                case 4: return new Reaper();
                case 5: return new TwoKings();
                default: throw new ArgumentOutOfRangeException("serialization");
            }
        }

        /// <summary>
        /// Unknown non-empty names throw. Null or empty returns null instead.
        /// </summary>
        public static Army Deserialize(string name)
        {
            switch (name)
            {
                case "Animals":
                    return new Animals();
                case "Classic":
                    return new Classic();
                case "Empowered":
                    return new Empowered();
                case "Nemesis":
                    return new Nemesis();
                case "Reaper":
                    return new Reaper();
                case "TwoKings":
                    return new TwoKings();
            }

            if (name == null || name == "")
            {
                return null;
            }

            throw new ArgumentException(name);
        }
    }
}
