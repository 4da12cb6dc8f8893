/*
 * Turn Zero opens (begin != 0) or closes.
 */
namespace GameEvent {
	public struct TurnZero {
		public int begin;
	};
}
