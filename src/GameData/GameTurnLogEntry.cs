/*
 * One log line made of four ints: type, source instance, target instance and data.
 */
namespace GameData {
	public struct GameTurnLogEntry {
		public int logType;
		public int logSourceInstanceID;
		public int logTargetInstanceID;
		public int logData;
	};
}
