/*
 * A sliding side screen where the player types an opponent's name, sees up to thirteen matching
 * users and starts a correspondence game with one of them. Each text change sends a user-list
 * query through Client, and the response goes to UpdateMenu, which rebuilds the menu entries.
 * Client must be set before any typing, because the text handler calls it directly. Users who
 * already have an active game are shown greyed out and get no action. Selecting a user sends a
 * create request and pops the screen.
 */
using Chess2.BaseClient;
using Chess2.Networking;
using Slider = Envelope.Slider;
using WeltaVan;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChallengeFriendScreen : GameScreen
{
    #region Menu Items

    private TypedText OpponentInput;

    static readonly string[] MenuItemNames;

    static ChallengeFriendScreen()
    {
        // Thirteen slots named Player0 to Player12, matching child objects under MenuItems; users
        // past the thirteenth are never shown.
        MenuItemNames = new string[13];
        foreach (int i in Sequences.Count(MenuItemNames.Length))
        {
            MenuItemNames[i] = "Player{0}".FormatX(i);
        }
    }

    /// <summary>
    /// Static, so it is shared by all instances and reassigned by each constructor.
    /// </summary>
    static GameObject[] MenuItems;

    private Slider RightSlider;

    private Slider LeftSlider;

    #endregion

    private ISubscription ClientSubscription = NullSubscription.Singleton;

    private Client _Client;

    public Client Client
    {
        get { return _Client; }
        // Set by CorrespondenceScreen for each session.
        set { _Client = value; }
    }

    public System.Func<IEnumerable<CorrespondenceScreen.CorrespondenceGameData>> ActiveGames;

    public ChallengeFriendScreen()
    {
        // Menu Setup
        Transform container = GameObject.Find("Correspondence.psd").transform.Child("SideSlide");
        Transform menuParent = container.Child("MenuItems");
        Vector3 Distance = new Vector3(340f, 0f, 0f);
        // The right slider uses twice the distance in the negative direction (-680 on x); the left
        // slider moves the container's parent by +340.
        RightSlider = new Slider(container, Distance * -2f);
        LeftSlider = new Slider(container.parent, Distance);
        SideMenuScreen.Add(this, "MenuItems", RightSlider);
        Composition<SideScreen>().Composition<BackButton>().Button.Translate(new Vector3(-35f, 0f, 0f));

        // Input Setup
        OpponentInput = container.Child("TypedText").gameObject.AddComponent<TypedText>();
        OpponentInput.ActiveColor = Color.black;
        OpponentInput.InactiveColor = Color.gray;
        OpponentInput.InactiveString = "Type opponent's name...";
        OpponentInput.enabled = false;
        // Each change of the typed name lists the users whose names hold it.
        OpponentInput.TextChanged.AddObserver(text => Client.ListUsers(text).OnResponse(UpdateMenu));

        // MenuItems Setup
        MenuItems = MenuItemNames.Select(
            menuName => menuParent.Child(menuName).gameObject).ToArray();
        // An empty list hides all thirteen items and registers no actions.
        UpdateMenu(new List<UserListItem>());

        // Start offscreen
        RightSlider.Set(false, 0f);
        LeftSlider.Set(false, 0f);

        MenuCursor cursor = Composition<MenuScreen>().Slider.Cursor;
        foreach (var transform in cursor.Parent.transform.Descendants())
        {
            transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
        }
        cursor.OffsetLeft = new Vector3(16f, -6f, 0f);
    }

    private void SelectItem(string opponentId)
    {
        var coroutineRequest = Client.CorrespondenceCreate(opponentId);
        // Errors from the create request are rethrown; PopSafe runs at once without waiting for
        // the response.
        coroutineRequest.OnError(error => error.Throw());
        PopSafe();
    }

    private void UpdateMenu(List<UserListItem> users)
    {
        Pairs<string, System.Action> pairs = new Pairs<string, System.Action>();
        var activeGames = ActiveGames != null ? ActiveGames().ToList() : new List<CorrespondenceScreen.CorrespondenceGameData>();
        foreach (var itemData in MenuItems.Enumerate())
        {
            // Slot index maps to list index: with 3 users, slots 0 to 2 are shown and slots 3 to
            // 12 are hidden.
            bool itemActive = users.Count > itemData.Index;
            itemData.Element.SetActive(itemActive);
            if (!itemActive)
                continue;
            
            var user = users[itemData.Index];
            var display = itemData.Element.RequiredComponent<TextMeshX>();
            display.Text = user.DisplayName;
            // A matched user gets no entry in pairs, so the menu has no action for that item.
            if (activeGames.Any(gameData => gameData.OpponentId == user.Id))
            {
                display.Color = Color.gray;
            }
            else
            {
                pairs.Add(itemData.Element.name, () => SelectItem(user.Id));
                display.Color = Color.black;
            }
        }
        Composition<MenuScreen>().UpdateItems(pairs);
    }

    protected override void OnAdded()
    {
        base.OnAdded();

        // The value returned by RightSlider.Set becomes LeftSlider's second argument, which ties
        // the two slides together.
        LeftSlider.Set(true, RightSlider.Set(true));
    }

    protected override void OnRemoved()
    {
        base.OnRemoved();
        
        LeftSlider.Set(false, RightSlider.Set(false));
    }

    protected override void OnActive()
    {
        base.OnActive();
        
        // The constructor leaves the input disabled, so typing is possible only while the screen
        // is active.
        OpponentInput.enabled = true;
    }

    protected override void OnInactive()
    {
        base.OnInactive();

        OpponentInput.enabled = false;
    }
}
