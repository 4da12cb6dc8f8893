/*
 * Crisis card roll: the result slot, card instance, die roll, both sides' modifiers and the final
 * result.
 */
namespace GameEvent {
	public struct CrisisCardRoll {
		public int crisis_result_index;
		public int crisis_card_instance_id;
		public int die_roll;
		public int modifier_ussr;
		public int modifier_usa;
		public int final_result;
	};
}
