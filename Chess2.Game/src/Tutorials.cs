/*
 * Defines the rules tutorial as a set of sections. Each section is a list of items, and each item
 * pairs caption text with a starting position. An item may also carry an AddAnims script. When a
 * script runs, it only queues timed steps on the shared Scheduler; each step is a Func<float>
 * whose return value is the pause before the next step. The queued steps later read and change
 * CurrentSituation through helpers that find a legal move by its notation, resolve it, remove
 * captured pieces and briefly highlight available moves. CurrentSituation, CurrentBoardView and
 * Scheduler must be set before a script runs. ClosePage collects cleanup for anything a script
 * attached to the scene.
 */
using Chess2.Networking;
using System.Linq;
using System;
using System.Collections.Generic;
using Chess2;
using WeltaVan;

public static class Tutorials
{
    /// <summary>
    /// Pause in seconds after each scheduled move or removal step. Scripts also add it into their
    /// own Delay totals.
    /// </summary>
    public const float MovePause = 0.6f;
    public const float PrePause = 1;
    public const float EndPause = 1; 
    /// <summary>
    /// Shared state read by every helper. Most helpers read it when their queued step runs, not
    /// when the script calls them. Some scripts read a piece from it directly, so it must already
    /// hold the item's starting position when AddAnims is invoked.
    /// </summary>
    public static Situation CurrentSituation;
    public static BoardView CurrentBoardView;
    public static DisplayScheduler Scheduler;
    /// <summary>
    /// Cleanup hook run when a tutorial page closes. AddPlayerViews appends removal handlers to it,
    /// and nothing in this class clears them.
    /// </summary>
    public static Action ClosePage;

    /// <summary>
    /// Position strings start with a two-letter token whose letters match a section's initial: A,
    /// C, E, N, R or T. The rest is a FEN-style board with ranks listed from 8 down to 1. Uppercase
    /// pieces are light and lowercase pieces are dark.
    /// </summary>
    public static TutorialSection
    Animals,
    Basics;
    /// <summary>
    /// CapturesDuels and Draws are private, so callers reach them only through All().
    /// </summary>
    static TutorialSection CapturesDuels;
    public static TutorialSection
    Classic;
    static TutorialSection Draws;
    public static TutorialSection
    Empowered,
    Finished,
    Nemesis,
    Reaper,
    TwoKings;

    /// <summary>
    /// Runs once, before the first use of the class. It builds every section and stores the
    /// AddAnims lambdas without running them, so no board or scheduler is needed at this point.
    /// </summary>
    static Tutorials()
    {
        Animals = new TutorialSection
        {
            Title = "Animals",
            Items = new List<TutorialItem>
            {
                new TutorialItem
                {
                    Text = "The *Animals* army is a short ranged army\r\nwith penetrating attacks that break through\r\ntypical defenses.",
                    Position = "Aa rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR",
                },
                new TutorialItem
                {
                    Text = "The *wild horse* moves like a knight but\r\ncan capture friendly pieces.",
                    Position = "Aa 8/8/8/4N3/8/3P4/8/8",
                    AddAnims = () =>
                    {
                        MakeMoveWithViewer("e5xd3");
                    }
                },
                new TutorialItem
                {
                    Text = "A *tiger* can only move up to 2 squares\r\ndiagonally.\r\n\r\nWhen a tiger captures it immediately returns\r\nto the square it attacked from.",
                    Position = "Aa 8/8/3B4/8/8/2p5/8/8",
                    AddAnims = () =>
                    {
                        MakeMoveWithViewer("d6-e5");
                        MakeMoveWithViewer("e5xc3");
                    }
                },
                new TutorialItem
                {
                    Text = "The *jungle queen* can move as both a\r\nrook or as a knight.",
                    Position = "Aa 8/8/8/4Q3/8/8/8/8",
                    AddAnims = () =>
                    {
                        MakeMoveWithViewer("e5-e2");
                        MakeMoveWithViewer("e2-d4");
                        MakeMoveWithViewer("d4-g4");
                        MakeMoveWithViewer("g4-e5");
                    }
                },
                new TutorialItem
                {
                    Text = "An *elephant* moves like a rook, but only\r\nup to 3 squares.\r\n\r\nAn elephant can capture friendly and enemy\r\npieces. When it does it *rampages* and\r\nmust move the maximum distance of 3\r\ncapturing everything in its path.\r\n\r\nPieces more than 2 squares away cannot\r\ncapture the elephant.",
                    Position = "Aa 6q1/8/8/4ppPp/8/8/3R4/8",
                    AddAnims = () =>
                    {
                        MakeMoveWithViewer("d2-d5");
                        // Narration pauses fall between the elephant's quiet move, its rampage
                        // through e5, f5 and the friendly g5 pawn, and the dark queen's reply.
                        // That reply captures on g5 from g7, one square away, which fits the
                        // two-square limit in the text.
                        Delay(TalkTime(2.4f));
                        MakeMoveWithViewer("d5xg5");
                        Delay(TalkTime(1.4f));
                        MakeMoveWithViewer("g8-g7");
                        MakeMoveWithViewer("g7xg5");
                        // A bare pause step, the same as Delay(1.2f), so the last capture stays on
                        // screen before the item ends.
                        Scheduler.Add(() => 1.2f);
                    }
                },
            }
        };

        Basics = new TutorialSection
        {
            Title = "Basics",
            Items = new List<TutorialItem>
            {
                new TutorialItem
                {
                    Text = "This is your *king*, the most important\r\npiece.\r\n\r\nYour goal is *midline invasion*. If you\r\nsafely cross over the midline with your\r\nking you win.",
                    Position = "Cc 8/8/8/8/8/8/8/4K3",
                    AddAnims = () => {
                        // The king steps one rank at a time from E1 to E5, crossing the line
                        // between ranks 4 and 5 to show midline invasion.
                        Delay(TalkTime(2.6f));
                        MovePieceView("E1", "E2");
                        MovePieceView("E2", "E3");
                        MovePieceView("E3", "E4");
                        MovePieceView("E4", "E5");
                    }
                },
                new TutorialItem
                {
                    Text = "You are not allowed to leave your king under\r\nthreat of enemy capture at the end of a move.\r\nWhen your king is under threat of capture,\r\nit is called *check*.\r\n\r\nIf you are unable to make a move where your\r\nking is not in check, it is *checkmate* and\r\nyou lose.",
                    Position = "Cc 8/8/8/8/5r2/6r1/8/6K1",
                    AddAnims = () => {
                        Delay(TalkTime(1f));
                        // The highlights are queued without wait, so G3 and F4 show together. The
                        // explicit Delay then holds them: 5.5 seconds on a first play against a
                        // 6-second highlight, and 1.5 against 2 on a replay.
                        ViewMoves("G3", 2 + TalkTime(4));
                        ViewMoves("F4", 2 + TalkTime(4));
                        Delay(1.5f + TalkTime(4));
                        MovePieceView("G1", "H1");
                        Delay(1f);
                        // The rook's move to H4 leaves the king in check with no escape. The final
                        // ViewMoves waits, so the item ends only after that highlight is
                        // destroyed.
                        MovePieceView("F4", "H4");
                        ViewMoves("G3", 2 + TalkTime(2));
                        ViewMoves("H4", 2 + TalkTime(2), true);
                    },
                },
                new TutorialItem
                {
                    Text =
@"Before the game, each player secretly
chooses an *army* to support their king.
There are six armies to choose from,
each with their own pieces and rules
for movement.

Starting with the *light* and then *dark*
player, players take turns moving their
pieces trying to invade the midline or
checkmate their opponent.",
                    Position = "Ac rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR",
                    AddAnims = () => {
                        Delay(TalkTime(8f));
                        MovePieceView("E2", "E4");
                        MovePieceView("E7", "E6");
                        // Written out in full because its notation uses 'x', and MovePieceView
                        // only builds '-' notations. The start square limits the search to the A1
                        // piece.
                        MakeMoveWithViewer("a1xa4", new Square("A1"), null, false);
                        MovePieceView("F8", "D6");
                        MovePieceView("E1", "E2");
                        MovePieceView("G8", "E7");
                        MovePieceView("B1", "C3");
                        Delay(TalkTime(1));
                    }
                },
            }
        };
        CapturesDuels = new TutorialSection
        {
            Title = "Duels",
            Items = new List<TutorialItem>
            {
                new TutorialItem
                {
                    Text = "You can *capture* an enemy piece by\r\nmoving your piece to the square it\r\noccupies. Captured pieces are removed\r\nfrom the game.\r\n\r\nBefore the defender is captured it may start\r\na *duel*. By spending *stones* in a duel,\r\nthe defender may also capture the attacker.",
                    Position = "Cc 8/8/2n2R2/8/2n2R2/8/8/8",
                    AddAnims = () => {
                        // The first capture uses the real legal move, so the defender is removed.
                        // The second step only moves the rook, with MovedPiece and without
                        // resolving a capture, so the knight on C4 stays for the duel explanation.
                        Delay(TalkTime(4.5f));
                        MakeMoveWithViewer("f6xc6", viewer: false);
                        Delay(TalkTime(2.5f));
                        var from = new Square("F4");
                        var to = new Square("C4");
                        // Read when AddAnims runs, not when the step runs. That works because none
                        // of the earlier queued steps touch F4.
                        var piece = CurrentSituation.Position.GetPiece(from);
                        Scheduler.Add(() =>
                        {
                            CurrentSituation.MovedPiece(piece, from, to);
                            return MovePause;
                        });
                        Delay(MovePause + TalkTime(5.5f));
                    },
                },
                new TutorialItem
                {
                    Text = "To duel, both the attacker and defender\r\nsecretly choose how many of their stones\r\nthey would like to *bid* between 0 and 2.\r\nAll bid stones are immediately removed\r\nfrom the game.\r\n\r\nRegardless of the outcome of the duel, the\r\ndefending piece is captured. If the defender\r\nwins the duel by bidding more stones than\r\nthe attacker, both pieces are captured.",
                    Position = "Cc 8/8/1r1R4/8/1r1R4/8/8/8",
                    AddAnims = () => {
                        // Stone counters are needed to show bids. The views are removed through
                        // ClosePage when the page closes.
                        AddPlayerViews();
                        // The outer step queues its inner steps only when it runs, so the pieces
                        // on D6 and B6 are read from the position at that moment.
                        Scheduler.Add(() =>
                        {
                            Delay(TalkTime(2));
                            var from = new Square("D6");
                            var to = new Square("B6");
                            var piece = CurrentSituation.Position.GetPiece(from);
                            var remove = CurrentSituation.Position.GetPiece(to);
                            Scheduler.Add(() =>
                            {
                                CurrentSituation.MovedPiece(piece, from, to);
                                return MovePause;
                            });
                            Delay(TalkTime(2.5f));
                            Scheduler.Add(() =>
                            {
                                // Both sides bid 1. The defender does not outbid the attacker, so
                                // only the defending rook on B6 is removed.
                                CurrentSituation.Matchup.Light.Stones.OnDestroyed.Invoke(1);
                                CurrentSituation.Matchup.Dark.Stones.OnDestroyed.Invoke(1);
                                return MovePause;
                            });
                            Delay(TalkTime(5));
                            Scheduler.Add(() =>
                            {
                                CurrentSituation.RemovedPiece(remove, to);
                                return MovePause;
                            });
                            return MovePause;
                        });

                        Delay(TalkTime(2));

                        Scheduler.Add(() =>
                        {
                            var from = new Square("D4");
                            var to = new Square("B4");
                            var piece = CurrentSituation.Position.GetPiece(from);
                            var remove = CurrentSituation.Position.GetPiece(to);
                            Scheduler.Add(() =>
                            {
                                CurrentSituation.MovedPiece(piece, from, to);
                                return MovePause;
                            });
                            Delay(TalkTime(2));
                            Scheduler.Add(() =>
                            {
                                // Light bids 1 and dark bids 2. The defender outbids the attacker,
                                // so both rooks are removed from B4.
                                CurrentSituation.Matchup.Light.Stones.OnDestroyed.Invoke(1);
                                CurrentSituation.Matchup.Dark.Stones.OnDestroyed.Invoke(2);
                                return MovePause;
                            });
                            Delay(TalkTime(1.5f));
                            Scheduler.Add(() =>
                            {
                                CurrentSituation.RemovedPiece(remove, to);
                                CurrentSituation.RemovedPiece(piece, to);
                                return MovePause;
                            });
                            return MovePause;
                        });

                        Delay(TalkTime(1));
                    }
                },
                new TutorialItem
                {
                    Text = "Initiating a duel and bidding 0 is a *bluff*\r\nto make the opponent waste stones. If the\r\nattacker calls your bluff by also bidding 0\r\nhe can choose to gain 1 stone or destroy 1\r\nof the defender's stones.\r\n\r\nAt the start of the game each player is\r\ngiven three *stones*. Every time you capture\r\nan enemy pawn you gain an additional stone\r\nup to a maximum of six.",
                    Position = "Cc 8/8/8/1n6/3p4/2N5/8/8",
                    AddAnims = () =>
                    {
                        // Shows a bluff: only the light stones are destroyed, two of them, so the
                        // knight on B5 is captured. Light then takes the D4 pawn and gains a stone
                        // for capturing a pawn.
                        AddPlayerViews();
                        Delay(TalkTime(1));

                        Scheduler.Add(() =>
                        {
                            var from = new Square("C3");
                            var to = new Square("B5");
                            var piece = CurrentSituation.Position.GetPiece(from);
                            var remove = CurrentSituation.Position.GetPiece(to);

                            Scheduler.Add(() =>
                            {
                                CurrentSituation.MovedPiece(piece, from, to);
                                return MovePause;
                            });
                            Delay(TalkTime(1));
                            Scheduler.Add(() =>
                            {
                                CurrentSituation.Matchup.Light.Stones.OnDestroyed.Invoke(2);
                                return MovePause;
                            });
                            Delay(TalkTime(1));

                            Scheduler.Add(() =>
                            {
                                CurrentSituation.RemovedPiece(remove, to);
                                return MovePause;
                            });

                            // The outer step adds no pause of its own. Timing comes from the inner
                            // steps it queued and the Delays around it.
                            return 0;
                        });

                        Delay(TalkTime(9));

                        Scheduler.Add(() =>
                        {
                            var from = new Square("B5");
                            var to = new Square("D4");
                            var piece = CurrentSituation.Position.GetPiece(from);
                            var remove = CurrentSituation.Position.GetPiece(to);

                            Scheduler.Add(() =>
                            {
                                CurrentSituation.MovedPiece(piece, from, to);
                                return MovePause;
                            });
                            Delay(TalkTime(1));

                            Scheduler.Add(() =>
                            {
                                CurrentSituation.RemovedPiece(remove, to);
                                return MovePause;
                            });

                            return 0;
                        });

                        Delay(TalkTime(1));

                        Scheduler.Add(() =>
                        {
                            // OnGained takes the square where the stone was earned, here the
                            // captured pawn's square. The 1.2-second return is matched by the
                            // Delay that follows.
                            CurrentSituation.Matchup.Light.Stones.OnGained.Invoke(new Square("d4"));
                            return 1.2f;
                        });
                        Delay(1.2f + TalkTime(2));
                    }
                },
                new TutorialItem
                {
                    Text = "It is free to initiate a duel unless the *rank*\r\nof the attacking piece is higher than the\r\ndefender in which case it must pay one\r\nstone for the right to duel.\r\n\r\nFrom low to high the ranks of your pieces\r\nare pawn, knight & bishop, rook, and lastly\r\nqueen. Kings have *diplomatic immunity*\r\nand cannot initiate a duel or be dueled.",
                    Position = "Ca 8/8/8/8/8/8/8",
                    AddAnims = () =>
                    {
                        // Pieces are added in the rank order the text lists: pawn, knight and
                        // bishop, rook, queen, then king.
                        Delay(TalkTime(9.5f));
                        CurrentSituation.AddedPiece(new Pawn(CurrentSituation.Matchup.Light), new Square("B5"));
                        Delay(1);
                        CurrentSituation.AddedPiece(new Knight(CurrentSituation.Matchup.Light), new Square("C5"));
                        Delay(.5f);
                        CurrentSituation.AddedPiece(new Bishop(CurrentSituation.Matchup.Light), new Square("C6"));
                        Delay(1);
                        CurrentSituation.AddedPiece(new Rook(CurrentSituation.Matchup.Light), new Square("D5"));
                        Delay(1 + TalkTime(0.2f));
                        CurrentSituation.AddedPiece(new Queen(CurrentSituation.Matchup.Light), new Square("E5"));
                        Delay(1 + TalkTime(.5f));
                        CurrentSituation.AddedPiece(new King(CurrentSituation.Matchup.Light), new Square("G5"));
                        Delay(MovePause + TalkTime(2));

                    },
                },
                new TutorialItem
                {
                    Text = "For other armies each piece has the same\r\nrank as the piece it replaces in Classic.\r\nFor example, the elephant from animals has\r\nthe same rank as a rook.",
                    Position = "Aa 8/8/2B5/1PNRQ1K1/8/8/8",
                },
            }
        };
        Classic = new TutorialSection
        {
            Title = "Classic",
            Items = new List<TutorialItem>
            {
                new TutorialItem
                {
                    Text = "*Classic* is the original army from chess\r\nand the only army that can *castle*.",
                    Position = "Cc rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR"
                }
            }
        };

        Draws = new TutorialSection
        {
            Title = "Draws",
            Items = new List<TutorialItem>
            {
                new TutorialItem
                {
                    Text = "If the same situation occurs three times\r\nthe game is a draw. This is called\r\n*threefold repetition*. The situation\r\nincludes the positions of pieces, player to\r\nmove, and ability to castle and en passant.",
                    Position = "Cc 8/8/8/4k3/8/4K3/8/8",
                    AddAnims = () =>
                    {
                        // Both kings shuttle twice between E and F files. The starting position
                        // with the same side to move comes back after move 4 and again after move
                        // 8, so it occurs three times.
                        MovePieceView("E5", "F5");
                        MovePieceView("E3", "F3");
                        MovePieceView("F5", "E5");
                        MovePieceView("F3", "E3");
                        MovePieceView("E5", "F5");
                        MovePieceView("E3", "F3");
                        MovePieceView("F5", "E5");
                        MovePieceView("F3", "E3");
                    }
                },
                new TutorialItem
                {
                    Text = "If *fifty moves* are made with no captures\r\nor pawn moves, the game is a draw.",
                    Position = "Cc 4k3/3b4/p1p1p1p1/PpPpPpPp/1P1P1P1P/8/8/4K3",
                    AddAnims = () =>
                    {
                        // With the pawns locked, only the kings and the bishop move, so no capture
                        // or pawn move happens and the fifty-move count keeps running.
                        MovePieceView("E1", "E2");
                        MovePieceView("E8", "E7");
                        MovePieceView("E2", "D3");
                        MovePieceView("D7", "C8");
                        MovePieceView("D3", "C3");
                        MovePieceView("C8", "D7");
                    }
                },
                new TutorialItem
                {
                    Text = "Unlike chess, there are no *stalemates*\r\nin Chess 2. If you cannot make a move it\r\nis checkmate and you lose.",
                    Position = "Cc 8/8/8/8/8/8/5q2/7K",
                    AddAnims = () =>
                    {
                        // Shows every square the queen controls around the cornered king, which
                        // has no move. In this game that counts as checkmate, not stalemate.
                        ViewMoves("F2", 1.2f, true);
                    }
                }
            }
        };
        Empowered = new TutorialSection
        {
            Title = "Empowered",
            Items = new List<TutorialItem>
            {
                new TutorialItem
                {
                    Text = "The *empowered* army features high\r\nmobility when your pieces are working\r\ntogether as a team.",
                    Position = "Ee rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR"
                },
                new TutorialItem
                {
                    Text = "When any *empowered* knight, bishop,\r\nor rook is horizontally or vertically adjacent\r\nto another on your team, each piece gains\r\nthe movement powers of its neighbor.",
                    Position = "Ee 8/8/8/3RNB2/8/8/8/8",
                    AddAnims = () =>
                    {
                        // The rook leaves D5 by a knight jump, which it borrows from the adjacent
                        // knight. The knight then moves diagonally, borrowed from the adjacent
                        // bishop. The remaining bishop's moves are shown last.
                        MakeMoveWithViewer("d5-f6");
                        MakeMoveWithViewer("e5-f4");
                        ViewMoves("F5", 2, true);
                    },
                },
                new TutorialItem
                {
                    Text = "The *elegant queen* can only move as a\r\nking.",
                    Position = "Ee 8/8/8/8/2Q4",
                    AddAnims = () =>
                    {
                        MakeMoveWithViewer("c4-d4");
                        MakeMoveWithViewer("d4-e3");
                    },
                }
            }
        };
        Finished = new TutorialSection
        {
            Title = "Finished!",
            Items = new List<TutorialItem>
            {
                new TutorialItem
                {
                    Text = 
@"That's it! If you want to see how the
rules work in a real game you can try
practicing against the computer.

Once you are ready, test and improve your
skill by playing online.",
                }
            }
        };
        Nemesis = new TutorialSection
        {
            Title = "Nemesis",
            Items = new List<TutorialItem>
            {
                new TutorialItem
                {
                    Text = "The *nemesis* army features a focused\r\nattack on the enemy king.",
                    Position = "Nn rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR"
                },
                new TutorialItem
                {
                    Text = "The *nemesis* moves like a queen, but\r\ncannot capture or be captured except by an\r\nenemy king.",
                    Position = "Nn 8/4p3/8/2k5/r3Q3/8/8/8",
                    AddAnims = () =>
                    {
                        // Shows that the dark rook on A4 cannot take the nemesis on E4. Then the
                        // nemesis moves next to the dark king, which is the one piece that can
                        // capture it.
                        ViewMoves("A4", 1.2f, true);
                        MakeMoveWithViewer("e4-c4");
                        MakeMoveWithViewer("c5xc4");
                    }
                },
                new TutorialItem
                {
                    Text = 
@"A *nemesis pawn* moves and captures like
a pawn, but may make a non-capturing
*nemesis move*, which is a one space move
closer to an enemy king.

Unlike pawns, nemesis pawns cannot move
two spaces on their first move.
",
                    Position = "Nn 8/8/4P3/P1k5/8/8/2PP5/8",
                    AddAnims = () =>
                    {
                        Delay(TalkTime(2.5f));
                        // E6 to D5 is a diagonal non-capture toward the king on C5. A5 to B5 is a
                        // sideways step toward it. D2 to D3 shows the single first step.
                        MakeMoveWithViewer("e6-d5");
                        Delay(TalkTime(.5f));
                        MakeMoveWithViewer("a5-b5");
                        Delay(TalkTime(2));
                        MakeMoveWithViewer("d2-d3");
                        Delay(TalkTime(MovePause));
                    }
                }
            }
        };
        Reaper = new TutorialSection
        {
            Title = "Reaper",
            Items = new List<TutorialItem>
            {
                new TutorialItem
                {
                    Text = "The *Reaper* army features such haunting\r\nabilities as teleportation and immortality.",
                    Position = "Rr rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR"
                },
                new TutorialItem
                {
                    Text = 
@"The *reaper* can teleport and capture
anywhere on the board except the enemy’s
back row.

The reaper cannot capture a king.",
                    Position = "Rr 8/n3k3/8/8/8/6Q1/8/4K3",
                    AddAnims = () =>
                    {
                        // The reaper teleports to capture the knight on A7, and its new move set
                        // is then shown from there.
                        MakeMoveWithViewer("g3xa7");
                        Delay(TalkTime(1));
                        ViewMoves("A7", 2, true);
                    }
                },
                new TutorialItem
                {
                    Text = 
@"A *ghost* can teleport to any open square.

Ghosts cannot capture or be captured.",
                    Position = "Rr 8/8/2n5/8/8/3R4/8/8",
                    AddAnims = () =>
                    {
                        MakeMoveWithViewer("d3-e5");
                        // Shows the dark knight's moves after the ghost lands on E5, showing that
                        // the knight cannot capture the ghost.
                        ViewMoves("C6", 1.2f, true);
                    }
                }
            }
        };
        TwoKings = new TutorialSection
        {
            Title = "Two Kings",
            Items = new List<TutorialItem>
            {
                new TutorialItem
                {
                    Text = "The *Two Kings* army features powerful\r\nwarrior kings that can move quickly into\r\nbattle and devastate groups of enemy\r\npieces.",
                    Position = "Tt rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR"
                },
                new TutorialItem
                {
                    Text = 
@"A *Warrior King* moves and captures the
same way as a king but has the additional 
option to *Whirlwind attack*, destroying
all touching friendly and enemy pieces.

To win by midline invasion, both of your
warrior kings must safely cross the midline.",
                    Position = "Tt 8/8/8/2K2p/4KP2/3r4/8/8",
                    AddAnims = () =>
                    {
                        Delay(TalkTime(1.5f));
                        // Uppercase notation for the whirlwind from E4. MakeMoveWithViewer
                        // compares notations with plain string equality, so this must match
                        // Notation() exactly, including case.
                        MakeMoveWithViewer("E4X");
                        Delay(TalkTime(1.5f));
                        MakeMoveWithViewer("e4-d5");
                        Delay(TalkTime(2));
                    }
                },
                new TutorialItem
                {
                    Text = 
@"After the first move of your turn, you
may optionally make an *extra move*
using one of your warrior kings.

Neither of your warrior kings are allowed
to be in check after either your first or extra
move. If either is checkmated, you lose.",
                    Position = "Tt 1n6/8/8/8/8/8/8/3KK3",
                    AddAnims = () =>
                    {
                        // Each light turn is a first move followed by an extra move with the other
                        // warrior king, alternating with a dark knight move.
                        MakeMoveWithViewer("e1-f2");
                        MakeMoveWithViewer("d1-d2");
                        MakeMoveWithViewer("b8-c6");
                        MakeMoveWithViewer("f2-f3");
                        MakeMoveWithViewer("d2-d3");
                        MakeMoveWithViewer("c6-e5");
                    }
                }
            }
        };
        // Set last so the delegate is never null and ClosePage can be invoked without a check.
        // Handlers added later are combined onto this empty one.
        ClosePage = () => {};
    }
    /// <summary>
    /// Makes the side that owns the piece on the given square the attacker in the current Round, by
    /// swapping attacker and defender when they differ. Legal-move and move-view code can then work
    /// for either colour regardless of whose turn the situation holds. It expects a piece on the
    /// square, because it reads piece.Team directly.
    /// </summary>
    static void SetRoundForPieceHack(Square at)
    {
        var piece = CurrentSituation.Position.GetPiece(at);
        if (piece.Team != CurrentSituation.Round.Attacker.Color)
            CurrentSituation.Round = new Round(CurrentSituation.Round.Defender, CurrentSituation.Round.Attacker);
    }
    /// <summary>
    /// Builds placeholder light and dark player views with rank level -1, one-second clocks and the
    /// shared Scheduler, and attaches them to the tutorial's animation parent. Each call also adds
    /// a ClosePage handler that removes both views, so calling it twice leaves two pairs, each
    /// removed on close.
    /// </summary>
    internal static void AddPlayerViews()
    {
        var pd1 = new PlayerData
        {
            Rank = new Ranking { Level = -1 },
            Username = "Light",
        };
        var pd2 = new PlayerData
        {
            Rank = new Ranking { Level = -1 },
            Username = "Dark",
        };
        var light = new PlayerView(CurrentSituation.Matchup.Light, CurrentSituation, pd1, null, Color.Light, TimeSpan.FromSeconds(1), Scheduler);
        var dark = new PlayerView(CurrentSituation.Matchup.Dark, CurrentSituation, pd2, null, Color.Light, TimeSpan.FromSeconds(1), Scheduler);
        light.Parent(Tutorial.AnimationParent);
        dark.Parent(Tutorial.AnimationParent);
        ClosePage += () =>
        {
            light.Remove();
            dark.Remove();
        };
    }
    /// <summary>
    /// Narration time counts only on the first play of a tutorial. On a replay it drops to zero, so
    /// 2 + TalkTime(4) is 6 seconds the first time and 2 afterwards.
    /// </summary>
    internal static float TalkTime(float seconds)
    {
        if (Tutorial.PlayingFirst)
            return seconds;
        else
            return 0;
    }
    /// <summary>
    /// Queues a step that does nothing and returns the given seconds as its pause.
    /// </summary>
    internal static void Delay(float seconds)
    {
        Scheduler.Add(() => seconds);
    }
    /// <summary>
    /// Turns a quiet move such as ("E2", "E4") into "e2-e4" and looks only at the piece on the
    /// start square, with no highlight. Because it always builds a '-' notation, a capture written
    /// with 'x' never matches and MakeMoveWithViewer throws.
    /// </summary>
    internal static void MovePieceView(string from, string to)
    {
        var notation = from.ToLower() + '-' + to.ToLower();
        MakeMoveWithViewer(notation, new Square(from), viewer: false);
    }
    /// <summary>
    /// When the step runs, it gives the piece's side the move, shows its available moves on the
    /// board and destroys that view after `destroy` seconds. With wait false the step returns 0, so
    /// later steps run while the highlight is still visible. With wait true the sequence pauses for
    /// the whole highlight.
    /// </summary>
    internal static void ViewMoves(string at, float destroy, bool wait = false)
    {
        Scheduler.Add(() =>
        {
            var square = new Square(at);
            SetRoundForPieceHack(square);
            var viewer = new AvailableMovesView(CurrentSituation, CurrentSituation.Position.GetPiece(square), square);
            viewer.Parent(CurrentBoardView);
            viewer.gameObject.Delayed(() => viewer.Destroy(false), destroy);
            return wait ? destroy : 0;
        });
    }
    /// <summary>
    /// Because this is an iterator, nothing in it runs until the scheduler enumerates it. With a
    /// pause, move.Resolve is reached only on the MoveNext after the pause step is yielded. Resolve
    /// applies the move and returns a capture or null. Each capture's defender is removed at its
    /// battleground, and its FollowUp, if any, is resolved next. A chain of captures is therefore
    /// shown one removal per MovePause step.
    /// </summary>
    static IEnumerable<Func<float>> ViewerMoves(Move move, float pauseHack = 0)
    {
        if (pauseHack > 0)
            yield return () => pauseHack;
        var capture = move.Resolve(CurrentSituation);
        yield return () => MovePause;
        while (capture != null)
        {
            CurrentSituation.RemovedPiece(capture.Defender, capture.Battleground);
            if (capture.FollowUp != null)
                capture = capture.FollowUp.Resolve(CurrentSituation);
            else
                capture = null;
            yield return () => MovePause;
        }
    }
    /// <summary>
    /// Queues one step that finds the piece and legal move whose Notation() equals the given
    /// string. The search covers only startSquare if one is given, otherwise all pieces, optionally
    /// limited to one team. The round is switched to each candidate's side before its legal moves
    /// are listed, so the round ends on the side of the last piece examined. The first match wins.
    /// A failed search throws ArgumentException with the notation, and it throws when the step
    /// runs, not when the script calls this.
    /// </summary>
    internal static void MakeMoveWithViewer(string notation, Square? startSquare = null, Color? team = null, bool viewer = true)
    {
        Scheduler.Add(() =>
        {
            IEnumerable<Pair<Square, Piece>> squares;
            if (startSquare.HasValue)
            {
                var ps = new Pairs<Square, Piece>();
                ps.Add(startSquare.Value, CurrentSituation.Position.GetPiece(startSquare.Value));
                squares = ps;
            }
            else
            {
                squares = CurrentSituation.Position.Pieces();
            }
            foreach (var pair in squares)
            {
                var square = pair.Key;
                var piece = pair.Value;
                if (team.HasValue)
                    if (piece.Team != team.Value)
                        continue;
                SetRoundForPieceHack(square);
                foreach (var move in CurrentSituation.Turn.LegalMoves(CurrentSituation, piece, square))
                {
                    if (move.Notation() != notation)
                        continue;
                    if (viewer)
                    {
                        // With the viewer, a 1.2-second step first queues a highlight of the
                        // piece's moves. The move itself is then queued with a 1.2-second lead-in,
                        // so the highlight is seen before the piece moves.
                        Scheduler.Add(() =>
                        {
                            ViewMoves(square.Notation(), 1.2f);
                            return 1.2f;
                        });
                        Scheduler.Add(ViewerMoves(move, 1.2f));
                    }
                    else
                    {
                        Scheduler.Add(ViewerMoves(move));
                    }
                    // The search step itself takes no time. The pause comes from the steps it just
                    // queued.
                    return 0;
                }
            }
            throw new ArgumentException(notation);
        });
    }
    /// <summary>
    /// Returns a new list each call, holding the same section instances in the order they are
    /// presented. Its order differs from the field declarations, and the private Duels and Draws
    /// sections are included.
    /// </summary>
    internal static List<TutorialSection> All()
    {
        return new List<TutorialSection>
        {
            Basics,
            CapturesDuels,
            Classic,
            Empowered,
            TwoKings,
            Reaper,
            Animals,
            Nemesis,
            Draws,
            Finished,
        };
    }
}
