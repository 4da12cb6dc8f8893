/*
 * A card (instance id) leaves the resolving cards.
 */
namespace GameEvent {
	public struct PopResolveCard {
		public int card;
	};
}
