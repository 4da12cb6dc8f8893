/*
 * The discard pile was shuffled into the deck (no data).
 */
namespace GameEvent {
	public struct ShuffledDiscardIntoDeck {
		public int unused;
	};
}
