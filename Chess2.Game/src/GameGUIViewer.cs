/*
 * Assembles the in-game view: two player views and a board view, all driven by one
 * DisplayScheduler, registered with the game as its viewer. Board updates go to the board view,
 * and the schedule runs only while the game has no result. A game update queues the win screen
 * with its sound and removes the resign option, then runs the schedule. Remove takes down the
 * player views at once and destroys the rest after a delay.
 */
using System;
using Chess2;
using Chess2.Networking;
using Chess2.BaseClient;
using WeltaVan;
using UnityEngine;


/// <summary>
/// This is the basic UI for a chess game.
/// It doesn't contain the wallpaper or the intro/outro screens,
/// that's GameScene.cs
/// </summary>
public class GameGUIViewer : VelrotoObject, GameViewer
{
    protected readonly Game Game;
    public BoardView BoardView { get; protected set; }
    private PlayerView LightPlayerView;
    private PlayerView DarkPlayerView;
    public DisplayScheduler Scheduler { get; protected set; }

    // constructor
    public GameGUIViewer(Game game,
        Chess2.Color viewFrom,
        PlayerData lightPlayerData,
        PlayerData darkPlayerData,
        string lightAccount,
        string darkAccount,
        TimeSpan timeToMove,
        Chess2.BaseClient.Client client)
    {
        // Created first, because each player view and the board view takes this scheduler.
        Scheduler = new DisplayScheduler(gameObject);

        Game = game;

        LightPlayerView = new PlayerView(
            Game.Situation.Matchup.Light, Game.Situation, lightPlayerData,
            lightAccount,
            viewFrom, timeToMove, Scheduler, client);
        LightPlayerView.Parent(this);
        DarkPlayerView = new PlayerView(
            Game.Situation.Matchup.Dark, Game.Situation, darkPlayerData,
            darkAccount,
            viewFrom, timeToMove, Scheduler, client);
        DarkPlayerView.Parent(this);

        BoardView = new BoardView(Scheduler, Game.Situation, viewFrom);
         BoardView.Parent(this);
        // Registered once the views exist, so an update that arrives during construction finds
        // no null view.
        game.AddViewer(this);
    }

    public void OnGameUpdated()
    {
        // The work is posted to the main thread, because it builds Unity objects and sounds.
        MainThread.Execute(() =>
            {
                var result = Game.Situation.Matchup.Result;

                var winScreen = new WinScreen(result);
                var schedule = new ScheduledItem();
                schedule.Play = () =>
                {
                    schedule.Sound(Loader.Load<AudioClip>(
                            "Sound/GameCheckMate"), null);
                    GameScene.RemoveResign();
                    GameScreens.GameScene.OpaqueCover = winScreen;
                    return 0.3f;
                };
                Scheduler.Add(schedule);
                Scheduler.Execute();
            });
    }


    public void OnBoardUpdated()
    {
        BoardView.OnBoardUpdated();
        // Once a result exists, this call does not run the schedule; OnGameUpdated runs it after
        // queueing the win screen.
        if (Game.Situation.Matchup.Result == null)
            Scheduler.Execute();
    }


    public void Remove()
    {
        LightPlayerView.Remove();
        DarkPlayerView.Remove();
        // The player views go at once, while this object is destroyed 0.7 seconds later.
        gameObject.Delayed(() => Destroy(false), 0.7f);
    }
}
