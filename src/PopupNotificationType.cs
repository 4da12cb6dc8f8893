/// <summary>
/// Kinds of notice a popup sends, with its name, to its owning screen.
/// </summary>
public enum PopupNotificationType
{
    PopupOpened,
    PopupClosedConfirm,
    PopupClosedCancel,
    PopupData,
}
