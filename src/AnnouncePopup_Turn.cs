/*
 * Fills the turn-start panel with the turn number, the war phase, a banner on turns where new
 * cards enter, a turn image and music, and each side's hand size and action rounds, including an
 * extra space-race round. Showing, fading and dismissing work the same way as on the round panel.
 * Automatic mode fades out after m_PauseTime, manual mode waits for the Continue button, and
 * EndAnnounce then clears the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class AnnouncePopup_Turn : Popup_Base
{
    public Text m_turnText;
    public Text m_WarText;
    public Text m_USACardsDrawn;
    public Text m_USAActionRounds;
    public GameObject m_USASpaceRaceExtraAction;
    public Text m_USSRCardsDrawn;
    public Text m_USSRActionRounds;
    public GameObject m_USSRSpaceRaceExtraAction;
    public Text m_CardsAddedText;
    public GameObject m_CardsAddedBase;
    public Image m_turnImage;
    public Sprite[] m_turnSprites;
    public MusicHandler_Twilight m_turnAudio;
    public Animator m_animator;
    public GameObject m_animatorButton;
    public Text m_animatorButtonText;

    public GameObject m_announceBase;
    public float m_PauseTime;
    private bool m_bActive;
    private bool m_bUseAnimator;


    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Also enables the animator so the FadeIn and FadeOut triggers take effect.
    /// </summary>
    public void SetDisplayAutomatic(bool bAutomatic)
    {
        m_bUseAnimator = !bAutomatic;
        m_animator.enabled = true;
    }
    public override void ActivatePopup()
    {
        m_announceBase.SetActive(true);

        gameObject.SetActive(true);

        m_bActive = true;

        m_animator.SetTrigger("FadeIn");

        if (m_bUseAnimator)
        {
            m_animatorButton.SetActive(true);
            m_animatorButtonText.text = "Continue";
        }

    }

    public override void DismissPopup()
    {
        m_bActive = false;

        m_announceBase.SetActive(false);

        gameObject.SetActive(false);

        m_animatorButton.SetActive(false);
    }

    /// <summary>
    /// Only automatic mode reacts, and only to a second click, by firing "Exit".
    /// </summary>
    public void OnDoubleClick(UnityEngine.EventSystems.BaseEventData baseData)
    {
        var pointer = (UnityEngine.EventSystems.PointerEventData)baseData;

        if (m_bUseAnimator || pointer.clickCount != 2)
            return;

        if (!m_bUseAnimator)
        {
            m_animator.SetTrigger("Exit");
        }
    }

    public override void StartTimer()
    {
        if (!m_bUseAnimator)
        {
            StartCoroutine(Timer());
        }
    }

    private IEnumerator Timer()
    {
        yield return new WaitForSeconds(m_PauseTime);
        m_animator.SetTrigger("FadeOut");
    }
    public override void OnActionButtonGeneric()
    {
        if (m_bUseAnimator)
        {
            if (m_bActive)
            {
                m_animator.SetTrigger("FadeOut");
                m_animatorButton.SetActive(false);
            }
        }
    }

    public override void EndAnnounce()
    {
        if (!m_bActive)
            return;

        m_PopupManager.SetPopup(EPopups.NONE);
    }

    /// <summary>
    /// A playerHasExtraRound of 1 gives the USSR one extra action round and 2 gives the USA one;
    /// any other value gives neither side an extra round. For turn 5 with a value of 2, the USA
    /// gets 8 action rounds and the USSR gets 7.
    /// </summary>
    public void SetTurnNumber(int turnNumber, int handSizeUSSR, int handSizeUSA, int playerHasExtraRound)
    {
        m_turnText.text = turnNumber.ToString();
        // Turns 1 to 3 are EARLY, 4 to 7 are MID, and 8 and later are LATE.
        m_WarText.text = (turnNumber <= 3 ? "EARLY" : (turnNumber <= 7 ? "MID" : "LATE"));
        if(turnNumber == 4)
        {
            m_CardsAddedBase.SetActive(true);
            m_CardsAddedText.text = "MID WAR Cards added";
        } 
        else if(turnNumber == 8)
        {
            m_CardsAddedBase.SetActive(true);
            m_CardsAddedText.text = "LATE WAR Cards added";
        }
        else if(turnNumber == 10)
        {
            m_CardsAddedBase.SetActive(true);
            m_CardsAddedText.text = "Final Scoring at End of Turn!";
        }    
        else
        {
            m_CardsAddedBase.SetActive(false);
        }

        // The sprite index is turnNumber - 1, so turn 1 uses the first sprite, and turnNumber must
        // stay within the array's length.
        if(m_turnImage != null && m_turnSprites != null)
            m_turnImage.sprite = m_turnSprites[turnNumber - 1];
        if (m_turnAudio != null)
            m_turnAudio.PlayTurnTrackAudio(turnNumber);

        // Both sides get the same hand size: 8 in turns 1 to 3 and 9 from turn 4 onward.
        int handSize = turnNumber <= 3 ? 8 : 9;
        m_USACardsDrawn.text = handSize.ToString() + " Cards in Hand";
        m_USSRCardsDrawn.text = handSize.ToString() + " Cards in Hand";

        // Base action rounds are 6 in turns 1 to 3 and 7 afterwards, before any space-race extra
        // round is added.
        int actions = turnNumber <= 3 ? 6 : 7;

        m_USAActionRounds.text = ((playerHasExtraRound == 2 ? actions + 1 : actions).ToString()) + " Action Rounds";
        m_USSRActionRounds.text = ((playerHasExtraRound == 1 ? actions + 1 : actions).ToString()) + " Action Rounds";

        m_USASpaceRaceExtraAction.SetActive(playerHasExtraRound == 2);
        m_USSRSpaceRaceExtraAction.SetActive(playerHasExtraRound == 1);
    }
}
