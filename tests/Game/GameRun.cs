using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chess2.StandIn;
using CommunityExpressNS;
using UnityEngine;
using WeltaVan;

namespace Tests.GameScripts
{
    /// <summary>
    /// The game, run once per test process the way the example host runs it: the scenes Startup,
    /// Loader and Menus with their scripts, a game-server stand-in on a free loopback port and the
    /// Steam stand-in's storage in a fresh folder. Keeps every analytic posted ("type name") and
    /// what the analytics stand-in printed while the game started.
    /// </summary>
    public static class GameRun
    {
        public static readonly List<string> Analytics = new List<string>();
        public static string Printed, Storage;
        public static GameServer Server;

        /// <summary>Starts the game on the first call; gives the analytics posted so far.</summary>
        public static List<string> Start()
        {
            if (Server != null) return Analytics;
            Server = new GameServer(0);
            Environment.SetEnvironmentVariable("CHESS2_SERVER", "127.0.0.1:" + Server.Port);
            Storage = UnityCommunityExpress.StorageFolder = Directory.CreateTempSubdirectory("chess2-").FullName;
            Analytic.Posted.AddObserver(a => { lock (Analytics) Analytics.Add((a.TypeName + " " + a.Data["name"]).Trim()); });
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            Program.Start();
            Engine.RunFrames(5);
            Console.SetOut(console);
            Printed = printed.ToString();
            foreach (var gui in Engine.All<GUIManager>()) gui.Mask = -1;
            return Analytics;
        }

        /// <summary>Starts the game if need be and leaves the welcome menu by its Back, which stores nothing.</summary>
        public static void MainMenu()
        {
            Start();
            if (GameScreens.MainMenu.OpaqueCover is WelcomeMenu) Press(KeyCode.Joystick1Button3);
            // The welcome menu's art is removed two seconds after it closes.
            Engine.RunFrames(3, 1f);
        }

        public static GameScreen Active { get { return GameScreens.Sentinel.Active(); } }

        /// <summary>The key held for one frame, then let go.</summary>
        public static void Press(KeyCode key)
        {
            Program.Do(new[] { key.ToString() });
        }

        /// <summary>The pointer over the clickable area whose path of names ends with this one ("A/B"), and a click.</summary>
        public static void Click(string path)
        {
            Program.Do(new[] { "click", path });
        }
    }
}
