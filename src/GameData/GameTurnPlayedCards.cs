/*
 * The cards each side played in a turn.
 */
using System.Runtime.InteropServices;

namespace GameData {
	public struct GameTurnPlayedCards {
		/// <summary>
		/// Each side has an action round count followed by its own ten-slot inline array. The
		/// struct's field order fixes the marshaled layout, so reordering fields changes it.
		/// </summary>
		public int action_round_count_ussr;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public int[] played_cards_ussr;
		public int action_round_count_usa;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
		public int[] played_cards_usa;
	};
}
