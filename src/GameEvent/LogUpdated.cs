/*
 * The game log changed (no data).
 */
namespace GameEvent {
	public struct LogUpdated {
		public int unused;
	};
}
