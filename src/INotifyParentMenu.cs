/*
 * A menu screen that hears from the popups it owns (RegisterPopup): opened, closed with confirm,
 * closed with cancel, or data. childPopupName is the popup's name.
 */
public interface INotifyParentMenu
{
	void Notified(PopupNotificationType type, string childPopupName, object data = null);
}
