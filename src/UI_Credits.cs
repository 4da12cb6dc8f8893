/*
 * Restarts the credits scroll from its starting position each time the credits menu is entered;
 * leaving the menu does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Credits : MonoBehaviour
{
    public ScrollRect_AutoScroll m_scrollRect;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnEnterMenu()
    {
        m_scrollRect.ResetScroll();
    }

    public void OnExitMenu(bool bUnderPopup)
    {

    }
}
