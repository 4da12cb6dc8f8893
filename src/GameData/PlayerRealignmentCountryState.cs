/*
 * A realignment in progress: the player, the influence, each side's die and modifiers, the adjacent
 * countries each side controls (0 = empty) and the cards that adjust the roll ((player << 16) | card instance).
 */
using System.Runtime.InteropServices;

namespace GameData {
	public struct PlayerRealignmentCountryState {
		public int realign_player_index;
		public int realign_country_before_influence_ussr;
		public int realign_country_before_influence_usa;
		public int realign_die_result_ussr;
		public int realign_die_result_usa;
		public int realign_die_roll_adjust_ussr;
		public int realign_die_roll_adjust_usa;
		public int realign_die_roll_bonus_ussr;
		public int realign_die_roll_bonus_usa;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public int[] realign_adjacent_control_ussr;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public int[] realign_adjacent_control_usa;
		public int realign_die_roll_adjust_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] realign_die_roll_adjust_id;
	};
}
