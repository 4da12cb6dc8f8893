/*
 * Game over: the winning player id and the reason (GameWorld.EWinReason).
 */
namespace GameEvent {
	public struct GameOver {
		public int winner;
		public int win_type;
	};
}
