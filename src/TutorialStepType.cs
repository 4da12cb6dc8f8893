public enum TutorialStepType
{
    TextPopup,
    Wait,
    SetupAction,
    UserAction,
    OpponentAction,
    DrawCardFromDeck,
    DieRollResult,
}
