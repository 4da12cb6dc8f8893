/*
 * Pairs a card instance id with an integer resolve state for that card's event.
 */
namespace GameData {
	public struct CardEventResolveState {
		public int card_instance_id;
		public int resolve_state;
	};
}
