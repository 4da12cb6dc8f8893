/*
 * A player's headline card is shown or hidden.
 */
namespace GameEvent {
	public struct SetHeadlineCardRevealed {
		public int player_index;
		public int revealed;
	};
}
