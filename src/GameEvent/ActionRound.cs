/*
 * Event raised when an action round starts. It carries a simulation value, round and turn markers,
 * the phasing side and player, card effect values and a scoring card count.
 */
using BestHTTP.JSON;


namespace GameEvent {
	public struct ActionRound {
		public int isSimulating;
		public int action_round;
		public int end_of_turn;
		public int phasing_player_superpower;
		public int player_ID;
		public int affected_by_missile_envy;
		public int affected_by_kremlin_flu;
		public int scoring_card_count;
	};
}
