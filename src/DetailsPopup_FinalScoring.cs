/*
 * Fills the final scoring popup. It pins a byte buffer, has the native library write the final
 * score state into it and copies that into a GameFinalScoreState. Each of the six regions gets its
 * bars updated and shows the difference in region victory points in the leading side's colour.
 * Each side's leads are summed. The China card value is shown by icon and added to the net result,
 * which is shown in the colour of the side it favours.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;

public class DetailsPopup_FinalScoring : Popup_Base {

    [System.Serializable]
    public struct FinalScorePanel {
        public Text regionScore;
        public ScorePanel scorePanel;
        public Image background;
        public GameObject iconUSSR;
        public GameObject iconUSA;
    }

    public const int k_maxDataSize = 256;

    public GameObject m_USSR_Display;
    public GameObject m_USA_Display;

    public Color m_colorUSSR;
    public Color m_colorUSA;
    public Color m_colorNeutral;

    public FinalScorePanel[] m_scorePanels;

    public GameObject m_ChinaCardUSSR;
    public GameObject m_ChinaCardUSA;

    public Text m_finalScoreUSSR;
    public Text m_finalScoreUSA;
    public Text m_finalScore;
    public Image m_finalScoreBackground;

    public void UpdateDisplay(TwilightStruggle ts) {
        // The local player's side picks which side display is shown.
        bool bAmUSA = ts.m_GameWorld.GetSuperpowerFromPlayerID(ts.GetLocalPlayerIndex()) == EPlayer.US;
        if (m_USSR_Display != null) {
            m_USSR_Display.SetActive(!bAmUSA);
        }
        if (m_USA_Display != null) {
            m_USA_Display.SetActive(bAmUSA);
        }

        // Marshalling
        byte[] dataBuffer = new byte[k_maxDataSize];

        // The byte[] pointer from managed code (custom new operator)
        var gch = GCHandle.Alloc(dataBuffer, GCHandleType.Pinned);   // need to manually release!!

        // The pointer is valid only while the handle is pinned. The handle is freed on both exit
        // paths.
        var pDataBufferUnmanaged = gch.AddrOfPinnedObject();
        int marshalResult = TwilightLib.GetGameFinalScoreState(true, pDataBufferUnmanaged, k_maxDataSize);
        // A result of 0 means no state was written. The panels keep their previous contents.
        if (marshalResult == 0) {
            gch.Free();
            return;
        }
        //then read out to FinalScoreState

        GameData.GameFinalScoreState final_score_state = (GameData.GameFinalScoreState)Marshal.PtrToStructure(pDataBufferUnmanaged, typeof(GameData.GameFinalScoreState));

        int ussrFinalScore = 0;
        int usaFinalScore = 0;
        // Exactly six regions are read, so m_scorePanels needs at least six entries with every
        // field assigned.
        for(int i = 0; i < 6; i++) {
            m_scorePanels[i].scorePanel.UpdateBarsNormal(final_score_state.region[i]);

            // A positive difference means the US leads. For example, US 5 and USSR 8 give -3: the
            // panel is coloured USSR, shows "03", and 3 is added to the USSR total.
            int delta = final_score_state.region[i].region_victory_points_usa - final_score_state.region[i].region_victory_points_ussr;
            if(delta == 0) {
                m_scorePanels[i].background.color = m_colorNeutral;
                m_scorePanels[i].regionScore.color = Color.black;
                m_scorePanels[i].regionScore.text = "00";
                m_scorePanels[i].iconUSSR.SetActive(false);
                m_scorePanels[i].iconUSA.SetActive(false);
            }
            else if(delta < 0) {
                m_scorePanels[i].background.color = m_colorUSSR;
                m_scorePanels[i].regionScore.color = Color.white;
                m_scorePanels[i].regionScore.text = (-1 * delta).ToString("D2");
                m_scorePanels[i].iconUSA.SetActive(false);
                m_scorePanels[i].iconUSSR.SetActive(true);
                ussrFinalScore += (-1 * delta);
            }
            else {
                m_scorePanels[i].background.color = m_colorUSA;
                m_scorePanels[i].regionScore.color = Color.white;
                m_scorePanels[i].regionScore.text = delta.ToString("D2");
                m_scorePanels[i].iconUSA.SetActive(true);
                m_scorePanels[i].iconUSSR.SetActive(false);
                usaFinalScore += delta;
            }
        }

        // A China card value of -1 shows the USSR icon, 1 shows the USA icon, and 0 shows neither.
        m_ChinaCardUSSR.SetActive((final_score_state.china_card == -1));
        m_ChinaCardUSA.SetActive((final_score_state.china_card == 1));
        m_finalScoreUSSR.text = ussrFinalScore.ToString("D2");
        m_finalScoreUSA.text = usaFinalScore.ToString("D2");

        // The net result is the US total minus the USSR total, plus the China card value. For
        // example, US 7, USSR 4 and China -1 give 2, shown as "02" in the USA colour.
        int final_sum = (usaFinalScore - ussrFinalScore + final_score_state.china_card);
        if(final_sum == 0) {
            m_finalScore.color = Color.black;
            m_finalScore.text = "00";
            m_finalScoreBackground.color = m_colorNeutral;
        }
        else if(final_sum < 0) {
            m_finalScore.color = Color.white;
            m_finalScore.text = (-1 * final_sum).ToString("D2");
            m_finalScoreBackground.color = m_colorUSSR;
        }
        else {
            m_finalScore.color = Color.white;
			m_finalScore.text = final_sum.ToString("D2");
            m_finalScoreBackground.color = m_colorUSA;
        }

        //Free the game state so it won't leak memory
        gch.Free();
    }
}
