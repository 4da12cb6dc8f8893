/*
 * Scoring of one region: score states (0 none, 1 presence, 2 domination, 3 control), victory points and
 * the controlled battleground, non-battleground and enemy-adjacent countries of each side.
 */
using System.Runtime.InteropServices;

namespace GameData {
	/// <summary>
	/// With no StructLayout attribute, a C# struct is still laid out sequentially, so field order
	/// is the marshalled order; moving or inserting a field shifts every field after it.
	/// </summary>
	public struct GameRegionScoreState {
		public int score_region_index;
		public int score_card_number;
		public int player_score_state_ussr;
		public int player_score_state_usa;
		public int region_victory_points_ussr;
		public int region_victory_points_usa;
		public int player_state_victory_points_ussr;
		public int player_state_victory_points_usa;
		public int control_battleground_count_ussr;
		/// <summary>
		/// ByValArray makes each list an inline block of exactly SizeConst ints when marshalled (8
		/// here, 20 for the non-battleground lists), so these sizes fix the struct's size and field
		/// offsets.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] control_battleground_list_ussr;
		public int control_battleground_count_usa;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] control_battleground_list_usa;
		public int control_nonbattleground_count_ussr;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
		public int[] control_nonbattleground_list_ussr;
		public int control_nonbattleground_count_usa;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
		public int[] control_nonbattleground_list_usa;
		public int control_adjacent_to_enemy_count_ussr;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] control_adjacent_to_enemy_list_ussr;
		public int control_adjacent_to_enemy_count_usa;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] control_adjacent_to_enemy_list_usa;
	};
}
