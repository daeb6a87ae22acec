/*
 * Keeps pending requests in one linked list whose head is the next one Service looks at.
 * High-priority requests go to the front and low-priority ones to the back. Requests leave the
 * list only when their response arrives or when all of them are killed. Status moves from QUEUED
 * to OUTSTANDING or FAILED when sent, and the two bulk methods move it from OUTSTANDING to FAILED
 * and from FAILED back to QUEUED.
 */
using System.Collections.Generic;

using ExitGames.Client.Photon;

namespace WeltaVan {
	class RequestManager {
		public void KillAllRequests() {
			while (Requests.Count > 0) {
				var request = Requests.First.Value;
				Requests.RemoveFirst();
				if (request.Responder != null) {
					// Each killed request gets a ServerConnectionBad error. Requests without a
					// Responder, such as the keep-alive, are simply dropped.
					request.Responder.ErrorReceived(new Error {ExcType = typeof(PhotonPeerRepeater.ServerConnectionBad), Message = "Could not communicate with server after several retries."});
				}
			}
		}
		public void RetryFailedRequests() {
			foreach (var it in Requests) {
				if (it.Status == Requester.STATUS.FAILED) {
					it.Status = Requester.STATUS.QUEUED;
				}
			}
		}
		public void FailOutstandingRequests() {
			foreach (var it in Requests) {
				if (it.Status == Requester.STATUS.OUTSTANDING) {
					it.Status = Requester.STATUS.FAILED;
				}
			}
		}
		public void AddHighPriority(Requester request) {
			Requests.AddFirst(request);
		}
		public void AddLowPriority(Requester request) {
			Requests.AddLast(request);
		}

		readonly LinkedList<Requester> Requests = new LinkedList<Requester>();
		public Requester FindAndHandleRequest(long requestId) {
			var item = Requests.First;
			Requester request = null;
			while (item != null) {
				if (item.Value.ID == requestId) {
					request = item.Value;
					item.Remove();
					break;
				}
				item = item.Next;
			}
			return request;
		} 
		public Requester HighestPriority() {
			var highest = Requests.First;
			return highest == null ? null : highest.Value;
		}
	}
}
