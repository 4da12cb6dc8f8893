/*
 * Coup roll event: the player index, country id and raw roll.
 */
namespace GameEvent {
	public struct CoupRoll {
		public int coup_player_index;
		public int country_id;
		public int roll;
	};
}
