// Bits of TutorialStep.m_StepFlags read by ActionPopup_SpaceRace (the same bits the other popups test)
public enum eHintsPanelFlags : uint
{
    HintsFlag_NoButtons = 16u,
    HintsFlag_NoContinue = 32u,
    HintsFlag_NoRoll = 128u,
    HintsFlag_ForceOK = 512u,
    HintsFlag_ForceContinue = 2048u,
}
