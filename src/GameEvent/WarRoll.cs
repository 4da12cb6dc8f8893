/*
 * War roll in a country.
 */
namespace GameEvent {
	public struct WarRoll {
		public int player_index;
		public int country_id;
	};
}
