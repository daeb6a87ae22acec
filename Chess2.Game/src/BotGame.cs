/*
 * Starts a single-player game against a Monte Carlo bot: the constructor opens single army
 * selection, and Continue builds the game once the player picks. The bot gets a random army, and a
 * coin flip decides the player's color. Armies, player data and controllers are swapped together,
 * so the first of each pair is the light side. The bot's side gets a clock that resets to five
 * seconds at the start of each move.
 */
using Chess2;
using Chess2.AI;
using Chess2.Networking;
using WeltaVan;
using System;
using Result = Chess2.Result;

class BotGame
{
    public BotGame()
    {
        GameScreens.ArmySelectScreen.PushSingle(this.Continue, false, () => { }, null);
    }

    void Continue(Army playerSelection)
    {
        // The per-move think budget, used by the bot clock, the scene and the Monte Carlo
        // controller.
        var time = TimeSpan.FromSeconds(5);

        var army1 = playerSelection;
        var army2 = Army.SelectRandom();

        // Since we're removing presets until we get th eplayer preset menu in, we'll just not allow these rundom selections.
        while (army2 is Reaper || army2 is TwoKings || army2 is Chess2.Animals)
        {
            army2 = Army.SelectRandom();
        }

        var p1 = new PlayerData { Rank = new Ranking { Score = -1 }, Username = "Player" };
        var p2 = new PlayerData { Rank = new Ranking { Score = -1 }, Username = "Training Dummy" };
        var viewFrom = Color.Light;
        // Half the time the player takes Dark, so army1 and p1 are swapped to keep them on the
        // light side.
        if (new Random().Next(2) == 0)
        {
            viewFrom = Color.Dark;
            
            var temp = army1;
            army1 = army2;
            army2 = temp;

            // Just for analytics reaasons below.
            var tempP = p1;
            p1 = p2;
            p2 = tempP;
        }

        var game = new Game(new Matchup(new Player { Army = army1 }, new Player { Army = army2 }), RulesVersion.Latest);
        // Only the bot's side, the opponent of viewFrom, gets the BotClock.
        game.Situation.Matchup.Team(viewFrom.Opponent()).Clock = new BotClock(time);

        GameScene GameScene = null;
        Action quitWithLoss = () =>
        {
            // A quit always counts as a loss for the player, whose color is viewFrom: Result takes the
            // winner, the bot's color viewFrom.Opponent().
            var loserColor = viewFrom.Opponent();
			var result = new Result(loserColor, Result.Reasons.RESIGNATION);
            game.Situation.Matchup.Result = result;
            game.View.OnGameUpdated();
        };

        // Analytics.
        GameScene = new GameScene(game, viewFrom, p1, p2, null, null, time, quitWithLoss, null, null);

        Analytic armySelectAnalytic = new Analytic("army.select");
        armySelectAnalytic.Add("PlayerColor", viewFrom);
        armySelectAnalytic.Add("ArmyTypeLight", army1);
        armySelectAnalytic.Add("ArmyTypeDark", army2);
        armySelectAnalytic.Add("GameType", "BotGame");
        armySelectAnalytic.Post();

        GameController pc = GameScene.AddGUIController();
        
        // Uses half the logical processors, with a floor of one: 8 gives 4, and 1 gives 0, which
        // becomes 1.
        var processors = Math.Max(1, Environment.ProcessorCount / 2);
        GameController ai = new MonteCarloGameController(game, processors, time);

        // Controllers are passed in the same light-then-dark order as the armies, so when the
        // player is Dark the GUI controller moves to the second slot.
        if (viewFrom == Color.Dark)
        {
            var temp = pc;
            pc = ai;
            ai = temp;
        }

        game.Start(new ColorGameController(game, pc, ai));
        GameScene.Push();
    }

    class BotClock : global::Chess2.BasicClock
    {
        TimeSpan MoveTime;

        public BotClock(TimeSpan moveTime)
        {
            this.MoveTime = moveTime;
        }

        /// <summary>
        /// Each move start refills Remaining to the full move time, so unused time doesn't carry
        /// over and every bot move gets the same budget.
        /// </summary>
        protected override void _Start(DateTime moveTime, Undo undo)
        {
            base._Start(moveTime, undo);
            this.Remaining = this.MoveTime;
        }
    }
}
