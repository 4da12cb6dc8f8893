/*
 * The phasing superpower (1 USSR, 2 USA).
 */
namespace GameEvent {
	public struct PhasingPlayer {
		public int phasing_player;
	};
}
