/*
 * Influence markers leaving a country.
 */
namespace GameEvent {
	public struct OutputEventAnimationRemoveInfluence {
		public int source_player_index;
		public int source_card_instance_id;
		public int country_instance_id;
		public int influence_count;
	};
}
