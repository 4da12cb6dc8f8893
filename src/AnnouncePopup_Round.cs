/*
 * Fills the per-round announcement panel with the turn, round, rounds left, military operations
 * done and needed, and a space-race marker. It also shows a banner that compares scoring cards in
 * hand with the rounds left, and lights icons for card effects read from TwilightLib's in-play
 * list. ActivatePopup shows the panel and fires "FadeIn". In automatic mode StartTimer fires
 * "FadeOut" after m_PauseTime; in manual mode the Continue button does. EndAnnounce then clears
 * the popup through the popup manager. SetRoundNumber must run before SetScoreCardCount, because
 * SetScoreCardCount reads the m_roundsRemaining value that SetRoundNumber stores.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class AnnouncePopup_Round : Popup_Base
{
    /// <summary>
    /// Size in bytes of the pinned buffer given to GetCardsInPlay; the same value is passed to it
    /// as the buffer's capacity.
    /// </summary>
    private const int k_maxDataSize = 1024;
    public Text m_turnText;
    public Text m_roundText;
    public Text m_roundsRemainingText;
    public Text m_milOpsText;
    public Text m_milOpsNeededText;
    public GameObject m_spaceRaceIcon;
    public GameObject m_CardIcon_MissileEnvy;
    public GameObject m_CardIcon_KremlinFlu;
    public GameObject m_CardIcon_Trap;
    public GameObject m_CardIcon_CubanMissile;
    public GameObject m_CardIcon_ScarePurge;
    public GameObject m_CardIcon_Containment;
    public GameObject m_CardIcon_Brezhnev;
    public GameObject m_CardIcon_VietnamRevolts;
    public GameObject m_CardIcon_WeWillBuryYou;
    public GameObject m_CardIcon_NuclearSubs;
    public GameObject m_CardIcon_FlowerPower;
    public GameObject m_CardIcon_YuriSamantha;
    public GameObject m_CardIcon_NORAD;
    public GameObject m_ScoreCardCountGeneral;
    public GameObject m_ScoreCardCountWarning;
    public GameObject m_ScoreCardCountCritical;
    public Text m_ScoreCardCountTextGeneralText;
    public Text m_ScoreCardCountTextWarningText;
    public Animator m_animator;
    public GameObject m_animatorButton;
    public Text m_animatorButtonText;
    public float m_PauseTime;

    public GameObject m_announceBase;
    /// <summary>
    /// Set by ActivatePopup and cleared by DismissPopup; while false, the Continue button press and
    /// EndAnnounce do nothing.
    /// </summary>
    private bool m_bActive;
    /// <summary>
    /// True in manual mode: the Continue button is shown, no timer runs and double clicks are
    /// ignored.
    /// </summary>
    private bool m_bUseAnimator;
    /// <summary>
    /// Rounds left including the current one, stored by SetRoundNumber for SetScoreCardCount.
    /// </summary>
    private int m_roundsRemaining;

    
    private void Start()
    {
    }

    
    private void Update()
    {
    }

    /// <summary>
    /// Automatic mode ends the panel by timer and manual mode by the Continue button; the animator
    /// is enabled either way so the triggers fired later take effect.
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
    /// In automatic mode a double click fires "Exit" to end the panel early; single clicks and
    /// manual mode return at once. The cast assumes the event comes from a pointer.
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

    /// <summary>
    /// Only automatic mode starts the fade-out countdown; manual mode waits for
    /// OnActionButtonGeneric.
    /// </summary>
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
    /// <summary>
    /// Hiding the button after the first press means the fade-out cannot be triggered twice.
    /// </summary>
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

    /// <summary>
    /// Clears the current popup only while the panel is active, so a call after DismissPopup
    /// changes nothing.
    /// </summary>
    public override void EndAnnounce()
    {
        if (!m_bActive)
            return;

        m_PopupManager.SetPopup(EPopups.NONE);
    }

    public void SetRoundNumber(int turnNumber, int roundNumber, int totalRounds, int milOps, int milOpsNeeded, bool bIsSpaceRaceRound)
    {
        // Counts the current round as remaining: with 7 total rounds, round 5 gives 3 and round 7
        // gives 1, which is shown as "Final Round!".
        m_roundsRemaining = totalRounds - roundNumber + 1;
        m_turnText.text = turnNumber.ToString();
        m_roundText.text = roundNumber.ToString();
        m_roundsRemainingText.text = m_roundsRemaining > 1 ? (m_roundsRemaining.ToString() + " Rounds Remaining") : "Final Round!";
        m_milOpsText.text = milOps.ToString();
        m_milOpsNeededText.text = milOpsNeeded.ToString();
        m_spaceRaceIcon.SetActive(bIsSpaceRaceRound);
    }
    /// <summary>
    /// Exactly one of three banners is shown, chosen by the rounds left after this one minus the
    /// scoring cards held. With 3 rounds remaining and 2 cards, (3-1)-2 = 0 and the warning banner
    /// shows. With 1 card the result is 1 and the general banner shows. With 3 cards it is -1 and
    /// the critical banner shows. A count of zero or less hides all three.
    /// </summary>
    public void SetScoreCardCount(int cardCount)
    {
        if(cardCount > 0)
        {
            int cardsUntilForcedDiscard = (m_roundsRemaining - 1) - cardCount;

            if(cardsUntilForcedDiscard < 0)
            {
                // The critical banner gets no text from this method, only visibility.
                m_ScoreCardCountGeneral.SetActive(false);
                m_ScoreCardCountWarning.SetActive(false);
                m_ScoreCardCountCritical.SetActive(true);
            }
            else if(cardsUntilForcedDiscard == 0)
            {
                m_ScoreCardCountGeneral.SetActive(false);
                m_ScoreCardCountWarning.SetActive(true);
                m_ScoreCardCountCritical.SetActive(false);
                m_ScoreCardCountTextWarningText.text = cardCount.ToString() + " Score Card" + (cardCount > 1 ? "s" : String.Empty) + " in Hand, Game LOSS at End of TURN imminent";
            }
            else
            {
                m_ScoreCardCountGeneral.SetActive(true);
                m_ScoreCardCountWarning.SetActive(false);
                m_ScoreCardCountCritical.SetActive(false);
                m_ScoreCardCountTextGeneralText.text = cardCount.ToString() + " Score Card" + (cardCount > 1 ? "s" : String.Empty) + " currently in Hand";
            }
        }
        else
        {
            m_ScoreCardCountGeneral.SetActive(false);
            m_ScoreCardCountWarning.SetActive(false);
            m_ScoreCardCountCritical.SetActive(false);
        }
    }
    /// <summary>
    /// Reads every card-in-play record from the native library and sets one flag per effect. Each
    /// flag depends on whether the card's owner_index matches playerID. Missile Envy and Kremlin
    /// Flu come straight from the arguments. All icons are set after the scan, so every icon ends
    /// up either shown or hidden on each call.
    /// </summary>
    public void SetCardIcons(int playerID, bool bAffectedByMissileCrisis, bool bAffectedByKremlinFlu)
    {
        bool bScarePurge = false;
        bool bCubanMissile = false;
        bool bScarePurgeBad = false;
        bool bContainment = false;
        bool bBrezhnev = false;
        bool bVietnamRevolts = false;
        bool bWWBury = false;
        bool bNuclearSubs = false;
        bool bFlowerPower = false;
        bool bYuriSamantha = false;
        bool bNORAD = false;

        // The buffer is pinned so the garbage collector cannot move it while native code writes
        // into it; the handle is freed once the scan ends.
        byte[] destination = new byte[k_maxDataSize];
        GCHandle cardsInPlayHandle = GCHandle.Alloc(destination, GCHandleType.Pinned);
        IntPtr cardsInPlayPtr = cardsInPlayHandle.AddrOfPinnedObject();
        // The returned count is the number of fixed-size records written into the buffer, and the
        // loop reads exactly that many.
        int inPlayCount = TwilightLib.GetCardsInPlay(cardsInPlayPtr, k_maxDataSize);
        // The marshalled size of one record is the step used to move the pointer from record to
        // record.
        int dataSize = Marshal.SizeOf(typeof(GameEvent.CardInPlayStatus));
        for (int i = 0; i < inPlayCount; i++)
        {
            var card = (GameEvent.CardInPlayStatus)Marshal.PtrToStructure(cardsInPlayPtr, typeof(GameEvent.CardInPlayStatus));
            // Instance ids are compared against ECards values after taking DOCUMENT_CARD_ID_RANGE off.
            int cardID = card.sourcecard_instance_id - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE;
            switch (cardID)
            {
                // The special Trap and special Scare Purge cards share one flag, which is set only
                // when the opponent owns the card.
                case (int)ECards.eSpecial_Trap:
                case (int)ECards.eSpecial_ScarePurge:
                    if (card.owner_index != playerID)
                        bScarePurgeBad = true;
                    break;
                case (int)ECards.eSpecial_CubanMissileCrisis:
                    if (card.owner_index != playerID)
                        bCubanMissile = true;
                    break;
                case (int)ECards.eRedCard_ScarePurge:
                    if (card.owner_index != playerID)
                        bScarePurge = true;
                    break;
                // Containment, Brezhnev, Vietnam Revolts and Nuclear Subs count only when the
                // player owns them; the other cards count only when the opponent does.
                case (int)ECards.eBlueCard_Containment:
                    if (card.owner_index == playerID)
                        bContainment = true;
                    break;
                case (int)ECards.eBlueCard_Brezhnev:
                    if (card.owner_index == playerID)
                        bBrezhnev = true;
                    break;
                case (int)ECards.eRedCard_VietnamRevolts:
                    if (card.owner_index == playerID)
                        bVietnamRevolts = true;
                    break;
                case (int)ECards.eRedCard_WeWillBuryYou:
                    if (card.owner_index != playerID)
                        bWWBury = true;
                    break;
                case (int)ECards.eBlueCard_NuclearSubs:
                    if (card.owner_index == playerID)
                        bNuclearSubs = true;
                    break;
                case (int)ECards.eRedCard_FlowerPower:
                    if (card.owner_index != playerID)
                        bFlowerPower = true;
                    break;
                case (int)ECards.eBlueCard_YuriandSamantha:
                    if (card.owner_index != playerID)
                        bYuriSamantha = true;
                    break;
                // NORAD lights its icon whoever owns it.
                case (int)ECards.eBlueCard_NORAD:
                    bNORAD = true;
                    break;
            }
            //Next card data
            cardsInPlayPtr = new IntPtr(cardsInPlayPtr.ToInt64() + dataSize);
        }
        // The pointer is not used after this point, so the pin can be released before the icons
        // are updated.
        cardsInPlayHandle.Free();
        // Only these four icons are checked for null, so a panel may leave them unassigned; the
        // icons that follow must all be assigned.
        if(m_CardIcon_MissileEnvy != null)
            m_CardIcon_MissileEnvy.SetActive(bAffectedByMissileCrisis);
        if (m_CardIcon_KremlinFlu != null)
            m_CardIcon_KremlinFlu.SetActive(bAffectedByKremlinFlu);
        if (m_CardIcon_Trap != null)
            m_CardIcon_Trap.SetActive(bScarePurgeBad);
        if (m_CardIcon_CubanMissile != null)
            m_CardIcon_CubanMissile.SetActive(bCubanMissile);
        m_CardIcon_ScarePurge.SetActive(bScarePurge);
        m_CardIcon_Containment.SetActive(bContainment);
        m_CardIcon_Brezhnev.SetActive(bBrezhnev);
        m_CardIcon_VietnamRevolts.SetActive(bVietnamRevolts);
        m_CardIcon_WeWillBuryYou.SetActive(bWWBury);
        m_CardIcon_NuclearSubs.SetActive(bNuclearSubs);
        m_CardIcon_FlowerPower.SetActive(bFlowerPower);
        m_CardIcon_YuriSamantha.SetActive(bYuriSamantha);
        m_CardIcon_NORAD.SetActive(bNORAD);
    }
}
