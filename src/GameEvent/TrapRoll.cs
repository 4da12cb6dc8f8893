/*
 * Trap roll: the player, the roll, the trap card and its target, the discarded card.
 */
namespace GameEvent {
	public struct TrapRoll {
		public int player_id;
		public int roll;
		public int trap_source_card_id;
		public int trap_required_operations_points;
		public int trap_escape_roll_target;
		public int trap_discard_card_id;
	};
}
