/*
 * Mirrors the game state held by the native TwilightLib: turn, track and DEFCON values, where
 * every card sits, the scene objects for countries and cards, and the in-play event icons. The
 * constructor finds the HUDs and copies the game parameters. CreateMap then binds the country and
 * card objects; card and country calls skip or need those objects, so it must run first.
 * SetCardLocation keeps m_CardLocation and the per-location lists in step and reparents card
 * objects onto the trays owned by m_TS. Rebuild resets everything and re-reads the whole state
 * from TwilightLib through pinned buffers, ending with RefreshCardsInPlay.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using UnityEngine;
using UnityEngine.UI;


public class GameWorld
{
  /// <summary>
  /// Byte size of the scratch buffer Rebuild reuses for every PlayerData, WorldData and CountryData
  /// record it marshals, so each of those structs must fit in it.
  /// </summary>
  public const int k_maxDataSize = 256;

  // Game-over reason (GameEvent.GameOver.win_type); GameOverType names the same values
  public enum EWinReason
  {
    WIN_BY_VP_LIMIT = 1,
    WIN_BY_EUROPE_DOMINANCE = 2,
    WIN_BY_FINAL_SCORING = 3,
    WIN_BY_DEFCON_ONE = 4,
    WIN_BY_HELD_CARD = 5,
    WIN_BY_CMC = 6,
    WIN_BY_WARGAMES = 7,
    WIN_BY_FORFEIT = 8,

    VictoryPoints = WIN_BY_VP_LIMIT,
    EuropeControl = WIN_BY_EUROPE_DOMINANCE,
    FinalScoring = WIN_BY_FINAL_SCORING,
    DEFCON = WIN_BY_DEFCON_ONE,
    HeldCards = WIN_BY_HELD_CARD,
    CubanMissileCrisis = WIN_BY_CMC,
    Wargames = WIN_BY_WARGAMES,
    Forfeit = WIN_BY_FORFEIT,
  }

  public enum EDefconLevel
  {
    EXCHANGE_WAR = 1,
  }

  public int m_Turn;
  public int m_ActionRound;
  public int m_PhasingPlayer;
  public int m_EndOfTurn;
  public int m_VPTrack;
  public int m_DefconLevel;
  /// <summary>
  /// These two-slot arrays hold the USSR value at index 0 and the US value at index 1, as the Set
  /// methods below fill them.
  /// </summary>
  public int [] m_MilitaryOps;
  public int [] m_SpaceRaceTrack;
  public int [] m_CardsSpaced;

  /// <summary>
  /// Static, so it is shared by every GameWorld; Rebuild sets it and SetCardLocation reads it to
  /// decide which hand goes to the local hand tray.
  /// </summary>
  public static EPlayer m_LocalPlayerSuperpower;         // The superpower controlled by the local player
  private GameObject [] m_CountryObject;
  private GameObject [] m_CardObject;

  /// <summary>
  /// One list per ECardLocation, indexed by the location value; SetCardLocation keeps each card in
  /// the list that matches its m_CardLocation entry.
  /// </summary>
  public List<ECard> [] m_CardList;
  /// <summary>
  /// May hold a card twice, since PushResolveCard appends without checking and PopResolveCard
  /// removes one occurrence.
  /// </summary>
  public List<ECard> m_ResolvingCards;
  public List<TwilightCardInPlay> m_CardInPlayList;

  private HUD_PlayerDisplay[] m_PlayerHUDs;
  /// <summary>
  /// Player ID per superpower index; -1 marks a seat with no player, and GetSuperpowerFromPlayerID
  /// searches this array.
  /// </summary>
  public int [] m_PlayerID;
  /// <summary>
  /// Current location of each card, indexed by ECard; it stays NONE until SetCardLocation records
  /// something else.
  /// </summary>
  public ECardLocation[] m_CardLocation;

  public GameParameters m_GameParameters;
  private TwilightStruggle m_TS;

  public GameWorld(TwilightStruggle ts)
  {
    m_TS = ts;

    // The HUD objects under these uGui_HUD paths must be present in the scene when the constructor
    // runs.
    m_PlayerHUDs = new HUD_PlayerDisplay[(int)EPlayer.NUM];
    m_PlayerHUDs[(int)EPlayer.FIRST] = GameObject.Find("/uGui_HUD/HUD_Upper/Player_L").GetComponent<HUD_PlayerDisplay>();
    m_PlayerHUDs[(int)EPlayer.US] = GameObject.Find("/uGui_HUD/HUD_Upper/Player_R").GetComponent<HUD_PlayerDisplay>();
    // The left HUD belongs to FIRST and the right one to US, and each is told which side it shows.
    m_PlayerHUDs[(int)EPlayer.FIRST].SetIsUSADisplay(false);
    m_PlayerHUDs[(int)EPlayer.US].SetIsUSADisplay(true);

    m_Turn = 0;
    m_ActionRound = -1;
    m_PhasingPlayer = -1;
    m_EndOfTurn = 0;
    m_VPTrack = 0;
    m_DefconLevel = 5;
    m_MilitaryOps = new int[2];
    m_SpaceRaceTrack = new int[2];
    m_CardsSpaced = new int[2];
    m_CountryObject = new GameObject[BaseLib.LC.NUMCOUNTRIES];
    m_CardObject = new GameObject[(int)ECard.NUMCARDS]; // card instance ID 100 - 246 (test_card IDs)
    m_PlayerID = new int[2];
    for(int n = 0; n < 2; ++n) { m_PlayerID[n] = -1;}
    m_CardLocation = new ECardLocation[(int)ECard.NUMCARDS];  // card instance ID 100 - 246 (test_card IDs)
    for(int n = 0; n < (int)ECard.NUMCARDS; ++n) { m_CardLocation[n] = ECardLocation.NONE; }

    Country.CreateDefinitions();

    // The size is a constant, so the compiler requires exactly NUMLOCATIONS lists in the
    // initializer; adding a location means adding a list here.
    m_CardList = new List<ECard>[(int)ECardLocation.NUMLOCATIONS]
    {
      new List<ECard>(),
      new List<ECard>(),
      new List<ECard>(),
      new List<ECard>(),
      new List<ECard>(),
      new List<ECard>(),
      new List<ECard>(),
      new List<ECard>()
    };
    m_CardInPlayList = new List<TwilightCardInPlay>();
    m_ResolvingCards = new List<ECard>();

    // Marshal.PtrToStructure copies the native struct, so later changes on the native side are not
    // seen through m_GameParameters.
    IntPtr paramPtr = TwilightLib.GetGameParameters();
    m_GameParameters = (GameParameters)Marshal.PtrToStructure(paramPtr, typeof(GameParameters));
  }

  public void CreateMap()
  {
    // Until this runs, m_CountryObject and m_CardObject hold only nulls, so cards and countries
    // cannot be shown or moved.
    for(int n = 3; n < BaseLib.LC.NUMCOUNTRIES; ++n)
    {
      var go = Country.Create(n);
      m_CountryObject[n] = go;
      // The last country index is created but hidden unless the scenario is SCENARIO_MID_WAR.
      if((n == BaseLib.LC.NUMCOUNTRIES-1)&&(m_GameParameters.scenario != (int)EScenario.SCENARIO_MID_WAR))
      {
        m_CountryObject[n].SetActive(false);
      }
    }

    TwilightCardManager cardManager = m_TS.GetComponent<TwilightCardManager>();
    // Slot 0 stays null; card n is the object whose instance ID is GAMEID_BASE_CARDINDECK + n.
    for(int n = 1; n < (int)ECard.NUMCARDS; ++n)
    {
      m_CardObject[n] = cardManager.GetCardFromInstanceID(BaseLib.LC.GAMEID_BASE_CARDINDECK + n);
    }
  }

  public void Initialize()
  {
    // The lists are cleared first, so the Remove that SetCardLocation does on each card's old
    // location finds nothing; forcing the parent then sends every existing card object to limbo.
    for(int n = 0; n < (int)ECardLocation.NUMLOCATIONS; ++n)
    {
      m_CardList[n].Clear();
    }
    m_ResolvingCards.Clear();

    for(int n = (int)ECard.NONE + 1; n < (int)ECard.NUMCARDS; ++n)
    {
      SetCardLocation((ECard)n, ECardLocation.NONE, true);
    }
  }
  public GameObject GetCardObject(ECard e_card)
  {
    return m_CardObject[(int)e_card];
  }

  // Cards donâ€™t go to a player discard pile until after resolved
  // ECard.KOREAN_WAR can end up BOTH in played cards and resolving
  // cards because of headline cancels
  public void PushResolveCard(ECard e_card, bool bForceSetParent)
  {
    // Appends without a duplicate check, so a card pushed twice needs two pops to leave the list.
    m_ResolvingCards.Add(e_card);
    if(bForceSetParent)
    {
      GameObject go = m_CardObject[(int)e_card];
      if(go != null)
      {
        var twcard = go.GetComponent<TwilightCard>();
        // A card being dragged keeps its current parent, though it is still recorded as resolving.
        if((twcard != null)&&(!twcard.IsCurrentlyDragging()))
        {
          go.SetActive(true);
          AnimateObject animObj = go.GetComponent<AnimateObject>();
          if(animObj != null)
          {
            m_TS.m_ResolvingCardsTray.PlaceAnimateObject(animObj, false);
          }
        }
      }
    }
  }


  public void PopResolveCard(ECard e_card)
  {
    m_ResolvingCards.Remove(e_card);

    GameObject go = m_CardObject[(int)e_card];
    // The card goes to limbo only while it is still parented to the resolving tray; if something
    // else already moved it, its parent is left alone.
    if((go != null)&&(go.transform.parent == m_TS.m_ResolvingCardsTray.transform))
    {
      AnimateObject animObj = go.GetComponent<AnimateObject>();
      if(animObj != null)
      {
        m_TS.m_CardLimbo.PlaceAnimateObject(animObj, false);
      }
    }
  }

  public bool CardIsResolving(ECard e_card)
  {
    return m_ResolvingCards.Contains(e_card);
  }

  public void PushRevealedCard(ECard e_card, bool bForceSetParent)
  {
    // Only moves the object onto the revealed tray; unlike PushResolveCard, nothing is recorded in
    // a list.
    if(bForceSetParent)
    {
      GameObject go = m_CardObject[(int)e_card];
      if(go != null)
      {
        go.SetActive(true);
        AnimateObject animObj = go.GetComponent<AnimateObject>();
        if(animObj != null)
        {
          m_TS.m_RevealedCardsTray.PlaceAnimateObject(animObj, false);
        }
      }
    }
  }

  public void PopRevealedCard(ECard e_card)
  {
    // Because the old and new locations are equal and bForceSetParent is false, the card is
    // appended to its list, its earlier entry is removed, and no branch reparents it.
    SetCardLocation(e_card, m_CardLocation[(int)e_card], false);
  }

  public ECardLocation GetCardLocation(ECard e_card) { return m_CardLocation[(int)e_card]; }

  public void SetCardLocation(ECard e_card, ECardLocation newLocation, bool bForceSetParent)
  {
    GameObject go_card = m_CardObject[(int)e_card];
    // Cards without a scene object are ignored entirely, so their location is not recorded either.
    if(go_card == null) { return; }

    ECardLocation currLocation = m_CardLocation[(int)e_card];
    // The new location is recorded and listed before the old entry is removed, so setting a card
    // to its current location leaves exactly one entry, now at the end of the list.
    m_CardLocation[(int)e_card] = newLocation;

    if(newLocation != ECardLocation.NONE)
    {
      m_CardList[(int)newLocation].Add(e_card);

      // Only the local player's own hand goes to the hand tray; a card entering the opponent's
      // hand falls through to the final else branch and goes to limbo when forced.
      if(
        ((newLocation == ECardLocation.USSRHAND)&&(m_LocalPlayerSuperpower == EPlayer.FIRST)) ||
        ((newLocation == ECardLocation.USHAND)&&(m_LocalPlayerSuperpower == EPlayer.US))
      )
      {
        if(bForceSetParent)
        {
          go_card.SetActive(true);
          m_TS.m_LocalPlayerHandTray.PlaceAnimateObject(go_card.GetComponent<AnimateObject>(), false);
        }
      }
      else if(newLocation == ECardLocation.DISCARDED)
      {
        if(bForceSetParent)
        {
          go_card.SetActive(true);
          m_TS.m_DiscardedCardsTray.PlaceAnimateObject(go_card.GetComponent<AnimateObject>(), false);
        }
      }
      else if(newLocation == ECardLocation.REMOVED)
      {
        if(bForceSetParent)
        {
          go_card.SetActive(true);
          m_TS.m_RemovedCardsTray.PlaceAnimateObject(go_card.GetComponent<AnimateObject>(), false);
        }
      }
      else if(newLocation == ECardLocation.INPLAY)
      {
        // A resolving card keeps its place on the resolving tray instead of being pulled into
        // limbo or a headline slot.
        if((bForceSetParent)&&(!m_ResolvingCards.Contains(e_card)))
        {
          m_TS.m_CardLimbo.PlaceAnimateObject(go_card.GetComponent<AnimateObject>(), false);
        }
      }
      else if(newLocation == ECardLocation.USSRHEADLINE)
      {
        if((bForceSetParent)&&(!m_ResolvingCards.Contains(e_card)))
        {
          go_card.SetActive(true);
          m_TS.m_HeadlineLocatorUSSR.PlaceAnimateObject(go_card.GetComponent<AnimateObject>(), true);
        }
      }
      else if(newLocation == ECardLocation.USAHEADLINE)
      {
        if((bForceSetParent)&&(!m_ResolvingCards.Contains(e_card)))
        {
          go_card.SetActive(true);
          m_TS.m_HeadlineLocatorUS.PlaceAnimateObject(go_card.GetComponent<AnimateObject>(), true);
        }
      }
      else if(newLocation == ECardLocation.DECK)
      {
        // A card reshuffled from the discard pile goes to limbo even when the parent is not
        // forced, so it leaves the discard tray.
        if((bForceSetParent)||(currLocation == ECardLocation.DISCARDED))
        {
          m_TS.m_CardLimbo.PlaceAnimateObject(go_card.GetComponent<AnimateObject>(), false);
        }
      }
      else
      {
        if(bForceSetParent)
        {
          m_TS.m_CardLimbo.PlaceAnimateObject(go_card.GetComponent<AnimateObject>(), false);
        }
      }
    }
    else if(bForceSetParent)
    {
      // Moving a card to NONE adds no list entry and only reparents it to limbo when forced.
      m_TS.m_CardLimbo.PlaceAnimateObject(go_card.GetComponent<AnimateObject>(), false);
    }

    if(currLocation != ECardLocation.NONE)
    {
      m_CardList[(int)currLocation].Remove(e_card);
    }
  }

  public Country GetCountry(ECountry e_country)
  {
    // Returns null for NONE, FIRST and US, for a slot with no object, and for an object without a
    // Country component.
    if((e_country==ECountry.NONE)||(e_country==ECountry.FIRST)||(e_country==ECountry.US)) { return null; }
    GameObject go = m_CountryObject[(int)e_country];
    return (go == null) ? null : go.GetComponent<Country>();
  }

  public void SetCountryBattleground(ECountry e_country, bool bBattleground)
  {
    // Uses the same guards as GetCountry: these values and missing objects or components make the
    // call do nothing.
    if((e_country==ECountry.NONE)||(e_country==ECountry.FIRST)||(e_country==ECountry.US)) { return; }
    GameObject go = m_CountryObject[(int)e_country];
    if(go != null)
    {
      var country = go.GetComponent<Country>();
      if(country != null)
      {
        country.SetBattleground(bBattleground);
      }
    }
  }

  public void SetCountryStabilityValue(ECountry e_country, int stability)
  {
    if((e_country==ECountry.NONE)||(e_country==ECountry.FIRST)||(e_country==ECountry.US)) { return; }
    GameObject go = m_CountryObject[(int)e_country];
    if(go != null)
    {
      var country = go.GetComponent<Country>();
      if(country != null)
      {
        country.SetStabilityValue(stability);
      }
    }
  }

  public void SetCountryInfluence(ECountry e_country, int USSR_influence, int US_influence)
  {
    if((e_country==ECountry.NONE)||(e_country==ECountry.FIRST)||(e_country==ECountry.US)) { return; }
    GameObject go = m_CountryObject[(int)e_country];
    if(go != null)
    {
      var country = go.GetComponent<Country>();
      if(country != null)
      {
        country.SetInfluence(USSR_influence, US_influence);
      }
    }
  }

  public void UpdateSelectionStatus()
  {
    // The country instance ID checked here is the country index n itself, and every country and
    // card is reset to the selectable state GameOptions reports, with hint 0.
    for(int n = 3; n < BaseLib.LC.NUMCOUNTRIES; ++n)
    {
      MakeCountrySelectable((ECountry)n, 0, GameOptions.IsSelectableInstanceID((ushort)n));
    }
    // All action banners are hidden on each refresh.
    ActionBannerManager abm = m_TS.gameObject.GetComponent<ActionBannerManager>();
    if(abm != null) { abm.HideAllActionBanners(); }

    for(int n = (int)ECard.NONE + 1; n < (int)ECard.NUMCARDS; ++n)
    {
      // the card object instance ID is 100 + (int)e_card
      MakeCardSelectable((ECard)n, 0, GameOptions.IsSelectableInstanceID((ushort)(BaseLib.LC.GAMEID_BASE_CARDINDECK + n)));
    }

    foreach(TwilightCardInPlay card in m_CardInPlayList)
    {
      card.UpdateSelectionState();
    }
  }

  public void MakeCountrySelectable(ECountry e_country, int selectionHint, bool bSelectable)
  {
    // Expects CreateMap to have created the object at this index; selectability shows as the glow,
    // and a disabled collider cannot be hit by raycasts.
    GameObject go = m_CountryObject[(int)e_country];
    Country country = go.GetComponent<Country>();
    country.m_goGlow.SetActive(bSelectable);
    country.GetComponent<Collider>().enabled = bSelectable;
  }

  public void MakeCardSelectable(ECard e_card, int selectionHint, bool bSelectable)
  {
    GameObject go = m_CardObject[(int)e_card];
    if(go == null) { return; }
    var twcard = go.GetComponent<TwilightCard>();
    if(twcard != null)
    {
      twcard.MakeSelectable(selectionHint, bSelectable);
    }
  }

  public TwilightCardInPlay GetCardInPlay(int cardinplay_instance_id)
  {
    // Linear search by instance ID; returns null when no icon matches.
    foreach(var card in m_CardInPlayList)
    {
      if(card.GetCardInPlayInstanceID() == cardinplay_instance_id)
      {
        return card;
      }
    }
    return null;
  }

  void PutCardInPlay(TwilightCardInPlay cardinplay)
  {
    // The owner comes from matching the player index against m_PlayerID; any owner other than
    // FIRST goes to the US displays.
    EPlayer owner = GetSuperpowerFromPlayerID(cardinplay.GetOwnerPlayerIndex());
    int duration = cardinplay.GetDuration();
    m_TS.m_CardManager.SetCardIconBackground(cardinplay, owner);

    Transform parent;
    if(owner == EPlayer.FIRST)
    {
      // A duration of 1 picks the first display, and any other duration picks the Turn display.
      parent = (duration == 1) ? m_TS.m_CardsInPlayDisplayUSSR.transform : m_TS.m_CardsInPlayTurnDisplayUSSR.transform;
      cardinplay.transform.SetParent(parent, false);
      cardinplay.transform.SetSiblingIndex(0);  // This makes first cardinplay listed the rightmost
    }
    else
    {
      parent = (duration == 1) ? m_TS.m_CardsInPlayDisplayUS.transform : m_TS.m_CardsInPlayTurnDisplayUS.transform;
      cardinplay.transform.SetParent(parent, false);
    }

    // The icon is registered as an animation locator under its instance ID only when an animation
    // manager exists; RemoveCardFromPlay unregisters it.
    if(m_TS.GetAnimationManager() != null)
    {
      var anim_icon = cardinplay.GetComponent<AnimationLocator>();
      if(anim_icon != null)
      {
        m_TS.GetAnimationManager().SetAnimationLocator((int)EAnimations.INPLAY_EVENT_ICON, cardinplay.GetCardInPlayInstanceID(), anim_icon);
      }
    }
  }

  public void PutCardInPlay(int cardinplay_instance_id, int sourcecard_instance_id, int owner_player_index, int duration)
  {
    // An existing icon with this ID is left unchanged, so repeated calls do nothing; if the card
    // manager returns null, nothing is listed.
    if(GetCardInPlay(cardinplay_instance_id) == null)
    {
      TwilightCardInPlay cardinplay = m_TS.m_CardManager.CreateCardInPlay(cardinplay_instance_id, sourcecard_instance_id);
      if(cardinplay != null)
      {
        cardinplay.SetOwnerPlayerIndex(owner_player_index);
        cardinplay.SetDuration(duration);
        m_CardInPlayList.Add(cardinplay);
        PutCardInPlay(cardinplay);
      }
    }
  }

  public struct CardInPlayInfo
  {
    public int playerIndex;
    public int duration;
  }

  public bool RemoveCardFromPlay(int cardinplay_instance_id)
  {
    foreach(var card in m_CardInPlayList)
    {
      if(card.GetCardInPlayInstanceID() == cardinplay_instance_id)
      {
        // Returns right after the removal, so the foreach never steps on over the changed list,
        // which would throw.
        m_CardInPlayList.Remove(card);
        if(m_TS.GetAnimationManager() != null)
        {
          m_TS.GetAnimationManager().RemoveAnimationLocator((int)EAnimations.INPLAY_EVENT_ICON, cardinplay_instance_id);
        }

        var scard = card.GetSourceCard() as TwilightCard;
        // A magnified source card is unmagnified, and finishes unmagnifying, before its icon is
        // destroyed.
        if((scard != null)&&scard.IsMagnified())
        {
          scard.UnmagnifyFromIcon();
          scard.FinishUnmagnifyFromIcon();
        }

        GameObject.DestroyImmediate(card.gameObject);
        return true;
      }
    }
    return false;
  }

  void RefreshCardsInPlay()
  {
    // Rebuilds every in-play icon from TwilightLib. Icons are detached from the four displays and
    // set aside. Each native record either reuses the set-aside icon with the same instance and
    // source card, or destroys a mismatched one and creates a new icon. Icons that no record
    // claims are destroyed at the end.
    m_TS.m_CardsInPlayDisplayUSSR.transform.DetachChildren();
    m_TS.m_CardsInPlayTurnDisplayUSSR.transform.DetachChildren();
    m_TS.m_CardsInPlayDisplayUS.transform.DetachChildren();
    m_TS.m_CardsInPlayTurnDisplayUS.transform.DetachChildren();

    List<TwilightCardInPlay> toBeRemoved = new List<TwilightCardInPlay>(m_CardInPlayList);
    m_CardInPlayList.Clear();

    // The buffer has room for one CardInPlayStatus per card; with a stride of 16 bytes it is 16 *
    // NUMCARDS bytes and record n starts at n * 16. Pinning keeps the address fixed while the
    // native call writes into it.
    int stride = Marshal.SizeOf(typeof(GameEvent.CardInPlayStatus));
    int dataSize = stride * (int)ECard.NUMCARDS;
    byte[] dataArray = new byte[dataSize];
    GCHandle handle = GCHandle.Alloc(dataArray, GCHandleType.Pinned);
    IntPtr dataPtr = handle.AddrOfPinnedObject();
    int count = TwilightLib.GetCardsInPlay(dataPtr, dataSize);
    for(int n = 0; n < count; ++n)
    {
      var data = (GameEvent.CardInPlayStatus)Marshal.PtrToStructure(dataPtr, typeof(GameEvent.CardInPlayStatus));
      TwilightCardInPlay reuse = null;
      foreach(var card in toBeRemoved)
      {
        if(card.GetCardInPlayInstanceID() == data.cardinplay_instance_id)
        {
          // Breaking right after the removal stops the foreach from continuing over the changed
          // list.
          toBeRemoved.Remove(card);
          var sourceCard = card.GetSourceCard();
          if((sourceCard == null)||(sourceCard.GetCardInstanceID() != data.sourcecard_instance_id))
          {
            GameObject.DestroyImmediate(card.gameObject);
          }
          else
          {
            reuse = card;
          }
          break;
        }
      }
      if(reuse != null)
      {
        PutCardInPlay(reuse);
      }
      else
      {
        // Since m_CardInPlayList was cleared above, GetCardInPlay finds no clash and a new icon is
        // created.
        PutCardInPlay(data.cardinplay_instance_id, data.sourcecard_instance_id, data.owner_index, data.duration_type);
      }
      // Moves the read pointer one stride forward to the next record.
      dataPtr = new IntPtr(dataPtr.ToInt64() + stride);
    }
    handle.Free();

    while(toBeRemoved.Count > 0)
    {
      var card = toBeRemoved[0];
      toBeRemoved.RemoveAt(0);
      GameObject.DestroyImmediate(card.gameObject);
    }
  }

  public void SetActionRound(int roundNumber, int endOfTurn)                              { m_ActionRound = roundNumber; m_EndOfTurn = endOfTurn; }

  public void SetPhasingPlayer(int phasingPlayer)                                         { m_PhasingPlayer = phasingPlayer; }

	public void SetTurnNumber(int turnNumber)                                               { m_Turn = turnNumber; }

	public void SetVPTrack(int VPTrack)                                                     { m_VPTrack = VPTrack; }

	public void SetDefconLevel(int defconLevel)                                             { m_DefconLevel = defconLevel; }

	public void SetMilitaryOps(int milOpsUSSR, int milOpsUSA)                               { m_MilitaryOps[0] = milOpsUSSR; m_MilitaryOps[1] = milOpsUSA; }

	public void SetSpaceRaceTrack(int spaceUSSR, int spaceUSA)                              { m_SpaceRaceTrack[0] = spaceUSSR; m_SpaceRaceTrack[1] = spaceUSA; }

	public void SetCardsSpaced(int cardsSpacedUSSR, int cardsSpacedUSA)                     { m_CardsSpaced[0] = cardsSpacedUSSR; m_CardsSpaced[1] = cardsSpacedUSA; }

	public void SetChinaCard(int instanceID, EPlayer player, bool bFaceup, bool bForceSetParent)
  {
    GameObject go_card = m_CardObject[(int)ECard.THECHINACARD];
    if(go_card != null)
    {
      go_card.GetComponent<TwilightCard>().MakeFacedown(!bFaceup);
    }
    // The location used is the EPlayer value minus one, so the two numberings must stay aligned.
    SetCardLocation(ECard.THECHINACARD, (ECardLocation)((int)player-1), bForceSetParent);
	}

  public EPlayer GetSuperpowerFromPlayerID(int playerID)
  {
    // Returns NONE when neither seat holds this ID.
    if(m_PlayerID[(int)EPlayer.FIRST] == playerID) { return EPlayer.FIRST; }
    if(m_PlayerID[(int)EPlayer.US] == playerID) { return EPlayer.US; }
    return EPlayer.NONE;
  }

  public void Rebuild(int playerID)
  {
    // Starts from a fully reset card state, so everything below places the cards from scratch.
    this.Initialize();
    // A shared scratch buffer, pinned for the whole method and reused for each struct read.
    byte[] dataArray = new byte[k_maxDataSize];
    GCHandle handle = GCHandle.Alloc(dataArray, GCHandleType.Pinned);
    IntPtr dataPtr = handle.AddrOfPinnedObject();

    int[] instances = new int[2];
    GCHandle insthandle = GCHandle.Alloc(instances, GCHandleType.Pinned);
    // At most two player views are read into the two-slot array.
    int count = TwilightLib.GetInstanceList(playerID, (int)EGameElements.PLAYERVIEW, insthandle.AddrOfPinnedObject(), 2);
    for(int n = 0; n < count; ++n)
    {
      TwilightLib.GetInstanceData((int)EGameElements.PLAYERVIEW, instances[n], dataPtr, dataArray.Length);
      GameData.PlayerData obj = (GameData.PlayerData)Marshal.PtrToStructure(dataPtr, typeof(GameData.PlayerData));
      // A view with superpower -1 hides the superpower banners, gives HUD n that player ID as an
      // override and clears both seat IDs; a later view that has a superpower sets its seat again.
      if(obj.superpower != -1)
      {
        m_PlayerID[(int)obj.superpower] = obj.playerID;
        m_TS.m_bHideSuperpowerBanners = false;
      }
      else
      {
        m_TS.m_bHideSuperpowerBanners = true;
        m_PlayerHUDs[n].m_playerIDOverride = obj.playerID;
        m_PlayerID[(int)EPlayer.FIRST] = -1;
        m_PlayerID[(int)EPlayer.US] = -1;
      }
    }
    // This handle is freed before instances is replaced below.
    insthandle.Free();

    m_LocalPlayerSuperpower = GetSuperpowerFromPlayerID(playerID);
    // When the local player has no superpower, only the reset from Initialize and the player IDs
    // are applied.
    if(m_LocalPlayerSuperpower != EPlayer.NONE)
    {
      TwilightLib.GetInstanceData((int)EGameElements.GAMEWORLD, 0, dataPtr, dataArray.Length);
      GameData.WorldData world = (GameData.WorldData)Marshal.PtrToStructure(dataPtr, typeof(GameData.WorldData));
      this.SetTurnNumber(world.turnNumber);
      this.SetActionRound(world.actionRound, world.endOfTurn);
      this.SetPhasingPlayer(world.phasingPlayer);
      this.SetVPTrack(world.VPTrack);
      this.SetDefconLevel(world.defconLevel);
      this.SetMilitaryOps(world.ussr_milops, world.us_milops);
      this.SetSpaceRaceTrack(world.ussr_space, world.us_space);
      this.SetCardsSpaced(world.ussr_cardsspaced, world.us_cardsspaced);
      // A chinacard_faceup value above 0 counts as face up.
      this.SetChinaCard(world.chinacard_ID, (EPlayer)world.chinacard_player, (world.chinacard_faceup>0), true);

      // The HUD tracks are flagged with SetNeedsUpdate rather than redrawn here.
      GameObject go = GameObject.Find("/uGui_HUD/HUD_Upper/VP_Round_Frame");
      HUD_TurnTrack ht = go.GetComponent<HUD_TurnTrack>();
      ht.SetNeedsUpdate();
      HUD_VictoryPointTrack vt = go.GetComponent<HUD_VictoryPointTrack>();
      vt.SetNeedsUpdate();

      go = GameObject.Find("/uGui_HUD/HUD_Upper/SpaceRace");
      HUD_SpaceRaceTrack st = go.GetComponent<HUD_SpaceRaceTrack>();
      st.SetNeedsUpdate();

      go = GameObject.Find("/uGui_HUD/HUD_Upper/DEFCON_MilOps");
      HUD_DefconTrack dt = go.GetComponent<HUD_DefconTrack>();
      dt.SetNeedsUpdate();

      m_TS.m_RevealCardPlayerIndex = world.reveal_card_list_player;

      for(int n = 3; n < BaseLib.LC.NUMCOUNTRIES; ++n)
      {
        TwilightLib.GetInstanceData((int)EGameElements.ENTITY, n, dataPtr, dataArray.Length);
        GameData.CountryData c = (GameData.CountryData)Marshal.PtrToStructure(dataPtr, typeof(GameData.CountryData));
        // Records with an index below 3 are skipped, matching the loop start.
        if(c.index >= 3)
        {
          GameObject go_country = m_CountryObject[c.index];
          if(go_country != null)
          {
            var country = go_country.GetComponent<Country>();
            if(country != null)
            {
              country.SetBattleground(c.is_battleground!=0);
              country.SetStabilityValue(c.stability_value);
              country.SetInfluence(c.ussr_influence, c.us_influence);
            }
          }
        }
      }

      instances = new int[BaseLib.LC.NUMCARDS];
      insthandle = GCHandle.Alloc(instances, GCHandleType.Pinned);
      // instances[0] is preset to NONE, so if nothing is written the headline counts as empty. A
      // written ID becomes an ECard by subtracting GAMEID_BASE_CARDINDECK: with a base of 100, ID
      // 105 becomes card 5. The returned flag is stored as the revealed state.
      instances[0] = (int)ECard.NONE;
      bool isSticking = TwilightLib.GetHeadlineInstance(9, insthandle.AddrOfPinnedObject());
      if(instances[0] > (int)ECard.NONE)
      {
        this.SetCardLocation((ECard)(instances[0] - (int)BaseLib.LC.GAMEID_BASE_CARDINDECK), ECardLocation.USSRHEADLINE, true);
        m_TS.m_RevealedHeadlineCardUSSR = isSticking;
      }
      else
      {
        m_TS.m_RevealedHeadlineCardUSSR = false;
      }

      instances[0] = (int)ECard.NONE;
      isSticking = TwilightLib.GetHeadlineInstance(10, insthandle.AddrOfPinnedObject());
      if(instances[0] > (int)ECard.NONE)
      {
        this.SetCardLocation((ECard)(instances[0] - (int)BaseLib.LC.GAMEID_BASE_CARDINDECK), ECardLocation.USAHEADLINE, true);
        m_TS.m_RevealedHeadlineCardUS = isSticking;
      }
      else
      {
        m_TS.m_RevealedHeadlineCardUS = false;
      }

      for(int c = 0; c < 5; ++c)
      {
        // For c from 0 to 4, list kind 3 + c is read and its cards are placed at ECardLocation c,
        // so both numberings must stay in step.
        int instancecount = TwilightLib.GetInstanceList(playerID, 3 + c, insthandle.AddrOfPinnedObject(), (int)ECard.NUMCARDS);
        for(int n = 0; n < instancecount; ++n)
        {
          this.SetCardLocation((ECard)(instances[n] - (int)BaseLib.LC.GAMEID_BASE_CARDINDECK), (ECardLocation)c, true);
        }
      }

      // Resolving cards are pushed after all locations are set, so their objects end up on the
      // resolving tray even where their location put them elsewhere.
      int resolvingCount = TwilightLib.GetInstanceList(playerID, (int)EGameElements.RESOLVING_CARD_LIST, insthandle.AddrOfPinnedObject(), (int)ECard.NUMCARDS);
      for(int n = 0; n < resolvingCount; ++n)
      {
        this.PushResolveCard((ECard)(instances[n] - (int)BaseLib.LC.GAMEID_BASE_CARDINDECK), true);
      }

      // Revealed cards are placed after that, moving their objects onto the revealed tray.
      int revealedCount = TwilightLib.GetInstanceList(playerID, (int)EGameElements.REVEALED_CARD_LIST, insthandle.AddrOfPinnedObject(), (int)ECard.NUMCARDS);
      for(int n = 0; n < revealedCount; ++n)
      {
        this.PushRevealedCard((ECard)(instances[n] - (int)BaseLib.LC.GAMEID_BASE_CARDINDECK), true);
      }

      insthandle.Free();      

      // In-play icons are rebuilt last, after all card objects are placed.
      this.RefreshCardsInPlay();
    }
    handle.Free();
  }
}
