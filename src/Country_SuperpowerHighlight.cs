/*
 * Each frame this finds the TwilightStruggle object, reads the phasing player from its game world
 * and sets the animator's "IsOn" flag when that player is the side this highlight stands for (US
 * when m_bIsUSA is set, USSR otherwise). Moving the mouse onto it lights the adjacent glow of each
 * listed country, and moving off turns those glows off.
 */
using UnityEngine;

public class Country_SuperpowerHighlight : MonoBehaviour {

    public Country[] m_adjacentCountries;

    public Animator m_animator;

    public bool m_bIsUSA;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

        // Looked up by absolute path every frame. If the object, its component or its game world
        // is missing, the method returns and the animator keeps its last state.
        GameObject goTS = GameObject.Find("/TwilightStruggle");
        if (goTS == null) {
            return;
        }

        TwilightStruggle ts = goTS.GetComponent<TwilightStruggle>();
        if(ts == null) {
            return;
        }

        GameWorld world = ts.m_GameWorld;
        if(world == null) {
            return;
        }

        if(m_bIsUSA && world.m_PhasingPlayer == (int)TSConstants.E_PLAYER.E_PLAYER_US) {
            SetIsActivePlayer(true);
        }
        else if(!m_bIsUSA && world.m_PhasingPlayer == (int)TSConstants.E_PLAYER.E_PLAYER_USSR) {
            SetIsActivePlayer(true);
        }
        else {
            SetIsActivePlayer(false);
        }
    }

    void OnMouseEnter() {
        HandleEnter();
    }

    void OnMouseExit() {
        HandleExit();
    }

    void OnMouseDown() {
    }

    void OnMouseUp() {
    }

    void HandleEnter() {
        // A null array means there is nothing to light. Each listed country must have its glow
        // object assigned.
        if(m_adjacentCountries != null) {
            foreach(var c in m_adjacentCountries) { 
                c.m_adjacentGlow.SetActive(true);
            }
        }
    }

    void HandleExit() {
        if(m_adjacentCountries != null) {
            foreach(var  c in m_adjacentCountries) { 
                c.m_adjacentGlow.SetActive(false);
            }
        }
    }

    private void SetIsActivePlayer(bool bIsActive)
    {
        m_animator.SetBool("IsOn", bIsActive);
    }
}
