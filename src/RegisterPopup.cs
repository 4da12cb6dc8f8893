/*
 * A popup owned by a menu screen (the add friend popup, the resolution list and its confirmations).
 * It opens and closes its own object and tells the screen (an INotifyParentMenu: m_parentMenu, or
 * else the nearest one among its parents) under its name: opened, closed with confirm, closed with
 * cancel. Its buttons call OpenPopup / ClosePopupConfirm / ClosePopupCancel.
 */
using UnityEngine;

public class RegisterPopup : MonoBehaviour
{
	public string m_popupName;			// name given to the screen; the object's name when empty
	public MonoBehaviour m_parentMenu;	// an INotifyParentMenu

	public void OpenPopup()
	{
		gameObject.SetActive(true);
		Notify(PopupNotificationType.PopupOpened);
	}

	public void ClosePopupConfirm()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
			Notify(PopupNotificationType.PopupClosedConfirm);
		}
	}

	public void ClosePopupCancel()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
			Notify(PopupNotificationType.PopupClosedCancel);
		}
	}

	private void Notify(PopupNotificationType type)
	{
		INotifyParentMenu parent = GetParentMenu();
		if (parent != null)
		{
			parent.Notified(type, string.IsNullOrEmpty(m_popupName) ? gameObject.name : m_popupName);
		}
	}

	private INotifyParentMenu GetParentMenu()
	{
		if (m_parentMenu is INotifyParentMenu)
		{
			return (INotifyParentMenu)m_parentMenu;
		}
		for (Transform t = transform.parent; t != null; t = t.parent)
		{
			MonoBehaviour[] behaviours = t.GetComponents<MonoBehaviour>();
			for (int i = 0; i < behaviours.Length; ++i)
			{
				if (behaviours[i] is INotifyParentMenu)
				{
					return (INotifyParentMenu)behaviours[i];
				}
			}
		}
		return null;
	}
}
