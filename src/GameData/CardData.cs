/*
 * Holds one card as a single integer index.
 */
using BestHTTP.JSON;

namespace GameData
{
	public struct CardData {
		public int index;
	};
}
