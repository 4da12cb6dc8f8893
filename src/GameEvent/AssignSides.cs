/*
 * Event that names the player id assigned to the USSR side.
 */
using BestHTTP.JSON;

namespace GameEvent {
	public struct AssignSides {
		public int USSRPlayerID;
	};
}
