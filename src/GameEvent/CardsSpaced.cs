/*
 * Event that carries each side's count of cards spaced.
 */
namespace GameEvent {
	public struct CardsSpaced {
		public int ussr_cards_spaced;
		public int us_cards_spaced;
	};
}
