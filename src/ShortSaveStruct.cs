/*
 * Summary of a game: the header of an offline save (BinaryFormatter) and the record of TwilightLib's game lists.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Sequential layout marshals the fields in declared order with Ansi strings, so field order and
/// types must not change. Serializable lets BinaryFormatter write the struct as an offline save
/// header.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
public struct ShortSaveStruct
{
    public const int PLAYER_SIDE_USSR = (int)UIP_GameSlot.PlayerSide.E_PLAYERSIDE_USSR;
    public const int PLAYER_SIDE_US = (int)UIP_GameSlot.PlayerSide.E_PLAYERSIDE_US;
    public const int CHOOSE_SIDES_RANDOMIZE = (int)EChooseSidesMethod.RANDOM;

    /// <summary>
    /// ByValTStr with SizeConst 8 is an inline buffer of 8 chars that includes the terminator. At
    /// most 7 characters survive marshalling.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
    public string bellevoHeader;
    public int saveFileVersionNumber;
    public int gameID;
    public int gameState;               // UIP_GameSlot.ENetworkGameState
    public int scenario;
    public int useOptionalCards;        // bits EAdditionalCardFlags
    public int chooseSidesMethod;
    public int additionalInfluence;
    public int roundNumber;
    /// <summary>
    /// For example, 3 means both players must decide.
    /// </summary>
    public int decisionPlayerFlags;     // bit 0 player 1, bit 1 player 2 must decide
    public int currentTurnPlayerIndex;
    /// <summary>
    /// For example, 2 required and 1 ready packs to 0x20001 (131073).
    /// </summary>
    public int packedPlayerCount;       // (required << 16) | ready
    public int updateTime;
    public int worldDataVersion;
    public int savedDataSize;
    public int player1ID;
    public int player2ID;
    public int player1Side;             // UIP_GameSlot.PlayerSide
    public int player2Side;
    public int player1State;
    public int player2State;
    public int player1Rating;
    public int player2Rating;
    public uint player1Timer;
    public uint player2Timer;
    public ushort player1Avatar0;
    public ushort player1Avatar1;
    public ushort player2Avatar0;
    public ushort player2Avatar1;
    /// <summary>
    /// Marshalling truncates names to 31 characters.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string player1Name;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
    public string player2Name;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
    public string bellevoFooter;
}
