/*
 * A scoring card (instance id) played by a player.
 */
namespace GameEvent {
	public struct ScoringCardPlayed {
		public int card_id;
		public int player_id;
	};
}
