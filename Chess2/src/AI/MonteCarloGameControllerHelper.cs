/*
 * Answers every decision inside a playout by asking the shared Monte Carlo structure to pick among
 * the legal options. It maximises when the player to act is the one being simulated for, and
 * minimises otherwise. Options are wrapped as IntOrMove, with enums and bids encoded as integers
 * and moves carried directly. MonteCarloGameController decodes the final choice the same way.
 * Moves come from a lazy, pre-shuffled generator instead of a full list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WeltaVan;
using WeltaVan.AI;

namespace Chess2.AI {

    ///<summary>Used to create games for playouts</summary>
    internal class MonteCarloGameControllerHelper: GameController {
        protected readonly MonteCarloActive<IntOrMove> MonteCarlo;
        protected readonly Player PlayAs;

        public MonteCarloGameControllerHelper(Game game, MonteCarloActive<IntOrMove> monteCarlo, Player playAs) :base(game) {
            MonteCarlo = monteCarlo;
            PlayAs = playAs;
        }

        public override CallBluffReward GetCallBluffReward() {
            // The attacker picks the call-bluff reward. It is a maximising step only when the
            // attacker is the simulated player.
            var isMax = Game.Situation.Round.Attacker == PlayAs;
            var options = new[]{CallBluffReward.GainStone, CallBluffReward.RemoveStone}.Select(cbr => new IntOrMove((int) cbr));
            return (CallBluffReward) MonteCarlo.SelectNextValue(options, isMax).Int;
        }

        public override Bid GetDuelAttackerBid(Duel duel) {
            var playerToAct = Game.Situation.Round.Attacker;
            var isMax = playerToAct == PlayAs;
            // Bids from zero up to the acting player's maximum, with the +1 so the maximum itself
            // is an option.
            var options = Sequences.Count(duel.MaximumBid(playerToAct)+1).Select(i => new IntOrMove(i));
            var next = MonteCarlo.SelectNextValue(options, isMax);
            return new Bid(next.Int);
        }

        public override Bid GetDuelDefenderBid(Duel duel) {
            var playerToAct = Game.Situation.Round.Defender;
            var isMax = playerToAct == PlayAs;
            var options = Sequences.Count(duel.MaximumBid(playerToAct)+1).Select(i => new IntOrMove(i));
            var next = MonteCarlo.SelectNextValue(options, isMax);
            return new Bid(next.Int);
        }

        public override bool OfferDuel(Duel offer) {
            var playerToAct = Game.Situation.Round.Defender;
            var isMax = playerToAct == PlayAs;
            // Option 0 declines the duel and option 1 accepts it, decoded by testing for nonzero.
            var options = Sequences.Count(2).Select(i => new IntOrMove(i));
            var next = MonteCarlo.SelectNextValue(options, isMax);
            return next.Int != 0;
        }

        /// <summary>
        /// Yields legal moves piece by piece, with pieces and each piece's moves shuffled. Because
        /// it is an iterator, legality is only worked out for as many moves as the consumer
        /// actually enumerates.
        /// </summary>
        private IEnumerable<IntOrMove> MoveGenerator() {
            //not enough memory to keep all legal moves
            //Because you don't need the legal moves of all the pieces in order to know, that at least SOME or NO move can be found
            var pieces = Game.Situation.Position.PiecesOwnedBy(Game.Situation.Round.Attacker.Color);
            pieces = pieces.Shuffled();
            foreach(var piece in pieces){
                //This optimization seems to be good, with no notable difference in results
                //Though when tweaking, should probably check away, just to be sure
                var moves = Game.Situation.Turn.PseudoLegalMoves(Game.Situation, piece.Value, piece.Key).Shuffled();
                var legalMoves = Game.Situation.Turn.LegalMoves(Game.Situation, moves, true);
                foreach(var move in legalMoves){
                    yield return new IntOrMove(move);
                }
            }
        }

        public override Move SelectMove() {
            var playerToAct = Game.Situation.Round.Attacker;
            var isMax = playerToAct == PlayAs;
            // preShuffled tells the selector the generator's order is already random.
            var next = MonteCarlo.SelectNextValue(MoveGenerator(), isMax, preShuffled: true);
            return next.Move;
        }

        public override PromotionRank SelectPromotion(Square at) {
            var playerToAct = Game.Situation.Round.Attacker;
            var isMax = playerToAct == PlayAs;
            var options = Game.Situation.Turn.LegalPromotions(Game.Situation, at).Select(promotion => new IntOrMove((int) promotion));
            var next = MonteCarlo.SelectNextValue(options, isMax);
            return (PromotionRank) next.Int;
        }
    }
}
