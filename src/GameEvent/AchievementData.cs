/*
 * Event that carries an achievement id and one integer data value.
 */
using BestHTTP.JSON;


namespace GameEvent {
	public struct AchievementData {
		public int achievementID;
		public int data;
	};
}
