/*
 * Drives one card as a Unity UI object that switches among full, half, double-half and icon views,
 * any of which it can swap for a card back where one exists. CreateFromPrefab finds and hides the
 * child views by name, and the Merge methods add card-back and glow children. AnimateObject and
 * DragObject callbacks, registered in SetupCallbacks, update the view, scale and draggability as
 * the card flies between locators or is dropped on a zone. On a drop, GameOptions selection hints
 * decide which popup opens, which banner shows and which option is selected. The shared flags
 * m_bMagnified and m_bMagnifying track magnify and unmagnify animations, so the click, hover,
 * end-of-animation and destroy handlers can finish the right step.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TwilightCard : CardObject, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    [HideInInspector]
    public TwilightStruggle m_TS;

    [SerializeField]
    GameObject m_FacedownLabel;

    [SerializeField]
    GameObject m_UnplayableIcon;

    [SerializeField]
    GameObject m_UnplayableEarlyWarIcon;

    /// <summary>
    /// Used by SelectCard to build a selectable ID (index plus DOCUMENT_CARD_ID_RANGE) and cast to
    /// ECard when the card is pushed for resolution.
    /// </summary>
    public int DefinitionIndex
    {
        get { return m_DefinitionIndex; }
        set { m_DefinitionIndex = value; }
    }
    int m_DefinitionIndex;

    /// <summary>
    /// Returns null if the prefab is null or instantiation fails, but returns the new object even
    /// when it has no TwilightCard component, in which case no setup is done. Transform.Find with a
    /// plain name searches only direct children, so "Full", "Half", "Icon" and "Halfx2" must sit
    /// directly under the root. A missing child leaves its field null. Every view found is
    /// deactivated, so nothing shows until a Show method or SetCardDisplayState picks one.
    /// </summary>
    static public GameObject CreateFromPrefab(GameObject cardPrefab)
    {
        if (cardPrefab == null)
            return null;

        GameObject newCardObj = Instantiate(cardPrefab);
        if (newCardObj == null)
            return null;

        TwilightCard card = newCardObj.GetComponent<TwilightCard>();
        if (card != null)
        {
            Transform t = card.transform.Find("Full");
            if(t != null)
            {
                card.m_FullCard = t.gameObject;
                card.m_FullCard.SetActive(false);
            }
            t = card.transform.Find("Half");
            if (t != null)
            {
                card.m_HalfCard = t.gameObject;
                card.m_HalfCard.SetActive(false);
            }
            t = card.transform.Find("Icon");
            if (t != null)
            {
                card.m_Icon = t.gameObject;
                card.m_Icon.SetActive(false);
            }
            t = card.transform.Find("Halfx2");
            if (t != null)
            {
                card.m_DoubleHalfHeight = t.gameObject;
                card.m_DoubleHalfHeight.SetActive(false);
            }
            // Zero is outside the 1-based range, so this hides every crisis result section.
            card.SetActiveCrisisCardResult(0);
        }

        return newCardObj;
    }

    /// <summary>
    /// References to the prefab's own views, found by name in CreateFromPrefab; m_DoubleHalfHeight
    /// may stay null, and ShowDoubleHalfCard then falls back to the half view.
    /// </summary>
    GameObject m_Icon;
    GameObject m_HalfCard;
    GameObject m_FullCard;
    GameObject m_DoubleHalfHeight;

    /// <summary>
    /// Copies made by MergeCardbackFromPrefab; they stay null without it, and ShowFullCard and
    /// ShowHalfCard then show the face even when the card back is requested.
    /// </summary>
    GameObject m_CardBackFullCard;
    GameObject m_CardBackHalfCard;

    /// <summary>
    /// Glow instances are replaced by the Merge methods; only the full and half views have a glow,
    /// and the icon glow is separate and toggled through m_bGlowIconActive.
    /// </summary>
    GameObject m_CardGlowFull;
    GameObject m_CardGlowHalf;
    [SerializeField]
    GameObject m_CardGlowIcon;

    [SerializeField]
    GameObject[] m_CrisisCardResultSections;

    /// <summary>
    /// The last view chosen by a Show method; SetCardDisplayState compares against it to skip
    /// switches that would change nothing.
    /// </summary>
    ETwilightCardDisplayState m_ActiveDisplayState;
    bool m_bShowingCardBack = false;

    /// <summary>
    /// Only the prefab's "Full" and "Half" children are copied, each becoming an inactive child of
    /// this card; the rest of the prefab is ignored, and a missing child leaves the matching field
    /// unchanged.
    /// </summary>
    public void MergeCardbackFromPrefab(GameObject cardbackPrefab)
    {
        if (cardbackPrefab == null)
            return;

        Transform cardTransform = cardbackPrefab.transform.Find("Full");
        GameObject cardToInstantiate = cardTransform != null ? cardTransform.gameObject : null;
        if (cardToInstantiate != null)
        {
            GameObject instantiatedObj = Instantiate(cardToInstantiate);
            if (instantiatedObj != null)
            {
                instantiatedObj.transform.SetParent(transform);
                m_CardBackFullCard = instantiatedObj;
                m_CardBackFullCard.SetActive(false);
            }
        }

        cardTransform = cardbackPrefab.transform.Find("Half");
        cardToInstantiate = cardTransform != null ? cardTransform.gameObject : null;
        if (cardToInstantiate != null)
        {
            GameObject instantiatedObj = Instantiate(cardToInstantiate);
            if (instantiatedObj != null)
            {
                instantiatedObj.transform.SetParent(transform);
                m_CardBackHalfCard = instantiatedObj;
                m_CardBackHalfCard.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Destroys any earlier full glow at once, so repeated merges keep a single glow child.
    /// SetAsLastSibling makes it the last child, so it draws over the views. It starts inactive;
    /// SetActiveDisplay turns it on according to m_bGlowActive.
    /// </summary>
    public void MergeCardGlowFullFromPrefab(GameObject glowPrefab)
    {
        if (glowPrefab == null)
            return;

        if (m_CardGlowFull != null)
            DestroyImmediate(m_CardGlowFull);

        GameObject instantiatedObj = Instantiate(glowPrefab);
        instantiatedObj.transform.SetParent(transform);
        instantiatedObj.transform.SetAsLastSibling();
        instantiatedObj.SetActive(false);
        m_CardGlowFull = instantiatedObj;
    }

    public void MergeCardGlowHalfFromPrefab(GameObject glowPrefab)
    {
        if (glowPrefab == null)
            return;

        if (m_CardGlowHalf != null)
            DestroyImmediate(m_CardGlowHalf);

        GameObject instantiatedObj = Instantiate(glowPrefab);
        instantiatedObj.transform.SetParent(transform);
        instantiatedObj.transform.SetAsLastSibling();
        instantiatedObj.SetActive(false);
        m_CardGlowHalf = instantiatedObj;
    }

    /// <summary>
    /// Hooks the animation and drag callbacks below onto this object's components; without this
    /// call, display state, drag type and drop handling never react to animations or drags.
    /// </summary>
    public override void SetupCallbacks()
    {
        AnimateObject animateObject = GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            animateObject.AddOnBeginAnimationCallback(BeginAnimationCallback);
            animateObject.AddOnEndAnimationCallback(EndAnimationCallback);
        }

        DragObject dragObject = GetComponent<DragObject>();
        if (dragObject != null)
        {
            dragObject.AddOnBeginDragCallback(BeginDragCallback);
            dragObject.AddOnEndDragCallback(EndDragCallback);
        }
    }

    /// <summary>
    /// A destroy that lands during an icon unmagnify (icon view, magnifying, not magnified) would
    /// leave the detached full card elsewhere, so FinishUnmagnifyFromIcon is run to put it back
    /// under this object and hide it.
    /// </summary>
    void OnDestroy()
    {
        if (m_bMagnifying)
        {
            m_bMagnifying = false;
            if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_ICON && !m_bMagnified)
                FinishUnmagnifyFromIcon();
        }
    }

    bool m_bGlowActive = false;
    bool m_bGlowIconActive = false;

    GameObject m_ActiveCardDisplay;
    GameObject m_ActiveGlowDisplay;

    Transform m_iconMagnifyTarget;
    Transform m_iconUnmagnifyTarget;
    bool m_bMagnified = false;
    bool m_bMagnifying = false;
    /// <summary>
    /// Scale that unmagnify returns to; MagnifyFromIcon leaves it at 0.1, and it is reset to 1
    /// after every unmagnify.
    /// </summary>
    float m_MagnifiedFromTargetScale = 1.0f;
    /// <summary>
    /// The full card's local x scale before an icon magnify, written back to x and y in
    /// FinishUnmagnifyFromIcon.
    /// </summary>
    float m_MagnifiedFromIconStartScale;
    /// <summary>
    /// Set by SetIconBackground; MagnifyFromIcon uses the USSR locator for USSR and the USA locator
    /// for every other value.
    /// </summary>
    EPlayer m_iconPlayer = EPlayer.NONE;
    /// <summary>
    /// Makes sure EndAnimationCallback is attached only once to the full card's AnimateObject,
    /// however often the icon is magnified.
    /// </summary>
    bool m_bIconEndCallbackAdded = false;

    /// <summary>
    /// Shows or hides the active glow and stores the flag, so a later view switch re-applies it.
    /// Draggability follows the glow only for face-up cards with drag type Selectable. When the
    /// card becomes selectable, each selection hint GameOptions lists for it shows its matching
    /// banner, and unknown hints are skipped.
    /// </summary>
    public void MakeSelectable(int selectionHint, bool bSelectable)
    {
        
        if (m_ActiveGlowDisplay != null)
            m_ActiveGlowDisplay.SetActive(bSelectable);
        m_bGlowActive = bSelectable;

        DragObject dragObject = GetComponent<DragObject>();
        if (dragObject != null)
        {
            // Card backs and the Never and Always drag types keep their draggability here; only
            // Selectable cards change with the glow.
            if(!m_bShowingCardBack && m_DragType == ETwilightCardDragType.Selectable)
                dragObject.SetIsDraggable(m_bGlowActive);
        }

        if (bSelectable)
        {
            // Display action banners, if any, for this card
            ActionBannerManager abm = m_TS.gameObject.GetComponent<ActionBannerManager>();
            if (abm != null)
            {
                ushort cardInstanceID = (ushort)GetCardInstanceID();
                List<ushort> selectionHints = GameOptions.GetSelectionHints(cardInstanceID);
                foreach (ushort hint in selectionHints)
                {
                    switch (hint)
                    {
                        case SelectionHint.SELECT_RESOLVE_OPPONENT_EVENT:
                            abm.DisplayActionBannerOpponentEvent();
                            break;
                        case SelectionHint.SELECT_PLAY_EVENT:
                            abm.DisplayActionBannerPlayEvent();
                            break;
                        case SelectionHint.SELECT_OPERATIONS_INFLUENCE:
                            abm.DisplayActionBannerOpsInfluence();
                            break;
                        case SelectionHint.SELECT_OPERATIONS_REALIGNMENT:
                            abm.DisplayActionBannerOpsRealignment();
                            break;
                        case SelectionHint.SELECT_OPERATIONS_COUP:
                            abm.DisplayActionBannerOpsCoup();
                            break;
                        case SelectionHint.SELECT_SPACE_RACE:
                            abm.DisplayActionBannerSpaceRace();
                            break;
                        default:
                            break;
                    }
                }
                // After the per-hint banners, an opponent-event hint also switches the banner set
                // to the opponent-event layout.
                if (GameOptions.IsSelectableInstanceIDWithHint(cardInstanceID, SelectionHint.SELECT_RESOLVE_OPPONENT_EVENT, true))
                    abm.SetActionBannersForOpponentEvent();
            }

            // Set cursor state for this card
            if (m_bCurrentlyDragging && dragObject != null)
            {
                // The drag already in progress gets its target zones refreshed for the card's
                // current selection ID, so zones that just became valid light up without
                // restarting the drag.
                DragManager dm = dragObject.GetDragManager();
                if (dm != null)
                    dm.SetDragTargetZones(dragObject.GetDragSelectionID());
            }
        }
    }

    public void MakeFacedown(bool bFacedown)
    {
        if (m_FacedownLabel != null)
            m_FacedownLabel.SetActive(bFacedown);
    }

    /// <summary>
    /// A nonzero unplayable value shows one icon chosen by turn. For example, turn 3 shows the
    /// early-war icon and hides the regular one, and turn 4 does the reverse. Without an early-war
    /// icon the regular one shows on any turn, and zero hides both. The animation callbacks call it
    /// with (0, 0) to clear both.
    /// </summary>
    public void SetUnplayableIcon(int unplayable, int turn_number)
    {
        if (unplayable != 0)
        {
            if (m_UnplayableEarlyWarIcon != null)
            {
                m_UnplayableEarlyWarIcon.SetActive(turn_number <= 3);
                if (m_UnplayableIcon != null)
                    m_UnplayableIcon.SetActive(turn_number > 3);
            }
            else if (m_UnplayableIcon != null)
            {
                m_UnplayableIcon.SetActive(true);
            }
        }
        else
        {
            if (m_UnplayableIcon != null)
                m_UnplayableIcon.SetActive(false);
            if (m_UnplayableEarlyWarIcon != null)
                m_UnplayableEarlyWarIcon.SetActive(false);
        }
    }

    public void SetGlowIcon(bool bActive)
    {
        // Returns early when nothing changes. The flag is only updated when the icon object
        // exists, so without one it stays false.
        if (m_bGlowIconActive == bActive)
            return;

        if (m_CardGlowIcon != null)
        {
            m_CardGlowIcon.SetActive(bActive);
            m_bGlowIconActive = bActive;
        }
    }

    /// <summary>
    /// Sections are 1-based. For example, 2 shows element 1 and hides the rest, while 0 or a value
    /// above the array length hides them all.
    /// </summary>
    public void SetActiveCrisisCardResult(int active_result)
    {
        if (m_CrisisCardResultSections == null)
            return;

        for (int i = 0; i < m_CrisisCardResultSections.Length; ++i)
        {
            if (m_CrisisCardResultSections[i] != null)
                m_CrisisCardResultSections[i].SetActive(false);
        }

        if (active_result >= 1 && active_result <= m_CrisisCardResultSections.Length)
            m_CrisisCardResultSections[active_result-1].SetActive(true);
    }

    public void SelectCard()
    {
        // The sum is cast to ushort before the lookup; selection only happens if GameOptions
        // currently offers that ID, otherwise nothing happens.
        ushort selectableId = (ushort)(m_DefinitionIndex + TwilightCardDefinitions.DOCUMENT_CARD_ID_RANGE);
        if (GameOptions.IsSelectableInstanceID(selectableId))
            GameOptions.SelectOptionByInstanceID(selectableId);
    }

    /// <summary>
    /// The player is stored even when there is no icon. The sprite goes on an Image on the icon
    /// root, or else on its child named "Icon".
    /// </summary>
    public void SetIconBackground(Sprite background, EPlayer player)
    {
        m_iconPlayer = player;

        if (m_Icon != null)
        {
            Image icon = m_Icon.GetComponent<Image>();
            if (icon == null)
            {
                Transform iconTransform = m_Icon.transform.Find("Icon");
                if (iconTransform != null)
                    icon = iconTransform.GetComponent<Image>();
            }
            if (icon != null)
                icon.sprite = background;
        }
    }

    /// <summary>
    /// Runs as an animation starts. The card back shows only when both ends are hidden from the
    /// local player, so a card leaving a hidden hand for a visible zone flies face up. Targets
    /// without a TwilightAnimationLocator or without a display state get the face and cleared
    /// unplayable icons.
    /// </summary>
    void BeginAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        bool bEnemyHiddenSource = false;
        bool bEnemyHiddenDest = false;
        TwilightAnimationLocator source = sourceLocator as TwilightAnimationLocator;
		
        if (source != null)
        {
            bEnemyHiddenSource = source.IsHiddenToLocalPlayer();
        }
        TwilightAnimationLocator destination = destinationLocator as TwilightAnimationLocator;
        if (destination != null)
        {
            bEnemyHiddenDest = destination.IsHiddenToLocalPlayer();
            if (destination.GetCardDisplayState() != ETwilightCardDisplayState.DISPLAY_NONE)
            {
                DisplayCardBack(bEnemyHiddenSource && bEnemyHiddenDest);

                ETwilightCardDisplayState displayState = destination.GetCardDisplayState();
                float displayScale = destination.GetCardDisplayScale();
                // A card already in full view stays full during the flight and is only rescaled so
                // its width matches the destination view. For example, a 200-wide full card
                // heading to a 150-wide half view at scale 0.8 gets target 120/200 = 0.6.
                // EndAnimationCallback makes the real switch.
                if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_FULL && m_ActiveCardDisplay != null)
                {
                    RectTransform currentDisplayRect = m_ActiveCardDisplay.GetComponent<RectTransform>();
                    if (currentDisplayRect != null)
                    {
                        float currentWidth = currentDisplayRect.rect.width;
                        GameObject newDisplay = GetCardDisplay(displayState, m_bShowingCardBack);
                        if (newDisplay != null)
                        {
                            RectTransform newDisplayRect = newDisplay.GetComponent<RectTransform>();
                            if (newDisplayRect != null)
                            {
                                float newWidth = newDisplayRect.rect.width * displayScale;
                                float adjScale = newWidth / currentWidth;
                                displayState = ETwilightCardDisplayState.DISPLAY_FULL;
                                displayScale = adjScale;
                            }
                        }
                    }
                }

                SetCardDisplayState(displayState);
                // A scale of zero or less from the locator leaves the current target scale alone.
                if (displayScale > 0)
                    SetTargetScale(displayScale);
				return;
            }
        }
        DisplayCardBack(false);
        SetUnplayableIcon(0, 0);
    }

    /// <summary>
    /// Also attached to the full card's own AnimateObject by MagnifyFromIcon, so it ends icon
    /// magnify animations too. While magnifying, FinishMagnify clears the flag. In icon view the
    /// call returns straight after, because the locator is a magnify target and not a new resting
    /// place; an icon unmagnify (not magnified) also restores the full card.
    /// </summary>
    void EndAnimationCallback(AnimateObject animateObject, AnimationLocator sourceLocator, AnimationLocator destinationLocator)
    {
        if (m_bMagnifying)
        {
            FinishMagnify();
            if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_ICON)
            {
                if (!m_bMagnified)
                    FinishUnmagnifyFromIcon();
                return; // early-out
            }
        }

        SetUnplayableIcon(0, 0);

        TwilightAnimationLocator destination = destinationLocator as TwilightAnimationLocator;
        if (destination != null)
        {
            // The card-back state is set before SetDragType, because SetDragType reads
            // m_bShowingCardBack to decide draggability.
            DisplayCardBack(destination.IsHiddenToLocalPlayer());
            SetDragType(destination.GetCardDragType());
            if (destination.GetCardDisplayState() != ETwilightCardDisplayState.DISPLAY_NONE)
                SetCardDisplayState(destination.GetCardDisplayState(), destination.GetCardDisplayScale());

            DragObject dragObject = GetComponent<DragObject>();
            if (dragObject != null)
            {
                dragObject.SetSendHorizontalDragToParentScrollRect(destination.InterceptHorizontalCardDrag());
            } 
        }

        // Reference comparison with the local hand tray; a card landing there makes the hand's
        // resolve state refresh.
        if (destinationLocator == m_TS.m_LocalPlayerHandTray)
        {
            m_TS.UpdatePlayerHandResolveState();
        }
    }

    /// <summary>
    /// True between the begin and end drag callbacks; MakeSelectable checks it to refresh drop
    /// zones mid-drag.
    /// </summary>
    bool m_bCurrentlyDragging = false;

    public bool IsCurrentlyDragging()
    {
        return m_bCurrentlyDragging;
    }

    /// <summary>
    /// Returns early when the type is unchanged, so draggability is recomputed only on a real
    /// change. A shown card back always disables dragging whatever the type.
    /// </summary>
    ETwilightCardDragType m_DragType = ETwilightCardDragType.Always;
    public void SetDragType(ETwilightCardDragType dragType)
    {
        if (m_DragType == dragType)
            return;

        m_DragType = dragType;

        DragObject dragObject = GetComponent<DragObject>();
        if (dragObject != null)
        {
            if (m_bShowingCardBack)
            {
                dragObject.SetIsDraggable(false);
            }
            else
            {
                switch (m_DragType)
                {
                    case ETwilightCardDragType.Never:
                        dragObject.SetIsDraggable(false);
                        break;
                    case ETwilightCardDragType.Always:
                        dragObject.SetIsDraggable(true);
                        break;
                    case ETwilightCardDragType.Selectable:
                        dragObject.SetIsDraggable(m_bGlowActive);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Switches to the full view and shrinks it to 0.55 while dragged. It then reacts to the card's
    /// selection hints in priority order, and only the first matching group acts. With no hints,
    /// only the view changes.
    /// </summary>
    void BeginDragCallback(DragObject dragObject, PointerEventData eventData)
    {
        m_bCurrentlyDragging = true;
        m_TS.m_musicHandler.PlaySoundEffect(SoundEffects.CardSelected);
        ShowFullCard();
        SetTargetScale(0.55f);
		
		ushort cardInstanceID = (ushort)GetCardInstanceID();
		List<ushort> selectionHints = GameOptions.GetSelectionHints(cardInstanceID);
		if (selectionHints.Count > 0) {
			// When any hint of this numeric group is present, the drag itself selects the card
			// through SelectCard.
			if (selectionHints.Contains(40976)
				|| selectionHints.Contains(40978)
				|| selectionHints.Contains(40979)
				|| selectionHints.Contains(40980)) {
				SelectCard();
			} else if (selectionHints.Contains(41108)
						|| selectionHints.Contains(41114)
						|| selectionHints.Contains(41115)) {
					// The popup will show a close-up of the card for these situations.
			} else if (selectionHints.Contains(SelectionHint.PLAY_SCORING_CARD)) {
				ActionBannerManager abm = m_TS.gameObject.GetComponent<ActionBannerManager>();
				if (abm != null)
					abm.DisplayActionBannerScoring();
			} else if (selectionHints.Contains(SelectionHint.SELECT_HEADLINE_EVENT)) {
				ActionBannerManager abm = m_TS.gameObject.GetComponent<ActionBannerManager>();
				if (abm != null)
					abm.DisplayActionBannerHeadline();
			} else if (selectionHints.Contains(SelectionHint.DISCARD_CARD_FROM_HAND)
						|| selectionHints.Contains(SelectionHint.DISCARD_CARD_FROM_OPP_HAND)
						|| selectionHints.Contains(SelectionHint.DISCARD_CARD_FROM_DRAW_PILE)) {
				ActionBannerManager abm = m_TS.gameObject.GetComponent<ActionBannerManager>();
				if (abm != null)
					abm.DisplayActionBannerDiscard();
			} else if (!m_TS.m_PopupManager.HasActiveOrHiddenPopup()) {
				// Reached only when no popup is active or hidden. One numeric hint opens the hand
				// tray; otherwise a generic banner shows unless an operations or space race hint,
				// or one of the listed numeric hints, is present.
				if (selectionHints.Contains(40996))
				{
					m_TS.DisplayHandTray();
				}					
				else if (!selectionHints.Contains(SelectionHint.SELECT_OPERATIONS_INFLUENCE)
						&& !selectionHints.Contains(SelectionHint.SELECT_OPERATIONS_REALIGNMENT)
						&& !selectionHints.Contains(SelectionHint.SELECT_OPERATIONS_COUP)
						&& !selectionHints.Contains(SelectionHint.SELECT_SPACE_RACE)
						&& !selectionHints.Contains(41120)
						&& !selectionHints.Contains(41108)
						&& !selectionHints.Contains(41114)
						&& !selectionHints.Contains(41115))
				{		
					ActionBannerManager abm = m_TS.gameObject.GetComponent<ActionBannerManager>();
					if (abm != null)
						abm.DisplayActionBannerGeneric();
				}
			}			
		}
		
		
    }

    /// <summary>
    /// Hides all banners first. It then reads the drop zone's selection ID and hint from the drag
    /// object, and both must be nonzero. Each successful branch clears the return-to-parent so the
    /// card doesn't snap back, plays its own sound and returns early. Every other path falls
    /// through to the released sound at the end.
    /// </summary>
    void EndDragCallback(DragObject dragObject, PointerEventData eventData)
    {
        m_bCurrentlyDragging = false;
		SoundEffects soundeffect = SoundEffects.CardReleased;
		
		// Hide all the action banners
		ActionBannerManager abm = m_TS.gameObject.GetComponent<ActionBannerManager>();
		if (abm != null)
			abm.HideAllActionBanners();
		
        if (eventData != null && eventData.pointerEnter != null)
        {
            ushort zoneId = dragObject.GetDragSelectionID();
            ushort zoneHint = dragObject.GetDragSelectionHint();

            if (zoneId != 0 && zoneHint != 0)
            {
                // The space race drop checks no selectability. When the popup exists, the card is
                // pushed with false and the popup opens. Without it, the card is pushed with true
                // and the code falls through with the TakeAction sound.
                if (zoneHint == SelectionHint.SELECT_SPACE_RACE) // Space Race
                {
					soundeffect = SoundEffects.TakeAction;
                    dragObject.ClearReturnToParent();
                    ActionPopup_SpaceRace spaceRacePopup = m_TS.m_PopupManager.GetPopup(EPopups.SPACE_RACE) as ActionPopup_SpaceRace;
                    if (spaceRacePopup != null)
                    {
                        m_TS.m_GameWorld.PushResolveCard((ECard)m_DefinitionIndex, false);
                        spaceRacePopup.UpdateDisplay(m_TS.GetLocalPlayerIndex(), m_DefinitionIndex, this, 0);
                        m_TS.m_PopupManager.SetPopup(EPopups.SPACE_RACE);
						if (m_TS.GetTutorial() != null)
							m_TS.AdvanceTutorial();
							
						m_TS.m_musicHandler.PlaySoundEffect(soundeffect);
						return; // early out
                    }
                    else
                    {
                        m_TS.m_GameWorld.PushResolveCard((ECard)m_DefinitionIndex, true);
                    }
                }
                else if (zoneHint == SelectionHint.PLAY_SCORING_CARD || zoneHint == 41115) // Scoring Card
                {
                    // A scoring drop acts only if GameOptions still offers that zone with this
                    // hint; otherwise it falls through with the released sound and selects no
                    // cancel option.
                    if (GameOptions.IsSelectableInstanceIDWithHint(zoneId, zoneHint, false))
                    {
                        soundeffect = SoundEffects.ScoreCard;
                        dragObject.ClearReturnToParent();
						
						// An active trap popup is hidden by deactivating its object so that the
						// scoring popup opened below is the one shown.
						if(m_TS.m_PopupManager.GetActivePopup() == EPopups.TRAP)
						{
							ActionPopup_Trap trap = m_TS.m_PopupManager.GetPopup(EPopups.TRAP) as ActionPopup_Trap;
							if(trap != null)
							{
								
								trap.gameObject.SetActive(false);
							}
							
						}
						
                        ActionPopup_Scoring scoringPopup = m_TS.m_PopupManager.GetPopup(EPopups.SCORING) as ActionPopup_Scoring;
                        if (scoringPopup != null)
                        {
                            m_TS.m_GameWorld.PushResolveCard((ECard)m_DefinitionIndex, false);
                            scoringPopup.UpdateDisplay(m_TS.GetLocalPlayerIndex(), m_DefinitionIndex, this, m_TS, false);
                            m_TS.m_PopupManager.SetPopup(EPopups.SCORING);
                            if (m_TS.GetTutorial() != null)
                                m_TS.AdvanceTutorial();
							
							
							m_TS.m_musicHandler.PlaySoundEffect(soundeffect);
							return; // early out
                        }
                        else
                        {
                            m_TS.m_GameWorld.PushResolveCard((ECard)m_DefinitionIndex, true);
                        }

						
                    }
                }
                else if (zoneHint == 41108 
                        || zoneHint == 41114) // Yes/No popup
                {
                    // For these numeric hints a successful selection closes every popup instead of
                    // moving the card.
                    if (GameOptions.SelectOptionByInstanceIDAndHint(zoneId, zoneHint))
                    {
                        soundeffect = SoundEffects.TakeAction;
						dragObject.ClearReturnToParent();
                        m_TS.m_PopupManager.SetPopup(EPopups.NONE);
						
						m_TS.m_musicHandler.PlaySoundEffect(soundeffect);
						return; // early-out
                    }
                }
                else
                {
                    // Any other zone selects its option, and on success the card animates to the
                    // resolving-cards locator. A failed selection only plays the released sound.
                    if (GameOptions.SelectOptionByInstanceIDAndHint(zoneId, zoneHint))
                    {
                        soundeffect = SoundEffects.TakeAction;
                        dragObject.ClearReturnToParent();
                        AnimateObject animateObject = GetComponent<AnimateObject>();
                        if (animateObject != null)
                        {
                            AnimationManager animationMgr = animateObject.GetAnimationManager();
                            if (animationMgr != null)
                            {
                                animationMgr.StartAnimation(animateObject, (int)EAnimateLocator.LOCATOR_RESOLVING_CARDS, 0, (int)EAnimateLocator.LOCATOR_RESOLVING_CARDS, 0, 0);
							}
                        }
						m_TS.m_musicHandler.PlaySoundEffect(soundeffect);
						return; // early out
                    }
                }
            }
            else if (GameOptions.SelectOptionByHint(SelectionHint.CANCEL))
            {
                m_TS.BackupTutorial();
            }
        }
        else if (GameOptions.SelectOptionByHint(SelectionHint.CANCEL))
        {
           m_TS.BackupTutorial();
        }

		m_TS.m_musicHandler.PlaySoundEffect(soundeffect);
    }

    /// <summary>
    /// In icon view, a click opens the yes/no ability popup for the TwilightCardInPlay on this
    /// object or a parent, but only when the icon glow is on and no popup is active or hidden. In
    /// other views a click toggles magnify, and clicks are ignored while a magnify animation runs.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_ICON)
        {
            if(m_bGlowIconActive && m_TS.m_PopupManager != null && !m_TS.m_PopupManager.HasActiveOrHiddenPopup())
            {
                TwilightCardInPlay card = gameObject.GetComponentInParent<TwilightCardInPlay>();
        
                if(card != null)
                {
                    ActionPopup_YesNo popup = m_TS.m_PopupManager.GetPopup(EPopups.YES_NO) as ActionPopup_YesNo;
                    if (popup != null)
                    {
                        popup.UpdateDisplayUseAbility(card);
                        m_TS.m_PopupManager.SetPopup(EPopups.YES_NO);
                    }
                }
            }
        }
        else
        {
            if (m_bMagnifying)
                return;

            if (m_bMagnified)
            {
                Unmagnify(false);
            }
            else
            {
                Magnify(false);
            }
        }

    }

    /// <summary>
    /// Hover only matters in icon view, where it drives MagnifyFromIcon and UnmagnifyFromIcon
    /// through OnHover.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_ICON)
        {
            OnHover(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_ActiveDisplayState == ETwilightCardDisplayState.DISPLAY_ICON)
        {
            OnHover(false);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        return;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        return;
    }

    /// <summary>
    /// Needs m_FullCard and m_HalfCard to exist. MagnifyFromIcon activates the full card, so once
    /// magnified the else branch handles the exit: leaving while magnified starts the unmagnify.
    /// </summary>
    public void OnHover(bool isOver)
    {
        // If we are not currently displayed in full, half or double half height, magnify when hovered
        if (!m_FullCard.activeSelf && !m_HalfCard.activeSelf && (m_DoubleHalfHeight == null || !m_DoubleHalfHeight.activeSelf))
        {
            if (isOver && !m_bMagnified)
            {
                MagnifyFromIcon();
            }
        }
        else // Unmagnify immediately
        {
            if(!isOver && m_bMagnified)
            {
                UnmagnifyFromIcon();
            }
        }
    }

    public void SetTargetScale(float target_scale)
    {
        AnimateObject animateObject = GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            animateObject.SetTargetScale(target_scale);
        }
    }
    
    /// <summary>
    /// Only the full and half views have card-back variants; double-half and icon return the same
    /// object either way, and any other state returns null.
    /// </summary>
    GameObject GetCardDisplay(ETwilightCardDisplayState displayState, bool bCardBackEnabled)
    {
        switch (displayState)
        {
            case ETwilightCardDisplayState.DISPLAY_FULL:
                return bCardBackEnabled ? m_CardBackFullCard : m_FullCard;
            case ETwilightCardDisplayState.DISPLAY_DOUBLEHALF:
                return m_DoubleHalfHeight;
            case ETwilightCardDisplayState.DISPLAY_HALF:
                return bCardBackEnabled ? m_CardBackHalfCard : m_HalfCard;
            case ETwilightCardDisplayState.DISPLAY_ICON:
                return m_Icon;
            default:
                return null;
        }
    }

    /// <summary>
    /// A scale of zero or more sets current and target scale directly. The default of -1 keeps the
    /// on-screen width across a swap. For example, an old view 300 wide at scale 0.5 is 150 on
    /// screen, so a 100-wide new view gets scale 1.5. The old glow and view are hidden unless
    /// reused, the new glow follows m_bGlowActive, and the new view is activated.
    /// </summary>
    void SetActiveDisplay(GameObject card_display, GameObject glow_display, float setCurrentScale = -1.0f)
    {
        AnimateObject animateObject = GetComponent<AnimateObject>();
        if (animateObject != null)
        {
            if (setCurrentScale >= 0.0f)
            {
                animateObject.SetCurrentScale(setCurrentScale);
                animateObject.SetTargetScale(setCurrentScale);
            }
            else if(m_ActiveCardDisplay != null && m_ActiveCardDisplay != card_display)
            {
                // Scale the dest card display to match the width of the src card display
                RectTransform currentDisplayRect = m_ActiveCardDisplay.GetComponent<RectTransform>();
                if (currentDisplayRect != null)
                {
                    float currentWidth = currentDisplayRect.rect.width * animateObject.GetCurrentScale();
                    if(card_display != null)
                    {
                        RectTransform destDisplayRect = card_display.GetComponent<RectTransform>();
                        if(destDisplayRect != null)
                        {
                            float destWidth = destDisplayRect.rect.width;
                            float newScale = currentWidth / destWidth;
                            animateObject.SetCurrentScale(newScale);
                            animateObject.SetTargetScale(newScale);
                        }
                    }
                }
            }

        }

        if (m_ActiveGlowDisplay != null && m_ActiveGlowDisplay != glow_display)
            m_ActiveGlowDisplay.SetActive(false);
        if (m_ActiveCardDisplay != null && m_ActiveCardDisplay != card_display)
            m_ActiveCardDisplay.SetActive(false);

        m_ActiveGlowDisplay = glow_display;
        if (m_ActiveGlowDisplay != null)
            m_ActiveGlowDisplay.SetActive(m_bGlowActive);

        m_ActiveCardDisplay = card_display;
        if (m_ActiveCardDisplay != null)
            m_ActiveCardDisplay.SetActive(true);
    }

    public void ShowFullCard(float setCurrentScale = -1.0f)
    {
        GameObject cardFull = null;
        GameObject cardGlow = null;
        if (m_bShowingCardBack && m_CardBackFullCard != null)
            cardFull = m_CardBackFullCard;
        else
            cardFull = m_FullCard;
        cardGlow = m_CardGlowFull;

        // The full glow is used for the face and the back alike; the state is recorded only after
        // the swap, because SetActiveDisplay compares against the previous view.
        SetActiveDisplay(cardFull, cardGlow, setCurrentScale);
        m_ActiveDisplayState = ETwilightCardDisplayState.DISPLAY_FULL;
    }

    public void ShowHalfCard(float setCurrentScale = -1.0f)
    {
        GameObject cardHalf = null;
        GameObject cardGlow = null;
        if (m_bShowingCardBack && m_CardBackHalfCard != null)
            cardHalf = m_CardBackHalfCard;
        else
            cardHalf = m_HalfCard;
        cardGlow = m_CardGlowHalf;

        SetActiveDisplay(cardHalf, cardGlow, setCurrentScale);
        m_ActiveDisplayState = ETwilightCardDisplayState.DISPLAY_HALF;
    }

    public void ShowDoubleHalfCard(float setCurrentScale = -1.0f)
    {
        // With no double-half view, or with the card back shown, the half view is used, so the
        // recorded state becomes DISPLAY_HALF and not DISPLAY_DOUBLEHALF.
        if (m_DoubleHalfHeight == null || m_bShowingCardBack)
        {
            ShowHalfCard(setCurrentScale);
            return;
        }

        GameObject cardDoubleHalf = m_DoubleHalfHeight;
        GameObject cardGlow = null;

        SetActiveDisplay(cardDoubleHalf, cardGlow, setCurrentScale);
        m_ActiveDisplayState = ETwilightCardDisplayState.DISPLAY_DOUBLEHALF;
    }

    public void ShowIcon(float setCurrentScale = -1.0f)
    {
        GameObject icon = m_Icon;
        GameObject cardGlow = null;

        SetActiveDisplay(icon, cardGlow, setCurrentScale);
        m_ActiveDisplayState = ETwilightCardDisplayState.DISPLAY_ICON;
        // Icons can never be dragged, and they have no card glow. Their separate icon glow is
        // restored from m_bGlowIconActive.
        SetDragType(ETwilightCardDragType.Never);

        if (m_CardGlowIcon != null)
            m_CardGlowIcon.SetActive(m_bGlowIconActive);
    }

    void SetCardDisplayState(ETwilightCardDisplayState displayState, float setCurrentScale = -1.0f)
    {
        // A repeated request for the same state only snaps the scale, and only when a scale of
        // zero or more is given. DISPLAY_NONE and other values match no case and change nothing.
        if (m_ActiveDisplayState != displayState)
        {
            switch (displayState)
            {
                case ETwilightCardDisplayState.DISPLAY_FULL:
                    ShowFullCard(setCurrentScale);
                    break;
                case ETwilightCardDisplayState.DISPLAY_DOUBLEHALF:
                    ShowDoubleHalfCard(setCurrentScale);
                    break;
                case ETwilightCardDisplayState.DISPLAY_HALF:
                    ShowHalfCard(setCurrentScale);
                    break;
                case ETwilightCardDisplayState.DISPLAY_ICON:
                    ShowIcon(setCurrentScale);
                    break;
            }
        }
        else if(setCurrentScale >= 0.0f)
        {
            AnimateObject animateObject = GetComponent<AnimateObject>();
            if (animateObject != null)
            {
                animateObject.SetCurrentScale(setCurrentScale);
                animateObject.SetTargetScale(setCurrentScale);
            }
        }
    }

    /// <summary>
    /// Re-runs the Show method for the current state without a scale, so the face/back swap keeps
    /// the on-screen width. Turning the back on disables dragging. Turning it off does not
    /// re-enable dragging, which then depends on later SetDragType or MakeSelectable calls.
    /// </summary>
    public void DisplayCardBack(bool bCardBackEnabled)
    {
        if (m_bShowingCardBack != bCardBackEnabled)
        {
            m_bShowingCardBack = bCardBackEnabled;
            switch (m_ActiveDisplayState)
            {
                case ETwilightCardDisplayState.DISPLAY_FULL:
                    ShowFullCard();
                    break;
                case ETwilightCardDisplayState.DISPLAY_DOUBLEHALF:
                    ShowDoubleHalfCard();
                    break;
                case ETwilightCardDisplayState.DISPLAY_HALF:
                    ShowHalfCard();
                    break;
                case ETwilightCardDisplayState.DISPLAY_ICON:
                    ShowIcon();
                    break;
            }
            if (m_bShowingCardBack)
            {
                DragObject dragObject = GetComponent<DragObject>();
                if (dragObject != null)
                {
                    dragObject.SetIsDraggable(false);
                }
            }
        }
    }

    public bool IsMagnified()
    {
        return m_bMagnified;
    }

    public bool IsMagnifying()
    {
        return m_bMagnifying;
    }

    /// <summary>
    /// Called from EndAnimationCallback when any magnify or unmagnify animation ends, since both
    /// set m_bMagnifying.
    /// </summary>
    public void FinishMagnify()
    {
        m_bMagnifying = false;
        m_TS.ActivateTutorialElementsMagnify();
    }

    /// <summary>
    /// Ignored while the card back is shown. It records the drag's target scale and puts the drag
    /// object's return placeholder in the card's current parent, sibling slot and position, so
    /// Unmagnify can animate back to the same place. m_bMagnifying is only set if an animation
    /// actually starts.
    /// </summary>
    public void Magnify(bool bTutorialMagnify)
    { 
        if (m_bShowingCardBack)
            return;

        m_TS.m_musicHandler.PlaySoundEffect(SoundEffects.MagnifyCard);

        m_bMagnified = true;

        m_TS.SetMagnifiedCard(this, bTutorialMagnify);

        DragObject dragObject = GetComponent<DragObject>();
        if (dragObject != null)
        {
            m_MagnifiedFromTargetScale = dragObject.GetTargetScale();
            GameObject placeholder = dragObject.GetReturnPlaceholder();
            placeholder.transform.SetParent(transform.parent);
            placeholder.transform.SetSiblingIndex(transform.GetSiblingIndex());
            placeholder.transform.position = transform.position;
        }
        else
        {
            m_MagnifiedFromTargetScale = 1.0f;
        }

        AnimationLocator locator = bTutorialMagnify ? m_TS.m_TutorialMagnifyCardLocator : m_TS.m_MagnifyCardLocator;

        if (locator != null)
        {
            AnimateObject animateObject = GetComponent<AnimateObject>();
            if (animateObject != null)
            {
                AnimationManager animationMgr = animateObject.GetAnimationManager();
                if (animationMgr != null)
                {
                    if (animationMgr.StartAnimationToLocator(animateObject, locator))
                        m_bMagnifying = true;
                }
            }
        }
    }

    public void FinishUnmagnify()
    {
        m_bMagnifying = false;
        m_FullCard.transform.parent = transform;
    }

    /// <summary>
    /// A card magnified for the tutorial ignores non-tutorial unmagnify requests. The card goes to
    /// the animation manager's default layer for the flight back to its placeholder. m_bMagnifying
    /// stays set until EndAnimationCallback calls FinishMagnify.
    /// </summary>
    public void Unmagnify(bool bTutorialUnmagnify, bool bAllowCancelOption = true)
    {
        if (m_TS.m_MagnifiedForTutorial && !bTutorialUnmagnify)
            return;

        m_bMagnifying = true;
        m_bMagnified = false;

        m_TS.m_musicHandler.PlaySoundEffect(SoundEffects.MagnifyCard);

        m_TS.RemoveMagnifiedCard(this, bAllowCancelOption);

        DragObject dragObject = GetComponent<DragObject>();
        if (dragObject != null)
        {
            dragObject.AnimateToReturnPlaceholder();

            AnimationManager animationMgr = dragObject.GetAnimationManager();
            if (animationMgr != null)
            {
                GameObject dragLayer = animationMgr.GetDefaultAnimationLayer();
                if (dragLayer != null)
                    dragObject.transform.SetParent(dragLayer.transform);
            }
        }

        m_MagnifiedFromTargetScale = 1.0f;
    }

    // special code for unmag policy cards, selected from the icon

    public void MagnifyFromIcon()
    {
        m_bMagnifying = true;
        m_bMagnified = true;
        GameObject card = m_FullCard;

        m_MagnifiedFromIconStartScale = m_FullCard.transform.localScale.x;
        // Add a disabled layout element to the full card while it is magnified (removed again in FinishUnmagnifyFromIcon())
        LayoutElement layout = card.AddComponent<LayoutElement>();
        layout.minWidth = GetComponent<LayoutElement>().minWidth;
        layout.minHeight = GetComponent<LayoutElement>().minHeight;
        layout.preferredWidth = GetComponent<LayoutElement>().preferredWidth;
        layout.preferredHeight = GetComponent<LayoutElement>().preferredHeight;
        layout.flexibleWidth = 0;
        layout.flexibleHeight = 0;
        layout.enabled = false;

        DragObject dragObject = card.AddComponent<DragObject>();
        dragObject.SetIsDraggable(false);
        if (dragObject != null)
        {
            m_MagnifiedFromTargetScale = dragObject.GetTargetScale();
            GameObject placeholder = dragObject.GetReturnPlaceholder();
            placeholder.transform.SetParent(transform.parent);
            placeholder.transform.SetSiblingIndex(transform.GetSiblingIndex());
            placeholder.transform.position = transform.position;
        }
        else
        {
            m_MagnifiedFromTargetScale = 1.0f;
        }

        m_MagnifiedFromTargetScale = 0.1f;

        AnimationLocator locator = (m_iconPlayer == EPlayer.USSR) ? m_TS.m_MagnifyCardIconLocatorUSSR : m_TS.m_MagnifyCardIconLocatorUSA;
        if (locator != null)
        {
            m_FullCard.SetActive(true);
            AnimateObject animateObject = card.GetComponent<AnimateObject>();
            if (animateObject != null)
            {
                if (!m_bIconEndCallbackAdded)
                {
                    animateObject.AddOnEndAnimationCallback(EndAnimationCallback);
                    m_bIconEndCallbackAdded = true;
                }
                animateObject.SetCurrentScale(0.1f);
                animateObject.SetTargetScale(0.5f);
                AnimationManager animationMgr = animateObject.GetAnimationManager();
                if (animationMgr == null)
                {
                    animateObject.SetAnimationManager(GetComponent<AnimateObject>().GetAnimationManager());
                    animationMgr = animateObject.GetAnimationManager();
                }
                if (animationMgr != null)
                {
                    if (animationMgr.StartAnimationToLocator(animateObject, locator))
                        m_bMagnifying = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns the full view to its placeholder, shrinking toward the 0.1 stored by
    /// MagnifyFromIcon. The full card's own end callback then sees icon view and not magnified, and
    /// calls FinishUnmagnifyFromIcon.
    /// </summary>
    public void UnmagnifyFromIcon()
    {
        m_bMagnifying = true;
        m_bMagnified = false;

        SetCardDisplayState(ETwilightCardDisplayState.DISPLAY_ICON);

        DragObject dragObject = m_FullCard.GetComponent<DragObject>();
        if (dragObject != null)
        {
            dragObject.AnimateToReturnPlaceholder();

            dragObject.SetTargetScale(m_MagnifiedFromTargetScale);
        }

        m_MagnifiedFromTargetScale = 1.0f;
    }

    // Called when the card has finished it's unmag animation. This is different from the FinishUnmagnify function above - for magging from the player pos in the latest card bar
    // This is used for the unmagned bar items, e.g. the icons for the player cards in the player bar
    public void FinishUnmagnifyFromIcon()
    {
        // Undoes MagnifyFromIcon: it restores the saved scale, removes the added DragObject and
        // LayoutElement, reparents the full view under this object and hides it. Destroy removes
        // the components only at the end of the frame.
        m_bMagnifying = false;
        GameObject card = m_FullCard;

        card.transform.localScale = new Vector3(m_MagnifiedFromIconStartScale, m_MagnifiedFromIconStartScale, 1.0f);
        

        DragObject dragObject = m_FullCard.GetComponent<DragObject>();
        if (dragObject != null)
        {
            Destroy(dragObject);
        }

        LayoutElement layout = m_FullCard.GetComponent<LayoutElement>();
        if (layout != null)
        {
            Destroy(layout);
        }

        card.transform.SetParent(transform);

        card.SetActive(false);
    }
}
