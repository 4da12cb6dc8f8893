/*
 * A war in progress: the player, the card and country, the influence before and after, the die roll, its
 * target and modifiers, the gains and the adjacent countries controlled by the opponent.
 */
using System.Runtime.InteropServices;

namespace GameData {
	public struct PlayerWarCountryState {
		public int war_player_index;
		public int war_source_card_id;
		public int war_country_id;
		public int war_country_before_influence_ussr;
		public int war_country_before_influence_usa;
		public int war_country_after_influence_ussr;
		public int war_country_after_influence_usa;
		public int war_die_result;
		public int war_success_roll_target;
		public int war_military_ops_gain;
		public int war_victory_point_gain;
		public int war_die_adjust_adjacent_control;
		public int war_die_adjust_opponent_control;
		public int war_die_adjust_chinese_civil_war;
		public int war_adjacent_control_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] war_adjacent_control;
	};
}
