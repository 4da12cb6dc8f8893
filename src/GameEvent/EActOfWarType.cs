/*
 * Card state shown on an announced card (bits 8-15 of OutputEventAnimationCard.animation_event_hint).
 */
namespace GameEvent {
	public enum EActOfWarType {
		ACT_COUP = 1,
	};
}
