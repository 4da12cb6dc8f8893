/*
 * Snapshot of a crisis card resolution: the crisis card, each side's statecraft card, reveal
 * state, die roll, per-side modifiers and final result.
 */
using System.Runtime.InteropServices;

namespace GameData {
	public struct CrisisCardResolutionState {
		public int crisis_result_index;
		public int crisis_card_instance_id;
		public int statecraft_card_ussr;
		public int statecraft_card_usa;
		public int statecraft_cards_revealed;
		public int die_roll;
		public int modifier_ussr;
		public int modifier_usa;
		public int final_result;
		/// <summary>
		/// The count comes before the two resolved-card arrays, and each array is laid out inline
		/// as exactly eight ints.
		/// </summary>
		public int resolved_crisis_card_count;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] resolved_crisis_card_instance_id;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public int[] resolved_crisis_card_result;
	};
}
