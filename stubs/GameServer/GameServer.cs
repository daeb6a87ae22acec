// Stands in for the game's server, which is absent. A plain in-memory server on loopback: it speaks
// the frames of stubs/Photon and answers the operations of Chess2.Networking with the project's own
// shared types, so BinaryFormatter payloads load on both sides. It does not check game rules or
// run clocks; clients' own engines do that.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Chess2.Networking;
using ExitGames.Client.Photon;
using WeltaVan;

namespace Chess2.StandIn
{
    public class GameServer
    {
        class Account
        {
            public string Id, Password;
            public PlayerData Data;
            public readonly HashSet<string> Receipts = new HashSet<string>();
            public readonly List<Sub> PlayerWatchers = new List<Sub>(), CorrespondenceWatchers = new List<Sub>();
        }

        /// <summary>
        /// A session outlives its connections; it keeps its last answers and events for recovery.
        /// </summary>
        class SessionState
        {
            public Session Session;
            public Stream Stream;
            public Account Account;
            public Match Game;
            public readonly Dictionary<long, Dictionary<byte, object>> Answers = new Dictionary<long, Dictionary<byte, object>>();
            public readonly Queue<long> AnswerOrder = new Queue<long>();
            public readonly RingBuffer<KeyValuePair<byte, Dictionary<byte, object>>> Events =
                new RingBuffer<KeyValuePair<byte, Dictionary<byte, object>>>(Recover.NumEventResends);
        }

        /// <summary>
        /// A client's event subscription: the session and the id its events carry.
        /// </summary>
        class Sub
        {
            public SessionState State;
            public long ID;
        }

        class Match
        {
            public string Id;
            public GameInfo Info;
            public Army Light, Dark;
            public string LastSender;
            public readonly List<GameUpdate> Updates = new List<GameUpdate>();
            public readonly List<Sub> Watchers = new List<Sub>();
        }

        readonly object Sync = new object();
        readonly TcpListener Listener;
        readonly List<TcpClient> Connections = new List<TcpClient>();
        readonly Dictionary<Guid, SessionState> Sessions = new Dictionary<Guid, SessionState>();
        readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, Match> Games = new Dictionary<string, Match>();
        readonly List<Sub> MatchQueue = new List<Sub>();
        readonly List<Account> Seekers = new List<Account>();
        long NextEventID;

        /// <summary>
        /// Listens on loopback; port 0 takes a free port, read back from Port.
        /// </summary>
        public GameServer(int port)
        {
            Listener = new TcpListener(IPAddress.Loopback, port);
            Listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)Listener.LocalEndpoint).Port; }
        }

        public void Stop()
        {
            Listener.Stop();
            DropConnections();
        }

        /// <summary>
        /// Closes every open connection; sessions stay and can be recovered.
        /// </summary>
        public void DropConnections()
        {
            lock (Sync)
            {
                foreach (var tcp in Connections) tcp.Close();
            }
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var tcp = Listener.AcceptTcpClient();
                    tcp.NoDelay = true;
                    lock (Sync) Connections.Add(tcp);
                    new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
        }

        void Serve(TcpClient tcp)
        {
            var stream = tcp.GetStream();
            SessionState state = null;
            try
            {
                byte kind, code;
                var hello = Protocol.Read(stream, out kind, out code);
                if (hello == null || kind != Protocol.Hello || (string)hello[0] != Globals.PhotonApplicationName) return;
                Dictionary<byte, object> request;
                while ((request = Protocol.Read(stream, out kind, out code)) != null)
                {
                    lock (Sync)
                    {
                        Protocol.Write(stream, Protocol.Response, code, Answer(stream, ref state, code, request));
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                lock (Sync)
                {
                    Connections.Remove(tcp);
                    if (state != null && state.Stream == stream) state.Stream = null;
                }
                tcp.Close();
            }
        }

        /// <summary>
        /// A request id answered before (a resend after reconnecting) gets the same answer again
        /// without running twice.
        /// </summary>
        Dictionary<byte, object> Answer(Stream stream, ref SessionState state, byte code, Dictionary<byte, object> request)
        {
            var id = (long)request[PhotonParameters.ResponseID];
            Dictionary<byte, object> answer;
            if (state != null && state.Answers.TryGetValue(id, out answer)) return answer;
            answer = new Dictionary<byte, object> { { PhotonParameters.ResponseID, id } };
            object payload, sub;
            request.TryGetValue(PhotonParameters.Request, out payload);
            request.TryGetValue(PhotonParameters.SubscriptionID, out sub);
            try
            {
                object result;
                switch ((BaseOperations)code)
                {
                    case BaseOperations.VerifyProtocol:
                        result = ((string)payload).StartsWith(Globals.ProtocolVersion + "|")
                            ? ProtocolCompatability.Latest : ProtocolCompatability.Incompatable;
                        break;
                    case BaseOperations.GetSession:
                        state = new SessionState { Session = new Session(), Stream = stream };
                        Sessions[state.Session.Public] = state;
                        result = state.Session;
                        break;
                    case BaseOperations.RecoverSession:
                        var session = ((byte[])payload).To<Session>();
                        SessionState found;
                        result = Sessions.TryGetValue(session.Public, out found) && found.Session.Private == session.Private;
                        if ((bool)result)
                        {
                            state = found;
                            state.Stream = stream;
                            foreach (var e in state.Events) Write(state, e.Key, e.Value);
                        }
                        break;
                    default:
                        if (state == null) throw new InvalidRequestException("Get a session first");
                        result = Handle(state, (Operations)code, payload == null ? null : ((byte[])payload).To<object>(), (long?)sub);
                        break;
                }
                if (code == (byte)BaseOperations.VerifyProtocol) answer[PhotonParameters.Response] = result;
                else if (result != null) answer[PhotonParameters.Response] = result.ToBytes();
            }
            catch (Exception e)
            {
                answer[PhotonParameters.Error] = new Error { ExcType = e.GetType(), Message = e.Message }.ToBytes();
            }
            if (state != null)
            {
                state.Answers[id] = answer;
                state.AnswerOrder.Enqueue(id);
                if (state.AnswerOrder.Count > Recover.NumOperationSaved) state.Answers.Remove(state.AnswerOrder.Dequeue());
            }
            return answer;
        }

        object Handle(SessionState state, Operations op, object request, long? sub)
        {
            var subscription = sub == null ? null : new Sub { State = state, ID = sub.Value };
            switch (op)
            {
                case Operations.CreateAccount:
                {
                    var credentials = (Credentials)request;
                    if (Accounts.ContainsKey(credentials.Username)) throw new AccountAlreadyExists(credentials.Username);
                    Accounts[credentials.Username] = new Account
                    {
                        Id = "account" + (Accounts.Count + 1), Password = credentials.Password,
                        Data = new PlayerData { Rank = new Ranking(), Username = credentials.Username }
                    };
                    return true;
                }
                case Operations.Login:
                {
                    var credentials = (Credentials)request;
                    Account account;
                    if (!Accounts.TryGetValue(credentials.Username, out account) || account.Password != credentials.Password)
                        throw new InvalidRequestException("Wrong username or password");
                    state.Account = account;
                    return account.Id;
                }
                case Operations.EnterLobby:
                    return true;
                case Operations.EnterMatchmakingQueue:
                {
                    var me = Me(state);
                    var other = MatchQueue.FirstOrDefault(q => q.State.Account != me);
                    if (other == null)
                    {
                        MatchQueue.Add(subscription);
                        return true;
                    }
                    MatchQueue.Remove(other);
                    var game = NewGame(other.State.Account, me, TimeControls.Live());
                    Send(other, Events.MATCH_MADE, new MatchMade { OpponentId = me.Id, GameID = game.Id });
                    Send(subscription, Events.MATCH_MADE, new MatchMade { OpponentId = other.State.Account.Id, GameID = game.Id });
                    return true;
                }
                case Operations.LeaveMatchmakingQueue:
                    return MatchQueue.RemoveAll(q => q.State == state) > 0;
                case Operations.JoinGame:
                {
                    var game = Find((string)request);
                    Side(game, Me(state));
                    state.Game = game;
                    game.Watchers.Add(subscription);
                    if (game.Updates.Count > 0) Send(subscription, Events.GAME_UPDATED, game.Updates);
                    return null;
                }
                case Operations.SelectArmy:
                {
                    var game = Joined(state);
                    var army = (Army)request;
                    if (Side(game, state.Account) == Color.Light)
                    {
                        game.Light = army;
                        game.Info.LightArmy = army.GetType().Name;
                    }
                    else
                    {
                        game.Dark = army;
                        game.Info.DarkArmy = army.GetType().Name;
                    }
                    if (game.Light != null && game.Dark != null && game.Updates.Count == 0)
                    {
                        Push(game, new GameUpdate { Start = new GameStart
                        {
                            LightAccount = game.Info.LightAccount, DarkAccount = game.Info.DarkAccount,
                            LightArmy = game.Light, DarkArmy = game.Dark, Rules = RulesVersion.Latest
                        } });
                    }
                    else
                    {
                        CorrespondenceChanged(game);
                    }
                    return true;
                }
                case Operations.UpdateGame:
                {
                    var game = Joined(state);
                    var update = (GameUpdate)request;
                    var side = Side(game, state.Account);
                    if (game.Info.Result != null) return false;
                    if (update.Result != null)
                    {
                        Finish(game, new Result(side.Opponent(), Result.Reasons.RESIGNATION));
                        return true;
                    }
                    if (game.Updates.Count == 0 || update.UpdateCount != game.Updates.Count) return false;
                    var selection = update.Selection.Move == null ? update.Selection : new IntOrMove(new FauxMove2(update.Selection.Move));
                    game.LastSender = state.Account.Id;
                    Push(game, new GameUpdate { Selection = selection });
                    return true;
                }
                case Operations.GetPlayerData:
                {
                    var account = Accounts.Values.FirstOrDefault(a => a.Id == (string)request);
                    if (account == null) throw new InvalidRequestException("No such player");
                    if (subscription != null) account.PlayerWatchers.Add(subscription);
                    return account.Data;
                }
                case Operations.GetGameInfo:
                {
                    // Before the start a player is told only their own army, so nobody answers the other's pick.
                    var game = Find((string)request);
                    if (game.Updates.Count > 0) return game.Info;
                    var info = game.Info.ToBytes().To<GameInfo>();
                    if (Me(state).Id != info.LightAccount) info.LightArmy = null;
                    if (Me(state).Id != info.DarkAccount) info.DarkArmy = null;
                    return info;
                }
                case Operations.ListUsers:
                    return Accounts.Values
                        .Where(a => a.Data.Username.IndexOf((string)request, StringComparison.OrdinalIgnoreCase) >= 0)
                        .Take(UserListItem.NumToRetrieve)
                        .Select(a => new UserListItem
                        {
                            DisplayName = a.Data.Username, Id = a.Id,
                            IsOnline = Sessions.Values.Any(s => s.Account == a && s.Stream != null)
                        })
                        .ToList();
                case Operations.RecordPurchase:
                {
                    var me = Me(state);
                    foreach (var receipt in (List<OuyaReceipt>)request)
                    {
                        if (me.Receipts.Add(receipt.Uuid)) me.Data.Crowns += ProductCheatSheet.Crowns(receipt.ProductID);
                    }
                    PlayerChanged(me);
                    return me.Data.Crowns;
                }
                case Operations.CorrespondenceSubscribe:
                {
                    var me = Me(state);
                    me.CorrespondenceWatchers.Add(subscription);
                    Send(subscription, Events.CORRESPONDENCE_UPDATED, Correspondence(me));
                    return true;
                }
                case Operations.CorrespondenceCreate:
                {
                    var me = Me(state);
                    var opponentId = (string)request;
                    var opponent = opponentId == null
                        ? Seekers.FirstOrDefault(a => a != me)
                        : Accounts.Values.FirstOrDefault(a => a.Id == opponentId);
                    if (opponentId != null && opponent == null) throw new InvalidRequestException("No such player");
                    if (opponent == null)
                    {
                        Seekers.Add(me);
                        CorrespondenceChanged(me);
                        return true;
                    }
                    Seekers.Remove(opponent);
                    CorrespondenceChanged(NewGame(me, opponent, TimeControls.Correspondence()));
                    return true;
                }
                default:
                    throw new InvalidRequestException("Unknown operation " + op);
            }
        }

        static Account Me(SessionState state)
        {
            if (state.Account == null) throw new InvalidRequestException("Log in first");
            return state.Account;
        }

        static Match Joined(SessionState state)
        {
            if (state.Game == null) throw new InvalidRequestException("Join a game first");
            return state.Game;
        }

        static Color Side(Match game, Account account)
        {
            if (account.Id == game.Info.LightAccount) return Color.Light;
            if (account.Id == game.Info.DarkAccount) return Color.Dark;
            throw new InvalidRequestException("Not a player of this game");
        }

        Match Find(string id)
        {
            Match game;
            if (id == null || !Games.TryGetValue(id, out game)) throw new InvalidRequestException("No such game");
            return game;
        }

        Match NewGame(Account light, Account dark, TimeControls timeControls)
        {
            var game = new Match
            {
                Id = "game" + (Games.Count + 1),
                Info = new GameInfo { LightAccount = light.Id, DarkAccount = dark.Id, TimeControls = timeControls }
            };
            Games[game.Id] = game;
            return game;
        }

        /// <summary>
        /// Numbers the update, records it and sends it to every watcher, the sender included.
        /// Clocks are not run: both sides always show the initial time.
        /// </summary>
        void Push(Match game, GameUpdate update)
        {
            update.UpdateCount = game.Updates.Count;
            update.LightTime = update.DarkTime = game.Info.TimeControls.Initial;
            update.When = DateTime.UtcNow;
            game.Updates.Add(update);
            foreach (var watcher in game.Watchers) Send(watcher, Events.GAME_UPDATED, new List<GameUpdate> { update });
            CorrespondenceChanged(game);
        }

        /// <summary>
        /// Ends the game and moves both players' rankings.
        /// </summary>
        void Finish(Match game, Result result)
        {
            game.Info.Result = result;
            Push(game, new GameUpdate { Result = result });
            Account light = Accounts.Values.First(a => a.Id == game.Info.LightAccount),
                    dark = Accounts.Values.First(a => a.Id == game.Info.DarkAccount);
            var lightResult = result.Winner == null ? WeltaVan.Result.Draw
                : result.Winner == Color.Light ? WeltaVan.Result.Win : WeltaVan.Result.Loss;
            light.Data.Rank.Update(new EloRating(light.Data.Rank.Elo), dark.Data.Rank, new EloRating(dark.Data.Rank.Elo), lightResult);
            PlayerChanged(light);
            PlayerChanged(dark);
        }

        void PlayerChanged(Account account)
        {
            foreach (var watcher in account.PlayerWatchers) Send(watcher, Events.PLAYER_UPDATED, account.Data);
        }

        void CorrespondenceChanged(Match game)
        {
            if (game.Info.TimeControls.DisconnectOk)
            {
                CorrespondenceChanged(Accounts.Values.First(a => a.Id == game.Info.LightAccount));
                CorrespondenceChanged(Accounts.Values.First(a => a.Id == game.Info.DarkAccount));
            }
        }

        void CorrespondenceChanged(Account account)
        {
            foreach (var watcher in account.CorrespondenceWatchers) Send(watcher, Events.CORRESPONDENCE_UPDATED, Correspondence(account));
        }

        /// <summary>
        /// Without rules the turn is told plainly: before the start whoever has no army yet, then
        /// light, then whoever did not send the last choice.
        /// </summary>
        CorrespondenceUpdate Correspondence(Account account)
        {
            var update = new CorrespondenceUpdate { NumGamesWaiting = Seekers.Count(a => a == account) };
            foreach (var game in Games.Values.Where(g => g.Info.TimeControls.DisconnectOk
                && (g.Info.LightAccount == account.Id || g.Info.DarkAccount == account.Id)))
            {
                var light = account.Id == game.Info.LightAccount;
                var ours = game.Updates.Count == 0 ? (light ? game.Light : game.Dark) == null
                    : game.LastSender == null ? light : game.LastSender != account.Id;
                (game.Info.Result != null ? update.RecentlyFinished : ours ? update.YourTurn : update.OpponentTurn).Add(game.Id);
            }
            return update;
        }

        void Send(Sub subscription, Events code, object payload)
        {
            var parameters = new Dictionary<byte, object>
            {
                { PhotonParameters.EventData, payload.ToBytes() },
                { PhotonParameters.SubscriptionID, subscription.ID },
                { PhotonParameters.EventID, ++NextEventID },
            };
            subscription.State.Events.Add(new KeyValuePair<byte, Dictionary<byte, object>>((byte)code, parameters));
            Write(subscription.State, (byte)code, parameters);
        }

        /// <summary>
        /// An event for a session without a connection waits in its last events for recovery.
        /// </summary>
        static void Write(SessionState state, byte code, Dictionary<byte, object> parameters)
        {
            try
            {
                if (state.Stream != null) Protocol.Write(state.Stream, Protocol.Event, code, parameters);
            }
            catch (Exception) { }
        }
    }
}
