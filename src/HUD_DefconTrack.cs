/*
 * Draws the DEFCON marker and the two military-operations grids from the game world held by the
 * TwilightStruggle object. Update does its work only while a refresh flag is set. It first makes
 * sure each grid has a color array the size of its cell list, then reads DEFCON and both sides'
 * military-ops counts and repaints them. SetNeedsUpdate raises the flag again. The flag clears
 * only after a full read, so a missing game object, component or world means another try on the
 * next frame. DEFCON is applied before the grids because grid coloring reads the stored DEFCON
 * level.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_DefconTrack : MonoBehaviour
{
    public Color m_GridLitUSSR;
    public Color m_GridUnlitUSSR;
	public Color m_GridLitUS;
	public Color m_GridUnlitUS;

    public GameObject[] m_DefconLevel;
    public GameObject[] m_MilOpsGridUSSR;
    public GameObject[] m_MilOpsGridUS;

    /// <summary>
    /// Highlight for the cells that the local player's military-ops count still has to reach under
    /// the current DEFCON.
    /// </summary>
    private Color m_ColorRequiredDefcon;
    private int m_CurrentDefconLevel;
    private int m_CurrentMilOpsUSSR;
    private int m_CurrentMilOpsUS;
	private Color[] m_ColorMilOpsUSSR;
	private Color[] m_ColorMilOpsUS;    
	private bool m_bNeedsUpdate = true;

	void Awake()
    {
        this.m_ColorRequiredDefcon = (Color)new Color32(255, 200, 0, 255);
        // Starting at 0 means the first SetDefconLevel call with any nonzero level toggles the
        // markers, while a level of 0 is skipped by its equality check.
        this.m_CurrentDefconLevel = 0;
        this.m_CurrentMilOpsUSSR = 0;
        this.m_CurrentMilOpsUS = 0;
    }

	void Update()
    {
		if(m_bNeedsUpdate)
		{
			// Rebuilds the color array when it is missing or the cell count changed, and paints
			// every cell opaque black until real values arrive.
			if(m_ColorMilOpsUSSR == null || m_ColorMilOpsUSSR.Length != m_MilOpsGridUSSR.Length)
			{
				m_ColorMilOpsUSSR = new Color[m_MilOpsGridUSSR.Length];
				for(int i = 0; i < m_MilOpsGridUSSR.Length; ++i)
				{
					m_ColorMilOpsUSSR[i].r = 0.0f;
					m_ColorMilOpsUSSR[i].g = 0.0f;
					m_ColorMilOpsUSSR[i].b = 0.0f;
					m_ColorMilOpsUSSR[i].a = 1.0f;

					if(m_MilOpsGridUSSR[i] == null) { continue; }
					Image image = m_MilOpsGridUSSR[i].GetComponent<Image>();
					if(image != null) { image.color = m_ColorMilOpsUSSR[i]; }
				}
			}
			if(m_ColorMilOpsUS == null || m_ColorMilOpsUS.Length != m_MilOpsGridUS.Length)
			{
				m_ColorMilOpsUS = new Color[m_MilOpsGridUS.Length];
				for(int i = 0; i < m_MilOpsGridUS.Length; ++i)
				{
					m_ColorMilOpsUS[i].r = 0.0f;
					m_ColorMilOpsUS[i].g = 0.0f;
					m_ColorMilOpsUS[i].b = 0.0f;
					m_ColorMilOpsUS[i].a = 1.0f;

					if(m_MilOpsGridUS[i] == null) { continue; }
					Image image = m_MilOpsGridUS[i].GetComponent<Image>();
					if(image != null) { image.color = m_ColorMilOpsUS[i]; }
				}
			}
			
			// Each early return below leaves m_bNeedsUpdate set, so the read is tried again next
			// frame.
			GameObject gameObject = GameObject.Find("/TwilightStruggle");
			if (gameObject == null) { return; }
			TwilightStruggle twilightStruggle = gameObject.GetComponent <TwilightStruggle>();
			if (twilightStruggle == null) { return; }
			GameWorld gameWorld = twilightStruggle.m_GameWorld;
			if (gameWorld == null) { return; }
			
			int defconLevel = gameWorld.m_DefconLevel;
			int milOpsUSSR = gameWorld.m_MilitaryOps[(int)EPlayer.FIRST];
			int milOpsUS = gameWorld.m_MilitaryOps[(int)EPlayer.US];

			// Must run before the grid setters, because they compare cell indexes against
			// m_CurrentDefconLevel.
			SetDefconLevel(defconLevel);
			SetMilOpsUSSR(milOpsUSSR, GameWorld.m_LocalPlayerSuperpower == EPlayer.FIRST);
			SetMilOpsUS(milOpsUS, GameWorld.m_LocalPlayerSuperpower == EPlayer.US);
			m_bNeedsUpdate = false;
		}
	}

	public void SetNeedsUpdate() { m_bNeedsUpdate = true; }

	private void SetDefconLevel(int defcon)
    {
        // A repeated level skips the loop, so markers are toggled only on a change.
        if (defcon == this.m_CurrentDefconLevel) { return; }
        this.m_CurrentDefconLevel = defcon;

        for (int i = 0; i < m_DefconLevel.Length; ++i)
        {
            if (m_DefconLevel[i] == null) { continue; }
            // Marker i stands for level i+1: DEFCON 3 activates element 2 and hides all the
            // others.
            m_DefconLevel[i].SetActive(i + 1 == defcon);
        }
    }

	private void SetMilOpsUSSR(int milops, bool bLocalPlayer)
    {
        this.m_CurrentMilOpsUSSR = milops;

        for(int i = 0; i < m_MilOpsGridUSSR.Length; ++i)
        {			
			// Cells below the count use the lit color, and for the local player the next cells up
			// to DEFCON use the required color. For example, with DEFCON 3, a count of 1 and a
			// local player, cell 0 is lit, cells 1 and 2 are required and the rest are unlit.
			if (i < milops)
			{ m_ColorMilOpsUSSR[i] = m_GridLitUSSR; }
			else if(bLocalPlayer && i < m_CurrentDefconLevel)
			{ m_ColorMilOpsUSSR[i] = m_ColorRequiredDefcon; }
			else
			{ m_ColorMilOpsUSSR[i] = m_GridUnlitUSSR; }

			if(m_MilOpsGridUSSR[i] == null) { continue; }
			Image image = m_MilOpsGridUSSR[i].GetComponent<Image>();
			if(image != null) { image.color = m_ColorMilOpsUSSR[i]; }
		}
	}

	private void SetMilOpsUS(int milops, bool bLocalPlayer)
    {
        this.m_CurrentMilOpsUS = milops;
		
		for(int i = 0; i < m_MilOpsGridUS.Length; ++i)
		{
			// Same three-way coloring as the USSR grid, using the US colors.
			if (i < milops)
			{ m_ColorMilOpsUS[i] = m_GridLitUS; }
			else if(bLocalPlayer && i < m_CurrentDefconLevel)
			{ m_ColorMilOpsUS[i] = m_ColorRequiredDefcon; }
			else
			{ m_ColorMilOpsUS[i] = m_GridUnlitUS; }

			if(m_MilOpsGridUS[i] == null) { continue; }
			Image image = m_MilOpsGridUS[i].GetComponent<Image>();
			if(image != null) { image.color = m_ColorMilOpsUS[i]; }
		}
	}
}
