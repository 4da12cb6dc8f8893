/*
 * Result of bidding: each of the two players' id, bid and chosen side, plus a tie breaker value.
 */
using BestHTTP.JSON;

namespace GameEvent {
	public struct BiddingResult {
		public int player1_id;
		public int player1_bid;
		public int player1_bidSide;

		public int player2_id;
		public int player2_bid;
		public int player2_bidSide;

		public int tie_breaker;
	};
}
