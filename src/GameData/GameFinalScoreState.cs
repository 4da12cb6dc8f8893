/*
 * Final scoring, made of eight inline region records followed by a China card value.
 */
using System.Runtime.InteropServices;

namespace GameData {
	public struct GameFinalScoreState {
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
		public GameFinalRegionScoreState[] region;
		public int china_card;
	};
}
