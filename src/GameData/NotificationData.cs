/*
 * Two integer values for notifications: available and enabled.
 */
namespace GameData {
	public struct NotificationData {
		public int available;
		public int enabled;
	};
}
