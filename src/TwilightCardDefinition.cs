/**
 * Description(): Contains all the data definitions
 * for a Twilight Card. Includes cardType and Faction.
**/
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Sequential layout keeps the fields in declaration order when an instance is marshaled to
/// unmanaged code.
/// </summary>
[StructLayout( LayoutKind.Sequential )]
public class TwilightCardDefinition
{
    // Enums
    public enum ECardFaction
    {
        /// <summary>
        /// NONE is the first member, so it equals 0 and is the value an unassigned faction field
        /// holds.
        /// </summary>
        E_CARDFACTION_NONE,
        E_CARDFACTION_USSR,
        E_CARDFACTION_USA,
        E_CARDFACTION_NEUTRAL,
    };

    public enum ECardType
    {
        /// <summary>
        /// NONE is likewise 0, the default card type.
        /// </summary>
        E_CARDTYPE_NONE,
        E_CARDTYPE_SCORING,
        E_CARDTYPE_EVENT,
        E_CARDTYPE_CRISIS,
        E_CARDTYPE_STATECRAFT,
    };
    // Public Variables
    public string Name;
    public string PrefabNumber;
    public ECardType CardType;
    public ECardFaction Faction;
    public int OperationsPoints;

    // Constructors
    public TwilightCardDefinition(string name, string prefabNumber, ECardType cardType, ECardFaction faction, int opPoints)
    {
        // Each argument is stored as given with no checks, so null strings or negative points pass
        // straight through.
        Name = name;
        PrefabNumber = prefabNumber;
        CardType = cardType;
        Faction = faction;
        OperationsPoints = opPoints;
    }
}
