/*
 * Builds one static table of card definitions and answers lookups against it by array position or
 * by prefab number. CreateDefinitions fills the shared m_Definitions array, and GetCardDefinition,
 * GetCardName and GetCardIndexFromPrefabName only read it, so CreateDefinitions must run before
 * any of them. A card's position in that array is its numeric identity. DOCUMENT_CARD_ID_RANGE
 * turns that position into an instance id by adding a fixed offset. Out-of-range positions and
 * unknown prefab numbers come back as null, an empty string or -1 rather than throwing.
 */
using UnityEngine;

/// <summary>
/// All the data and behaviour used here is static, so the lookups never depend on a particular
/// component instance being in a scene. The class is a MonoBehaviour, but the table lives at type
/// level and is shared by every caller in the running program.
/// </summary>
public class TwilightCardDefinitions : MonoBehaviour
{
    /// <summary>
    /// This empty constructor sets nothing up. The table is built only by the static
    /// CreateDefinitions, so constructing or adding this component does not fill m_Definitions.
    /// </summary>
    public TwilightCardDefinitions()
	{

	}

    /// <summary>
    /// Replaces m_Definitions with a fresh 147-entry array, so calling it again swaps the table and
    /// leaves earlier-fetched entries as separate objects. Index 0 is the cardback, and 1 to 110
    /// follow the three-digit prefab strings. The ten unnamed NONE entries hold 111 to 120, which
    /// makes the P-series start at 121 (Pn lands at 120 + n, so P020 is 140). The crisis entries
    /// fill 141 to 146. Their codes do not follow position: "CC05" sits at 141 and "CC01" at 146.
    /// Inserting or removing any entry shifts every later index.
    /// </summary>
    public static void CreateDefinitions()
    {
	    //The index in here is very important
	    //It defines what NUMERICAL value each card will have for network functions and AI functions
	    m_Definitions = new TwilightCardDefinition[] {
		    new TwilightCardDefinition("Cardback", "000", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("Asia Scoring", "001", TwilightCardDefinition.ECardType.E_CARDTYPE_SCORING, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("Europe Scoring", "002", TwilightCardDefinition.ECardType.E_CARDTYPE_SCORING, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("Mideast Scoring", "003", TwilightCardDefinition.ECardType.E_CARDTYPE_SCORING, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),

		    new TwilightCardDefinition("Duck and Cover", "004", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("Five Year Plan", "005", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("The China Card", "006", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 4),
		    new TwilightCardDefinition("Socialist Governments", "007", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("Fidel*", "008", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Vietnam Revolts*", "009", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Blockade*", "010", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 1),
		    new TwilightCardDefinition("Korean War*", "011", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Romanian Abdication*", "012", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 1),
		    new TwilightCardDefinition("Arab-Israeli War", "013", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("COMECON*", "014", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("Nasser*", "015", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 1),
		    new TwilightCardDefinition("Warsaw Pact Formed*", "016", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("De Gaulle Leads France*", "017", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("Captured Nazi Scientist*", "018", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 1),
		    new TwilightCardDefinition("Truman Doctrine*", "019", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 1),
		    new TwilightCardDefinition("Olympic Games", "020", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 2),
		    new TwilightCardDefinition("NATO*", "021", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 4),
		    new TwilightCardDefinition("Independent Reds*", "022", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Marshall Plan*", "023", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 4),
		    new TwilightCardDefinition("Indo-Pakistani War", "024", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 2),
		    new TwilightCardDefinition("Containment*", "025", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("CIA Created*", "026", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 1),
		    new TwilightCardDefinition("US/Japan Mutual Defense Pact*", "027", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 4),
		    new TwilightCardDefinition("Suez Crisis*", "028", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("East European Unrest", "029", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("Decolonization", "030", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Red Scare/Purge", "031", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 4),
		    new TwilightCardDefinition("UN Intervention", "032", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 1),
		    new TwilightCardDefinition("De-Stalinization*", "033", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("Nuclear Test Ban", "034", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 4),
		    new TwilightCardDefinition("Formosan Resolution*", "035", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Brush War", "036", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 3),
		    new TwilightCardDefinition("Central America Scoring", "037", TwilightCardDefinition.ECardType.E_CARDTYPE_SCORING, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("Southeast Asia Scoring*", "038", TwilightCardDefinition.ECardType.E_CARDTYPE_SCORING, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("Arms Race", "039", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 3),
		    new TwilightCardDefinition("Cuban Missile Crisis*", "040", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 3),
		    new TwilightCardDefinition("Nuclear Subs*", "041", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Quagmire*", "042", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("SALT Negotiations*", "043", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 3),
		    new TwilightCardDefinition("Bear Trap*", "044", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("Summit", "045", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 1),
		    new TwilightCardDefinition("How I Learned To Stop Worrying*", "046", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 2),
		    new TwilightCardDefinition("Junta", "047", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 2),
		    new TwilightCardDefinition("Kitchen Debates*", "048", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 1),
		    new TwilightCardDefinition("Missile Envy", "049", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 2),
		    new TwilightCardDefinition("\"We Will Bury You\"*", "050", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 4),
		    new TwilightCardDefinition("Brezhnev Doctrine*", "051", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("Portuguese Empire Crumbles*", "052", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("South African Unrest", "053", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Allende*", "054", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 1),
		    new TwilightCardDefinition("Willy Brandt*", "055", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Muslim Revolution", "056", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 4),
		    new TwilightCardDefinition("ABM Treaty", "057", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 4),
		    new TwilightCardDefinition("Cultural Revolution*", "058", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("Flower Power*", "059", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 4),
		    new TwilightCardDefinition("U2 Incident*", "060", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("OPEC", "061", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("\"Lone Gunman\"*", "062", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 1),
		    new TwilightCardDefinition("Colonial Rear Guards", "063", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Panama Canal Returned*", "064", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 1),
		    new TwilightCardDefinition("Camp David Accords*", "065", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Puppet Governments*", "066", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Grain Sales To Soviets", "067", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("John Paul II Elected Pope*", "068", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Latin American Death Squads", "069", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 2),
		    new TwilightCardDefinition("OAS Founded", "070", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 1),
		    new TwilightCardDefinition("Nixon Plays The China Card*", "071", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Sadat Expels Soviets*", "072", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 1),
		    new TwilightCardDefinition("Shuttle Diplomacy", "073", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("The Voice of America", "074", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Liberation Theology", "075", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Ussuri River Skirmish*", "076", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("\"Ask Not What Your Country...\"*", "077", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("Alliance For Progress*", "078", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("Africa Scoring", "079", TwilightCardDefinition.ECardType.E_CARDTYPE_SCORING, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("\"One Small Step...\"", "080", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 2),
		    new TwilightCardDefinition("South America Scoring", "081", TwilightCardDefinition.ECardType.E_CARDTYPE_SCORING, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("Iranian Hostage Crisis*", "082", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("The Iron Lady*", "083", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("Reagan Bombs Libya*", "084", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Star Wars*", "085", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("North Sea Oil*", "086", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("The Reformer*", "087", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("Marine Barracks Bombing*", "088", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Soviets Shoot Down KAL-007*", "089", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 4),
		    new TwilightCardDefinition("Glasnost*", "090", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 4),
		    new TwilightCardDefinition("Ortega Elected in Nicaragua*", "091", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Terrorism", "092", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 2),
		    new TwilightCardDefinition("Iran-Contra Scandal*", "093", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Chernobyl*", "094", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("Latin American Debt Crisis", "095", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Tear Down This Wall*", "096", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("\"An Evil Empire\"*", "097", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("Aldrich Ames Remix*", "098", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("Pershing II Deployed*", "099", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("Wargames*", "100", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 4),
		    new TwilightCardDefinition("Solidarity*", "101", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Iran-Iraq War*", "102", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 2),
		    new TwilightCardDefinition("Defectors", "103", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("The Cambridge Five", "104", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Special Relationship", "105", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("NORAD*", "106", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("Che", "107", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 3),
		    new TwilightCardDefinition("Our Man in Tehran*", "108", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Yuri and Samantha*", "109", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("AWACS Sale To Saudis*", "110", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),

		    new TwilightCardDefinition("", "111", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("", "112", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("", "113", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("", "114", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("", "115", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("", "116", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("", "117", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("", "118", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("", "119", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("", "120", TwilightCardDefinition.ECardType.E_CARDTYPE_NONE, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),

		    new TwilightCardDefinition("Non-Aligned Movement", "P001", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 1),
		    new TwilightCardDefinition("Mobutu Sese Seko", "P002", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("Berlin Wall", "P003", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Stanislav Petrov", "P004", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NEUTRAL, 3),
		    new TwilightCardDefinition("Kremlin Flu", "P005", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),
		    new TwilightCardDefinition("First Lightning", "P006", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 2),
		    new TwilightCardDefinition("Who Lost China", "P007", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 1),
		    new TwilightCardDefinition("Don't Wait for the Translation", "P008", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 3),
		    new TwilightCardDefinition("Andropov", "P009", TwilightCardDefinition.ECardType.E_CARDTYPE_STATECRAFT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 0),
		    new TwilightCardDefinition("Khrushchev", "P010", TwilightCardDefinition.ECardType.E_CARDTYPE_STATECRAFT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 0),
		    new TwilightCardDefinition("Molotov", "P011", TwilightCardDefinition.ECardType.E_CARDTYPE_STATECRAFT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 0),
		    new TwilightCardDefinition("Beria", "P012", TwilightCardDefinition.ECardType.E_CARDTYPE_STATECRAFT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 0),
		    new TwilightCardDefinition("Dummy Card - USSR", "P013", TwilightCardDefinition.ECardType.E_CARDTYPE_STATECRAFT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USSR, 0),
		    new TwilightCardDefinition("Kennan", "P014", TwilightCardDefinition.ECardType.E_CARDTYPE_STATECRAFT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 0),
		    new TwilightCardDefinition("Acheson", "P015", TwilightCardDefinition.ECardType.E_CARDTYPE_STATECRAFT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 0),
		    new TwilightCardDefinition("Marshall", "P016", TwilightCardDefinition.ECardType.E_CARDTYPE_STATECRAFT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 0),
		    new TwilightCardDefinition("Dulles", "P017", TwilightCardDefinition.ECardType.E_CARDTYPE_STATECRAFT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 0),
		    new TwilightCardDefinition("Dummy Card - USA", "P018", TwilightCardDefinition.ECardType.E_CARDTYPE_STATECRAFT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 0),
		    new TwilightCardDefinition("Europe Scoring - Allied Berlin", "P019", TwilightCardDefinition.ECardType.E_CARDTYPE_SCORING, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("Nationalist China", "P020", TwilightCardDefinition.ECardType.E_CARDTYPE_EVENT, TwilightCardDefinition.ECardFaction.E_CARDFACTION_USA, 2),

		    //NOTE: Please keep crisis cards together and in order as they will be continuously filled in on deal
		    new TwilightCardDefinition("VE Day",                    "CC05", TwilightCardDefinition.ECardType.E_CARDTYPE_CRISIS, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("Yalta and Potsdam",         "CC02", TwilightCardDefinition.ECardType.E_CARDTYPE_CRISIS, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("1945 UK Election",          "CC03", TwilightCardDefinition.ECardType.E_CARDTYPE_CRISIS, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("Israel",                    "CC04", TwilightCardDefinition.ECardType.E_CARDTYPE_CRISIS, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("VJ Day",                    "CC06", TwilightCardDefinition.ECardType.E_CARDTYPE_CRISIS, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0),
		    new TwilightCardDefinition("Chinese Civil War",         "CC01", TwilightCardDefinition.ECardType.E_CARDTYPE_CRISIS, TwilightCardDefinition.ECardFaction.E_CARDFACTION_NONE, 0)
	    };
    }

	/// <summary>
	/// Maps a numeric card index back to its definition object. This is the reverse of
	/// GetCardIndexFromPrefabName, and callers can chain the two. For example, index 121 gives the
	/// "Non-Aligned Movement" entry and index 146 gives "Chinese Civil War".
	/// </summary>
	public static TwilightCardDefinition GetCardDefinition(int definitionIndex)
	{
		// Any index below 0 or at or above the array length is rejected, so 147 or the -1 from a
		// failed prefab lookup yields null. Reading Length throws NullReferenceException if
		// CreateDefinitions has not run yet, because the array is still null then.
		if (definitionIndex < 0 || definitionIndex >= m_Definitions.Length)
			return null;

		// The element is returned by reference, since the method can return null and the type is
		// therefore a class. Every caller asking for the same index gets the same shared object
		// until CreateDefinitions rebuilds the array.
		return m_Definitions[definitionIndex];
	}


    /// <summary>
    /// Returns only the display name for an index, using the same bounds rule as GetCardDefinition.
    /// Index 0 gives "Cardback" and index 6 gives "The China Card".
    /// </summary>
    public static string GetCardName(int definitionIndex)
	{
		// Out-of-range input yields string.Empty instead of null, so callers can use the result
		// directly as text. The empty string is not a reliable "not found" marker, because the
		// valid placeholder indices 111 to 120 also carry empty names.
		if (definitionIndex < 0 || definitionIndex >= m_Definitions.Length)
			return string.Empty;

		// No null check is made on the element. After CreateDefinitions every slot holds a
		// constructed definition, including the blank placeholders, so only an unbuilt table can
		// fail here.
		return m_Definitions[definitionIndex].Name;
	}

	/// <summary>
	/// Finds the array position of the entry whose prefab number equals the given string. This is
	/// how a prefab label becomes the numeric index used by the other lookups and by
	/// DOCUMENT_CARD_ID_RANGE. For example, the entry built with "P003" sits at index 123, and the
	/// entry built with "CC01" sits at 146.
	/// </summary>
	public static int GetCardIndexFromPrefabName(string prefabName)
	{
		// Linear scan over all 147 entries on every call, with no cache or dictionary. Lookup cost
		// grows with the table size, and like the other lookups it throws if the array has not
		// been created.
		for (int i = 0; i < m_Definitions.Length; ++i)
		{
			// The first matching entry wins. Each prefab string in the table appears once, so at
			// most one entry can match. The comparison is exact text equality, so "p003", "3" or
			// "003 " will not match "P003" or "003".
			if (m_Definitions[i].PrefabNumber == prefabName)
				return i;
		}

		// -1 signals that no entry matched, including for a null or empty prefabName. Passing this
		// -1 straight into GetCardDefinition or GetCardName gives null or an empty string rather
		// than an exception, because both reject negative indices.
		return -1;
	}

	/// <summary>
	/// The single table read by every static method in this class. It stays null until
	/// CreateDefinitions assigns it. Each call to CreateDefinitions replaces the whole array rather
	/// than editing it, and the array index is the card's numeric value.
	/// </summary>
	private static TwilightCardDefinition[] m_Definitions;

	/// <summary>
	/// To go the other way, subtract this offset from an instance id to get the definition index.
	/// For example, index 6 ("The China Card") becomes id 106, and the last crisis entry at index
	/// 146 becomes id 246. With the current table, ids therefore span 100 to 246.
	/// </summary>
	public const int DOCUMENT_CARD_ID_RANGE = 100;	// card instance id = DOCUMENT_CARD_ID_RANGE + definition index
}
