/*
 * Drops any event whose EventID is already among the recently recorded IDs, so a resent event
 * reaches ClientPeerBase.OnEvent only once. A new ID is recorded and then passed on.
 */
using ExitGames.Client.Photon;

namespace WeltaVan {
	class EventRepeater {
		private readonly ClientPeerBase Parent;
		RingBuffer<long?> RecentEvents = new RingBuffer<long?>(Recover.NumEventResends);
		public EventRepeater(ClientPeerBase parent) {
			Parent = parent;
		}
		public void OnEvent(EventData eventData) {
			var eventID = (long)eventData.Parameters[PhotonParameters.EventID];
			foreach (var it in RecentEvents) {
				if (eventID == it) {
					return;
				}
			}
			RecentEvents.Add(eventID);
			Parent.OnEvent(eventData);
		}
	}
}
