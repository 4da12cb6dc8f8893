using System.Collections.Generic;

// One step of the scripted tutorial (data in TutorialSteps1/2). The low bits of m_StepFlags are
// button flags for the popup that is up (see EPopupTutorialFlags); the constants below are the step's own.
public class TutorialStep
{
    public const uint CLOSE_TEXT_POPUP = 8u;                  // confirming the text closes the popup that is up
    public const uint WAIT_FOR_AI_ACTION = 4096u;             // OpponentAction: wait until the AI took this option
    public const uint WAIT_FOR_POPUP = 16384u;                // Wait: popup m_SelectionHint opens or popup m_SelectionID closes
    public const uint WAIT_FOR_ENABLED_OPTION = 32768u;       // Wait: until the player has options again
    public const uint WAIT_FOR_MOVE_TO_COMPLETE = 65536u;     // Wait: an animation to locator m_SelectionHint (instance m_SelectionID) ended
    public const uint CANNOT_ADVANCE_MANUALLY = 262144u;      // no confirm button
    public const uint PAUSE_SIMULATION = 524288u;
    public const uint MAGNIFY_SELECTED_CARD = 1048576u;       // shows card m_SelectionID in close-up
    public const uint UNMAGNIFY_SELECTED_CARD = 2097152u;
    public const uint AUTO_ANIMATE_TO_REGION = 4194304u;      // map to region m_AutoAnimateRegionMap
    public const uint AUTO_ANIMATE_TO_ZOOM_OUT = 8388608u;
    public const uint TEXT_POPUP_CONTROLS = 16777216u;        // text in the controls panel
    public const uint TEXT_POPUP_BATTLEGROUND = 33554432u;    // text in the battleground panel

    public TutorialStepType m_StepType;
    public uint m_StepFlags;
    public ushort m_SelectionHint;
    public int m_SelectionID;
    public int m_SelectionData;
    public string m_TutorialText;
    public int m_PanelLayout;
    public int m_AutoAnimateRegionMap;
    public List<TutorialCallout> m_Callouts;

    public TutorialStep(TutorialStepType stepType, uint stepFlags, int selectionHint, int selectionID, int selectionData, string tutorialText, int panelLayout, int autoAnimateRegionMap, TutorialCallout[] callouts = null)
    {
        m_StepType = stepType;
        m_StepFlags = stepFlags;
        m_SelectionHint = (ushort)selectionHint;
        m_SelectionID = selectionID;
        m_SelectionData = selectionData;
        m_TutorialText = tutorialText;
        m_PanelLayout = panelLayout;
        m_AutoAnimateRegionMap = autoAnimateRegionMap;
        m_Callouts = (callouts != null) ? new List<TutorialCallout>(callouts) : null;
    }

    public bool IsWaitForAIAction()
    {
        return (m_StepFlags & WAIT_FOR_AI_ACTION) != 0;
    }

    // the choice the engine makes for a SetupAction or OpponentAction step
    public TutorialAIStep GetAIStep()
    {
        TutorialAIStep aiStep = new TutorialAIStep();
        aiStep.selectionHint = m_SelectionHint;
        aiStep.selectionID = (ushort)m_SelectionID;
        aiStep.data = (uint)m_SelectionData;
        return aiStep;
    }
}
