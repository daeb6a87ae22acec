/*
 * Shows the duel bid panel: one shared set of three bid buttons and two stone groups, found and
 * parked out of view once by Initialize, then reused by every DuelView instance. The constructor
 * decides which bids to offer and hands them to a ContextScreen as context values. HookupButton
 * then watches each control's available text to show, hide or relabel the matching button.
 * OnActive and OnInactive slide the panel in and out and switch the button colliders, but only on
 * pointer input.
 */
using System;
using System.Linq;
using Chess2;
using WeltaVan;
using UnityEngine;


internal class DuelView : GameScreen
{
    /// <summary>
    /// Static, so they are shared by every instance; Initialize must fill them before any instance
    /// is built.
    /// </summary>
    static GameObject Parent;
    static Vector3 PositionEnabled;
    static Vector3 PositionDisabled;
    static Button ButtonBluff;
    static Button ButtonOne;
    static Button ButtonTwo;
    static GameObject[] LightStones;
    static GameObject[] DarkStones;


    /// <summary>
    /// Must run before any duel view is built, as GameScene.Initialize does for its buttons: it
    /// records the panel's laid-out position as enabled, parks it 2 units up, out of view, and
    /// makes each bid button fire the control whose text HookupButton shows on it.
    /// </summary>
    public static void Initialize()
    {
        Parent = GameObject.Find("DuelView");
        PositionEnabled = Parent.transform.localPosition;
        PositionDisabled = PositionEnabled + new Vector3(0, 2, 0);
        Parent.transform.localPosition = PositionDisabled;

        ButtonBluff = BidButton("Bluff", Controls.Select);
        ButtonOne = BidButton("One", Controls.Cancel);
        ButtonTwo = BidButton("Two", Controls.Other);

        // Each group's direct children are the stone objects, taken in child order.
        LightStones = Parent.transform.Child("StonesLight").Children().Select(t => t.gameObject).ToArray();
        DarkStones = Parent.transform.Child("StonesDark").Children().Select(t => t.gameObject).ToArray();
    }


    /// <summary>
    /// The button is made inside the named group, which holds the art and its "Menu" label; its
    /// collider stays off until OnActive.
    /// </summary>
    static Button BidButton(string group, Controls.Control control)
    {
        // A click fires the same control trigger a controller would fire, so mouse and pad bids
        // take one path.
        var button = new Button(new VelrotoWrapper(Parent.transform.Child(group).gameObject), () => control.Trigger.Notify());
        button.gameObject.Component<BoxCollider>().enabled = false;
        return button;
    }


    /// <summary>
    /// Builds the panel for one player's bid: always offers zero, and offers one or two only as far
    /// as the offer's maximum for this player allows.
    /// </summary>
    public DuelView(Duel offer, Player player, Situation situation, Action<Bid> answer)
    {
        var max = offer.MaximumBid(player);
        var bluffZero = "Bluff Zero";
        // When the player's colour is the attacker's, the zero bid reads "Call Bluff Zero", which
        // HookupButton turns into the label "Zero"; otherwise it becomes "Bluff".
        if (situation.Round.Attacker.Color == player.Color)
            bluffZero = "Call Bluff Zero";

        Action<GameObject[], bool> showStones = (stones, enabled) =>
        {
            foreach (var stone in stones)
                stone.SetActive(enabled);
        };
        // The light stones show when the player is dark, and the dark stones show when the player
        // is light.
        var darkTeam = player.Color == Chess2.Color.Dark;
        showStones(LightStones, darkTeam);
        showStones(DarkStones, !darkTeam);

        // Select always carries bid 0, so at least one answer is offered even when the maximum is
        // 0.
        var values = new ControllerContext.ContextValues
            {
                Select = new ControllerContext.ContextValue
                    {
                        Text = bluffZero,
                        What = () => answer(new Bid(0)),
                    },
            };

        // Example: a maximum of 1 fills Select and Cancel; Other stays null, so the "Two" button
        // is hidden.
        if (max > 0)
            values.Cancel = new ControllerContext.ContextValue
                {
                    Text = "Bid One",
                    What = () => answer(new Bid(1)),
                };

        if (max > 1)
            values.Other = new ControllerContext.ContextValue
                {
                        Text = "Bid Two",
                        What = () => answer(new Bid(2)),
                };

        // Observers registered through WhileAdded run only while this event screen is added as a
        // composition.
        var eventManager = new EventScreen();
        AddComposition(eventManager);

        HookupButton(eventManager, Controls.Select, ButtonBluff);
        HookupButton(eventManager, Controls.Cancel, ButtonOne);
        HookupButton(eventManager, Controls.Other, ButtonTwo);

        AddComposition(new ContextScreen());
        Composition<ContextScreen>().UpdateContext(values);
    }


    /// <summary>
    /// Ties one control to one button: when the control's offered text changes, the button's whole
    /// group is shown or hidden and the zero label is rewritten.
    /// </summary>
    void HookupButton(EventScreen eventManager, Controls.Control control,
        Button button)
    {
        eventManager.WhileAdded.Add(() => control.Available.AddObserver(text =>
            {
                // A null or empty text hides the button's parent group, so a bid that is not
                // offered disappears along with its art and label.
                var enabled = !text.IsNullOrEmpty();
                var parent = button.gameObject.transform.parent.gameObject;
                parent.SetActive(enabled);

                // Only the two zero texts rewrite the "Menu" label; the One and Two groups keep
                // their own label.
                if (text == "Call Bluff Zero")
                    parent.transform.Child("Menu").RequiredComponent
                        <TextMeshX>().Text = "Zero";
                else if (text == "Bluff Zero")
                    parent.transform.Child("Menu").RequiredComponent
                        <TextMeshX>().Text = "Bluff";
            }));
    }


    protected override void OnActive()
    {
        base.OnActive();
        // With non-pointer input the colliders stay off and the panel stays parked at
        // PositionDisabled.
        if (Platforms.Current.Input().Pointy())
        {
            ButtonBluff.gameObject.Component<BoxCollider>().enabled =
                ButtonOne.gameObject.Component<BoxCollider>().enabled =
                ButtonTwo.gameObject.Component<BoxCollider>().enabled = true;
            Parent.transform.Animate("localPosition", PositionEnabled, 0.4f);
        }
    }


    protected override void OnInactive()
    {
        base.OnInactive();
        if (Platforms.Current.Input().Pointy())
        {
            ButtonBluff.gameObject.Component<BoxCollider>().enabled =
                ButtonOne.gameObject.Component<BoxCollider>().enabled =
                ButtonTwo.gameObject.Component<BoxCollider>().enabled = false;
            Parent.transform.Animate("localPosition", PositionDisabled, 0.4f);
        }
    }
}
