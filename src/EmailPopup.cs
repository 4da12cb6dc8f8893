/*
 * Shows the email popup object from OnClick and hides it through ClosePopup by toggling its active
 * state.
 */
using UnityEngine;

public class EmailPopup : MonoBehaviour
{

    public GameObject m_emailPopup;

    // Use this for initialization
    void Start()
    {

    }

    void Update()
    {

    }

    private void OnClick()
    {

        m_emailPopup.SetActive(true);

    }

    public void ClosePopup()
    {
        m_emailPopup.SetActive(false);
    }

}
