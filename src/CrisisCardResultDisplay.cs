/*
 * Groups the UI parts showing one crisis card's result, with its locator and its card number and
 * result values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public struct CrisisCardResultDisplay
{
    public GameObject m_ResultBase;
    public Image m_ResultBaseImage;
    public Image m_CardIconImage;
    public Text m_ResultValue;
    public TwilightAnimationLocator m_CrisisCardResultLocator;
    public int m_CrisisCardNumber;
    public int m_CrisisCardResult;
}
