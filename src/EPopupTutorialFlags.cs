// Bits of TutorialStep.m_StepFlags read by ActionPopup_Realignment (the same bits the other popups test)
public enum EPopupTutorialFlags : uint
{
    Realignment_CancelBTN_HIDE = 16u,
    Realignment_CheckResultBtn_HIDE = 32u,
    Realignment_RollBTN_HIDE = 128u,
    Realignment_RollBTN_SHOW = 2048u,
}
