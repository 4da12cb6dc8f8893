/*
 * Event that carries one country's id and both sides' influence in it.
 */
namespace GameEvent {
	public struct CountryInfluence {
		public int id;
		public int ussr_influence;
		public int us_influence;
	};
}
