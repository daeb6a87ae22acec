/*
 * Runs a game's Finish on a background thread while the main thread keeps rendering, and hands
 * control between them with two locks. The main thread holds preventRaces and gives it up once per
 * frame in SafeRoutine. The game thread holds both locks while it computes. The controller wrapper
 * releases both locks around each call to the original controller, so those calls run while the
 * main thread is free.
 */
using System;
using System.Threading;
using Chess2;
using WeltaVan;
using Lock = WeltaVan.Lock;

public class SafeThreadedController : GameController {
	GameController BaseController;
	Lock PreventRaces;
	Lock PreventStarvation;
	
	public SafeThreadedController(Game game, GameController baseController, Lock preventRaces, Lock preventStarvation) : base(game) {
		BaseController = baseController;
		PreventRaces = preventRaces;
		PreventStarvation = preventStarvation;
	}
	
	private T Locked<T>(Func<T> getter) {
		// Both locks are released for the whole call and taken back starvation first, then races,
		// which is the same order the game thread and SafeRoutine use.
		PreventRaces.Exit();
		PreventStarvation.Exit();
		var value = getter();
		PreventStarvation.Enter();
		PreventRaces.Enter();
		return value;
	}
	
	//======================================================================================
	
	public override Bid GetDuelAttackerBid(Duel duel) {
		return Locked(() => BaseController.GetDuelAttackerBid(duel));
	}
	
	//======================================================================================
	
	public override Bid GetDuelDefenderBid(Duel duel) {
		return Locked(() => BaseController.GetDuelDefenderBid(duel));
	}
	
	//======================================================================================
	
	public override bool OfferDuel(Duel offer) {
		return Locked(() => BaseController.OfferDuel(offer));
	}
	
	//======================================================================================
	
	public override Move SelectMove() {
		return Locked(() => BaseController.SelectMove());
	}
	
	//======================================================================================
	
	public override PromotionRank SelectPromotion(Square at) {
		return Locked(() => BaseController.SelectPromotion(at));
	}
	
	//======================================================================================
	
	public override CallBluffReward GetCallBluffReward() {
		return Locked(() => BaseController.GetCallBluffReward());
	}
	
	//======================================================================================
	
	private static System.Collections.IEnumerator SafeRoutine(Lock preventRaces, Lock preventStarvation, Ref<bool> exit) {
		while (true) {
			if (exit.Value) {
				break;
			}
			
			preventRaces.Exit();
			// Yields the time slice so that a waiting game thread can take preventRaces before the
			// main thread reclaims it.
			Thread.Sleep(0);
			lock (preventStarvation) {
				preventRaces.Enter();
			}
			
			yield return Routine.EndOfFrame;
		}
	}
	
	//======================================================================================
	
	public static Action PlayGameInSafeThread(Game game) {
		Lock preventRaces = new Lock();
		Lock preventStarvation = new Lock();
		// This lock is taken before the thread starts, so the game cannot run until SafeRoutine
		// first releases it.
		preventRaces.Enter();
		
		var exit = new Ref<bool>();
		var baseController = game.Controller;
		// From here on, every controller request from the game goes through the wrapper.
		game.Controller = new SafeThreadedController(game, baseController, preventRaces, preventStarvation);
		
		var thread = new Thread(() => {
			preventStarvation.Enter();
			preventRaces.Enter();
			
			try {
				game.Finish();
			}
			catch (ThreadInterruptedException) {}
			catch (Exception e) {
				Logger.Log(e);
				throw;
			}
			finally {
				// Releasing the locks it holds lets the routine stop and the main thread continue;
				// a wait interrupted by the cleanup leaves it holding neither.
				exit.Value = true;
				if (Monitor.IsEntered(preventStarvation)) preventStarvation.Exit();
				if (Monitor.IsEntered(preventRaces)) preventRaces.Exit();
			}
		});
		
		// The thread is a background thread, so a game that is still running does not keep the
		// process alive.
		thread.IsBackground = true;
		thread.Name = "Game";
		thread.Start();
		
		Routine.Start(SafeRoutine(preventRaces, preventStarvation, exit));
		
		return () => {
			thread.Interrupt();
		};
	}
}
