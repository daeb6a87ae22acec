/*
 * Drives the army selection screen, in a single-player menu mode and a two-player couch mode that
 * shares one scene object named ArmySelect. PushSingle or PushDouble stores a result callback and
 * an OnPushed action, then hands the screen to the army sentinel; OnAdded runs that action once to
 * build menus or start button watchers. In single mode a seven-item TextMenu is laid out as a
 * two-row grid, and the focused MenuItem fills in the name, description and piece icons. In couch
 * mode each player enters a secret two-button combo that a static table turns into an army.
 * OnRemoved clears the callbacks and runs the queued teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Chess2;
using Chess2.Networking;
using WeltaVan;
using UnityEngine;

public class ArmySelectScreen : GameScreen
{
    /// <summary>
    /// Holds the views of the single-player menu and the state of the current single-player push.
    /// </summary>
    internal class SinglePlayerCls
    {
        public Transform Parent;
        public Transform IconsParent;
        public TextMeshX ArmyDescription;
        public TextMeshX ArmyName;
        /// <summary>
        /// Start of the countdown; the visible remaining time is measured from this moment.
        /// </summary>
        public DateTime ShowTime;
        public TextMenu<Army> CurrentMenu;
        /// <summary>
        /// Set true on every push so that the first GainFocus, which comes from building the menu,
        /// plays no cursor sound.
        /// </summary>
        public bool FirstSelection;
        /// <summary>
        /// Receives the chosen army. ArmySelectedOnline clears it after one use, and OnRemoved
        /// clears it too.
        /// </summary>
        public Action<Army> Next;

        /// <summary>
        /// Needs top.InsigniasParent already assigned, so the constructor sets that field before
        /// calling this.
        /// </summary>
        internal void Setup(ArmySelectScreen top)
        {
            Parent = top.View.Child("Online");
            IconsParent = Parent.Child("Icons");
            // ToArray snapshots the children, so the loop walks a fixed list even if a replacement
            // alters the child list.
            foreach (var child in top.InsigniasParent.Children().ToArray())
            {
                ReplaceView.Replace(child.gameObject, Insignias.InsigniaSource(child.name), true);
            }


            ArmyDescription = Parent.Child("ArmyDescription").RequiredComponent<TextMeshX>();
            // Anchors description text at its top-left corner, so multi-line descriptions grow
            // downward from a fixed point.
            Parent.Child("ArmyDescription").RequiredComponent<TextMesh>().anchor = TextAnchor.UpperLeft;
            ArmyName = Parent.Child("ArmyName").RequiredComponent<TextMeshX>();
        }
    }

    /// <summary>
    /// Couch mode. Two players share one device, each shown a Player panel, and each enters a
    /// two-button combo that Mappings turns into an army.
    /// </summary>
    internal class DoublePlayerCls
    {
        public ContextScreen Context;
        public ArmySelectScreen ParentScreen;

        public DoublePlayerCls(ContextScreen context, ArmySelectScreen parentScreen)
        {
            Context = context;
            ParentScreen = parentScreen;
        }

        public class Player
        {
            // Root of this player's view: Player1 or Player2.
            public Transform Parent;
            
            // Button combo text to show that this player is ready to play with the selected army.
            public TextMeshX ReadyText;

            // Button combo text to show that this player has not made a button combo.
            public TextMeshX WaitingText;

            public DoublePlayerCls DoublePlayer;

            /// <summary>
            /// Holds the last two buttons this player pressed, which are compared with the combo
            /// keys in Mappings.
            /// </summary>
            RingBuffer<InputMappingsOld.Button> Pressed = new RingBuffer<InputMappingsOld.Button>(2);

            public Player(string name, Transform top, DoublePlayerCls doublePlayer)
            {
                DoublePlayer = doublePlayer;
                Parent = top.Child(name);
                ReadyText = Parent.Child("ReadyText").RequiredComponent<TextMeshX>();
                WaitingText = Parent.Child("WaitingText").RequiredComponent<TextMeshX>();
            }

            /// <summary>
            /// Toggles renderers across the whole hierarchy instead of deactivating Parent. Parent
            /// stays active, which Unity needs for the coroutine started on it to keep running, and
            /// that coroutine calls this itself on Ouya.
            /// </summary>
            public void Show(bool visible)
            {
                foreach (var child in Parent.Hierarchy())
                {
                    var renderer = child.renderer;
                    if (renderer != null)
                    {
                        renderer.enabled = visible;
                    }
                }
            }

            /// <summary>
            /// Runs once per frame until the player either finishes a combo or presses CANCEL
            /// twice. Each non-NONE press is pushed into Pressed, and the pair is then checked
            /// first against the double CANCEL and then against every entry in Mappings.
            /// </summary>
            IEnumerator WatchForArmiesRoutine(Action<Army> ready, InputMappingsOld.Player player)
            {
                // Seeds both slots with NONE. No mapping key contains NONE, so a single fresh
                // press can never complete a combo together with a leftover entry.
                Pressed.Add(InputMappingsOld.Button.NONE);
                Pressed.Add(InputMappingsOld.Button.NONE);

                while (true)
                {
                    // On Ouya, the second player's panel is hidden while that controller is
                    // disconnected and no Backup is assigned. Once PushDouble gives player2 a
                    // Backup, the panel is shown again.
                    if (Platforms.Current == Platforms.Ouya)
                    {
                        var show = true;
                        if (player.Backup == null && player.OuyaPlayer == 1 && !InputMappingsOld.IsConnected(player.OuyaPlayer))
                        {
                            show = false;
                        }
                        Show(show);
                    }

                    var button = InputMappingsOld.GetSingleButton(player);
                    if (button != InputMappingsOld.Button.NONE)
                    {
                        Pressed.Add(button);
                        // CANCEL, CANCEL leaves the screen. It is tested before the mapping table,
                        // so this pair can never pick an army.
                        if (Pressed[0] == InputMappingsOld.Button.CANCEL && Pressed[1] == InputMappingsOld.Button.CANCEL)
                        {
                            DoublePlayer.ParentScreen.PopSafe();
                            yield break;
                        }

                        foreach (var mapping in Mappings)
                        {
                            if (mapping.Key.Key == Pressed[0] && mapping.Key.Value == Pressed[1])
                            {
                                WaitingText.gameObject.SetActive(false);
                                ReadyText.gameObject.SetActive(true);

                                var army = mapping.Value;
                                // A null army in Mappings is the HELP, HELP combo, which stands
                                // for a random army. It is resolved here before ready is called.
                                if (army == null)
                                {
                                    army = Army.SelectRandom();
                                }

                                SoundBanks.ArmySelect.Play();
                                ready(army);
                                yield break;
                            }
                        }

                        // Every other press, including one that does not finish a combo, plays the
                        // cursor sound. MULTIPLE is the exception, though it is still recorded in
                        // Pressed.
                        if (button != InputMappingsOld.Button.MULTIPLE)
                        {
                            Sound.Play(SoundBanks.MenuCursorMoved, null, 0);
                        }
                    }

                    yield return Routine.EndOfFrame;
                }
            }

            public void WatchForArmies(Action<Army> ready, InputMappingsOld.Player player)
            {
                Parent.gameObject.StartCoroutine(WatchForArmiesRoutine(ready, player));
            }
        }

        /// <summary>
        /// Maps a two-button combo (first button, second button) to an army, with null meaning
        /// random. Setup draws one banner per entry, so each army's type name must match a child
        /// under Banners.
        /// </summary>
        private static Pairs<Pair<InputMappingsOld.Button, InputMappingsOld.Button>, Army> Mappings;

        static DoublePlayerCls()
        {
            Mappings = new Pairs<Pair<InputMappingsOld.Button, InputMappingsOld.Button>, Army>
            {
                {new Pair<InputMappingsOld.Button, InputMappingsOld.Button>(InputMappingsOld.Button.HELP, InputMappingsOld.Button.OTHER), new Animals()},
                {new Pair<InputMappingsOld.Button, InputMappingsOld.Button>(InputMappingsOld.Button.OTHER, InputMappingsOld.Button.OTHER), new Classic()},
                {new Pair<InputMappingsOld.Button, InputMappingsOld.Button>(InputMappingsOld.Button.OTHER, InputMappingsOld.Button.CANCEL), new Empowered()},
                {new Pair<InputMappingsOld.Button, InputMappingsOld.Button>(InputMappingsOld.Button.HELP, InputMappingsOld.Button.SELECT), new TwoKings()},
                {new Pair<InputMappingsOld.Button, InputMappingsOld.Button>(InputMappingsOld.Button.SELECT, InputMappingsOld.Button.SELECT), new Nemesis()},
                {new Pair<InputMappingsOld.Button, InputMappingsOld.Button>(InputMappingsOld.Button.SELECT, InputMappingsOld.Button.CANCEL), new Reaper()},
                {new Pair<InputMappingsOld.Button, InputMappingsOld.Button>(InputMappingsOld.Button.HELP, InputMappingsOld.Button.HELP), null},
            };
        }

        public Transform Parent;
        public Action<Army, Army> Next;
        public Player P1;
        public Player P2;

        static Transform FindParent(ArmySelectScreen top)
        {
            return top.View.Child("Couch");
        }

        /// <summary>
        /// Static guard, so the Couch object is destroyed at most once per run even if several
        /// screens are built.
        /// </summary>
        static bool Killed;

        internal static void Kill(ArmySelectScreen top)
        {
            if (!Killed) {
                FindParent(top).gameObject.Destroy(immediate: false);
                Killed = true;
            }
        }

        internal void Setup(ArmySelectScreen top)
        {
            Parent = FindParent(top);
            var helpText = Parent.Child("HelpText");
            // Sets the help text in code. The upper-left anchor then lets its two lines grow
            // downward.
            helpText.RequiredComponent<TextMeshX>().Text = "Press a button combo in secret\nto select your army.";
            helpText.RequiredComponent<TextMesh>().anchor = TextAnchor.UpperLeft;

            P1 = new Player("Player1", Parent, this);
            P2 = new Player("Player2", Parent, this);

            // Metal players
            ReplaceView.Replace(P2.Parent.Child("menu_bg").gameObject, P1.Parent.Child("menu_bg").gameObject, true);
            ReplaceView.Replace(P2.Parent.Child("trim").gameObject, P1.Parent.Child("trim").gameObject, true);

            // Banners
            var bannersParent = Parent.Child("Banners");
            // The random banner is the shared template. Every army's Banner child, including
            // random's own, is replaced with a copy of it.
            var replaceSource = bannersParent.Child("random").Child("Banner");
            foreach (var mapping in Mappings)
            {
                var outer1 = mapping.Key.Key.OuyaButton();
                var outer2 = mapping.Key.Value.OuyaButton();
                var army = mapping.Value;
                var armyName = ArmyName(army);
                var armyBanners = bannersParent.Child(armyName);
                ReplaceView.Replace(armyBanners.Child("Banner").gameObject, replaceSource.gameObject, true);

                var b1 = armyBanners.Child("Button1");
                var b2 = armyBanners.Child("Button2");

                // Swaps each placeholder for a sprite whose material path is built from the
                // button's OuyaButton name. The two sprites are then given the same scale, and the
                // first is shifted left by 5.
                b1 = ReplaceView.Replace(b1.gameObject, new WeltaVan.Sprite(new MaterialX("OUYAButtons/OUYA_{0}".FormatX(outer1), true), false).gameObject, false).transform;
                b2 = ReplaceView.Replace(b2.gameObject, new WeltaVan.Sprite(new MaterialX("OUYAButtons/OUYA_{0}".FormatX(outer2), true), false).gameObject, false).transform;

                b2.localScale = b1.localScale = new Vector3(0.435f, 0.435f, 0.435f);
                b1.Translate(-5, 0, 0);

            }

            Parent.gameObject.SetLayer("GUI");
        }
    }

    /// <summary>
    /// One entry of the single-player menu for one army, or null for random. Its view is the
    /// existing insignia child whose name is the army's name.
    /// </summary>
    public class MenuItem : IMenuItem
    {
        GameObject _View;
        ArmySelectScreen Parent;
        Army Army;

        public MenuItem(ArmySelectScreen parent, Army army)
        {
            Parent = parent;
            Army = army;
            _View = parent.InsigniasParent.Child(ArmyName()).gameObject;
            _View.transform.localScale = Vector3.one;
        }

        string ArmyName()
        {
            return ArmySelectScreen.ArmyName(Army);
        }

        /// <summary>
        /// Called when the cursor lands on this item. It enlarges the insignia, fills in the name
        /// and description, and rebuilds the six piece icons for the army. For random it hides the
        /// icon row instead.
        /// </summary>
        public void GainFocus()
        {
            if (!Parent.SinglePlayer.FirstSelection)
            {
                Sound.Play(SoundBanks.MenuCursorMoved.Select(), null, 0);
            }
            Parent.SinglePlayer.FirstSelection = false;

            Parent.SinglePlayer.ArmyName.Text = ArmyName().Capitalize();
            Parent.SinglePlayer.ArmyDescription.Text = ArmyDescription();

            _View.transform.Animate("localScale", new Vector3(1.6f, 1.6f, 1.6f), 0.2f);
            // A throwaway Player that exists only so the army's piece factories have an owner to
            // build preview pieces for.
            var player = new Player {Army = Army};

            if (Army != null)
            {
                Parent.SinglePlayer.IconsParent.gameObject.SetActive(true);
                var pieces = new Pairs<string, Piece>
                {
                    {"Pawn", player.Army.Pawn(player)},
                    {"Knight", player.Army.Knight(player)},
                    {"Bishop", player.Army.Bishop(player)},
                    {"Rook", player.Army.Rook(player)},
                    {"Queen", player.Army.Queen(player)},
                    {"King", player.Army.King(player)},
                };
                foreach (var p in pieces)
                {
                    // Each preview keeps only its flat sprite. The traditional sub-view is
                    // destroyed, and render queue 3000 is set on the flat material.
                    PieceView pieceView = new PieceView(p.Value, Chess2.Color.Light);
                    pieceView.Show(PieceView.Viewer.Flat, true);
                    pieceView.SubView(PieceView.Viewer.Traditional).gameObject.Destroy(immediate: false);
                    pieceView.SubView(PieceView.Viewer.Flat).renderer.sharedMaterial.renderQueue = 3000;

                    var iconPlaceholder = p.Key;
                    var icon = pieceView.gameObject;
                    // Each preview replaces the IconsParent child named like its key (Pawn through
                    // King). It is then rotated 270 degrees about x to face the camera, scaled by
                    // 25 and placed at y -640.
                    icon = ReplaceView.Replace(Parent.SinglePlayer.IconsParent.Child(iconPlaceholder).gameObject, icon, false);
                    icon.transform.localEulerAngles = new Vector3(270, 0, 0);
                    icon.transform.localScale = new Vector3(25f, 25f, 25f);
                    icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, -640, icon.transform.localPosition.z);
                }

                Parent.SinglePlayer.IconsParent.gameObject.SetLayer("GUI");
            }
            else
            {
                Parent.SinglePlayer.IconsParent.gameObject.SetActive(false);
            }
        }

        public void LoseFocus()
        {
            _View.transform.Animate("localScale", Vector3.one, 0.2f);
        }

        public GameObject View()
        {
            return _View;
        }

        /// <summary>
        /// Looks up text by the army's type name. An Army subclass missing from this switch throws
        /// when it gains focus.
        /// </summary>
        string ArmyDescription()
        {
            switch (ArmyName())
            {
                case "Animals":
                    return "This wild army has short ranged but\npowerful attacks.";
                case "Classic":
                    return "The original army from classic chess.";
                case "Empowered":
                    return "Maximum mobility when pieces are\nworking together as a team.";
                case "Reaper":
                    return "Haunted army with teleportation\nand immortality.";
                case "Nemesis":
                    return "Focused attack on the enemy king.";
                case "TwoKings":
                    return "Two powerful warrior kings that move\nquickly across the board.";
                case "random":
                    return "Select an army at random.";
                default:
                    throw new NotImplementedException();
            }
        }

        public bool IsEnabled()
        {
            return true;
        }
    }

    /// <summary>
    /// Grid cell of a menu item. CurrentPosition and SetPosition convert between this and the menu
    /// index.
    /// </summary>
    struct MenuRowColumn : IEquatable<MenuRowColumn>
    {
        public int Row;
        public int Column;


        public bool Equals(MenuRowColumn other)
        {
            return Row == other.Row && Column == other.Column;
        }
    }

    #region initialization

    /// <summary>
    /// Order matters here: InsigniasParent must be set before SinglePlayer.Setup reads it. Both
    /// modes are built once and hidden, and the Couch view is destroyed on platforms without couch
    /// mode.
    /// </summary>
    public ArmySelectScreen()
    {
        View = GameObject.Find("ArmySelect").transform;
        TitleText = View.Child("TitleText").RequiredComponent<TextMeshX>();
        TitleText.gameObject.RequiredComponent<TextMesh>().alignment = TextAlignment.Center;
        TitleText.gameObject.RequiredComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
        TitleText.transform.Translate(new Vector3(140, 0, 0));

        this.AddComposition(new RevealerScreen(View));
        this.AddComposition(new ContextScreen());
        this.AddComposition(new BackButton(View, View.Child("MagestiesCourtBG")));
        // Moves the back button left by 86 units after BackButton has placed it.
        Composition<BackButton>().Button.Translate(-86, 0, 0);

        InsigniasParent = View.Child("Insignias");

        SinglePlayer = new SinglePlayerCls();
        SinglePlayer.Setup(this);
        SinglePlayer.Parent.gameObject.SetActive(false);

        if (Platforms.Current.HasCouchMode())
        {
            DoublePlayer = new DoublePlayerCls(Composition<ContextScreen>(), this);
            DoublePlayer.Setup(this);
            DoublePlayer.Parent.gameObject.SetActive(false);
        }
        else
        {
            DoublePlayerCls.Kill(this);
        }
    }

    #endregion

    public Transform View;

    internal Transform InsigniasParent;

    internal SinglePlayerCls SinglePlayer;

    internal DoublePlayerCls DoublePlayer;

    /// <summary>
    /// Null becomes random, and any other army becomes its class name. Scene children under
    /// Insignias and Banners, and the description switch, are all looked up by this string.
    /// </summary>
    static internal string ArmyName(Army army)
    {
        return army == null ? "random" : army.GetType().Name;
    }

    // Text printed at the top of the screen.
    TextMeshX TitleText;

    // During OnAdded.
    Action OnPushed;

    // During OnRemoved.
    Action OnUnPushed = () => { };

    /// <summary>
    /// Undoes the red waiting title that a finished single selection leaves behind. Both Push
    /// methods call it first.
    /// </summary>
    void ResetTitleText()
    {
        TitleText.Text = "Army Select";
        TitleText.Color = new UnityEngine.Color(0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Push an ArmySelectScreen for a single player.
    /// The player can select a know army by moving the knob to it on the menu.
    /// </summary>
    public void PushSingle(Action<Army> next, bool timer, Action cancel, string preSelect)
    {
        // Sets up the single-player pass. Nothing is built until OnAdded runs OnPushed, and it is
        // OpaqueCover on the army sentinel that presents this screen.
        var top = GameScreens.ArmySentinel;
        ResetTitleText();

        // Cancel is offered only when a cancel action is given. Its action pops this screen before
        // calling cancel, and the back button's renderer is shown only in that case.
        ControllerContextBase<ControllerContext.ContextValues>.ContextValue cancelContext = null;
        if (cancel != null)
        {
            cancelContext = new ControllerContextBase<ControllerContext.ContextValues>.ContextValue {
                What = () => {
                    Pop();
                    cancel();
                },
                Text = "Back",
            };
        }
        this.Composition<BackButton>().Button.renderer.enabled = cancelContext != null;

        // Wraps next. After a choice the Select control is dropped, leaving only Cancel, and the
        // title turns dark red to show that the player is waiting. A pre-selected army plays no
        // confirm sound.
        SinglePlayer.Next = army => {
            if (preSelect.IsNullOrEmpty())
            {
                SoundBanks.ArmySelect.Play();
            }
            this.Composition<ContextScreen>().UpdateContext(new ControllerContext.ContextValues {
                Cancel = cancelContext,
            });
            TitleText.Text = "Army Selected\nWaiting for opponent";
            TitleText.Color = new UnityEngine.Color(0.62f, 0.0745f, 0f, 1f);
            next(army);
        };

        OnPushed = () => {
            if (Platforms.Current.HasCouchMode())
            {
                DoublePlayer.Parent.gameObject.SetActive(false);
            }
            SinglePlayer.Parent.gameObject.SetActive(true);
            var timeRemaining = SinglePlayer.Parent.Child("TimeRemaining").RequiredComponent<TextMeshX>();
            timeRemaining.gameObject.SetActive(timer);
            if (timer) {
                SinglePlayer.ShowTime = DateTime.UtcNow;
                timeRemaining.gameObject.DoForever(() => {
                    // Remaining time is ShowTime plus the ArmySelect time control, minus now,
                    // clamped at zero. Only the seconds component is printed. Example: with 30
                    // seconds allowed and 12.4 seconds gone, 17.6 remain and the text reads 00:17.
                    var s = SinglePlayer.ShowTime - DateTime.UtcNow + TimeControls.Live().ArmySelect;
                    if (s.IsNegative())
                    {
                        s = TimeSpan.Zero;
                    }
                    timeRemaining.Text = "00:{0:D2}".FormatX(s.Seconds);
                });
            }

            var obj = new GameObject();
            obj.transform.parent = View;

            SinglePlayer.FirstSelection = true;
            // The order of these keys is the menu index that CurrentPosition expects: 0 is random,
            // 1 to 3 are Animals, Classic and Empowered, and 4 to 6 are TwoKings, Nemesis and
            // Reaper.
            var menuItems = new Pairs<string, Army> {
                {"random", null},
                {"Animals", new Animals()},
                {"Classic", new Classic()},
                {"Empowered", new Empowered()},
                {"TwoKings", new TwoKings()},
                {"Nemesis", new Nemesis()},
                {"Reaper", new Reaper()},
            };

            SinglePlayer.CurrentMenu = new TextMenu<Army>(obj, menuItems, ArmySelectedOnline, p => new MenuItem(this, p.Value));
            // The lambda reads CurrentMenu when it runs, so OnRemoved destroys whichever menu is
            // current then.
            OnUnPushed += () => { SinglePlayer.CurrentMenu.Destroy(immediate: false); };

            // Without a pre-selection, the player steers with the axis handlers and confirms
            // through the Select context. With one, the matching index is selected and confirmed
            // at once, so no controls are added.
            if (preSelect.IsNullOrEmpty())
            {
                AddControls();

                Composition<ContextScreen>().UpdateContext(new ControllerContext.ContextValues {
                    Select = new ControllerContextBase<ControllerContext.ContextValues>.ContextValue {
                        Text = "Select",
                        What = SinglePlayer.CurrentMenu.SelectCurrent,
                    },
                    Cancel = cancelContext,
                });
            }
            else
            {
                var preSelected = -1;
                // Finds the index of the first key equal to preSelect. For example, Classic gives
                // index 2.
                foreach (var e in menuItems.Keys().Enumerate())
                {
                    if (preSelect == e.Element)
                    {
                        preSelected = e.Index;
                        break;
                    }
                }
                SinglePlayer.CurrentMenu.SetSelection(preSelected);
                SinglePlayer.CurrentMenu.SelectCurrent();
            }
        };

        top.OpaqueCover = this;
    }

    /// <summary>
    /// Push a screen for two players on one device.  Requires some button
    /// combination between two controllers to select armies.
    /// </summary>
    public void PushDouble(Action<Army, Army> next)
    {
        // Sets up the couch pass. The results for both players are collected in locals captured by
        // the OnPushed closure.
        ResetTitleText();
        var top = GameScreens.ArmySentinel;
        DoublePlayer.Next = next;

        OnPushed = () => {
            SinglePlayer.Parent.gameObject.SetActive(false);
            DoublePlayer.Parent.gameObject.SetActive(true);

            foreach (var child in InsigniasParent.Children())
            {
                child.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }

            // Remember each player's army selection.
            Army p1 = null, p2 = null;

            // Called when both players have made selections.
            Action checkContinue = () => {
                if (p1 != null && p2 != null)
                {
                    next(p1, p2);
                }
            };

            DoublePlayer.P1.ReadyText.gameObject.SetActive(false);
            DoublePlayer.P1.WaitingText.gameObject.SetActive(true);
            DoublePlayer.P2.ReadyText.gameObject.SetActive(false);
            DoublePlayer.P2.WaitingText.gameObject.SetActive(true);

            var player1 = new InputMappingsOld.Player {
                OuyaPlayer = 0,
            };
            var player2 = new InputMappingsOld.Player {
                OuyaPlayer = 1,
            };

            // On Ouya both watchers run at the same time, and the second completion triggers next.
            // Once player 1 has chosen, player2 is given controller 0 as a Backup.
            if (Platforms.Current == Platforms.Ouya)
            {
                DoublePlayer.P1.WatchForArmies(p1Army => {
                    p1 = p1Army;
                    checkContinue();
                    player2.Backup = new InputMappingsOld.Player {
                        OuyaPlayer = 0,
                    };
                }, player1);
                DoublePlayer.P2.WatchForArmies(p2Army => {
                    p2 = p2Army;
                    checkContinue();
                }, player2);
            }
            else
            {
                // On other platforms the players take turns. Player 2's panel stays hidden until
                // player 1 has chosen, then player 2's watcher starts, and both armies are stored
                // in player 2's callback.
                DoublePlayer.P2.Show(false);
                DoublePlayer.P1.WatchForArmies(p1Army => {
                    DoublePlayer.P2.Show(true);
                    DoublePlayer.P2.WatchForArmies(p2Army => {
                        p1 = p1Army;
                        p2 = p2Army;
                        checkContinue();
                    }, player2);
                }, player1);
            }

            // The Back label's action does nothing here. Leaving couch mode goes through the
            // watchers' double CANCEL.
            Composition<ContextScreen>().UpdateContext(new ControllerContext.ContextValues {
                Cancel = new ControllerContextBase<ControllerContext.ContextValues>.ContextValue {
                    What = () => {},
                    Text = "+A Back",
                }
            });
        };
        top.OpaqueCover = this;
    }

    /// <summary>
    /// Selection callback of the TextMenu. Random (null) is resolved to a concrete army, and Next
    /// is cleared after one use.
    /// </summary>
    void ArmySelectedOnline(Army army)
    {
        if (army == null) {
            army = Army.SelectRandom();
        }

        SinglePlayer.Next(army);
        SinglePlayer.Next = null;
    }

    /// <summary>
    /// Maps a menu index to its grid cell. Indexes 0 to 3 fill row 0 in columns 0 to 3, and indexes
    /// 4 to 6 fill row 1 in columns 1 to 3, so column 0 (random) exists only in row 0. The default
    /// of -1 means the current selection.
    /// </summary>
    MenuRowColumn CurrentPosition(int position=-1)
    {
        if (position == -1)
        {
            position = SinglePlayer.CurrentMenu.CurrentSelection;
        }

        switch (position)
        {
            case 0: return new MenuRowColumn {Row = 0, Column = 0};
            case 1: return new MenuRowColumn {Row = 0, Column = 1};
            case 2: return new MenuRowColumn {Row = 0, Column = 2};
            case 3: return new MenuRowColumn {Row = 0, Column = 3};
            case 4: return new MenuRowColumn {Row = 1, Column = 1};
            case 5: return new MenuRowColumn {Row = 1, Column = 2};
            case 6: return new MenuRowColumn {Row = 1, Column = 3};
            default: throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Forces row 0 for column 0, since random has no row 1 cell. It then scans all seven indexes
    /// for the matching cell. Example: from index 4 (row 1, column 1), moving left gives row 1,
    /// column 0, which becomes row 0, so index 0 is selected.
    /// </summary>
    void SetPosition(MenuRowColumn position)
    {
        if (position.Column == 0)
        {
            position.Row = 0;
        }
        foreach (var m in Sequences.Count(7))
        {
            if (CurrentPosition(m).Equals(position))
            {
                SinglePlayer.CurrentMenu.SetSelection(m);
                return;
            }
        }
        throw new NotImplementedException();
    }

    /// <summary>
    /// Row is clamped to 0..1, so at the edge the selection stays put.
    /// </summary>
    void MoveSelectionDown()
    {
        var pos = CurrentPosition();
        pos.Row = Math.Max(0, pos.Row - 1);
        SetPosition(pos);
    }

    /// <summary>
    /// Example: from index 1 (row 0, column 1) the row becomes 1, selecting index 4. From index 0
    /// the row is forced back to 0 and the selection stays on random.
    /// </summary>
    void MoveSelectionUp()
    {
        var pos = CurrentPosition();
        pos.Row = Math.Min(1, pos.Row + 1);
        SetPosition(pos);
    }

    void MoveSelectionLeft()
    {
        var pos = CurrentPosition();
        pos.Column = Math.Max(0, pos.Column - 1);
        SetPosition(pos);
    }

    /// <summary>
    /// Column is clamped to 0..3. Example: index 3 stays 3, and index 6 (row 1, column 3) stays 6.
    /// </summary>
    void MoveSelectionRight()
    {
        var pos = CurrentPosition();
        pos.Column = Math.Min(3, pos.Column + 1);
        SetPosition(pos);
    }

    /// <summary>
    /// Adds one AxisHandler per axis on the menu object. Each turns a stick deflection past 0.125
    /// into repeated grid moves, and they are destroyed with the menu.
    /// </summary>
    void AddControls()
    {
        var verticalHandler = SinglePlayer.CurrentMenu.gameObject.AddComponent<AxisHandler>();
        verticalHandler.GetValue = () => InputMappingsOld.Move().y;
        verticalHandler.OnRepeatNegative = MoveSelectionUp;
        verticalHandler.OnRepeatPositive = MoveSelectionDown;
        verticalHandler.RepeatThreshold = 0.125f;

        var horizontalHandler = SinglePlayer.CurrentMenu.gameObject.AddComponent<AxisHandler>();
        horizontalHandler.GetValue = () => InputMappingsOld.Move().x;
        horizontalHandler.OnRepeatNegative = MoveSelectionLeft;
        horizontalHandler.OnRepeatPositive = MoveSelectionRight;
        horizontalHandler.RepeatThreshold = 0.125f;
    }

    protected override void OnAdded()
    {
        base.OnAdded();
        // Throws unless PushSingle or PushDouble has set a callback. The check applies only when
        // couch mode exists, and OnPushed is set only by those two methods.
        if (SinglePlayer.Next == null && DoublePlayer != null && DoublePlayer.Next == null)
        {
            throw new LudemeException("Use ArmySelectScreen.Push");
        }
        // OnPushed is run once and then dropped, so every later add needs a fresh Push.
        OnPushed();
        OnPushed = null;
    }

    protected override void OnRemoved() {
        base.OnRemoved();
        // Clearing both callbacks makes a later add without a new Push fail the check in OnAdded.
        SinglePlayer.Next = null;

        if (Platforms.Current.HasCouchMode())
        {
            DoublePlayer.Next = null;
        }

        // Runs the queued teardown, such as destroying the menu, then resets it to a no-op so that
        // the next push starts fresh.
        OnUnPushed();
        OnUnPushed = () => { };
    }
}
