/*
 * Owns the Photon connection for a ClientPeerBase and reconnects it when needed. Requests wait in
 * RequestManager, and Service considers only the head of the queue, sending it once encryption is
 * up. A lost connection marks outstanding requests as failed and requeues them. Once encryption is
 * established, the protocol version is checked and the Session is then fetched or recovered.
 * Service, Request, OnStatusChanged and Disconnect all run under the Sync lock.
 */
using System;

using ExitGames.Client.Photon;

namespace WeltaVan {
	public class PhotonPeerRepeater : IPhotonPeerListener, IDisposable {
		public class ServerConnectionBad : Exception {
			public ServerConnectionBad(string message) : base(message) {}
		}

		/// <summary>
		/// If the head request is still pending this long after its timer started, the client
		/// disconnects for good. The keep-alive restarts its timer on each Send.
		/// </summary>
		static readonly TimeSpan RetryTime = TimeSpan.FromSeconds(20);

		public UpdateEvent<ClientStatus> ClientStatusChange = new UpdateEvent<ClientStatus>();

		public Session Session {get; protected set;}

		private readonly ClientPeerBase Parent;
		PhotonPeer Child;
		StatusCode LastStatus;
		StatusCode CurrentStatus;
		bool Disconnected;
		ClientStatus CurrentClientStatus_;
		ClientStatus CurrentClientStatus {
			get { return CurrentClientStatus_; }
			set {
				var changed = value != CurrentClientStatus_;
				CurrentClientStatus_ = value;
				if (changed) {
					ClientStatusChange.Notify(value);
				}
			}
		}
		/// <summary>
		/// Set when the server reports an incompatible protocol. Because the field is static, every
		/// repeater shares it.
		/// </summary>
		public static bool VeryDead = false;
		RequestManager RequestManager = new RequestManager();
		readonly Lock Sync = new Lock();
		EventRepeater EventRepeater;

		public PhotonPeerRepeater(ClientPeerBase parent) {
			Parent = parent;
			EventRepeater = new EventRepeater(parent);
			ConnectChild();
		}
		void ConnectChild() {
			// After Disconnect no new Photon peer is created, so the repeater stays dead.
			if (!Disconnected) {
				CurrentClientStatus = ClientStatus.CONNECTING;
				Child = Parent.ConnectPeer(this);
			}
		}
		void DisposeChild() {
			if (Child == null) {
				return;
			}
			Child.Disconnect();
			Child = null;
		}
		void TrySendRequest(Requester request) {
			// The request is marked FAILED first, so any path that does not end in a successful
			// send leaves it for RetryFailedRequests to requeue later.
			request.Status = Requester.STATUS.FAILED;
			if (Child == null) {
				// With no peer, this call only starts a new connection, and the request waits as
				// FAILED.
				ConnectChild();
				return;
			}
			// No send is attempted before encryption is available. The request stays FAILED until
			// EncryptionEstablished requeues it.
			var success = Child.IsEncryptionAvailable && request.Send(Child, this);
			if (success) {
				request.Status = Requester.STATUS.OUTSTANDING;
			}
		}

		Requester KeepAlive = new FakeRequester {RequestType = (byte)BaseOperations.KeepAlive};
		public void Service() {
			lock (Sync) {
				if (Disconnected) {
					return;
				}
				Requester request = RequestManager.HighestPriority();
				if (request != null) {
					if (request.RetryTimer.Elapsed > RetryTime) {
						Disconnect();
						return;
					}
					if (request.Status == Requester.STATUS.QUEUED) {
						TrySendRequest(request);
					}
				} else {
					// With nothing queued, the keep-alive is queued. Its canned response removes
					// it again by ID during its own Send.
					Request(KeepAlive);
				}

				if (Child != null) {
					Child.Service();
				}
			}
		}

		public void Request(Requester request) {
			lock (Sync) {
				request.Status = Requester.STATUS.QUEUED;
				// The server echoes ResponseID, which OnOperationResponse uses to find the request.
				request.Parameters[PhotonParameters.ResponseID] = request.ID;
				// Types strictly between ReservedLow and ReservedHigh go to the front of the
				// queue. This lets the handshake requests issued on reconnect go ahead of queued
				// user requests.
				if (request.RequestType > (byte)BaseOperations.ReservedLow && request.RequestType < (byte)BaseOperations.ReservedHigh) {
					RequestManager.AddHighPriority(request);
				} else {
					RequestManager.AddLowPriority(request);
				}
			}
		}

		#region IPhotonPeerListener
		public void DebugReturn(DebugLevel level, string message) {}
		public void OnEvent(EventData eventData) {
			EventRepeater.OnEvent(eventData);
		}
		public void OnOperationResponse(OperationResponse operationResponse) {
			var requestId = (long)operationResponse.Parameters[PhotonParameters.ResponseID];
			// The ID is removed so the responder sees only the server's own parameters.
			operationResponse.Parameters.Remove(PhotonParameters.ResponseID);
			Requester request = null;
			lock (Sync) {
				request = RequestManager.FindAndHandleRequest(requestId);
			}
			if (request == null) {
				Logger.Log("Response sent and unhandled {0}".FormatX(operationResponse.OperationCode));
				return;
			}
			// The keep-alive has no Responder; taking it off the queue is all it needs.
			if (requestId == KeepAlive.ID) {
				return;
			}
			Parent.OnOperationResponse(operationResponse, request.Responder);
		}
		public void OnStatusChanged(StatusCode statusCode) {
			lock (Sync) {
				LastStatus = CurrentStatus;
				CurrentStatus = statusCode;
				Logger.Log("Photon.OnStatusChanged {0}".FormatX(statusCode));
				switch (statusCode) {
					case StatusCode.Connect:
						CurrentClientStatus = ClientStatus.CONNECTED;
						// Encryption is requested right after connecting, and requests are held
						// until it completes.
						Child.EstablishEncryption();
						break;
					case StatusCode.EncryptionEstablished:
						// Requests that failed while connecting are requeued before VerifyProtocol
						// is added at the front, so the protocol check goes first.
						RequestManager.RetryFailedRequests();
						RequestCompatability();
						break;
					case StatusCode.Disconnect:
					case StatusCode.EncryptionFailedToEstablish:
					case StatusCode.Exception:
					case StatusCode.ExceptionOnConnect:
					case StatusCode.SecurityExceptionOnConnect:
					case StatusCode.DisconnectByServer:
					case StatusCode.DisconnectByServerUserLimit:
					case StatusCode.DisconnectByServerLogic:
					case StatusCode.ExceptionOnReceive:
					case StatusCode.SendError:
					case StatusCode.TimeoutDisconnect:
						// The peer is dropped. Requeued requests then make the next Service call
						// reconnect through TrySendRequest.
						DisposeChild();
						RequestManager.FailOutstandingRequests();
						RequestManager.RetryFailedRequests();
						break;
					default:
						Logger.Log("Error: OnStatusChanged UnknownStatus: " + statusCode);
						DisposeChild();
						RequestManager.FailOutstandingRequests();
						RequestManager.RetryFailedRequests();
						break;
				}
			}
		}
		#endregion IPhotonPeerListener

		void RequestCompatability() {
			var compatabilityRequest = Parent.Request<String, String>((byte)BaseOperations.VerifyProtocol, Parent.ProtocolVersion());
			compatabilityRequest.OnResponse(compatability => {
				lock (Sync) {
					if (!ProtocolCompatability.IsCompatable(compatability)) {
						Logger.Log("Error: Game is out of date and must be updated to play online.");
						VeryDead = true;
						Disconnect();
					} else {
						InitSession();
					}
				}
			});
			// Dropping the peer on error forces a reconnect, which repeats the handshake.
			compatabilityRequest.OnError(error => DisposeChild());
		}
		void InitSession() {
			// A first connection asks for a new Session, and later reconnects try to resume the
			// existing one.
			if (Session == null) {
				RequestSession();
			} else {
				RecoverSession();
			}
		}
		void RequestSession() {
			var sessionRequest = Parent.Request<None, Session>((byte)BaseOperations.GetSession);
			sessionRequest.OnResponse(session => this.Session = session);
			sessionRequest.OnError(error => DisposeChild());
		}
		void RecoverSession() {
			// If the session cannot be resumed, pending requests get errors and the client
			// disconnects permanently.
			Action fail = () => {
				RequestManager.KillAllRequests();
				Session = null;
				Disconnect();
			};
			var recoveryRequest = Parent.Request<Session, bool>((byte)BaseOperations.RecoverSession, Session);
			recoveryRequest.OnResponse(success => {
				if (!success) {
					fail();
				}
			});
			recoveryRequest.OnError(error => fail());
		}

		public void Disconnect() {
			lock (Sync) {
				Disconnected = true;
				DisposeChild();
				// Setting DEAD notifies observers, which is what fires Client.Disconnected.
				CurrentClientStatus = ClientStatus.DEAD;
				RequestManager.KillAllRequests();
			}
		}
		public void Dispose() {
			lock (Sync) {
				Disconnect();
			}
		}
	}
}
