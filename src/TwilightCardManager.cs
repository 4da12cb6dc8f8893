/*
 * Loads card prefabs from Resources when the component starts. They go into an array indexed by
 * card definition index, and the Standard or Deluxe set is chosen by a saved option, a purchase
 * check and tutorial mode. Cards are then built from those prefabs, with a shared card back and
 * glow prefabs merged in. Card instance IDs map to definition indices by subtracting
 * DOCUMENT_CARD_ID_RANGE. Building an in-play card reads its record from TwilightLib through a
 * pinned buffer and attaches a new source card. Start must have filled m_CardPrefabs before any
 * creation call.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class TwilightCardManager : CardManager
{
    // Members...

#pragma warning disable 0169   // unused members
#pragma warning disable 0414

    private GameObject[] m_CardPrefabs = null;

    [SerializeField]
    private GameObject m_Prefab_CardBack = null;

    [SerializeField]
    private GameObject m_Prefab_GlowFull = null;

    [SerializeField]
    private GameObject m_Prefab_GlowHalf = null;

    [SerializeField]
    private GameObject m_Prefab_CardInPlay = null;

    [SerializeField]
    private Sprite m_IconBackground_USSR = null;

    [SerializeField]
    private Sprite m_IconBackground_USA = null;

    // Methods...

    void Start()
    {
        TwilightCardDefinitions.CreateDefinitions();

        GameObject IAPManagerObject = GameObject.Find("/InAppPurchase Manager");

        InAppPurchaseWrapper IAP = IAPManagerObject.GetComponent<InAppPurchaseWrapper>();

        // A value of 0 selects the Standard set and any other value selects Deluxe.
        int cardTypeOption = PlayerPrefs.GetInt("Option_CardType", 0);

        if (cardTypeOption == 1)
        {
          // If the Deluxe art is locked, the saved option is also reset to 0, so later launches
          // start from Standard.
          if(IAP.IsUnlockedContent("twilight.collectorcardart") == InAppPurchaseWrapper.CONTENT_LOCKED)
          {
            cardTypeOption = 0;
            PlayerPrefs.SetInt("Option_CardType", 0);
          }
        }

        // Tutorial games force Standard for this session only, and the saved option is left
        // unchanged.
        if (TwilightLib.GetIsTutorialGame())
        {
            cardTypeOption = 0;
        }

        string resourceCardsPath = (cardTypeOption == 0) ? "Cards/Standard" : "Cards/Deluxe";

        UnityEngine.Object[] unityObjList = Resources.LoadAll(resourceCardsPath, typeof(GameObject));
        // Slots are filled by definition index, not load order. Definitions without a prefab stay
        // null, and ten spare slots let indices a little above the loaded count still fit.
        m_CardPrefabs = new GameObject[unityObjList.Length + 10];
        for (int i = 0; i < unityObjList.Length; i++)
        {
            GameObject cardObj = (GameObject)unityObjList[i];
            string cardName = cardObj.name;
            cardName = cardName.Remove(0, 1);       // this removes the underscore at the beginning of the string

            int cardIndex = TwilightCardDefinitions.GetCardIndexFromPrefabName(cardName);
            // A negative index means the name matched no definition, so that prefab is not kept.
            if (cardIndex >= 0)
            {
                m_CardPrefabs[cardIndex] = cardObj;
            }
        }
        // Dropping the loaded list leaves only the prefabs stored in the array referenced, so the
        // unload call can release the rest.
        unityObjList = null;
        Resources.UnloadUnusedAssets();
    }

    void OnDestroy()
    {
        // Clearing the array removes the last references to the prefabs before the unload call.
        m_CardPrefabs = null;
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns null when the definition is unknown or prefab creation fails. An index past the
    /// array's end throws instead.
    /// </summary>
    public GameObject CreateCardFromDefinitionIndex(int definitionIndex)
    {
        TwilightCardDefinition cardDef = TwilightCardDefinitions.GetCardDefinition(definitionIndex);
        if (cardDef == null) { return null; }

        GameObject newCardObj = TwilightCard.CreateFromPrefab(m_CardPrefabs[definitionIndex]);
        if (newCardObj == null) { return null; }

        TwilightCard twilightCard = newCardObj.GetComponent<TwilightCard>();
        if (twilightCard != null)
        {
            twilightCard.name = "Card: " + cardDef.Name;
            twilightCard.DefinitionIndex = definitionIndex;

            GameObject twilightStruggleObj = GameObject.Find("/TwilightStruggle");
            TwilightStruggle ts = twilightStruggleObj.GetComponent<TwilightStruggle>();
            twilightCard.m_TS = ts;

            // merge basic card stuff from a couple of prefabs
            twilightCard.MergeCardbackFromPrefab(m_Prefab_CardBack);
            twilightCard.MergeCardGlowFullFromPrefab(m_Prefab_GlowFull);
            twilightCard.MergeCardGlowHalfFromPrefab(m_Prefab_GlowHalf);

            // force card to start out faceup
            twilightCard.ShowHalfCard(1);
        }

        return newCardObj;
    }

    public void SetCardIconBackground(TwilightCard card, EPlayer playerSuperpower)
    {
        if (card == null) { return; }

        // Any player value other than USSR gets the USA background, and a missing sprite leaves
        // the card unchanged.
        Sprite iconBackground = (playerSuperpower == EPlayer.USSR) ? m_IconBackground_USSR : m_IconBackground_USA;
        if (iconBackground == null)
        {
            return;
        }

        card.SetIconBackground(iconBackground, playerSuperpower);
    }
    public void SetCardIconBackground(TwilightCardInPlay cardinplay, EPlayer playerSuperpower)
    {
        if (cardinplay == null) { return; }

        TwilightCard sourceCard = cardinplay.GetSourceCard() as TwilightCard;
        if (sourceCard == null) { return; }

        SetCardIconBackground(sourceCard, playerSuperpower);
    }

    /// <summary>
    /// The cardName argument is not used. For example, with a range of R, instance ID R+5 builds
    /// definition 5.
    /// </summary>
    public override GameObject CreateCard(int cardInstanceID, string cardName)
    {
        GameObject newCardObj = CreateCardFromDefinitionIndex(cardInstanceID - TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE);
        if (newCardObj != null)
        {
            FinishCreateCard(newCardObj, cardInstanceID);
        }
        return newCardObj;
    }

    /// <summary>
    /// Unlike CreateCardFromInstanceID, this does not record the card in m_MasterCardList.
    /// </summary>
    public GameObject CreateTemporaryCard(int cardInstanceID)
    {
        return CreateCard(cardInstanceID, "Card: " + cardInstanceID);
    }

    public override GameObject CreateCardFromInstanceID(int instanceID)
    {
        GameObject newCardObj = null;

        newCardObj = CreateCard(instanceID, "Card: " + instanceID);
        if (newCardObj != null)
        {
            // Only cards that were built successfully are registered under their instance ID.
            m_MasterCardList.Add(instanceID, newCardObj);
        }

        return newCardObj;
    }

    public TwilightCardInPlay CreateCardInPlay(int cardinplay_instance_id, int sourcecard_instance_id)
    {
        if (m_Prefab_CardInPlay == null) { return null; }
        GameObject cardInPlayObj = Instantiate(m_Prefab_CardInPlay);
        if (cardInPlayObj == null) { return null; }
        TwilightCardInPlay cardInPlay = cardInPlayObj.GetComponent<TwilightCardInPlay>();
        if (cardInPlay == null) { return null; }

        // The buffer is pinned so the native call can write through a raw pointer without the
        // garbage collector moving the array.
        const int GENERIC_DATA_SIZE = 256;
        byte[] data_array = new byte[GENERIC_DATA_SIZE];
        GCHandle dataHandle = GCHandle.Alloc(data_array, GCHandleType.Pinned);
        IntPtr dataPtr = dataHandle.AddrOfPinnedObject();

        // Up to 256 bytes of the card-in-play record are written into the buffer, then copied into
        // a managed CardInPlayData struct.
        TwilightLib.GetInstanceData(8 /*ENGINE_INSTANCE_CARDINPLAY_BASE_SLOT*/, cardinplay_instance_id, dataPtr, GENERIC_DATA_SIZE);
        GameData.CardInPlayData cardInPlayData = (GameData.CardInPlayData)Marshal.PtrToStructure(dataPtr, typeof(GameData.CardInPlayData));

        cardInPlay.SetCardInPlayInstanceID(cardinplay_instance_id);
        // Copies the first ability_count IDs, and AddAbilityInstance drops any repeats.
        for (int i = 0; i < cardInPlayData.ability_count; i++)
        {
            cardInPlay.AddAbilityInstance(cardInPlayData.ability_instance_id_list[i]);
        }

        // The pin is released only after PtrToStructure has copied the data out, since nothing
        // reads the pointer afterward.
        dataHandle.Free();

        // The source card goes through the temporary path, so it is not in m_MasterCardList. If
        // creation fails, the in-play card is still returned without a source.
        GameObject sourceCardObj = CreateTemporaryCard(sourcecard_instance_id);
        if (sourceCardObj != null)
        {
            TwilightCard sourceCard = sourceCardObj.GetComponent<TwilightCard>();
            if (sourceCard != null)
            {
                cardInPlayObj.name = "[In Play] " + sourceCard.name;

                cardInPlay.SetSourceCard(sourceCard);

                sourceCard.MakeFacedown(false);

                // With a locator the card is placed through it. Without one, it is parented with
                // worldPositionStays false so its local transform is kept relative to the in-play
                // object.
                AnimationLocator animLocator = cardInPlay.GetComponent<AnimationLocator>();
                if (animLocator != null)
                {
                    animLocator.PlaceAnimateObject(sourceCard.GetComponent<AnimateObject>(), true, false, false);
                }
                else
                {
                    sourceCard.transform.SetParent(cardInPlay.transform, false);
                }

                // The card is activated only after it has been placed.
                sourceCardObj.SetActive(true);
            }
        }

        return cardInPlay;
    }
}
