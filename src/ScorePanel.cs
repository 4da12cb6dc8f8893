/*
 * Drives one region's score display: two fill-bar images, one per side, plus optional effect
 * icons. UpdateBars_SEAsia and UpdateBarsNormal turn a GameFinalRegionScoreState into a fill
 * target for each bar. Each starts the AnimateBar coroutine only when the target differs from the
 * one stored on the previous call. UpdateBarsNormal also sets the icons and can increment the
 * DominateAnyRegion achievement through the TwilightStruggle root object. Both update methods and
 * WasPressed find that root lazily and cache it in m_TS.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScorePanel : MonoBehaviour
{
    public Image m_ImageUSSR;
    public Image m_ImageUSA;
    /// <summary>
    /// Seconds each bar animation lasts; a value of zero or less makes AnimateBar set the target on
    /// its first step.
    /// </summary>
    public float m_animateTime;

    public GameObject m_IconScoringCardDiscarded = null;
    public GameObject m_IconDefconRestiction = null;
    public GameObject m_IconFormosanResolution = null;
    public GameObject m_IconShuttleDiplomacy = null;
    public GameObject m_IconChernobyl = null;
    public GameObject m_IconAlliedBerlin = null;

    /// <summary>
    /// Passed to OnMapScorePanelPressed to tell the root which panel was clicked.
    /// </summary>
    public int m_index;

    private TwilightStruggle m_TS = null;
    /// <summary>
    /// Targets from the previous update, starting at 0, so a first update whose value is 0 starts
    /// no animation.
    /// </summary>
    private float m_TargetFillUSSR ;
    private float m_TargetFillUSA ;

    /// <summary>
    /// Icons stay hidden until an UpdateBarsNormal call sets them from the score state.
    /// </summary>
    public void Start()
    {
        if ( m_IconScoringCardDiscarded != null )
        {
            m_IconScoringCardDiscarded.SetActive(false);
        }
        if (m_IconDefconRestiction != null)
        {
            m_IconDefconRestiction.SetActive(false);
        }
        if (m_IconFormosanResolution != null)
        {
            m_IconFormosanResolution.SetActive( false);
        }
        if (m_IconShuttleDiplomacy != null)
        {
            m_IconShuttleDiplomacy.SetActive( false);
        }
        if (m_IconChernobyl != null)
        {
            m_IconChernobyl.SetActive( false);
        }
        if (m_IconAlliedBerlin != null)
        {
            m_IconAlliedBerlin.SetActive( false);
        }
    }

    /// <summary>
    /// Each victory point is 0.125 of a full bar, so 4 points fill half and 8 fill it completely;
    /// this path never touches the icons.
    /// </summary>
    public void UpdateBars_SEAsia( GameData.GameFinalRegionScoreState score_state )
    {
        if ( m_TS == null )
        {
            // Found by absolute hierarchy path and cached, so the lookup runs only once per panel.
            m_TS = GameObject.Find("/TwilightStruggle").GetComponent< TwilightStruggle > ();
        }

        // The panel is hidden without updating the stored targets, so a later call compares
        // against the last values shown.
        if ( score_state.scoring_card_removed != 0 )
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive( true);

        float defaultValueUSA        = 0.125f * score_state.region_victory_points_usa;
        float defaultValueUSSR        = 0.125f * score_state.region_victory_points_ussr;

        // The comparison is with the stored target rather than the live fill, so repeating the
        // same score does not restart an animation already moving toward it.
        if (defaultValueUSA != m_TargetFillUSA)
        {
            StartCoroutine (AnimateBar (m_ImageUSA, m_ImageUSA.fillAmount, defaultValueUSA, m_animateTime));
        }
        if ( defaultValueUSSR != m_TargetFillUSSR)
        {
            StartCoroutine (AnimateBar (m_ImageUSSR, m_ImageUSSR.fillAmount, defaultValueUSSR, m_animateTime));
        }
        // The targets are stored only after both comparisons have used the old values.
        m_TargetFillUSSR = defaultValueUSSR;
        m_TargetFillUSA = defaultValueUSA;
    }

    /// <summary>
    /// Each state step is 0.25 of a bar, so state 2 fills half and state 4 fills it completely.
    /// </summary>
    public void UpdateBarsNormal( GameData.GameFinalRegionScoreState score_state )
    {
        if ( m_TS == null )
        {
            m_TS = GameObject.Find("/TwilightStruggle").GetComponent< TwilightStruggle > ();
        }

        float defaultValueUSA        = 0.25f * score_state.player_score_state_usa;
        float defaultValueUSSR        = 0.25f * score_state.player_score_state_ussr;

        if (defaultValueUSA != m_TargetFillUSA)
        {
            StartCoroutine (AnimateBar (m_ImageUSA, m_ImageUSA.fillAmount, defaultValueUSA, m_animateTime));

            // The achievement counts only when this side's target rises, its state is above 1, it
            // is the local player's side and the turn is past 0. For example, a US change from
            // state 1 to 2 (0.25 to 0.5) counts, and a change from 2 to 3 counts again.
            if( defaultValueUSA > m_TargetFillUSA )
            {
                if( score_state.player_score_state_usa > 1 )
                {
                    if( GameWorld.m_LocalPlayerSuperpower == EPlayer.US )
                    {
                        if( m_TS.m_GameWorld.m_Turn > 0 && m_TS.m_achievementManager != null ) // to ignore initial spreading of influence..
                        {
                            m_TS.m_achievementManager.IncrementAchievement( EAchievements.DominateAnyRegion, 1 );
                        }
                    }
                }
            }
        }
        if (defaultValueUSSR != m_TargetFillUSSR)
        {
            StartCoroutine (AnimateBar (m_ImageUSSR, m_ImageUSSR.fillAmount, defaultValueUSSR, m_animateTime));

            if( defaultValueUSSR > m_TargetFillUSSR )
            {
                if( score_state.player_score_state_ussr > 1 )
                {
                    if( GameWorld.m_LocalPlayerSuperpower == EPlayer.USSR )
                    {
                        if( m_TS.m_GameWorld.m_Turn > 0 && m_TS.m_achievementManager != null ) // to ignore initial spreading of influence..
                        {
                            m_TS.m_achievementManager.IncrementAchievement( EAchievements.DominateAnyRegion, 1 );
                        }
                    }
                }
            }
        }
        m_TargetFillUSSR = defaultValueUSSR;
        m_TargetFillUSA = defaultValueUSA;

        // A nonzero flag shows its icon; the null checks let a panel leave any icon unassigned.
        if ( m_IconScoringCardDiscarded != null )
        {
            m_IconScoringCardDiscarded.SetActive( score_state.scoring_card_discarded != 0);
        }
        if (m_IconDefconRestiction != null)
        {
            m_IconDefconRestiction.SetActive( score_state.defcon_restriction != 0);
        }
        if (m_IconFormosanResolution != null)
        {
            m_IconFormosanResolution.SetActive( score_state.formosan_resolution_in_play != 0);
        }
        if (m_IconShuttleDiplomacy != null)
        {
            m_IconShuttleDiplomacy.SetActive( score_state.shuttle_diplomacy_in_play != 0);
        }
        if (m_IconChernobyl != null)
        {
            m_IconChernobyl.SetActive( score_state.chernobyl_in_play != 0);
        }
        if (m_IconAlliedBerlin != null)
        {
            m_IconAlliedBerlin.SetActive( score_state.score_allied_berlin != 0);
        }
    }

    /// <summary>
    /// Elapsed time is summed from frame-to-frame differences in Time.time and used to interpolate
    /// on x only. With totalMoveTime 0.5, after 0.25 s the fill sits halfway between old and new.
    /// Once the time is used up, the last step sets the exact target.
    /// </summary>
    IEnumerator AnimateBar(Image image, float oldPosition, float newPosition, float totalMoveTime)
    {
        float previousTime = Time.time;
        float currentAnimTime = 0f;
        bool bAnimating = true;
        while (bAnimating)
        {
            currentAnimTime += Time.time - previousTime;
            previousTime = Time.time;

            if (currentAnimTime < totalMoveTime)
            {
                image.fillAmount = Vector2.Lerp(new Vector2(oldPosition, 0), new Vector2(newPosition, 0), currentAnimTime / totalMoveTime).x;
            }
            else
            {
                image.fillAmount = newPosition;
                bAnimating = false;
            }
            // One step runs per frame, after rendering.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Reports this panel's m_index to the root object.
    /// </summary>
    public void WasPressed()
    {
        if ( m_TS == null )
        {
            m_TS = GameObject.Find("/TwilightStruggle").GetComponent< TwilightStruggle > ();
        }
        if ( m_TS != null )
        {
            m_TS.OnMapScorePanelPressed( m_index );
        }
    }

}
