/*
 * A card in play: its ability count and a fixed four-slot array of ability instance ids, stored
 * inline.
 */
using BestHTTP.JSON;
using System.Runtime.InteropServices;

namespace GameData {
	public struct CardInPlayData {
		public int ability_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
		public int[] ability_instance_id_list;
	};
}
