/*
 * Snapshot of the world state: turn and action round, phasing player, end-of-turn value, VP track,
 * DEFCON level, each side's military operations, space race position and cards spaced, the China
 * card's id, holder and face-up state, and a reveal value. Every field is an int, so the layout is
 * sixteen ints in declaration order.
 */
using BestHTTP.JSON;

namespace GameData {
	public struct WorldData {
		public int turnNumber;
		public int actionRound;
		public int phasingPlayer;
		public int endOfTurn;
		public int VPTrack;
		public int defconLevel;
		public int ussr_milops;
		public int us_milops;
		public int ussr_space;
		public int us_space;
		public int ussr_cardsspaced;
		public int us_cardsspaced;
		public int chinacard_ID;
		public int chinacard_player;
		public int chinacard_faceup;
		public int reveal_card_list_player;
	};
}
