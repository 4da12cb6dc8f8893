/*
 * Trap state: the trapped player's index, the trap's source, the required operations points, the
 * escape roll target and the discard card id.
 */
namespace GameData {
	public struct PlayerTrapState {
		public int trap_player_index;
		public int trap_source_id;
		public int trap_required_operations_points;
		public int trap_escape_roll_target;
		public int trap_discard_card_id;
	};
}
