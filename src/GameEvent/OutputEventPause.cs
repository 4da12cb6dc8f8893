/*
 * Pause request: excluded player, pause type (EPauseType) and the animation it waits for.
 */
namespace GameEvent {
	public struct OutputEventPause {
		public int exclude_player_index;
		public int pause_type;
		public int animation_data;
	};
}
