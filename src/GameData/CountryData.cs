/*
 * Describes one country: its index, battleground and stability values, and each side's influence.
 */
using BestHTTP.JSON;

namespace GameData {
	public struct CountryData {
		public int index;
		public int is_battleground;
		public int stability_value;
		public int ussr_influence;
		public int us_influence;
	};
}
