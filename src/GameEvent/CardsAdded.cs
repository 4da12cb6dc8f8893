/*
 * Event that carries a count of newly added cards.
 */
namespace GameEvent {
	public struct CardsAdded {
		public int new_cards;
	};
}
