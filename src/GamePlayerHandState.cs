/*
 * A player's hand size and China card (1 = held face up / face down).
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public struct GamePlayerHandState
{
    public int handCardCount;
    public int chinaCardFaceUp;
    public int chinaCardFaceDown;
}
