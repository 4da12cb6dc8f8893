// Animation locator ids: AnimationManager locators and TwilightLib's animation source/destination locations
public enum EAnimateLocator
{
    LOCATOR_HAND = 0,
    LOCATOR_DRAW_PILE = 1,
    LOCATOR_DISCARD_TRAY = 2,
    LOCATOR_REMOVED_TRAY = 3,
    LOCATOR_HEADLINE = 4,
    LOCATOR_CARDS_IN_PLAY = 5,
    LOCATOR_RESOLVING_CARDS = 6,
    LOCATOR_REVEALED_CARD = 7,
    LOCATOR_CARD_ANIMATION = 8,
    LOCATOR_CARD_DISCARD = 9,
    LOCATOR_VICTORY_POINTS = 10,
    LOCATOR_COUNTRY = 11,
    INPLAY_EVENT_ICON = 12,
}
