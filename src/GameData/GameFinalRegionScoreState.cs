/*
 * Scoring record for one region at game end, covering each side's score state and victory points
 * plus values for cards and conditions that affect scoring. Every field is a ushort, so each takes
 * two bytes in the marshaled layout.
 */
namespace GameData {
	public struct GameFinalRegionScoreState {
		public ushort player_score_state_ussr;
		public ushort region_victory_points_ussr;
		public ushort player_score_state_usa;
		public ushort region_victory_points_usa;
		public ushort scoring_card_discarded;
		public ushort scoring_card_removed;
		public ushort defcon_restriction;
		public ushort formosan_resolution_in_play;
		public ushort shuttle_diplomacy_in_play;
		public ushort chernobyl_in_play;
		public ushort score_allied_berlin;
	};
}
