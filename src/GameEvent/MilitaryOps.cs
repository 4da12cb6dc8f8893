/*
 * Military operations of both sides.
 */
namespace GameEvent {
	public struct MilitaryOps {
		public int ussr_milops;
		public int us_milops;
	};
}
