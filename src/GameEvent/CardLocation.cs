/*
 * Moves a card id to a location; bDoNotAnimate is an int used as a flag.
 */
namespace GameEvent {
	public struct CardLocation {
		public int id;
		public int location;
		public int bDoNotAnimate;
	};
}
