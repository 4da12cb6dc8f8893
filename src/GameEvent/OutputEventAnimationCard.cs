/*
 * Card animation: the card and its source and destination locators (EAnimateLocator, instance) and the
 * TwilightLib.EAnimationDestinationHint bits.
 */
namespace GameEvent {
	public struct OutputEventAnimationCard {
		public int card_instance_id;
		public int animation_source_location;
		public int animation_source_instance_id;
		public int animation_destination_location;
		public int animation_destination_instance_id;
		public int animation_event_hint;
	};
}
