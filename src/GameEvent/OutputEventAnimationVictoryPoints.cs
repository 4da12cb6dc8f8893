/*
 * Victory points won by a card (below zero for the USSR).
 */
namespace GameEvent {
	public struct OutputEventAnimationVictoryPoints {
		public int source_card_instance_id;
		public int victory_point_count;
	};
}
