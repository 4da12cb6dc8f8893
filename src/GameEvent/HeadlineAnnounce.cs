/*
 * Headline phase: which side the space race lets see the other headline first.
 */
namespace GameEvent {
	public struct HeadlineAnnounce {
		public int space_race;

		public enum ESpaceRace {
			SR_NEITHER = 0,
			SR_USSR_NEW = 1,
		};
	};
}
