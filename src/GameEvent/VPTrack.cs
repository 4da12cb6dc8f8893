/*
 * Victory point track (above zero USA, below zero USSR).
 */
namespace GameEvent {
	public struct VPTrack {
		public int vp_track;
	};
}
