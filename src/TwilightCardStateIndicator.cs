/*
 * Shows at most one of a set of indicator objects, picked by a one-based state index.
 */
using UnityEngine;

public class TwilightCardStateIndicator : MonoBehaviour
{
#pragma warning disable 0169   // unused members

    [SerializeField]
    private GameObject[] m_CardStateIndicators = null;

    public void SetCardState(int stateIndex)
    {
        if (m_CardStateIndicators == null) { return; }

        for (int i = 0; i < m_CardStateIndicators.Length; i++)
        {
            if (m_CardStateIndicators[i] != null)
            {
                // The state index is one-based: 1 shows element 0, and 0 or any out-of-range value
                // hides every indicator.
                m_CardStateIndicators[i].SetActive(i == stateIndex - 1);
            }
        }
    }
}
