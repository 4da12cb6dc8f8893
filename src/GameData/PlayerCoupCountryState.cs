/*
 * A coup in progress: the player, the country's stability and influence, the target, the operations and
 * die roll with their modifiers, and the cards that adjust the operations ((player << 16) | card instance).
 */
using System.Runtime.InteropServices;

namespace GameData {
	public struct PlayerCoupCountryState {
		public int coup_player_index;
		public int coup_phasing_player;
		public int coup_source_card_id;
		public int coup_country_stability;
		public int coup_country_before_influence_ussr;
		public int coup_country_before_influence_usa;
		public int coup_stability_target;
		public int coup_gain_military_ops;
		public int coup_operations_points;
		public int coup_operations_bonus;
		public int coup_die_roll_adjust;
		public int coup_die_result;
		public int coup_die_reroll;
		public int coup_cuban_missile_crisis;
		public int coup_degrade_defcon;
		public int coup_current_defcon;
		public int coup_operations_adjust_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] coup_operations_adjust_id;
	};
}
