/*
 * Sets up a local two-player game. After both players pick armies, a coin flip decides which
 * selection plays Light, and the player data is swapped along with the armies. Both sides get GUI
 * controllers. A ControlSwapper watches the board and points the default input mapping at
 * whichever player's side is to move.
 */
using Chess2;
using Chess2.AI;
using Chess2.Networking;
using WeltaVan;
using System;
using Result = Chess2.Result;

class CouchGame
{
    public CouchGame()
    {
        GameScreens.ArmySelectScreen.PushDouble(this.Continue);
    }

    void Continue(Army player1Selection, Army player2Selection)
    {
        var army1 = player1Selection;
        var army2 = player2Selection;
        
        var p1 = new Chess2.Networking.PlayerData { Username = "Player 1", Rank = new Chess2.Networking.Ranking { Level = -1 } };
        var p2 = new Chess2.Networking.PlayerData { Username = "Player 2", Rank = new Chess2.Networking.Ranking { Level = -1 } };
        var swapped = false;
        var viewFrom = Color.Light;
        // On a swap, Player 2's selection becomes army1, so Player 2 plays Light, and swapped
        // records this for ControlSwapper.
        if (new Random().Next(2) == 0)
        {
            var temp = army1;
            army1 = army2;
            army2 = temp;

            var tempP = p1;
            p1 = p2;
            p2 = tempP;
            swapped = true;
        }

        var time = TimeSpan.FromSeconds(1);
        // Analytics.
        Analytic armySelectAnalytic = new Analytic("army.select");

        armySelectAnalytic.Add("ArmyTypeLight", army1);
        armySelectAnalytic.Add("ArmyTypeDark", army2);
        armySelectAnalytic.Add("GameType", "CouchGame");
        armySelectAnalytic.Post();

        var game = new Game(new Matchup(new Player { Army = army1 }, new Player { Army = army2 }), RulesVersion.Latest);
        Action quitWithLoss = () =>
        {
            // The side to act is the one that gave up, and its opponent is recorded as the winner.
            // Value requires someone to be on move.
            var loserColor = game.Situation.ToAct().Value.Opponent();
			var result = new Result(loserColor, Result.Reasons.RESIGNATION);
            game.Situation.Matchup.Result = result;
            game.View.OnGameUpdated();
        };

        GameScene GameScene = new GameScene(game, viewFrom, p1, p2, null, null, time, quitWithLoss, null, null);
        var p1C = GameScene.AddGUIController();
        var p2C = GameScene.AddGUIController();
        if (viewFrom == Color.Dark)
        {
            var temp = p1C;
            p1C = p2C;
            p2C = temp;
        }

        // Player 2's color: Light after a swap, Dark otherwise.
        var swapper = new ControlSwapper(swapped ? Color.Light : Color.Dark, game);
        game.AddViewer(swapper);

        game.Start(new ColorGameController(game, p1C, p2C));
        GameScene.Push();
    }

    class ControlSwapper : Chess2.GameViewer
    {
        Color P2;
        Game Game;

        public ControlSwapper(Color p2, Game game)
        {
            this.P2 = p2;
            this.Game = game;
        }

        /// <summary>
        /// Maps input to P2 while Player 2's color is to act, and to P1 otherwise, including when
        /// ToAct has no side.
        /// </summary>
        public void OnBoardUpdated()
        {
            if (this.P2 == this.Game.Situation.ToAct())
                InputMappingsOld.DefaultPlayer = InputMappingsOld.P2;
            else
                InputMappingsOld.DefaultPlayer = InputMappingsOld.P1;
        }

        public void OnGameUpdated()
        {
            // Any game update sends input back to the P1 mapping.
            InputMappingsOld.DefaultPlayer = InputMappingsOld.P1;
        }
    }
}
