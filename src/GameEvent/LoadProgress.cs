/*
 * Loading progress; TwilightLib.EInitLoadSteps.TOTAL_CHECKS when done.
 */
namespace GameEvent {
	public struct LoadProgress {
		public float progress;
	};
}
