/*
 * Scores a position for the given team as the number of legal moves that Turn.LegalMovesFirstTurn
 * reports for it.
 */
using System.Linq;
namespace Chess2.AI.Classifiers
{
    public class Mobility : ClassifierBase, Classifier
    {
        public Mobility(Color team, int averageBranchingFactor) : base(team, averageBranchingFactor)
        {
        }
        
            public override int Count(Game game)
        {
            // The lambda turns the move sequence into its count with Linq.
            return Turn.LegalMovesFirstTurn(game.Situation, Team, moves => moves.Count(), false);
            
        }
}
}
