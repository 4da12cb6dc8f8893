/*
 * Links a player id to an integer superpower value.
 */
using BestHTTP.JSON;

namespace GameData {
	public struct PlayerData {
		public int superpower;
		public int playerID;
	};
}
