/*
 * Coup event: the acting player, target country, roll result and ops.
 */
namespace GameEvent {
	public struct Coup {
		public int player;
		public int country;
		public int roll_result;
		public int ops;
	};
}
