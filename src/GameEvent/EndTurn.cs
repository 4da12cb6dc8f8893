/*
 * End-of-turn totals: each side's ops, plus DEFCON and space race values.
 */
namespace GameEvent {
	public struct EndTurn {
		public int ussr_ops;
		public int usa_ops;
		public int defcon;
		public int space_race;
	};
}
