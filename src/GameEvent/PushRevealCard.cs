/*
 * A card (instance id) joins the revealed cards.
 */
namespace GameEvent {
	public struct PushRevealCard {
		public int card;
	};
}
