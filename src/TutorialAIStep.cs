/*
 * One scripted set-up or opponent choice given to TwilightLib.StartTutorial.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct TutorialAIStep
{
    public ushort selectionHint;
    public ushort selectionID;
    public uint data;
}
