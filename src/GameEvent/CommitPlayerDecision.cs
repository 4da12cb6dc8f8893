/*
 * Commits a decision, carrying a move count and a winner player index.
 */
namespace GameEvent {
	public struct CommitPlayerDecision {
		public int moveCount;
		public int winnerPlayerIndex;
	};
}
