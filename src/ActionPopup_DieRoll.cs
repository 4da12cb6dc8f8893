using UnityEngine;

// This class handles the major functionality of the
// DieRoll popup

public class ActionPopup_DieRoll : Popup_Base
{
  public GameObject       m_blueDie;
  public GameObject       m_redDie;
  public GameObject       m_centerDie;
  public Color            m_colorBlue;
  public Color            m_colorRed;
  public Sprite[]         m_dieSprites;
  public GameObject       m_messageObj;
  public UnityEngine.UI.Text         m_message;

  public void DisplaySingle(int dieResult, bool bIsUSA, string message)
  {
    m_blueDie.SetActive(false);
    m_redDie.SetActive(false);
    m_centerDie.SetActive(true);

    if (dieResult > 0 && dieResult < 7)
    {
      UnityEngine.UI.Image img = m_centerDie.GetComponent<UnityEngine.UI.Image>();
      img.color = bIsUSA? m_colorBlue: m_colorRed;
      img.sprite = m_dieSprites[dieResult-1];
    }

    if (message.Length > 0)
    {
      m_messageObj.SetActive(true);
      m_message.text = message;
    }
    else
    {
      m_messageObj.SetActive(false);
    }
  }

  // This function is called to display a popup for die roll results. 
  // Two of the 3 parameters are used for cases where both USA and USSR players should both know
  // the same information. (For example, on the staging roll a player rolls a 6 which causes the
  // opponent to also roll)
  public void DisplayDouble(int dieResultUS, int dieResultUSSR, string message)
  {
    m_blueDie.SetActive(true);
    m_redDie.SetActive(true);
    m_centerDie.SetActive(false);

    if (dieResultUS > 0 && dieResultUS < 7)
    {
      UnityEngine.UI.Image img = m_blueDie.GetComponent<UnityEngine.UI.Image>();
      img.sprite = m_dieSprites[dieResultUS-1];
    }

    if (dieResultUSSR > 0 && dieResultUSSR < 7)
    {
      UnityEngine.UI.Image img = m_redDie.GetComponent<UnityEngine.UI.Image>();
      img.sprite = m_dieSprites[dieResultUSSR-1];
    }

    if (message.Length > 0)
    {
      m_messageObj.SetActive(true);
      m_message.text = message;
    }
    else
    {
      m_messageObj.SetActive(false);
    }
  }
}
