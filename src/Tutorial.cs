// Walks the player through TutorialSteps1. Steps that only script the engine (deck order, setup,
// dice, AI moves that are not waited for) are passed over; the others are shown one at a time.
// StartTutorialGame gives the engine those scripted steps and loads the game.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class Tutorial
{
    // hover targets of the country callout prefab, one per callout type CALLOUT_TARGET_USSR..CALLOUT_TARGET_US
    public static string[] m_TutorialCalloutCountryArrowNames = new string[]
    {
        "HoverTarget01",
        "HoverTarget02",
        "HoverTarget03",
        "HoverTarget04",
        "HoverTarget05",
        "HoverTarget06",
        "HoverTarget07",
        "HoverTarget08",
    };

    // text panel placement by TutorialStep.m_PanelLayout (0: the default centre panel)
    static TutorialPanelLayout[] s_PanelLayouts = new TutorialPanelLayout[]
    {
        null,
        new TutorialPanelLayout(0.5f, 0.5f, 0.5f, 0.5f, 0.0f, 0.0f, 600.0f, 300.0f),      // centre
        new TutorialPanelLayout(0.0f, 0.5f, 0.0f, 0.5f, 300.0f, 0.0f, 500.0f, 250.0f),    // left
        new TutorialPanelLayout(1.0f, 0.5f, 1.0f, 0.5f, -280.0f, 0.0f, 450.0f, 250.0f),   // right, beside a popup
        new TutorialPanelLayout(0.5f, 1.0f, 0.5f, 1.0f, 0.0f, -160.0f, 600.0f, 220.0f),   // top
        new TutorialPanelLayout(0.5f, 0.0f, 0.5f, 0.0f, 0.0f, 260.0f, 600.0f, 220.0f),    // bottom
    };

    private TutorialStep[] m_Steps;
    private int m_CurrentStep;

    // The player is the USA, against the AI as the USSR. The engine takes the set-up and opponent
    // choices, draws the cards and rolls the dice in the order the steps give.
    public static void StartTutorialGame()
    {
        List<TutorialAIStep> setupSteps = new List<TutorialAIStep>();
        List<TutorialAIStep> aiSteps = new List<TutorialAIStep>();
        List<ushort> drawDeckOrder = new List<ushort>();
        List<byte> dieResults = new List<byte>();
        foreach (TutorialStep step in TutorialSteps1.m_TutorialSteps)
        {
            switch (step.m_StepType)
            {
                case TutorialStepType.SetupAction:
                    setupSteps.Add(step.GetAIStep());
                    break;
                case TutorialStepType.OpponentAction:
                    aiSteps.Add(step.GetAIStep());
                    break;
                case TutorialStepType.DrawCardFromDeck:
                    drawDeckOrder.Add((ushort)step.m_SelectionID);
                    break;
                case TutorialStepType.DieRollResult:
                    // the roller's die; a realignment gives the USSR's die then the USA's
                    dieResults.Add((byte)step.m_SelectionHint);
                    if (step.m_SelectionID != 0)
                    {
                        dieResults.Add((byte)step.m_SelectionID);
                    }
                    break;
            }
        }

        GameParameters game = new GameParameters();
        game.additionalCardFlags = 0;
        game.scenario = (int)EGameParameterScenario.STANDARD;
        game.chooseSidesMethod = (int)EChooseSidesMethod.CREATORUSSR;
        game.additionalInfluence = 0;

        ProfileManager.OfflineProfileEntry profile = GameObject.Find("/ScreenManager").GetComponent<ProfileManager>().GetCurrentProfile();

        AppPlayerData[] appPlayerDataArray = new AppPlayerData[2];
        appPlayerDataArray[0].name = "AI Player";
        appPlayerDataArray[0].id = 123;
        appPlayerDataArray[0].playerType = 2;
        appPlayerDataArray[0].userAvatars = new ushort[] { 1, 2 };
        appPlayerDataArray[0].userRatings = new ushort[2];
        appPlayerDataArray[1].name = profile.name;
        appPlayerDataArray[1].id = 456;
        appPlayerDataArray[1].playerType = 0;
        appPlayerDataArray[1].userAvatars = new ushort[] { (ushort)profile.avatarIndex_USSR, (ushort)profile.avatarIndex_USA };
        appPlayerDataArray[1].userRatings = new ushort[2];

        // the tutorial is not saved
        ScreenTransitions.s_shortFilename = String.Empty;
        ScreenTransitions.s_fullFilename = String.Empty;

        GCHandle gameHandle = GCHandle.Alloc(game, GCHandleType.Pinned);
        TwilightLib.StartTutorial(gameHandle.AddrOfPinnedObject(), 2, appPlayerDataArray, (uint)new System.Random().Next(),
                                  setupSteps.Count, setupSteps.ToArray(), aiSteps.Count, aiSteps.ToArray(),
                                  drawDeckOrder.Count, drawDeckOrder.ToArray(), dieResults.Count, dieResults.ToArray());
        gameHandle.Free();

        ScreenManager.instance.LoadIntoGameScreen();
    }

    public Tutorial()
    {
        m_Steps = TutorialSteps1.m_TutorialSteps;
        m_CurrentStep = 0;
    }

    public void Start()
    {
        m_CurrentStep = FindShownStep(0, 1);
    }

    public bool IsCompleted()
    {
        return m_CurrentStep >= m_Steps.Length;
    }

    public TutorialStep GetCurrentStep()
    {
        return IsCompleted() ? null : m_Steps[m_CurrentStep];
    }

    public void Advance()
    {
        if (!IsCompleted())
        {
            m_CurrentStep = FindShownStep(m_CurrentStep + 1, 1);
        }
    }

    // back to the step before (the player cancelled the selection that advanced it)
    public void Backup()
    {
        int previous = FindShownStep(m_CurrentStep - 1, -1);
        if (previous >= 0)
        {
            m_CurrentStep = previous;
        }
    }

    public TutorialPanelLayout GetTutorialPanelLayout()
    {
        TutorialStep step = GetCurrentStep();
        if (step == null || step.m_PanelLayout < 0 || step.m_PanelLayout >= s_PanelLayouts.Length)
        {
            return null;
        }
        return s_PanelLayouts[step.m_PanelLayout];
    }

    // only the option the step asks for stays selectable; none while the player reads or waits
    public void UpdateGameOptions()
    {
        TutorialStep step = GetCurrentStep();
        if (step == null)
        {
            GameOptions.UnhideAllOptions();
        }
        else if (step.m_StepType == TutorialStepType.UserAction)
        {
            GameOptions.HideAllOtherOptions(step.m_SelectionHint, (ushort)step.m_SelectionID);
        }
        else
        {
            GameOptions.HideAllOptions();
        }
    }

    private bool IsShownStep(TutorialStep step)
    {
        switch (step.m_StepType)
        {
            case TutorialStepType.UserAction:
            case TutorialStepType.TextPopup:
            case TutorialStepType.Wait:
                return true;
            case TutorialStepType.OpponentAction:
                return step.IsWaitForAIAction();
            default:
                return false;
        }
    }

    private int FindShownStep(int index, int direction)
    {
        while (index >= 0 && index < m_Steps.Length && !IsShownStep(m_Steps[index]))
        {
            index += direction;
        }
        return (direction > 0 && index < 0) ? 0 : index;
    }
}
