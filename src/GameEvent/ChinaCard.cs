/*
 * Event that carries the China card's instance id, its holder and whether it is face up.
 */
namespace GameEvent {
	public struct ChinaCard {
		public int instanceID;
		public int player;
		public int faceup;
	};
}
