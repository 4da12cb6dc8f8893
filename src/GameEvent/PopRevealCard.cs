/*
 * A card (instance id) leaves the revealed cards.
 */
namespace GameEvent {
	public struct PopRevealCard {
		public int card;
	};
}
