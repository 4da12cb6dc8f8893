/*
 * Holds three integer pile sizes: draw, discard and removed.
 */
using BestHTTP.JSON;

namespace GameData {
	public struct GameDeckCounts {
		public int draw_pile_count;
		public int discard_pile_count;
		public int removed_pile_count;
	};
}
