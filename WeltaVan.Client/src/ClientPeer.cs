/*
 * Turns typed requests and event subscriptions into Photon parameter dictionaries and back again.
 * Request builds the parameters and hands a Requester to PhotonPeerRepeater; OnOperationResponse
 * later splits each server reply into an error or a raw response, and Request's callback converts
 * that value. Subscribe registers handlers under fresh IDs, and OnEvent dispatches incoming events
 * to them. Results, errors, status changes and event handlers all reach callers through
 * AffectWorld, which runs work inline unless it is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ByteArray = System.Byte[];

using ExitGames.Client.Photon;

namespace WeltaVan {
	/// <summary>
	/// Holds a one-shot unsubscribe action. UnsubscribeSafe clears the field before invoking it, so
	/// a second call does nothing while Unsubscribe throws.
	/// </summary>
	public class PhotonEventSubscription {
		Action Unsubscriber;
		public long ID;
		internal PhotonEventSubscription(Action unsubscriber) {
			Unsubscriber = unsubscriber;
		}
		public void UnsubscribeSafe() {
			Action unsubscriber = Unsubscriber;
			Unsubscriber = null;
			if (unsubscriber != null) {
				unsubscriber();
			}
		}
		public void Unsubscribe() {
			if (Unsubscriber == null) {
				throw new LibraryUsageException("Already unsubscribed");
			}
			UnsubscribeSafe();
		}
		public void OnUnsubscribe(Action what) {
			if (Unsubscriber == null) {
				what();
			} else {
				// Extra actions are chained so that they run after the unsubscriber. If
				// unsubscription has already happened, the action runs at once.
				Unsubscriber += what;
			}
		}
	}
	public abstract class ClientPeerBase {
		protected internal abstract String ProtocolVersion();
		public UpdateEvent<ClientStatus> ClientStatusChange = new UpdateEvent<ClientStatus>();
		/// <summary>
		/// Replacing this lets status changes, responses and event handlers be posted to another
		/// thread or loop instead of running on the caller's.
		/// </summary>
		public Action<Action> AffectWorld = work => work();
		private PhotonPeerRepeater Peer;

		public ClientPeerBase() {
			Peer = new PhotonPeerRepeater(this);
			Peer.ClientStatusChange.AddObserver(
				status => AffectWorld(() => ClientStatusChange.Notify(status))
			);
		}

		public void Service() {
			Peer.Service();
		}
		public Session Session {
			get { return Peer.Session; }
		}

		public abstract PhotonPeer ConnectPeer(IPhotonPeerListener listener);
		public void Disconnect() {
			Peer.Disconnect();
		}

		IDGenerator NextEventID = new IDGenerator();
		/// <summary>
		/// VerifyProtocol passes the request object and casts the raw response. Every other type
		/// serializes both as bytes. A null response gives default(ResponseT).
		/// </summary>
		protected internal IRequest<ResponseT> Request<RequestT, ResponseT>(byte requestType, RequestT request = null, long? eventID = null) where RequestT : class {
			var responder = new RequestResponse<ResponseT>();
			var parameters = new Dictionary<byte, Object>();
			if (eventID != null) {
				parameters[PhotonParameters.SubscriptionID] = eventID.Value;
			}
			if (request != null) {
				if (requestType == (byte)BaseOperations.VerifyProtocol) {
					parameters[PhotonParameters.Request] = request;
				} else {
					parameters[PhotonParameters.Request] = Serialize.ToBytes(request);
				}
			}
			// The raw Object arrives here first. Converting it inside this callback means a failed
			// cast becomes an Error on the same path as server errors, instead of an exception
			// thrown out of the Photon callback.
			var savedResponder = new RequestResponse<Object>();
			savedResponder.OnResponse(response => {
				ResponseT cast = default(ResponseT);
				if (response != null) {
					Func<ResponseT> fn = null;
					if (requestType == (byte)BaseOperations.VerifyProtocol) {
						fn = () => (ResponseT)response;
					} else {
						fn = () => Serialize.To<ResponseT>((byte[])response);
					}
					try {
						cast = fn();
					} catch (Exception e) {
						var error = new Error {ExcType = e.GetType(), Message = e.Message};
						// Sending the error through savedResponder logs it and forwards it through
						// AffectWorld, exactly like an error from the server.
						savedResponder.ErrorReceived(error);
						return;
					}
				}
				AffectWorld(() => responder.ResponseReceived(cast));
			});
			savedResponder.OnError(error => {
				Logger.Log("Error: {0} {1} {2}".FormatX(error.ExcType, error.Message, error.Id));
				AffectWorld(() => responder.ErrorReceived(error));
			});
			Peer.Request(
				new Requester {
					Parameters = parameters,
					RequestType = requestType,
					Responder = savedResponder
				}
			);
			return responder;
		}

		internal void OnOperationResponse(OperationResponse operationResponse, RequestResponse<Object> handler) {
			// When an Error parameter is present, any Response parameter is ignored.
			if (operationResponse.Parameters.ContainsKey(PhotonParameters.Error)) {
				Error error = null;
				try {
					error = Serialize.To<Error>((byte[])operationResponse.Parameters[PhotonParameters.Error]);
				} catch (Exception) {
					// An Error payload that cannot be deserialized is still reported, as a
					// ProgrammerException, so the caller is not left waiting.
					error = new Error {ExcType = typeof(ProgrammerException), Message = "An error occured on the client side when converting the response's error. Contact customer support."};
				}
				handler.ErrorReceived(error);
			} else {
				Object response = null;
				// A missing Response leaves null, and Request turns that into default(ResponseT).
				operationResponse.Parameters.TryGetValue(PhotonParameters.Response, out response);
				handler.ResponseReceived(response);
			}
		}

		/// <summary>
		/// Keyed by subscription ID, which is matched against the SubscriptionID parameter of incoming
		/// events.
		/// </summary>
		readonly DefaultDict<long, LinkedList<Action<EventData>>> Subscriptions = new DefaultDict<long, LinkedList<Action<EventData>>>(_ => new LinkedList<Action<EventData>>());
		protected PhotonEventSubscription Subscribe<T>(byte eventCode, Action<T> handler) {
			long id = NextEventID.Next();
			LinkedListNode<Action<EventData>> node = null;
			lock (Subscriptions) {
				// Each call takes a new ID, so the list normally holds one handler. The node is
				// kept so that unsubscribing removes exactly this handler.
				node = Subscriptions[id].AddLast(
					eventData => {
						if (eventData.Code != eventCode) {
							Logger.Log("Error: subscribed to wrong eventCode? {0} {1}".FormatX(eventCode, eventData.Code));
							return;
						}
						var serialized = (byte[])eventData.Parameters[PhotonParameters.EventData];
						T cast = Serialize.To<T>(serialized);
						AffectWorld(() => handler(cast));
					}
				);
			}
			return new PhotonEventSubscription(
				() => {
					lock (Subscriptions) {
						node.Remove();
					}
				}
			) {ID = id};
		}
		internal void OnEvent(EventData eventData) {
			// The handlers are copied under the lock, so they run, and may unsubscribe, without
			// the lock held.
			var id = (long)eventData.Parameters[PhotonParameters.SubscriptionID];
			Action<EventData>[] subs;
			lock (Subscriptions) {
				subs = Subscriptions[id].ToArray();
			}
			if (!subs.Any()) {
				Logger.Log("Unhandled event {0} {1}".FormatX(eventData.Code, id));
			}
			foreach (var it in subs) {
				it(eventData);
			}
		}
	}
}
