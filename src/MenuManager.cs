/*
 * Keeps one menu open at a time: ShowMenu closes the current menu, then opens the given one, which
 * must not be null.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour {

    public Menu CurrentMenu;

	// Use this for initialization
	public void Start () {
        ShowMenu(CurrentMenu);
	}

    public void ShowMenu(Menu menu)
    {
        if (CurrentMenu != null)
            CurrentMenu.IsOpen = false;

        CurrentMenu = menu;
        CurrentMenu.IsOpen = true;
    }
}
