/*
 * Wait for a player to look at the revealed cards.
 */
namespace GameEvent {
	public struct PauseForRevealedCards {
		public int player_index;
	};
}
