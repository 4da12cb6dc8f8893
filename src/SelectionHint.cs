/// <summary>
/// Holds ushort codes that name the kind of selection or prompt a choice refers to, as plain
/// constants with no behaviour. Every value lies between 0xA000 and 0xA0FF. The upper nibble of the
/// low byte groups related codes, such as 0xA03x for the influence codes and 0xA05x for the coup
/// codes, and the lower nibble numbers the members within a group.
/// </summary>
public class SelectionHint
{
    /// <summary>
    /// NONE is 0xA000 rather than zero, so a zeroed value matches no code in this class.
    /// </summary>
    public const ushort NONE = 0xA000; 
    public const ushort CANCEL = 0xA001;
    public const ushort END_TURN = 0xA002;

    public const ushort PLAY_EVENT_CARD = 0xA010;
    public const ushort PLAY_SCORING_CARD = 0xA011;
    public const ushort PLAY_EVENT_CARD_OPPONENT = 0xA012;
    public const ushort PLAY_EVENT_CARD_REVEALED = 0xA013;
    public const ushort PLAY_EVENT_CARD_INTERVENTION = 0xA014;    

    public const ushort SELECT_HEADLINE_EVENT = 0xA020;
    public const ushort SELECT_PLAY_EVENT = 0xA021;
    public const ushort SELECT_RESOLVE_OPPONENT_EVENT = 0xA022;
    public const ushort SELECT_CARD_TO_GIVE = 0xA023;
    public const ushort ADD_CARD_TO_HAND = 0xA024;

    public const ushort SELECT_OPERATIONS_INFLUENCE = 0xA030;
    public const ushort OPERATIONS_INFLUENCE_COUNTRY = 0xA031;
    public const ushort PLACE_INFLUENCE_COUNTRY = 0xA032;
    public const ushort REMOVE_OPPONENT_INFLUENCE_COUNTRY = 0xA033;
    public const ushort RELOCATE_INFLUENCE_FROM_COUNTRY = 0xA034;
    public const ushort RELOCATE_INFLUENCE_TO_COUNTRY = 0xA035;
    public const ushort MATCH_INFLUENCE_COUNTRY = 0xA036;
    public const ushort DOUBLE_INFLUENCE_COUNTRY = 0xA037;
    public const ushort REMOVE_OWN_INFLUENCE_COUNTRY = 0xA038;
    
    public const ushort SELECT_OPERATIONS_REALIGNMENT = 0xA040;
    public const ushort SELECT_REALIGNMENT_COUNTRY = 0xA041;
    
    public const ushort SELECT_OPERATIONS_COUP = 0xA050;
    public const ushort SELECT_COUP_COUNTRY = 0xA051;
    public const ushort SELECT_WAR_COUNTRY = 0xA052;
    public const ushort SELECT_COUP_ACCEPT = 0xA053;
    public const ushort SELECT_COUP_REROLL = 0xA054;

    public const ushort SELECT_SPACE_RACE = 0xA060;

    /// <summary>
    /// In each name the lower nibble equals the DEFCON level, so SELECT_DEFCON_3 is 0xA073; no code
    /// is defined at 0xA070.
    /// </summary>
    public const ushort SELECT_DEFCON_1 = 0xA071;
    public const ushort SELECT_DEFCON_2 = 0xA072;
    public const ushort SELECT_DEFCON_3 = 0xA073;
    public const ushort SELECT_DEFCON_4 = 0xA074;
    public const ushort SELECT_DEFCON_5 = 0xA075;

    /// <summary>
    /// SELECT_REGION is the group base at 0xA080, and the six named regions follow it as 0xA081 to
    /// 0xA086.
    /// </summary>
    public const ushort SELECT_REGION = 0xA080;
    public const ushort SELECT_REGION_EUROPE = 0xA081;
    public const ushort SELECT_REGION_ASIA = 0xA082;
    public const ushort SELECT_REGION_MIDDLE_EAST = 0xA083;
    public const ushort SELECT_REGION_AFRICA = 0xA084;
    public const ushort SELECT_REGION_CENTRAL_AMERICA = 0xA085;
    public const ushort SELECT_REGION_SOUTH_AMERICA = 0xA086;

    public const ushort PUT_DISCARD_IN_HAND = 0xA090;
    public const ushort DISCARD_CARD_FROM_HAND = 0xA091;
    public const ushort DISCARD_CARD_FROM_OPP_HAND = 0xA092;
    public const ushort DISCARD_CARD_FROM_DRAW_PILE = 0xA093;
    public const ushort DISCARD_CARD_FOR_TRAP = 0xA094;
    
    /// <summary>
    /// These trap codes start at 0xA09A, so 0xA095 to 0xA099 are not defined, and TRAP_INTERFACE
    /// takes the top of the group at 0xA09F.
    /// </summary>
    public const ushort DISCARD_CARD_FOR_TRAP_NEW = 0xA09A;
    public const ushort PLAY_SCORING_CARD_FOR_TRAP = 0xA09B;
    public const ushort SKIP_ACTION_ROUND_FOR_TRAP = 0xA09C;
    public const ushort TRAP_INTERFACE = 0xA09F;

    public const ushort CHOOSE_EFFECT = 0xA0A0;

    public const ushort COPY_EFFECT = 0xA0A1;
    
    public const ushort USE_ABILITY = 0xA0AA;
    
    public const ushort SELECT_BIDFORSIDES = 0xA0B0;
    public const ushort SELECT_STATECRAFT_CARD = 0xA0B2;
    
    /// <summary>
    /// YES and NO differ only in the lowest bit: 0xA0F0 and 0xA0F1.
    /// </summary>
    public const ushort YES = 0xA0F0;
    public const ushort NO = 0xA0F1;    


    public const ushort SPECIAL_CARD_INTERFACE = 0xA0FF;
    
}
