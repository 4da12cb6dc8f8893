/*
 * One option of TwilightLib's option list (GameOptionsListener callback).
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct GameOption
{
    public ushort selectionHint;
    public ushort selectionID;
    public byte isHidden;
    public uint selectionData;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
    public string optionText;
}
