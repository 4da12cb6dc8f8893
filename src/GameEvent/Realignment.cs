/*
 * Realignment roll in a country.
 */
namespace GameEvent {
	public struct Realignment {
		public int realign_player_index;
		public int country;
	};
}
