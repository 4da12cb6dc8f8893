/*
 * Shows and hides the on-screen action banners for the side the local player controls, and
 * registers those banners as drop zones with m_DragManager. SetLocalSuperpower must run first: it
 * points each m_ActiveBanner_ field at the USSR or US copy of a banner, or at null for any other
 * EPlayer value, and copies their DragTargetZone components into the drag manager's table. The
 * Display methods then switch single banners on, each gated by the shared
 * m_DisableAllActionBanners flag, while the Hide methods switch them off regardless of that flag.
 * No Display method hides anything, so callers pair them with HideAllActionBanners.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ActionBannerManager : MonoBehaviour {
    /// <summary>
    /// Receives drop-target table entries in SetLocalSuperpower; when left unassigned, banners
    /// still show and hide but no drop zones are registered.
    /// </summary>
    [SerializeField] private DragManager    m_DragManager;

    /// <summary>
    /// Banner objects for a USSR local player; each has a same-named US counterpart below, and
    /// SetLocalSuperpower picks one whole set.
    /// </summary>
    [SerializeField] private GameObject     m_BannerGenericUSSR;
    [SerializeField] private GameObject     m_BannerOpponentEventUSSR;
    [SerializeField] private GameObject     m_BannerPlayEventUSSR;
    [SerializeField] private GameObject     m_BannerOpsInfluenceUSSR;
    [SerializeField] private GameObject     m_BannerOpsRealignmentUSSR;
    [SerializeField] private GameObject     m_BannerOpsCoupUSSR;
    [SerializeField] private GameObject     m_BannerSpaceRaceUSSR;
    /// <summary>
    /// The Bottom banners are shown together by SetActionBannersForOpponentEvent and, unlike the
    /// others, are never placed in the drag manager's table.
    /// </summary>
    [SerializeField] private GameObject     m_BannerOpsInfluenceBottomUSSR;
    [SerializeField] private GameObject     m_BannerOpsRealignmentBottomUSSR;
    [SerializeField] private GameObject     m_BannerOpsCoupBottomUSSR;
    [SerializeField] private GameObject     m_BannerSpaceRaceBottomUSSR;
    [SerializeField] private GameObject     m_BannerHeadlineUSSR;
    [SerializeField] private GameObject     m_BannerDiscardUSSR;
    [SerializeField] private GameObject     m_BannerScoringCardUSSR;

    [SerializeField] private GameObject     m_BannerGenericUS;
    [SerializeField] private GameObject     m_BannerOpponentEventUS;
    [SerializeField] private GameObject     m_BannerPlayEventUS;
    [SerializeField] private GameObject     m_BannerOpsInfluenceUS;
    [SerializeField] private GameObject     m_BannerOpsRealignmentUS;
    [SerializeField] private GameObject     m_BannerOpsCoupUS;
    [SerializeField] private GameObject     m_BannerSpaceRaceUS;
    [SerializeField] private GameObject     m_BannerOpsInfluenceBottomUS;
    [SerializeField] private GameObject     m_BannerOpsRealignmentBottomUS;
    [SerializeField] private GameObject     m_BannerOpsCoupBottomUS;
    [SerializeField] private GameObject     m_BannerSpaceRaceBottomUS;
    [SerializeField] private GameObject     m_BannerHeadlineUS;
    [SerializeField] private GameObject     m_BannerDiscardUS;
    [SerializeField] private GameObject     m_BannerScoringCardUS;

    /// <summary>
    /// References into the chosen set. They stay null until SetLocalSuperpower selects USSR or US,
    /// and every method below skips a null one, so until then all Display and Hide calls do
    /// nothing.
    /// </summary>
    private GameObject  m_ActiveBanner_Generic;
    private GameObject  m_ActiveBanner_OpponentEvent;
    private GameObject  m_ActiveBanner_PlayEvent;

    private GameObject  m_ActiveBanner_OpsInfluence;
    private GameObject  m_ActiveBanner_OpsRealignment;
    private GameObject  m_ActiveBanner_OpsCoup;
    private GameObject  m_ActiveBanner_SpaceRace;

    private GameObject  m_ActiveBanner_OpsInfluenceBottom;
    private GameObject  m_ActiveBanner_OpsRealignmentBottom;
    private GameObject  m_ActiveBanner_OpsCoupBottom;
    private GameObject  m_ActiveBanner_SpaceRaceBottom;

    private GameObject  m_ActiveBanner_Headline;
    private GameObject  m_ActiveBanner_Discard;
    private GameObject  m_ActiveBanner_ScoringCard;

    /// <summary>
    /// When true, every Display method returns without showing anything; the Hide methods ignore
    /// it.
    /// </summary>
    bool m_DisableAllActionBanners = false;

    /// <summary>
    /// Only swaps references. Banners already active from the previous set stay active, and
    /// HideAllActionBanners afterwards reaches only the new set, so banners must be hidden before
    /// switching sides.
    /// </summary>
    public void SetLocalSuperpower(EPlayer superpower)
    {
        if (superpower == EPlayer.USSR)
        {
            m_ActiveBanner_Generic = m_BannerGenericUSSR;
            m_ActiveBanner_OpponentEvent = m_BannerOpponentEventUSSR;
            m_ActiveBanner_PlayEvent = m_BannerPlayEventUSSR;

            m_ActiveBanner_OpsInfluence = m_BannerOpsInfluenceUSSR;
            m_ActiveBanner_OpsRealignment = m_BannerOpsRealignmentUSSR;
            m_ActiveBanner_OpsCoup = m_BannerOpsCoupUSSR;
            m_ActiveBanner_SpaceRace = m_BannerSpaceRaceUSSR;

            m_ActiveBanner_OpsInfluenceBottom = m_BannerOpsInfluenceBottomUSSR;
            m_ActiveBanner_OpsRealignmentBottom = m_BannerOpsRealignmentBottomUSSR;
            m_ActiveBanner_OpsCoupBottom = m_BannerOpsCoupBottomUSSR;
            m_ActiveBanner_SpaceRaceBottom = m_BannerSpaceRaceBottomUSSR;

            m_ActiveBanner_Headline = m_BannerHeadlineUSSR;
            m_ActiveBanner_Discard = m_BannerDiscardUSSR;
            m_ActiveBanner_ScoringCard = m_BannerScoringCardUSSR;
        }
        else if (superpower == EPlayer.US)
        {
            m_ActiveBanner_Generic = m_BannerGenericUS;
            m_ActiveBanner_OpponentEvent = m_BannerOpponentEventUS;
            m_ActiveBanner_PlayEvent = m_BannerPlayEventUS;

            m_ActiveBanner_OpsInfluence = m_BannerOpsInfluenceUS;
            m_ActiveBanner_OpsRealignment = m_BannerOpsRealignmentUS;
            m_ActiveBanner_OpsCoup = m_BannerOpsCoupUS;
            m_ActiveBanner_SpaceRace = m_BannerSpaceRaceUS;

            m_ActiveBanner_OpsInfluenceBottom = m_BannerOpsInfluenceBottomUS;
            m_ActiveBanner_OpsRealignmentBottom = m_BannerOpsRealignmentBottomUS;
            m_ActiveBanner_OpsCoupBottom = m_BannerOpsCoupBottomUS;
            m_ActiveBanner_SpaceRaceBottom = m_BannerSpaceRaceBottomUS;

            m_ActiveBanner_Headline = m_BannerHeadlineUS;
            m_ActiveBanner_Discard = m_BannerDiscardUS;
            m_ActiveBanner_ScoringCard = m_BannerScoringCardUS;
        }
        else
        {
            // Any EPlayer other than USSR or US clears every reference, which turns the Display
            // and Hide methods into no-ops and empties the drop-zone slots below.
            m_ActiveBanner_Generic = null;
            m_ActiveBanner_OpponentEvent = null;
            m_ActiveBanner_PlayEvent = null;

            m_ActiveBanner_OpsInfluence = null;
            m_ActiveBanner_OpsRealignment = null;
            m_ActiveBanner_OpsCoup = null;
            m_ActiveBanner_SpaceRace = null;

            m_ActiveBanner_OpsInfluenceBottom = null;
            m_ActiveBanner_OpsRealignmentBottom = null;
            m_ActiveBanner_OpsCoupBottom = null;
            m_ActiveBanner_SpaceRaceBottom = null;

            m_ActiveBanner_Headline = null;
            m_ActiveBanner_Discard = null;
            m_ActiveBanner_ScoringCard = null;
        }

        // Each slot is indexed by the EActionTarget value cast to int, so m_DragTargetZones must
        // already be long enough for every index used. A slot becomes null when the banner is
        // null, and also when the banner has no DragTargetZone component, because GetComponent
        // returns null in that case.
        if (m_DragManager != null)
        {
            m_DragManager.m_DragTargetZones[(int)EActionTarget.PlayCard] = m_ActiveBanner_Generic == null ? null : m_ActiveBanner_Generic.GetComponent<DragTargetZone>();
            m_DragManager.m_DragTargetZones[(int)EActionTarget.Event] = m_ActiveBanner_PlayEvent == null ? null : m_ActiveBanner_PlayEvent.GetComponent<DragTargetZone>();
            m_DragManager.m_DragTargetZones[(int)EActionTarget.OpsInfluence] = m_ActiveBanner_OpsInfluence == null ? null : m_ActiveBanner_OpsInfluence.GetComponent<DragTargetZone>();
            m_DragManager.m_DragTargetZones[(int)EActionTarget.OpsRealignment] = m_ActiveBanner_OpsRealignment == null ? null : m_ActiveBanner_OpsRealignment.GetComponent<DragTargetZone>();
            m_DragManager.m_DragTargetZones[(int)EActionTarget.OpsCoup] = m_ActiveBanner_OpsCoup == null ? null : m_ActiveBanner_OpsCoup.GetComponent<DragTargetZone>();
            m_DragManager.m_DragTargetZones[(int)EActionTarget.SpaceRace] = m_ActiveBanner_SpaceRace == null ? null : m_ActiveBanner_SpaceRace.GetComponent<DragTargetZone>();
            m_DragManager.m_DragTargetZones[(int)EActionTarget.OpponentEvent] = m_ActiveBanner_OpponentEvent == null ? null : m_ActiveBanner_OpponentEvent.GetComponent<DragTargetZone>();
            m_DragManager.m_DragTargetZones[(int)EActionTarget.ScoringCard] = m_ActiveBanner_ScoringCard == null ? null : m_ActiveBanner_ScoringCard.GetComponent<DragTargetZone>();
            m_DragManager.m_DragTargetZones[(int)EActionTarget.Headline] = m_ActiveBanner_Headline == null ? null : m_ActiveBanner_Headline.GetComponent<DragTargetZone>();
            m_DragManager.m_DragTargetZones[(int)EActionTarget.Discard] = m_ActiveBanner_Discard == null ? null : m_ActiveBanner_Discard.GetComponent<DragTargetZone>();
            m_DragManager.m_DragTargetZones[(int)EActionTarget.ScoringCard] = m_ActiveBanner_ScoringCard == null ? null : m_ActiveBanner_ScoringCard.GetComponent<DragTargetZone>();
        }
    }

    /// <summary>
    /// Acts only on a change of state. Turning the flag on hides every active banner at once;
    /// turning it off shows nothing again, so banners reappear only on the next Display call.
    /// </summary>
    public void SetDisableAllActionBanners(bool bDisable)
    {
        if (m_DisableAllActionBanners != bDisable)
        {
            m_DisableAllActionBanners = bDisable;

            if (bDisable)
            {
                HideAllActionBanners();
            }
        }
    }

    /// <summary>
    /// Every Display method follows this pattern: it activates one banner when banners are enabled
    /// and the reference is set, and leaves all other banners as they are.
    /// </summary>
    public void DisplayActionBannerGeneric()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_Generic != null)
        {
            m_ActiveBanner_Generic.SetActive(true);
        }
    }

    /// <summary>
    /// Not gated by m_DisableAllActionBanners, so it can hide the banner in either state.
    /// </summary>
    public void HideActionBannerGeneric()
    {
        if (m_ActiveBanner_Generic != null)
        {
            m_ActiveBanner_Generic.SetActive(false);
        }
    }

    public void DisplayActionBannerScoring()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_ScoringCard != null)
        {
            m_ActiveBanner_ScoringCard.SetActive(true);
        }
    }

    public void DisplayActionBannerHeadline()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_Headline != null)
        {
            m_ActiveBanner_Headline.SetActive(true);
        }
    }

    public void DisplayActionBannerDiscard()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_Discard != null)
        {
            m_ActiveBanner_Discard.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the four Bottom banners together; each is checked on its own, so a null one does not
    /// stop the rest.
    /// </summary>
    public void SetActionBannersForOpponentEvent()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_OpsCoupBottom != null)
        {
            m_ActiveBanner_OpsCoupBottom.SetActive(true);
        }

        if (!m_DisableAllActionBanners && m_ActiveBanner_OpsInfluenceBottom != null)
        {
            m_ActiveBanner_OpsInfluenceBottom.SetActive(true);
        }

        if (!m_DisableAllActionBanners && m_ActiveBanner_OpsRealignmentBottom != null)
        {
            m_ActiveBanner_OpsRealignmentBottom.SetActive(true);
        }

        if (!m_DisableAllActionBanners && m_ActiveBanner_SpaceRaceBottom != null)
        {
            m_ActiveBanner_SpaceRaceBottom.SetActive(true);
        }
    }

    /// <summary>
    /// The Bottom row is shown even when the opponent-event reference is null, since the call below
    /// is unconditional.
    /// </summary>
    public void DisplayActionBannerOpponentEvent()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_OpponentEvent != null)
        {
            m_ActiveBanner_OpponentEvent.SetActive(true);
        }

        SetActionBannersForOpponentEvent();
    }

    public void DisplayActionBannerPlayEvent()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_PlayEvent != null)
        {
            m_ActiveBanner_PlayEvent.SetActive(true);
        }
    }

    public void DisplayActionBannerOpsInfluence()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_OpsInfluence != null)
        {
            m_ActiveBanner_OpsInfluence.SetActive(true);
        }
    }

    public void DisplayActionBannerOpsRealignment()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_OpsRealignment != null)
        {
            m_ActiveBanner_OpsRealignment.SetActive(true);
        }
    }

    public void DisplayActionBannerOpsCoup()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_OpsCoup != null)
        {
            m_ActiveBanner_OpsCoup.SetActive(true);
        }
    }

    public void DisplayActionBannerSpaceRace()
    {
        if (!m_DisableAllActionBanners && m_ActiveBanner_SpaceRace != null)
        {
            m_ActiveBanner_SpaceRace.SetActive(true);
        }
    }

    /// <summary>
    /// Deactivates all fourteen references of the current set, skipping nulls. It leaves
    /// m_DisableAllActionBanners unchanged, so later Display calls can show banners again unless
    /// the flag is set.
    /// </summary>
    public void HideAllActionBanners()
    {
        if (m_ActiveBanner_Generic != null)
        {
            m_ActiveBanner_Generic.SetActive(false);
        }
        if (m_ActiveBanner_OpponentEvent != null)
        {
            m_ActiveBanner_OpponentEvent.SetActive(false);
        }
        if (m_ActiveBanner_PlayEvent != null)
        {
            m_ActiveBanner_PlayEvent.SetActive(false);
        }

        if (m_ActiveBanner_OpsInfluence != null)
        {
            m_ActiveBanner_OpsInfluence.SetActive(false);
        }
        if (m_ActiveBanner_OpsRealignment != null)
        {
            m_ActiveBanner_OpsRealignment.SetActive(false);
        }
        if (m_ActiveBanner_OpsCoup != null)
        {
            m_ActiveBanner_OpsCoup.SetActive(false);
        }
        if (m_ActiveBanner_SpaceRace != null)
        {
            m_ActiveBanner_SpaceRace.SetActive(false);
        }

        // This method is the only one here that turns the Bottom banners off;
        // SetDisableAllActionBanners reaches them through it.
        if (m_ActiveBanner_OpsCoupBottom != null)
        {
            m_ActiveBanner_OpsCoupBottom.SetActive(false);
        }
        if (m_ActiveBanner_OpsInfluenceBottom != null)
        {
            m_ActiveBanner_OpsInfluenceBottom.SetActive(false);
        }
        if (m_ActiveBanner_OpsRealignmentBottom != null)
        {
            m_ActiveBanner_OpsRealignmentBottom.SetActive(false);
        }
        if (m_ActiveBanner_SpaceRaceBottom != null)
        {
            m_ActiveBanner_SpaceRaceBottom.SetActive(false);
        }

        if (m_ActiveBanner_Headline != null)
        {
            m_ActiveBanner_Headline.SetActive(false);
        }
        if (m_ActiveBanner_Discard != null)
        {
            m_ActiveBanner_Discard.SetActive(false);
        }
        if (m_ActiveBanner_ScoringCard != null)
        {
            m_ActiveBanner_ScoringCard.SetActive(false);
        }
    }
}
