/*
 * Whether the AI player is thinking (1) and how far it got (0..100).
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct GamePlayerAIState
{
    public int isAIThinking;
    public int aiThinkingPercentage;
}
