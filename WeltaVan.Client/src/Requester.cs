/*
 * One queued Photon operation: its type, its parameters, its place in the retry cycle and the
 * responder for its raw result. Send issues it reliably, encrypted, on channel 0.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using ExitGames.Client.Photon;

namespace WeltaVan {
	public class Requester : Identifiable {
		public RequestResponse<Object> Responder;
		public byte RequestType;
		public Dictionary<byte, Object> Parameters;

		internal enum STATUS {QUEUED, FAILED, OUTSTANDING}
		internal STATUS Status;
		internal Stopwatch RetryTimer = Stopwatch.StartNew();
		public virtual bool Send(PhotonPeer peer, PhotonPeerRepeater parent) {
			return peer.OpCustom(RequestType, Parameters, true, 0, true);
		}
	}
}
