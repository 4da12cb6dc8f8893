/*
 * DEFCON change event carrying a simulation value and the new level.
 */
using BestHTTP.JSON;


namespace GameEvent {
	public struct DefconLevel {
		public int isSimulating;
		public int defcon_level;
	};
}
