/*
 * A country targeted by the other player (target_type = icon).
 */
namespace GameEvent {
	public struct OutputEventAnimationTargetCountry {
		public int source_player_index;
		public int source_card_instance_id;
		public int country_instance_id;
		public int target_type;
	};
}
