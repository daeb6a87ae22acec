// Runs the game-server stand-in as a program: dotnet run --project stubs/GameServer [-- port]
using System;
using System.Threading;
using Chess2.Networking;

namespace Chess2.StandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            var server = new GameServer(int.Parse(args.Length > 0 ? args[0] : Globals.ServerPort));
            Console.WriteLine("Game-server stand-in listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
