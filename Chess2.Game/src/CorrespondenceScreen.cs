using System.Collections.Generic;
using System.Linq;
using Chess2.BaseClient;
using Chess2.Networking;
using WeltaVan;
using UnityEngine;

/// <summary>
/// The player's correspondence games, followed on the server for every session. The count of
/// games waiting on the player goes to the menu badges; this side screen lists the running games
/// to resume, and leads to the challenge of a friend.
/// </summary>
public class CorrespondenceScreen : GameScreen
{
    /// <summary>
    /// One running correspondence game.
    /// </summary>
    public class CorrespondenceGameData
    {
        public string GameId;
        /// <summary>
        /// Null until the game's info arrives.
        /// </summary>
        public string OpponentId;
        public string OpponentName;
        public bool YourTurn;
    }

    static readonly string[] MenuItemNames;

    static CorrespondenceScreen()
    {
        // Eight rows, named Game0 to Game7, must exist in the view; further games are not listed.
        MenuItemNames = new string[8];
        foreach (int i in Sequences.Count(MenuItemNames.Length))
        {
            MenuItemNames[i] = "Game{0}".FormatX(i);
        }
    }

    GameObject[] MenuItems;

    Client Client;

    ChallengeFriendScreen Challenge;

    /// <summary>
    /// Every game seen this session by id, so each game's info is fetched once.
    /// </summary>
    Dictionary<string, CorrespondenceGameData> Known = new Dictionary<string, CorrespondenceGameData>();

    /// <summary>
    /// The running games of the last update, those waiting on the player first.
    /// </summary>
    List<CorrespondenceGameData> Games = new List<CorrespondenceGameData>();

    public CorrespondenceScreen()
    {
        // The view is shared with the challenge screen, which finds its part by name, so that
        // screen is built while the view is still active.
        SideMenuScreen.Add(this, "Correspondence.psd");
        var view = Composition<MenuScreen>().ParentView;
        Challenge = new ChallengeFriendScreen { ActiveGames = () => Games };
        MenuItems = MenuItemNames.Select(name => view.Child(name).gameObject).ToArray();
        UpdateMenu();
        view.gameObject.SetActive(false);

        // A new session starts the list afresh; updates from an earlier client are dropped.
        ServerConnector.HasSession.AddObserver(client =>
        {
            Client = client;
            Challenge.Client = client;
            Known.Clear();
            Show(new CorrespondenceUpdate());
            if (client != null)
            {
                client.CorrespondenceSubscribe(update =>
                {
                    if (Client == client)
                    {
                        Show(update);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Takes the place of the open side screen (the play menu). A null client means no session, so
    /// there is nothing to list and only the news line says so.
    /// </summary>
    public void Push(Client client)
    {
        if (client == null)
        {
            NewsTicker.Add(new NewsTicker.NewsItem(NewsTicker.NewsType.ERROR, "Not connected to the server"), 0);
            return;
        }
        GameScreens.MainMenu.OpenSide(this);
    }

    /// <summary>
    /// Finished games are not listed.
    /// </summary>
    void Show(CorrespondenceUpdate update)
    {
        Games = update.YourTurn.Select(id => Data(id, true))
            .Concat(update.OpponentTurn.Select(id => Data(id, false)))
            .ToList();
        GameScreens.MainMenu.CorrespondenceTurns = update.YourTurn.Count;
        UpdateMenu();
    }

    CorrespondenceGameData Data(string id, bool yourTurn)
    {
        CorrespondenceGameData game;
        if (!Known.TryGetValue(id, out game))
        {
            game = Known[id] = new CorrespondenceGameData { GameId = id };
            var client = Client;
            client.GetGameInfo(id).OnResponse(info =>
            {
                game.OpponentId = info.LightAccount == client.AccountId ? info.DarkAccount : info.LightAccount;
                client.GetPlayerData(game.OpponentId).OnResponse(data =>
                {
                    game.OpponentName = data.Username;
                    UpdateMenu();
                });
            });
        }
        game.YourTurn = yourTurn;
        return game;
    }

    /// <summary>
    /// One row per game, e.g. "maple77 - Your turn", then the challenge entry. A game opens as an
    /// online game, whose time controls allow going back to the menu.
    /// </summary>
    void UpdateMenu()
    {
        var items = new Pairs<string, System.Action>();
        foreach (var row in MenuItems.Enumerate())
        {
            bool shown = Games.Count > row.Index;
            row.Element.SetActive(shown);
            if (!shown)
                continue;

            var game = Games[row.Index];
            row.Element.Component<TextMeshX>().Text = "{0} - {1}".FormatX(
                game.OpponentName ?? "...", game.YourTurn ? "Your turn" : "Their turn");
            items.Add(row.Element.name, () =>
            {
                // The list closes first, as the lobby does, so that its entries, rebuilt on each
                // update, do not take the controls from the army choice.
                PopSafe();
                IRequest<Chess2.Game> observeGame;
                new OnlineGame(new MatchMade { GameID = game.GameId, OpponentId = game.OpponentId }, out observeGame, Client);
            });
        }
        // The challenge takes this screen's place beside the menu; its own slides move this view.
        items.Add("Challenge", () => GameScreens.MainMenu.OpenSide(Challenge));
        Composition<MenuScreen>().UpdateItems(items);
    }
}
