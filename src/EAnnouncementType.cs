public enum EAnnouncementType
{
    OFF,
    AUTOMATIC,
}
