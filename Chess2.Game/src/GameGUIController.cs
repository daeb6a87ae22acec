/*
 * Lets a human answer the game's decisions. Each request (a move, a promotion, a duel bid, a duel
 * offer or a bluff reward) builds a screen on the main thread and blocks the calling thread until
 * that screen reports a value. As a viewer registered with the game, it posts completion analytics
 * on game updates and closes any open move selection. Each move the player picks also posts an
 * analytic of AI classifier counts for the current position before the move is returned.
 */
using Chess2;
using WeltaVan;
using System;
using System.Diagnostics;

class GameGUIController : GameController, GameViewer
{
    protected readonly GameGUIViewer Viewer;
    MoveSelectionView MoveSelectionView;
    System.Collections.Generic.ICollection<Chess2.AI.Classifier> AIClassifiers;
    string GameId;

    public GameGUIController(Game game, GameGUIViewer viewer, string gameId)
        :base(game)
    {
        GameId = gameId;
        this.Viewer = viewer;
        this.Game.AddViewer(this);
        // The classifier set is fetched once per game and reused for every move analytic.
        this.AIClassifiers = Chess2.AI.ClassifierSet.Get(this.Game);
    }

    void PostAIAnalytic(Move selected)
    {
        // The timing covers classifier counting, the army lookups and the FEN string.
        var sw = Stopwatch.StartNew();

        var lightTable = new System.Collections.Hashtable();
        var darkTable = new System.Collections.Hashtable();
        foreach (var recognizer in AIClassifiers)
        {
            var t = recognizer.Team == Color.Light ? lightTable : darkTable;
            // Hashtable.Add throws on a repeated key, so classifier names must be unique within a
            // team.
            t.Add(recognizer.Name, recognizer.Count(Game));
        }

        lightTable.Add("Army", this.Game.Situation.Matchup.Light.Army.GetType().Name);
        darkTable.Add("Army", this.Game.Situation.Matchup.Dark.Army.GetType().Name);

        var fen = Game.Situation.FEN();
        var analytic = new Analytic("ai.classifiers");
        analytic.Add("GameId", GameId);
        analytic.Add("Light", lightTable);
        analytic.Add("Dark", darkTable);
        analytic.Add("Fen2", fen);
        analytic.Add("Selected", selected.Notation());
        analytic.Add("MoveCount", this.Game.Situation.Counter.Total);
        analytic.Add("TimeToAnalyze", sw.ElapsedMilliseconds);

        analytic.Post();
    }
    
    public override CallBluffReward GetCallBluffReward()
    {
        return this.PushWaitScreen<CallBluffReward>(ready =>
			{
				var attacker = Game.Situation.Round.Attacker;
				return new DuelBluffCalledOfferView (ready, attacker);
			});
    }
    
    protected Bid GetDuelBid (Duel duel, Player who)
    {
        return this.PushWaitScreen<Bid> (ready => new DuelView (duel, who, Game.Situation, ready));
    }
    
    public override Bid GetDuelAttackerBid (Duel duel)
    {
        return this.GetDuelBid (duel, this.Game.Situation.Round.Attacker);
    }
    
    public override Bid GetDuelDefenderBid (Duel duel)
    {
        return this.GetDuelBid (duel, this.Game.Situation.Round.Defender);
    }
    
    /// <summary>
    /// The ready delegate first completes the wait and then pops the screen. Because screen is
    /// assigned after getScreen returns, the built screen must not call ready inside its
    /// constructor. The caller stays blocked in wait.Wait until ready fires.
    /// </summary>
    T PushWaitScreen <T> (Func <System.Action <T>, GameScreen> getScreen)
    {
        WaitFor<T> wait = new WaitFor <T> ();
        MainThread.Execute (()=>
        {
            var ready = new Action<T>(wait.Ready);
            GameScreen screen = null;
            ready += value => screen.Pop ();
            screen = getScreen (ready);
            GameScreens.GameControlsParent.TransparentCover = screen;
        });
        return wait.Wait ();
    }
    
    public override bool OfferDuel (Chess2.Duel offer)
    {
        return this.PushWaitScreen<bool>(ready => new OuyaDuelOfferView(offer, ready));
    }
    
    public override Chess2.Move SelectMove()
    {
        return this.PushWaitScreen <Chess2.Move> (ready =>
        {
            Action<Chess2.Move> postAImoves = (move) =>
            {
                // The analytic is posted before ready, so it is sent before the move is handed
                // back to the game.
                this.PostAIAnalytic(move);
                ready(move);
            };
            return new MoveSelectionView (this.Game.Situation, postAImoves);
        });
    }
    
    public override Chess2.PromotionRank SelectPromotion (Chess2.Square at)
    {
        return this.PushWaitScreen<Chess2.PromotionRank> (ready => new PromotionView (Game, at, ready));
    }
    
    public void OnBoardUpdated ()
    {
    }
    
    /// <summary>
    /// The game reports an update only once it has a result (its game-over phase, a result from
    /// the server, a quit), so Winner and Reason are set here.
    /// </summary>
    public void OnGameUpdated ()
    {
        MainThread.Execute (() =>
        {
			Analytic gameCompleteAnalytic = new Analytic("game.complete");

			gameCompleteAnalytic.Add("WinnerColor", this.Game.Situation.Matchup.Result.Winner);
			gameCompleteAnalytic.Add("LightStones", this.Game.Situation.Matchup.Light.Stones.Count);
			gameCompleteAnalytic.Add("DarkStones", this.Game.Situation.Matchup.Dark.Stones.Count);
			gameCompleteAnalytic.Add("reason", this.Game.Situation.Matchup.Result.Reason);
			gameCompleteAnalytic.Add("WinnerText", WinScreen.WinnerText.Text);
			gameCompleteAnalytic.Add("ReasonText", WinScreen.ReasonText.Text);
			gameCompleteAnalytic.Post();

			// Closes a move selection screen that is still open when the game update arrives.
			var mvs = GameScreens.Sentinel.Find <MoveSelectionView> ();
            if (mvs != null)
                mvs.Pop ();
        });
    }
	
}
