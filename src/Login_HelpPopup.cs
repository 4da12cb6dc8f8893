/*
 * Shows the help popup object when this object receives an OnClick message, and hides it again
 * through ClosePopup, which a close button can call.
 */
using UnityEngine;

/// <summary>
/// Help popup script for the login scene, links to the ingame help popup.
/// </summary>
public class Login_HelpPopup : MonoBehaviour 
{
    /// <summary>
    /// Gameobject of the help popup.
    /// </summary>
    public GameObject m_helpPopup;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    /// <summary>
    /// Callback that activates the help popup.
    /// </summary>
    void OnClick( )
    {
        // m_helpPopup must be assigned in the Inspector, or the click throws.
        m_helpPopup.SetActive(true);
    }

    /// <summary>
    /// Close / deactivate the help popup.
    /// </summary>
    public void ClosePopup()
    {
        m_helpPopup.SetActive(false);
    }
}
