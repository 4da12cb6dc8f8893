/*
 * A player's statecraft card is shown or hidden.
 */
namespace GameEvent {
	public struct SetStatecraftCardRevealed {
		public int player_index;
		public int revealed;
	};
}
