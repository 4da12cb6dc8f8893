/*
 * Status of a card in play: its instance, source card, owner index, duration type and in-play
 * value.
 */
namespace GameEvent
{
    public struct CardInPlayStatus
    {
        public int cardinplay_instance_id;
        public int sourcecard_instance_id;
        public int owner_index;
        public int duration_type;
        public int inplay;
    }
}
