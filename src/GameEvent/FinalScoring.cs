/*
 * Final scoring begins (no data).
 */
namespace GameEvent {
	public struct FinalScoring {
		public int unused;
	};
}
