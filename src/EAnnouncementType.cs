// The Option_Announcements values UI_SettingsMenu stores: 0 auto, 1 pause (shown until Continue), 2 none
public enum EAnnouncementType
{
    AUTOMATIC = 0,
    OFF = 2,
}
