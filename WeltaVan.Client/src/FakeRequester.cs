/*
 * A keep-alive request that never goes on the wire. Send feeds an empty canned response straight
 * back through the repeater and reports success only if the socket received something since the
 * previous call.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using ExitGames.Client.Photon;

namespace WeltaVan {
	class FakeRequester : Requester {
		OperationResponse CachedResponse;
		int LastTimeStampRemembered;
		public FakeRequester() {
			Parameters = new Dictionary<byte, Object>();
			CachedResponse = new OperationResponse {Parameters = new Dictionary<byte, Object>()};
		}
		public override bool Send(PhotonPeer peer, PhotonPeerRepeater parent) {
			RetryTimer = Stopwatch.StartNew();
			CachedResponse.Parameters.Add(PhotonParameters.ResponseID, ID);
			parent.OnOperationResponse(CachedResponse);
			var currentStamp = peer.TimestampOfLastSocketReceive;
			var success = LastTimeStampRemembered != currentStamp;
			LastTimeStampRemembered = currentStamp;
			return success;
		}
	}
}
