/*
 * Space race track of both sides.
 */
namespace GameEvent {
	public struct SpaceRaceTrack {
		public int ussr_space;
		public int us_space;
	};
}
