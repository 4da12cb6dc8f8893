/*
 * Opens the URL set on the component; a null or empty URL does nothing.
 */
using UnityEngine;

public class URLButton : MonoBehaviour
{
    public string URL;


    public void GoToURL()
    {
        if (!string.IsNullOrEmpty(URL))
        {
            Application.OpenURL(URL);
        }
    }
}
