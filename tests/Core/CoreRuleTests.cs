/*
 * Checks single game rules on positions built from FEN strings. Position.At makes the game, Moves
 * lists a side's legal first-turn moves by notation, and Play feeds answers to whatever input is
 * pending. Piece and Stones read the board and stone counts back as text. Each test sets a
 * position, plays a few answers and asserts on the inputs asked, the pieces on squares, the stones
 * or the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Chess2;
using Chess2.AI;
using Xunit;

namespace Tests.Core
{
    /// <summary>
    /// Builds games on a position given as FEN (Light to move) and plays choices into them by value.
    /// </summary>
    static class Position
    {
        public static Game At(string fen)
        {
            // The FEN is read twice: first for the matchup, then after the start the placement is
            // cleared and laid again from it.
            var game = new Game(new FEN2(fen).ToSituation(RulesVersion.Latest).Matchup, RulesVersion.Latest);
            game.StartWithMiniStep(null);
            game.Situation.Position.Clear(null);
            new FEN2(fen).SetupPosition(game.Situation, null);
            // Every position used here has Light to move, and Light's clock is started with no
            // undo.
            game.Situation.Matchup.Light.Clock.Start((Undo)null);
            return game;
        }

        /// <summary>
        /// The from argument is a notation prefix, and the default empty string keeps every legal
        /// move. Either side can be listed, whoever is to act.
        /// </summary>
        public static List<string> Moves(Game game, Color team, string from = "") =>
            Turn.LegalMovesFirstTurn(game.Situation, team, ms => ms.Select(m => m.Notation()).Where(n => n.StartsWith(from)).ToList());

        /// <summary>Answers the pending input: a move by notation, anything else by number.</summary>
        public static void Play(Game game, params string[] answers)
        {
            // Each answer is one step, and its kind is decided when the step asks. A move string
            // while a number is pending fails in int.Parse, and a notation matching no legal move
            // makes First throw.
            foreach (var answer in answers)
                game.Step(() => game.Situation.WillAskForInputType() == InputType.Move
                    ? new IntOrMove(game.Situation.Turn.LegalMoves(game.Situation).First(m => m.Notation() == answer))
                    : new IntOrMove(int.Parse(answer)), null, DateTime.UtcNow);
        }

        /// <summary>
        /// This gives team and type name, such as "Light Queen", or "-" for an empty square.
        /// </summary>
        public static string Piece(Game game, string square) =>
            game.Situation.Position.GetPiece(new Square(square)) is Piece p ? p.Team + " " + p.GetType().Name : "-";

        public static string Stones(Game game) =>
            game.Situation.Matchup.Light.Stones.Count + "/" + game.Situation.Matchup.Dark.Stones.Count;
    }

    public class CoreRuleTests
    {
        [Fact]
        public void PawnsOfBothSidesStepTowardTheFarRankTakeEnPassantAndPromote()
        {
            var game = Position.At("Cc 8/1P1p4/7k/4P3/8/8/6p1/4K3 w - - 0 0");
            // Dark's pawn on d7 can step one or two squares toward rank 1.
            Assert.Equal(new[] { "d7-d6", "d7-d5" }, Position.Moves(game, Color.Dark, "d7"));
            Position.Play(game, "B8");
            Assert.Equal(InputType.Promotion, game.Situation.WillAskForInputType());
            // Here "3" gives a Queen, and below "0" gives Dark a Knight on g1. e5xd5 takes the
            // pawn that passed and lands on d6.
            Position.Play(game, "3", "d7-d5", "e5xd5");
            Assert.Equal(InputType.OfferDuel, game.Situation.WillAskForInputType());
            Position.Play(game, "0");
            Assert.Equal(new[] { "Light Queen", "Light Pawn", "-" }, new[] { Position.Piece(game, "b8"), Position.Piece(game, "d6"), Position.Piece(game, "d5") });
            // The stones stand at four to three, the same as in the declined row of
            // DuelsCostBidsAndBluffs.
            Assert.Equal("4/3", Position.Stones(game));
            Position.Play(game, "G1", "0");
            Assert.Equal("Dark Knight", Position.Piece(game, "g1"));
        }

        [Fact]
        public void ClassicKingsCastleOnTheirOwnBackRankOnlyOnce()
        {
            var game = Position.At("Cc r3k2r/8/8/8/8/8/8/R3K2R w - - 0 0");
            Assert.Contains("0-0-0", Position.Moves(game, Color.Dark));
            Position.Play(game, "0-0", "0-0-0");
            Assert.Equal(new[] { "Light CastlingKing", "Light CastlingRook", "Dark CastlingKing", "Dark CastlingRook" },
                new[] { "g1", "f1", "c8", "d8" }.Select(s => Position.Piece(game, s)));
            Assert.DoesNotContain("0-0-0", Position.Moves(game, Color.Light));
        }

        /// <summary>
        /// Light captures the dark pawn on d5 and the scripted answers follow; asked lists each input
        /// (kind and side) the game asked for.
        /// </summary>
        [Theory]
        [InlineData("3RK3", "d1xd5", 3, 3, "0", "OfferDuel:Dark", "Light CastlingRook", "4/3")]           // declined: no cost
        [InlineData("3RK3", "d1xd5", 3, 3, "1 2 1", "OfferDuel:Dark DuelDefenderBid:Dark DuelAttackerBid:Light", "-", "3/0")] // outbid: rook lost
        [InlineData("3RK3", "d1xd5", 3, 3, "1 1 1", "OfferDuel:Dark DuelDefenderBid:Dark DuelAttackerBid:Light", "Light CastlingRook", "3/1")] // tie: capture stands
        [InlineData("3RK3", "d1xd5", 3, 3, "1 0 0 1", "OfferDuel:Dark DuelDefenderBid:Dark DuelAttackerBid:Light CallBluffReward:Light", "Light CastlingRook", "5/2")] // bluff, gain
        [InlineData("3RK3", "d1xd5", 3, 3, "1 0 0 0", "OfferDuel:Dark DuelDefenderBid:Dark DuelAttackerBid:Light CallBluffReward:Light", "Light CastlingRook", "4/1")] // bluff, remove
        [InlineData("3RK3", "d1xd5", 3, 1, "", "", "Light CastlingRook", "4/1")]                          // cannot pay the cost
        [InlineData("3RK3", "d1xd5", 0, 3, "1", "OfferDuel:Dark", "-", "1/1")]                             // no attacker stones: 1 beats 0
        [InlineData("4K3", "e4xd5", 3, 3, "1 1 0", "OfferDuel:Dark DuelDefenderBid:Dark DuelAttackerBid:Light", "-", "4/3")] // lost pawn pays the defender
        public void DuelsCostBidsAndBluffs(string rank1, string capture, int light, int dark, string answers, string asked, string onD5, string stones)
        {
            // A Light pawn goes on e4 only for the pawn capture; otherwise rank 4 is empty.
            var pawn = capture.StartsWith("e4") ? "4P3" : "8";
            var game = Position.At($"Cc 4k3/8/8/3p4/{pawn}/8/8/{rank1} w - - 0 0");
            // Destroying 3 − n leaves n stones if each side starts with three, so light 0 destroys
            // all three.
            game.Situation.Matchup.Light.Stones.Destroy(3 - light, null);
            game.Situation.Matchup.Dark.Stones.Destroy(3 - dark, null);
            Position.Play(game, capture);
            var seen = new List<string>();
            // Each answer is logged as the pending kind and side to act before it is played, so
            // seen must equal asked word for word.
            foreach (var answer in answers.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                seen.Add(game.Situation.WillAskForInputType() + ":" + game.Situation.ToAct());
                Position.Play(game, answer);
            }
            Assert.Equal(asked, string.Join(" ", seen));
            // Every row ends with the duel over and Dark to move.
            Assert.Equal(InputType.Move, game.Situation.WillAskForInputType());
            Assert.Equal(Color.Dark, game.Situation.ToAct());
            Assert.Equal(onD5, Position.Piece(game, "d5"));
            // Every row but the last fits these rules: Light gains one for the capture, Dark pays
            // one to offer, each side pays its own bid, and the bluff reward adds to Light or
            // removes from Dark. In the tie, Light has 3 + 1 − 1 = 3 and Dark 3 − 1 − 1 = 1.
            Assert.Equal(stones, Position.Stones(game));
        }

        [Fact]
        public void KingsCannotBeDuelled()
        {
            var game = Position.At("Cc 4k3/8/8/8/8/8/3p4/4K3 w - - 0 0");
            // Capturing onto d2 asks for no duel, so Dark moves next and the king stays.
            Position.Play(game, "e1xd2");
            Assert.Equal(Color.Dark, game.Situation.ToAct());
            Assert.Equal("Light CastlingKing", Position.Piece(game, "d2"));
        }

        [Fact]
        public void MidlineInvasionNeedsEveryKingAcross()
        {
            // Light's king on e5 is past the midline but its king on a1 is not, so there is no
            // result yet. After Light's Pass, Dark's only king reaches h4, crosses and wins.
            var game = Position.At("Tc 8/8/8/7k/4K3/8/8/K7 w - - 0 0");
            Position.Play(game, "e4-e5");
            Assert.Null(game.Situation.Matchup.Result);
            Position.Play(game, "Pass", "h5-h4");
            var result = game.Situation.Matchup.Result;
            Assert.Equal((Color.Dark, Result.Reasons.MIDLINE_INVASION), (result.Winner.Value, result.Reason));
        }

        [Fact]
        public void FoolsMateIsCheckmate()
        {
            var game = Position.At("Cc rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w - - 0 0");
            Position.Play(game, "f2-f3", "e7-e5", "g2-g4");
            Assert.Null(game.Situation.Matchup.Result);
            Position.Play(game, "d8-h4");
            Assert.Equal("0-1", game.Situation.Matchup.Result.String);
            Assert.Equal(Result.Reasons.CHECKMATE, game.Situation.Matchup.Result.Reason);
        }

        [Fact]
        public void ReaperQueenSkipsTheFarRankAndSparesKingsAndGhosts()
        {
            var game = Position.At("Cr 4k2r/5N2/8/K7/3q4/8/8/1R6 w - - 0 0");
            var queen = Position.Moves(game, Color.Dark, "d4");
            // There are 52 squares: all 64 less the 8 of rank 1, the 3 held by Dark (e8, h8 and
            // the queen's own d4) and Light's king on a5.
            Assert.Equal(64 - 8 - 3 - 1, queen.Count);
            Assert.Contains("d4xf7", queen);
            Assert.DoesNotContain(queen, m => m.EndsWith("1") || m.EndsWith("a5"));
            Assert.Equal(58, Position.Moves(game, Color.Dark, "h8").Count);
            Assert.DoesNotContain("f7xh8", Position.Moves(game, Color.Light));
        }

        [Fact]
        public void NemesisQueenOnlyTakesKingsAndNemesisPawnsStalkTheKing()
        {
            var game = Position.At("Nc 8/3r3k/8/8/3Q4/8/P7/4K3 w - - 0 0");
            Assert.Contains("d4-d6", Position.Moves(game, Color.Light, "d4"));
            // The queen cannot take the rook, and the rook cannot take the queen either.
            Assert.DoesNotContain("d4xd7", Position.Moves(game, Color.Light, "d4"));
            Assert.DoesNotContain("d7xd4", Position.Moves(game, Color.Dark));
            // The moves are sorted so order does not matter, and the pawn also steps sideways to
            // b2.
            Assert.Equal(new[] { "a2-a3", "a2-b2", "a2-b3" }, Position.Moves(game, Color.Light, "a2").OrderBy(m => m));
        }

        [Fact]
        public void ElephantRampagesThroughFriendAndFoeAndTigerPouncesBack()
        {
            var game = Position.At("Ac r3k3/8/1n6/8/8/p3p3/P7/R1B1K3 w - - 0 0");
            Position.Play(game, "a1xa4");
            // Moving from a1 to a4 removes Light's own pawn on a2 as well as Dark's on a3.
            Assert.Equal(new[] { "-", "-", "Light Elephant" }, new[] { "a2", "a3", "a4" }.Select(s => Position.Piece(game, s)));
            Assert.Equal("4/3", Position.Stones(game));
            // The knight can take the piece on a4, but the rook on a8 cannot.
            Assert.Contains("b6xa4", Position.Moves(game, Color.Dark));
            Assert.DoesNotContain("a8xa4", Position.Moves(game, Color.Dark));
            Position.Play(game, "e8-e7", "c1xe3", "0");
            // c1xe3 removes the pawn on e3 while the piece stays on c1, and "0" answers the duel
            // offer.
            Assert.Equal(new[] { "Light Tiger", "-" }, new[] { "c1", "e3" }.Select(s => Position.Piece(game, s)));
        }

        [Fact]
        public void EmpoweredPiecesBorrowTheirNeighboursMoves()
        {
            var game = Position.At("Ec 4k3/8/8/8/3Q4/8/8/RN2K3 w - - 0 0");
            // The knight beside the rook gains a rook move and the rook a knight move. The queen,
            // with no neighbour, has only 8 moves.
            Assert.Contains("b1-b5", Position.Moves(game, Color.Light, "b1"));
            Assert.Contains("a1-c2", Position.Moves(game, Color.Light, "a1"));
            Assert.Equal(8, Position.Moves(game, Color.Light, "d4").Count);
        }

        [Fact]
        public void WarriorKingWhirlwindTakesEveryNeighbour()
        {
            var game = Position.At("Tc 4k3/8/8/8/8/3P1n2/4K3/K7 w - - 0 0");
            Position.Play(game, "a1-b1");
            Assert.Equal((InputType.Move, Color.Light), (game.Situation.WillAskForInputType(), game.Situation.ToAct().Value));
            Position.Play(game, "E2X");
            // E2X takes the pieces on d3 and f3, friend and foe, and the king stays on e2.
            Assert.Equal(new[] { "-", "-", "Light WarriorKing" }, new[] { "d3", "f3", "e2" }.Select(s => Position.Piece(game, s)));
            Assert.Equal(Color.Dark, game.Situation.ToAct());
        }

        [Theory, MemberData(nameof(CoreJobTests.Armies), MemberType = typeof(CoreJobTests))]
        public void ClassifiersScoreTheStartAlikeForBothSides(int army)
        {
            // Both sides get the same army, and each count classifier must score 1.0 and
            // KingForwardness −1.0.
            var game = new Game(new Matchup(new Player { Army = Army.Deserialize(army) }, new Player { Army = Army.Deserialize(army) }), RulesVersion.Latest);
            game.StartWithMiniStep(null);
            Assert.All(ClassifierSet.Get(game).Where(c => c.Name.EndsWith(" Count") || c.Name == "KingForwardness"),
                c => Assert.Equal(c.Name == "KingForwardness" ? -1.0 : 1.0, c.Score(game)));
        }

        [Fact]
        public void MinimaxPlaysForLightAndOffersThePromotions()
        {
            var game = Position.At("Cc q3k3/1P6/8/8/8/8/8/4K3 w - - 0 0");
            var fen = game.Situation.FEN();
            // For the move "B8", the second selection holds the promotion number, one child per
            // rank 0 to 3.
            var promotions = new Node(game).Children(true).Select(n => n.Selections).Where(s => s[0].Move.Notation() == "B8").Select(s => s[1].Int);
            Assert.Equal(new[] { 0, 1, 2, 3 }, promotions);
            Func<Game, double> scorer = g => ClassifierSet.Get(g).Sum(c => c.Team == Color.Light ? c.Score(g) : -c.Score(g));
            var best = new Minimax(scorer).Iterate(game, 0, true).Selections;
            // The best line takes on a8, answers 0 to the duel offer and promotes with 3.
            Assert.Equal("A8 0 3", string.Join(" ", best));
            // Searching must leave the game's position unchanged.
            Assert.Equal(fen, game.Situation.FEN());
            // One ply deeper the king's reply is seen: the queen leaves the guarded rook alone.
            var guarded = Position.At("Cc 3rk3/8/8/8/8/8/8/3QK3 w - - 0 0");
            Assert.Equal("d1xd8 0", string.Join(" ", new Minimax(scorer).Iterate(guarded, 0, true).Selections));
            Assert.NotEqual("d1xd8 0", string.Join(" ", new Minimax(scorer).Iterate(guarded, 1, true).Selections));
        }
    }
}
