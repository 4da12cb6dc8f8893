/*
 * New turn: the turn, the hand sizes and whether an extra round is played.
 */
namespace GameEvent {
	public struct TurnNumber {
		public int isSimulating;
		public int turn_number;
		public int ussr_hand;
		public int usa_hand;
		public int has_extra_round;
	};
}
