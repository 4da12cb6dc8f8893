/*
 * A card's effect roll, giving each side's roll and modifier.
 */
namespace GameEvent {
	public struct EffectRoll {
		public int card_id;
		public int ussr_roll;
		public int ussr_modify;
		public int usa_roll;
		public int usa_modify;
	};
}
