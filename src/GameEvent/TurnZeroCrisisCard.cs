/*
 * The crisis card (instance id) of the Turn Zero step.
 */
namespace GameEvent {
	public struct TurnZeroCrisisCard {
		public int crisis_card_instance_id;
	};
}
