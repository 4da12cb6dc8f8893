/*
 * A card (instance id) joins the resolving cards.
 */
namespace GameEvent {
	public struct PushResolveCard {
		public int card;
	};
}
