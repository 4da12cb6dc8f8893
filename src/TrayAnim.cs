/*
 * Shows or hides a slide-out tray by flipping the Animator bool "isHidden", tracking the open
 * state locally; the tray starts as open.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TrayAnim : MonoBehaviour
{
    public Animator toggleTray;

    bool MenuOpen;

    void Start()
    {
        MenuOpen = true;
    }

    public void TrayToggle()
    {
        if (MenuOpen)
        {
            toggleTray.SetBool("isHidden", true);
            MenuOpen = false;
        }
        else if (MenuOpen == false)
        {
            toggleTray.SetBool("isHidden", false);
            MenuOpen = true;
        }
    }
}
