/*
 * Wraps a peer of type ListenerT and forwards servicing, the session, disconnecting and status
 * changes to it. Disconnected fires once the peer reports DEAD, so callers can react to a lost
 * connection without watching every status change.
 */
using System;

namespace WeltaVan {
	public class Client<ListenerT> where ListenerT : ClientPeerBase, new() {
		protected ListenerT Peer;

		public UpdateEvent<ClientStatus> ClientStatusChange {
			get { return Peer.ClientStatusChange; }
		}
		public Action<Action> AffectWorld {
			set { Peer.AffectWorld = value; }
		}
		public OnceEvent Disconnected = new OnceEvent();

		public Client() {
			Peer = new ListenerT();
			Peer.ClientStatusChange.AddObserver(
				status => {
					if (status == ClientStatus.DEAD) {
						Disconnected.Notify();
					}
				}
			);
		}

		public void Service() {
			Peer.Service();
		}

		public Session Session {
			get { return Peer.Session; }
		}
		public void Disconnect() {
			Peer.Disconnect();
		}
	}
}
