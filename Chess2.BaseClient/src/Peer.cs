/*
 * Photon client peer that turns the Operations and Events enums into the byte codes the base class
 * uses and supplies the connection settings. The protocol string needs Platform, which the Client
 * constructor assigns.
 */
using System;
using ExitGames.Client.Photon;
using Chess2.Networking;
using WeltaVan;
using System.Diagnostics;

namespace Chess2.BaseClient
{
	public class Peer : ClientPeerBase
	{
		public string Platform;

		/// <summary>
		/// Variant for operations with no response value: it completes the plain request on success
		/// and throws if the server sent back anything other than null.
		/// </summary>
		public new IRequest Request<RequestT> (Operations requestType, RequestT request = null, long? eventID = null)
			where RequestT : class
		{
			var baseResult = base.Request<RequestT,object> ((byte)requestType, request, eventID);
			var result = new RequestResponse();

			baseResult.OnError(error => {
				result.ErrorReceived(error);
			});

			baseResult.OnResponse(innerResult => {
				if (innerResult != null) {
					throw new ProgrammingException("Expected a null result from request {0}".FormatX(requestType.ToString()));
				}

				result.ResponseReceived();
			});


			return result;
		}

		[Conditional("FALSE")]
		private void LogRequest<ResponseT>(Operations requestType, IRequest<ResponseT> responder)
		{
			Logger.Log("Request: {0}".FormatX(requestType));
			responder.OnResponse((response) => Logger.Log("Response {0} {1}".FormatX(requestType, response)));
	        responder.OnError ((error) => Logger.Log("Error {0} {1}".FormatX(requestType, error)));
		}
		

		public new IRequest<ResponseT> Request<RequestT, ResponseT> (Operations requestType, RequestT request = null, long? eventID = null)
			where RequestT : class
		{
			return base.Request<RequestT, ResponseT> ((byte)requestType, request, eventID);
		}

		private Action<T> LogEvents<T> (Events eventType, Action<T> origHandler)
		{
			return origHandler;
		}

		public new PhotonEventSubscription Subscribe<T> (Events eventType, Action<T> handler)
		{
			handler = LogEvents(eventType, handler);
			return base.Subscribe<T> ((byte)eventType, handler);
		}

		protected override string ProtocolVersion ()
		{
            // Platform has to be set before the protocol string is requested; otherwise this
            // throws.
            if (Platform == null) {
                throw new NotImplementedException ("Forgot to set platform");
            }
			// The protocol string sent to the server is Globals.ProtocolVersion, "|" and the
			// platform.
			return Globals.ProtocolVersion + "|" + Platform;
		}

		public override ExitGames.Client.Photon.PhotonPeer ConnectPeer (IPhotonPeerListener listener)
		{
			// Connects over UDP with a send-count allowance of 100 and a disconnect timeout of
			// 20*1000, i.e. 20000.
			var peer = new PhotonPeer (listener, ConnectionProtocol.Udp);
			peer.SentCountAllowance = 100;
			peer.DisconnectTimeout = 20*1000;
			peer.Connect (Globals.ServerAddress, Globals.PhotonApplicationName);

			return peer;
		}
	}
}
