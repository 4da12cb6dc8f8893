/*
 * Space race roll of a player with a card (instance id).
 */
namespace GameEvent {
	public struct SpaceRaceRoll {
		public int space_race_player_index;
		public int card;
		public int roll;
		public int isSimulating;
	};
}
