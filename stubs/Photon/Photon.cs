// Stands in for the Photon client library (namespace ExitGames.Client.Photon), which no registry
// serves. Only the members Chess2.BaseClient and WeltaVan.Client call, written from those callers:
// parameter dictionaries travel as length-prefixed frames over TCP (whatever protocol is asked
// for), and every callback is delivered inside Service() on the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp, Tcp }

    public enum DebugLevel { OFF, ERROR, WARNING, INFO, ALL }

    public enum StatusCode
    {
        Connect, Disconnect, Exception, ExceptionOnConnect, SecurityExceptionOnConnect, TimeoutDisconnect,
        DisconnectByServer, DisconnectByServerUserLimit, DisconnectByServerLogic, ExceptionOnReceive, SendError,
        EncryptionEstablished, EncryptionFailedToEstablish,
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnEvent(EventData eventData);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters;
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }

    /// <summary>
    /// The frame codec, shared with the game-server stand-in. A frame is an int length, then kind,
    /// code, a parameter count and tagged values (null, byte, bool, int, long, string, byte[]).
    /// </summary>
    public static class Protocol
    {
        public const byte Hello = 0, Request = 1, Response = 2, Event = 3;

        public static void Write(Stream stream, byte kind, byte code, Dictionary<byte, object> parameters)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            w.Write(0);
            w.Write(kind);
            w.Write(code);
            w.Write((byte)parameters.Count);
            foreach (var p in parameters)
            {
                w.Write(p.Key);
                switch (p.Value)
                {
                    case null: w.Write((byte)0); break;
                    case byte b: w.Write((byte)1); w.Write(b); break;
                    case bool b: w.Write((byte)2); w.Write(b); break;
                    case int i: w.Write((byte)3); w.Write(i); break;
                    case long l: w.Write((byte)4); w.Write(l); break;
                    case string s: w.Write((byte)5); w.Write(s); break;
                    case byte[] a: w.Write((byte)6); w.Write(a.Length); w.Write(a); break;
                    default: throw new ArgumentException("Cannot send a " + p.Value.GetType());
                }
            }
            body.Position = 0;
            w.Write((int)body.Length - 4);
            lock (stream)
            {
                stream.Write(body.GetBuffer(), 0, (int)body.Length);
            }
        }

        /// <summary>
        /// Blocks for the next frame; null when the other side closed the stream between frames.
        /// </summary>
        public static Dictionary<byte, object> Read(Stream stream, out byte kind, out byte code)
        {
            kind = code = 0;
            var head = new byte[4];
            if (stream.ReadAtLeast(head, 4, false) < 4) return null;
            var body = new byte[BitConverter.ToInt32(head, 0)];
            stream.ReadExactly(body);
            var r = new BinaryReader(new MemoryStream(body));
            kind = r.ReadByte();
            code = r.ReadByte();
            var parameters = new Dictionary<byte, object>();
            for (int n = r.ReadByte(); n > 0; n--)
            {
                var key = r.ReadByte();
                switch (r.ReadByte())
                {
                    case 0: parameters[key] = null; break;
                    case 1: parameters[key] = r.ReadByte(); break;
                    case 2: parameters[key] = r.ReadBoolean(); break;
                    case 3: parameters[key] = r.ReadInt32(); break;
                    case 4: parameters[key] = r.ReadInt64(); break;
                    case 5: parameters[key] = r.ReadString(); break;
                    default: parameters[key] = r.ReadBytes(r.ReadInt32()); break;
                }
            }
            return parameters;
        }
    }

    public class PhotonPeer
    {
        /// <summary>
        /// A refused connect is reported no sooner than this after Connect, as a timed-out UDP
        /// connect would be, so a caller reconnecting on each failure does not spin.
        /// </summary>
        static readonly TimeSpan MinConnectFailure = TimeSpan.FromMilliseconds(500);

        readonly IPhotonPeerListener Listener;
        readonly ConcurrentQueue<Action> Callbacks = new ConcurrentQueue<Action>();
        TcpClient Tcp;
        Stream Stream;
        volatile bool Closed;

        public int SentCountAllowance;
        /// <summary>
        /// In milliseconds; here it bounds the connect.
        /// </summary>
        public int DisconnectTimeout = 10000;
        public bool IsEncryptionAvailable { get; private set; }
        public int TimestampOfLastSocketReceive { get; private set; }

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            Listener = listener;
        }

        /// <summary>
        /// Connects in the background to "host:port"; the outcome arrives as a status in Service.
        /// </summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            var colon = serverAddress.LastIndexOf(':');
            var host = serverAddress.Substring(0, colon);
            var port = int.Parse(serverAddress.Substring(colon + 1));
            new Thread(() => Run(host, port, applicationName)) { IsBackground = true }.Start();
            return true;
        }

        void Run(string host, int port, string applicationName)
        {
            var started = Stopwatch.StartNew();
            var tcp = new TcpClient { NoDelay = true };
            try
            {
                if (!tcp.ConnectAsync(host, port).Wait(DisconnectTimeout)) throw new TimeoutException();
                lock (this)
                {
                    if (Closed) { tcp.Close(); return; }
                    Tcp = tcp;
                    Stream = tcp.GetStream();
                }
                Protocol.Write(Stream, Protocol.Hello, 0, new Dictionary<byte, object> { { 0, applicationName } });
            }
            catch (Exception)
            {
                tcp.Close();
                var rest = MinConnectFailure - started.Elapsed;
                if (rest > TimeSpan.Zero) Thread.Sleep(rest);
                Status(StatusCode.ExceptionOnConnect);
                return;
            }
            Status(StatusCode.Connect);
            try
            {
                while (true)
                {
                    byte kind, code;
                    var parameters = Protocol.Read(Stream, out kind, out code);
                    if (parameters == null) break;
                    TimestampOfLastSocketReceive = Environment.TickCount;
                    if (kind == Protocol.Response)
                        Callbacks.Enqueue(() => Listener.OnOperationResponse(new OperationResponse { OperationCode = code, Parameters = parameters }));
                    else
                        Callbacks.Enqueue(() => Listener.OnEvent(new EventData { Code = code, Parameters = parameters }));
                }
                Status(StatusCode.DisconnectByServer);
            }
            catch (Exception)
            {
                Status(StatusCode.ExceptionOnReceive);
            }
        }

        void Status(StatusCode status)
        {
            Callbacks.Enqueue(() => Listener.OnStatusChanged(status));
        }

        /// <summary>
        /// Delivers what arrived since the last call, on this thread; nothing once disconnected.
        /// </summary>
        public void Service()
        {
            Action callback;
            while (!Closed && Callbacks.TryDequeue(out callback))
            {
                callback();
            }
        }

        public void Disconnect()
        {
            lock (this)
            {
                Closed = true;
                if (Tcp != null) Tcp.Close();
            }
        }

        /// <summary>
        /// Loopback needs no cipher: this only marks encryption available and reports it.
        /// </summary>
        public bool EstablishEncryption()
        {
            IsEncryptionAvailable = true;
            Status(StatusCode.EncryptionEstablished);
            return true;
        }

        /// <summary>
        /// Writes the request at once; false (and SendError in Service) when it cannot be sent.
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt)
        {
            try
            {
                Protocol.Write(Stream, Protocol.Request, customOpCode, customOpParameters);
                return true;
            }
            catch (Exception)
            {
                Status(StatusCode.SendError);
                return false;
            }
        }
    }
}
