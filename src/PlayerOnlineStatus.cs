public enum PlayerOnlineStatus
{
    STATUS_UNKNOWN,
    STATUS_OFFLINE,
    STATUS_AWAY,
    STATUS_ONLINE,
}
