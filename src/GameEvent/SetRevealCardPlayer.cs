/*
 * The player the revealed cards are shown to (0 = all).
 */
namespace GameEvent {
	public struct SetRevealCardPlayer {
		public int player_index;
	};
}
