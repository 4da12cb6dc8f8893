/*
 * Builds a static table of map-country definitions and binds each entry to a widget already placed
 * in the scene, then keeps that widget's stability, battleground marker and two influence counts
 * in step with its on-screen displays. CreateDefinitions must fill the table first. Create then
 * finds a widget by a path built from its region and prefab name, renames it to the country name
 * and links its neighbours. CreateTemporaryCountry clones an already-renamed widget as a copy that
 * cannot be clicked. Hovering a widget lights its neighbours' adjacency glow, and SelectCountry
 * sends a click either to a tutorial action popup or to the game's option selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



/// <summary>
/// One component per country widget: the static members build and read the shared definition table,
/// and the instance members hold that widget's game values and display references.
/// </summary>
public class Country : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// Shared by every widget and indexed by definition index; it stays null until
	/// CreateDefinitions runs, so every static lookup below needs that call to have happened first,
	/// or reading the array throws a NullReferenceException.
	/// </summary>
	private static CountryDefinition[] m_Definitions;

	private int m_USSRInfluence;

	private int m_USInfluence;

	/// <summary>
	/// Writing this property alone does not refresh the influence displays; go through SetInfluence
	/// when the screen must follow the new value.
	/// </summary>
	public int USSRInfluence
	{
		get { return m_USSRInfluence; }
		set { m_USSRInfluence = value; }
	}

	public int USInfluence
	{
		get { return m_USInfluence; }
		set { m_USInfluence = value; }
	}

	[SerializeField]
	private Text m_NameText;

	[SerializeField]
	private Text m_NameNoFlagText;

	[SerializeField]
	private GameObject m_BattlegroundHeader;

	/// <summary>
	/// Set only through SetBattleground; CreateTemporaryCountry reads it from the source widget to
	/// copy the marker state onto the clone.
	/// </summary>
	private bool m_bIsBattleground;

	[SerializeField]
	private Text m_StabilityText;

	/// <summary>
	/// Compared against the influence difference when deciding which side's display is flagged; it
	/// is stored so SetInfluence can reuse the last value set.
	/// </summary>
	private int m_StabilityValue;
	
	/// <summary>
	/// Position of this widget's entry in m_Definitions; SelectCountry narrows it to ushort to ask
	/// GameOptions for hints about this country.
	/// </summary>
	private int m_DefinitionIndex;
	
	public int DefinitionIndex
	{
		get { return m_DefinitionIndex; }
		set { m_DefinitionIndex = value; }
	}

	[SerializeField]
	private Image m_FlagImage;

	[SerializeField]
	private Image m_BaseColor;
	
	[SerializeField]
	private Image m_OverlayColor;

	[SerializeField]
	private GenericInfluence m_USSRInfluenceDisplay;

	[SerializeField]
	private GenericInfluence m_USInfluenceDisplay;

	/// <summary>
	/// Deactivated on temporary copies; no other code in this class switches it.
	/// </summary>
	public GameObject m_goGlow;

	/// <summary>
	/// Switched on and off by a neighbour's HandleStart and HandleStop, not by this widget's own
	/// pointer events.
	/// </summary>
	public GameObject m_adjacentGlow;

	/// <summary>
	/// Filled by Create with the Country components of the neighbouring widgets it could find,
	/// appending to whatever the list already holds; CreateTemporaryCountry sets it to null, and
	/// the hover handlers treat null as having no neighbours.
	/// </summary>
	public List<Country> m_adjacentCountries = new List<Country>();

	/// <summary>
	/// Replaces the whole table each time it is called; widgets keep no copy of their entry and
	/// read the table again on each static lookup.
	/// </summary>
	public static void CreateDefinitions()
	{
		// Each entry's position is its definition index, and Create turns every ECountry neighbour
		// into an index with a plain int cast, so the order here must match the ECountry
		// numbering. Inserting or moving an entry shifts every later index and reconnects
		// neighbours to the wrong widgets without any error. The first three entries are in region
		// NONE, so their widget paths fall under the none folder.
		m_Definitions = new CountryDefinition[]
		{
			//----------------------------Special (non mapboard)------------------
			new CountryDefinition("NONE","NONE",ECountryRegion.NONE,-1,false, new ECountry[]{ECountry.NONE}, new float[]{0,0,0,0}),		//NONE
			new CountryDefinition("USSR","NONE",ECountryRegion.NONE,-1,false, new ECountry[]{ECountry.FINLAND,ECountry.POLAND,ECountry.ROMANIA,ECountry.AFGHANISTAN,ECountry.NORTHKOREA,ECountry.CHINESECIVILWAR}, new float[]{0,0,0,0}),	//USSR
			new CountryDefinition("USA","NONE",ECountryRegion.NONE,-1,false, new ECountry[]{ECountry.JAPAN,ECountry.MEXICO,ECountry.CUBA,ECountry.CANADA}, new float[]{0,0,0,0}),	//US

			//----------------------------Europe---------------------------------
			new CountryDefinition("Canada","Country_Canada01",ECountryRegion.WESTERN_EUROPE,4,false,	new ECountry[]{ECountry.US,ECountry.UK}, 																											new float[]{0.169f,0.098f,0.3f,0.2f}),	//CANADA
			new CountryDefinition("UK","Country_UK01",ECountryRegion.WESTERN_EUROPE,5,false,			new ECountry[]{ECountry.CANADA,ECountry.NORWAY,ECountry.BENELUX,ECountry.FRANCE},  																					new float[]{0.305f,0.085f,0.3f,0.3f}),	//UK
			new CountryDefinition("Norway","Country_Norway01",ECountryRegion.WESTERN_EUROPE,4,false,	new ECountry[]{ECountry.UK,ECountry.SWEDEN}, 																										new float[]{0.368f,0.035f,0.4f,0.2f}),	//NORWAY
			new CountryDefinition("Sweden","Country_Sweden01",ECountryRegion.WESTERN_EUROPE,4,false,	new ECountry[]{ECountry.NORWAY,ECountry.FINLAND,ECountry.DENMARK},																					new float[]{0.431f,0.042f,0.4f,0.1f}),	//SWEDEN
			new CountryDefinition("Finland","Country_Finland01",ECountryRegion.EUROPE,4,false,			new ECountry[]{ECountry.SWEDEN,ECountry.FIRST}, 																									new float[]{0.491f,0.038f,0.5f,0.1f}),	//FINLAND
			new CountryDefinition("Denmark","Country_Denmark01",ECountryRegion.WESTERN_EUROPE,3,false,	new ECountry[]{ECountry.SWEDEN,ECountry.WESTGERMANY},																								new float[]{0.368f,0.095f,0.5f,0.2f}),	//DENMARK
			new CountryDefinition("Benelux","Country_Benelux01",ECountryRegion.WESTERN_EUROPE,3,false,	new ECountry[]{ECountry.UK,ECountry.WESTGERMANY},																									new float[]{0.343f,0.151f,0.4f,0.3f}),	//BENELUX
			new CountryDefinition("France","Country_France01",ECountryRegion.WESTERN_EUROPE,3,true,	new ECountry[]{ECountry.UK,ECountry.WESTGERMANY,ECountry.SPAINPORTUGAL,ECountry.ITALY,ECountry.ALGERIA},											new float[]{0.347f,0.206f,0.4f,0.4f}),	//FRANCE
			new CountryDefinition("Spain_Portugal","Country_SpainPortugal01",ECountryRegion.WESTERN_EUROPE,2,false,	new ECountry[]{ECountry.FRANCE,ECountry.ITALY,ECountry.MOROCCO},																			new float[]{0.331f,0.266f,0.3f,0.5f}),	//SPAINPORTUGAL
			new CountryDefinition("Italy","Country_Italy01",ECountryRegion.WESTERN_EUROPE,2,true,		new ECountry[]{ECountry.FRANCE,ECountry.SPAINPORTUGAL,ECountry.AUSTRIA,ECountry.YUGOSLAVIA,ECountry.GREECE},									new float[]{0.401f,0.266f,0.5f,0.5f}),	//ITALY
			new CountryDefinition("Greece","Country_Greece01",ECountryRegion.WESTERN_EUROPE,2,false,	new ECountry[]{ECountry.ITALY,ECountry.YUGOSLAVIA,ECountry.BULGARIA,ECountry.TURKEY},																				new float[]{0.466f,0.331f,0.6f,0.6f}),	//GREECE
			new CountryDefinition("Austria","Country_Austria01",ECountryRegion.EUROPE,4,false,		new ECountry[]{ECountry.WESTGERMANY,ECountry.EASTGERMANY,ECountry.HUNGARY,ECountry.ITALY},															new float[]{0.405f,0.213f,0.5f,0.4f}),	//AUSTRIA
			new CountryDefinition("West Germany","Country_WGermany01",ECountryRegion.WESTERN_EUROPE,4,true,	new ECountry[]{ECountry.FRANCE,ECountry.BENELUX,ECountry.DENMARK,ECountry.EASTGERMANY,ECountry.AUSTRIA},											new float[]{0.403f,0.154f,0.5f,0.3f}),	//W GERMANY
			new CountryDefinition("East Germany","Country_EGermany01",ECountryRegion.EASTERN_EUROPE,3,true,	new ECountry[]{ECountry.WESTGERMANY,ECountry.AUSTRIA,ECountry.CZECHOSLOVAKIA,ECountry.POLAND},													new float[]{0.427f,0.097f,0.6f,0.3f}),	//E GERMANY
			new CountryDefinition("Poland","Country_Poland01",ECountryRegion.EASTERN_EUROPE,3,true,		new ECountry[]{ECountry.EASTGERMANY,ECountry.CZECHOSLOVAKIA,ECountry.FIRST},																						new float[]{0.485f,0.111f,0.6f,0.2f}),	//POLAND
			new CountryDefinition("Czechoslovakia","Country_Czechoslovakia01",ECountryRegion.EASTERN_EUROPE,3,false,	new ECountry[]{ECountry.EASTGERMANY,ECountry.POLAND,ECountry.HUNGARY},																	new float[]{0.473f,0.166f,0.7f,0.3f}),	//CZECHOSLOVAKIA
			new CountryDefinition("Hungary","Country_Hungary01",ECountryRegion.EASTERN_EUROPE,3,false,	new ECountry[]{ECountry.AUSTRIA,ECountry.CZECHOSLOVAKIA,ECountry.ROMANIA,ECountry.YUGOSLAVIA},																new float[]{0.463f,0.22f,0.6f,0.4f}),	//HUNGARY
			new CountryDefinition("Yugoslavia","Country_Yugoslavia01",ECountryRegion.EASTERN_EUROPE,3,false,	new ECountry[]{ECountry.ITALY,ECountry.HUNGARY,ECountry.GREECE,ECountry.ROMANIA},															new float[]{0.461f,0.272f,0.6f,0.5f}),	//YUGOSLAVIA
			new CountryDefinition("Romania","Country_Romania01",ECountryRegion.EASTERN_EUROPE,3,false,	new ECountry[]{ECountry.HUNGARY,ECountry.YUGOSLAVIA,ECountry.TURKEY,ECountry.FIRST},																new float[]{0.534f,0.166f,0.7f,0.4f}),	//ROMANIA
			new CountryDefinition("Bulgaria","Country_Bulgaria01",ECountryRegion.EASTERN_EUROPE,3,false,	new ECountry[]{ECountry.GREECE,ECountry.TURKEY},																									new float[]{0.518f,0.25f,0.7f,0.6f}),	//BULGARIA
			new CountryDefinition("Turkey","Country_Turkey01",ECountryRegion.WESTERN_EUROPE,2,false,		new ECountry[]{ECountry.GREECE,ECountry.BULGARIA,ECountry.ROMANIA,ECountry.SYRIA},																	new float[]{0.578f,0.257f,0.7f,0.5f}),	//TURKEY

			//---------------------------Middle East----------------------------
			new CountryDefinition("Libya","Country_Libya01",ECountryRegion.MIDDLE_EAST,2,true,		new ECountry[]{ECountry.TUNISIA,ECountry.EGYPT}, 																									new float[]{0.429f,0.404f,0.7f,0.7f}),	//LIBYA
			new CountryDefinition("Egypt","Country_Egypt01",ECountryRegion.MIDDLE_EAST,2,true,			new ECountry[]{ECountry.LIBYA,ECountry.ISRAEL,ECountry.SUDAN},																						new float[]{0.49f,0.444f,0.8f,0.8f}),	//EGYPT
			new CountryDefinition("Israel","Country_Israel01",ECountryRegion.MIDDLE_EAST,4,true,		new ECountry[]{ECountry.LEBANON,ECountry.SYRIA,ECountry.JORDAN,ECountry.EGYPT},																						new float[]{0.507f,0.384f,0.8f,0.7f}),	//ISRAEL
			new CountryDefinition("Lebanon","Country_Lebanon01",ECountryRegion.MIDDLE_EAST,1,false,		new ECountry[]{ECountry.ISRAEL,ECountry.SYRIA,ECountry.JORDAN}, 																					new float[]{0.533f,0.33f,0.9f,0.6f}),	//LEBANON
			new CountryDefinition("Syria","Country_Syria01",ECountryRegion.MIDDLE_EAST,2,false,			new ECountry[]{ECountry.ISRAEL,ECountry.LEBANON,ECountry.TURKEY}, 																					new float[]{0.604f,0.316f,0.8f,0.6f}),	//SYRIA
			new CountryDefinition("Iraq","Country_Iraq01",ECountryRegion.MIDDLE_EAST,3,true,			new ECountry[]{ECountry.JORDAN,ECountry.SAUDIARABIA,ECountry.GULFSTATES,ECountry.IRAN},																				new float[]{0.584f,0.384f,1.0f,0.7f}),	//IRAQ
			new CountryDefinition("Iran","Country_Iran01",ECountryRegion.MIDDLE_EAST,2,true,			new ECountry[]{ECountry.IRAQ,ECountry.AFGHANISTAN,ECountry.PAKISTAN}, 																				new float[]{0.646f,0.374f,1.0f,0.6f}),	//IRAN
			new CountryDefinition("Jordan","Country_Jordan01",ECountryRegion.MIDDLE_EAST,2,false,		new ECountry[]{ECountry.IRAQ,ECountry.ISRAEL,ECountry.LEBANON,ECountry.SAUDIARABIA}, 																new float[]{0.555f,0.439f,0.9f,0.7f}),	//JORDAN
			new CountryDefinition("Gulf States","Country_GulfStates01",ECountryRegion.MIDDLE_EAST,3,false, new ECountry[]{ECountry.IRAQ,ECountry.SAUDIARABIA},																						new float[]{0.618f,0.44f,1.0f,0.8f}),	//GULF_STATES
			new CountryDefinition("Saudi Arabia","Country_SaudiArabia01",ECountryRegion.MIDDLE_EAST,3,true,	new ECountry[]{ECountry.IRAQ,ECountry.JORDAN,ECountry.GULFSTATES},																					new float[]{0.581f,0.499f,0.9f,0.8f}),	//SAUDI ARABIA
						
			//-------------------------------Asia-------------------------------
			new CountryDefinition("Afghanistan","Country_Afghanistan01",ECountryRegion.ASIA,2,false,	new ECountry[]{ECountry.FIRST,ECountry.IRAN,ECountry.PAKISTAN},																						new float[]{0.665f,0.295f,1.0f,0.5f}),	//AFGHANISTAN
			new CountryDefinition("Pakistan","Country_Pakistan01",ECountryRegion.ASIA,2,true,			new ECountry[]{ECountry.AFGHANISTAN,ECountry.IRAN,ECountry.INDIA},																					new float[]{0.683f,0.429f,0.9f,0.5f}),	//PAKISTAN
			new CountryDefinition("India","Country_India01",ECountryRegion.ASIA,3,true,				new ECountry[]{ECountry.PAKISTAN,ECountry.BURMA},																									new float[]{0.723f,0.497f,0.9f,0.4f}),	//INDIA
			new CountryDefinition("Burma","Country_Burma01",ECountryRegion.SOUTHEAST_ASIA,2,false,		new ECountry[]{ECountry.INDIA,ECountry.LAOSCAMBODIA},																								new float[]{0.768f,0.407f,0.8f,0.4f}),	//BURMA
			new CountryDefinition("Laos_Cambodia","Country_LaosCambodia01",ECountryRegion.SOUTHEAST_ASIA,1,false,	new ECountry[]{ECountry.BURMA,ECountry.THAILAND,ECountry.VIETNAM},																			new float[]{0.849f,0.450f,0.9f,0.3f}),	//LAOSCAMBODIA
			new CountryDefinition("Thailand","Country_Thailand01",ECountryRegion.SOUTHEAST_ASIA,2,true,new ECountry[]{ECountry.LAOSCAMBODIA,ECountry.VIETNAM,ECountry.MALAYSIA},																			new float[]{0.788f,0.496f,1.0f,0.3f}),	//THAILAND
			new CountryDefinition("Vietnam","Country_Vietnam01",ECountryRegion.SOUTHEAST_ASIA,1,false,	new ECountry[]{ECountry.LAOSCAMBODIA,ECountry.THAILAND},																							new float[]{0.855f,0.521f,1.0f,0.4f}),	//VIETMAN
			new CountryDefinition("Malaysia","Country_Malaysia01",ECountryRegion.SOUTHEAST_ASIA,2,false,	new ECountry[]{ECountry.THAILAND,ECountry.INDONESIA,ECountry.AUSTRALIA},																			new float[]{0.821f,0.621f,1.0f,0.2f}),	//MALAYSIA
			new CountryDefinition("Australia","Country_Australia01",ECountryRegion.ASIA,4,false,		new ECountry[]{ECountry.MALAYSIA},																													new float[]{0.929f,0.807f,1.0f,0.1f}),	//AUSTRALIA
			new CountryDefinition("Indonesia","Country_Indonesia01",ECountryRegion.SOUTHEAST_ASIA,1,false,	new ECountry[]{ECountry.MALAYSIA,ECountry.PHILIPPINES},																			new float[]{0.917f,0.664f,0.9f,0.2f}),	//INDONESIA
			new CountryDefinition("Philippines","Country_Philippines01",ECountryRegion.SOUTHEAST_ASIA,2,false,	new ECountry[]{ECountry.INDONESIA,ECountry.JAPAN},																						new float[]{0.926f,0.543f,0.9f,0.1f}),	//PHILIPPINES
			new CountryDefinition("Japan","Country_Japan01",ECountryRegion.ASIA,4,true,	new ECountry[]{ECountry.PHILIPPINES,ECountry.TAIWAN,ECountry.SOUTHKOREA,ECountry.US},																											new float[]{0.931f,0.345f,0.8f,0.1f}),	//JAPAN
			new CountryDefinition("Taiwan","Country_Taiwan01",ECountryRegion.ASIA,3,false,	new ECountry[]{ECountry.JAPAN,ECountry.SOUTHKOREA},																											new float[]{0.91f,0.41f,0.8f,0.2f}),	//TAIWAN
			new CountryDefinition("South Korea","Country_SKorea01",ECountryRegion.ASIA,3,true,	new ECountry[]{ECountry.JAPAN,ECountry.TAIWAN,ECountry.NORTHKOREA},																								new float[]{0.896f,0.284f,0.7f,0.2f}),	//SOUTHKOREA
			new CountryDefinition("North Korea","Country_NKorea01",ECountryRegion.ASIA,3,true,	new ECountry[]{ECountry.SOUTHKOREA,ECountry.FIRST},																													new float[]{0.894f,0.219f,0.7f,0.1f}),	//NORTHKOREA
			
			//-------------------------------Africa-----------------------------
			new CountryDefinition("Algeria","Country_Algeria01",ECountryRegion.AFRICA,2,true,		   new ECountry[]{ECountry.MOROCCO,ECountry.SAHARANSTATES,ECountry.TUNISIA,ECountry.FRANCE},														new float[]{0.336f,0.326f,0.4f,0.6f}),	//ALGERIA
			new CountryDefinition("Morocco","Country_Morocco01",ECountryRegion.AFRICA,3,false,		   new ECountry[]{ECountry.ALGERIA,ECountry.WESTAFRICANSTATES,ECountry.SPAINPORTUGAL},															new float[]{0.297f,0.385f,0.3f,0.6f}),	//MAROCCO
			new CountryDefinition("Tunisia","Country_Tunisia01",ECountryRegion.AFRICA,2,false,		   new ECountry[]{ECountry.ALGERIA,ECountry.LIBYA},																									new float[]{0.402f,0.334f,0.5f,0.7f}),	//TUNISIA
			new CountryDefinition("West African States","Country_WestAfricanStates01",ECountryRegion.AFRICA,2,false,new ECountry[]{ECountry.MOROCCO,ECountry.IVORYCOAST},													new float[]{0.299f,0.46f,0.3f,0.7f}),	//WEST AFRICAN STATES
			new CountryDefinition("Ivory Coast","Country_IvoryCoast01",ECountryRegion.AFRICA,2,false,  new ECountry[]{ECountry.WESTAFRICANSTATES,ECountry.NIGERIA},																			new float[]{0.319f,0.534f,0.3f,0.8f}),	//IVORY COAST
			new CountryDefinition("Saharan States","Country_SaharanStates01",ECountryRegion.AFRICA,1,false, new ECountry[]{ECountry.ALGERIA,ECountry.NIGERIA},																				new float[]{0.37f,0.463f,0.4f,0.7f}),	//SAHARAN STATES
			new CountryDefinition("Nigeria","Country_Nigeria01",ECountryRegion.AFRICA,1,true,	   new ECountry[]{ECountry.IVORYCOAST,ECountry.SAHARANSTATES,ECountry.CAMEROON},																new float[]{0.4f,0.536f,0.4f,0.8f}),	//NIGERIA
			new CountryDefinition("Cameroon","Country_Cameroon01",ECountryRegion.AFRICA,1,false,	   new ECountry[]{ECountry.NIGERIA,ECountry.ZAIRE},																									new float[]{0.408f,0.616f,0.3f,0.9f}),	//CAMEROON
			new CountryDefinition("Zaire","Country_Zaire01",ECountryRegion.AFRICA,1,true,	   new ECountry[]{ECountry.CAMEROON,ECountry.ANGOLA,ECountry.ZIMBABWE},																										new float[]{0.472f,0.598f,0.4f,0.9f}),	//ZAIRE
			new CountryDefinition("Angola","Country_Angola01",ECountryRegion.AFRICA,1,true,			   new ECountry[]{ECountry.ZAIRE,ECountry.BOTSWANA,ECountry.SOUTHAFRICA},																							new float[]{0.415f,0.704f,0.4f,1.0f}),	//ANGOLA
			new CountryDefinition("South Africa","Country_SouthAfrica01",ECountryRegion.AFRICA,3,true, new ECountry[]{ECountry.ANGOLA,ECountry.BOTSWANA},																							new float[]{0.47f,0.874f,0.5f,1.0f}),	//SOUTH AFRICA
			new CountryDefinition("Botswana","Country_Botswana01",ECountryRegion.AFRICA,2,false,	   new ECountry[]{ECountry.ANGOLA,ECountry.SOUTHAFRICA,ECountry.ZIMBABWE},																							new float[]{0.472f,0.783f,0.5f,0.9f}),	//BOTSWANA
			new CountryDefinition("Zimbabwe","Country_Zimbabwe01",ECountryRegion.AFRICA,1,false,	   new ECountry[]{ECountry.ZAIRE,ECountry.BOTSWANA,ECountry.SEAFRICANSTATES},																						new float[]{0.477f,0.717f,0.5f,0.8f}),	//ZIMBABWE
			new CountryDefinition("SE African States","Country_SEAfricanStates01",ECountryRegion.AFRICA,1,false,new ECountry[]{ECountry.ZIMBABWE,ECountry.KENYA},																			new float[]{0.542f,0.72f,0.6f,0.9f}),	//SE AFRICAN STATES
			new CountryDefinition("Kenya","Country_Kenya01",ECountryRegion.AFRICA,2,false,	new ECountry[]{ECountry.SEAFRICANSTATES,ECountry.SOMALIA},																						new float[]{0.519f,0.653f,0.6f,1.0f}),	//KENYA
			new CountryDefinition("Somalia","Country_Somalia01",ECountryRegion.AFRICA,2,false, new ECountry[]{ECountry.KENYA,ECountry.ETHIOPIA},																								new float[]{0.581f,0.617f,0.7f,1.0f}),	//SOMALIA
			new CountryDefinition("Ethiopia","Country_Ethiopia01",ECountryRegion.AFRICA,1,false, new ECountry[]{ECountry.SOMALIA,ECountry.SUDAN},																								new float[]{0.538f,0.561f,0.7f,0.9f}),	//ETHIOPIA
			new CountryDefinition("Sudan","Country_Sudan01",ECountryRegion.AFRICA,1,false,	   new ECountry[]{ECountry.ETHIOPIA,ECountry.EGYPT},																								new float[]{0.491f,0.504f,0.6f,0.8f}),	//SUDAN
						
			//--------------------------Central America--------------------------
			new CountryDefinition("Mexico","Country_Mexico01",ECountryRegion.CENTRAL_AMERICA,2,true,		new ECountry[]{ECountry.GUATEMALA,ECountry.US},																									new float[]{0.019f,0.325f,0.0f,0.2f}),	//MEXICO
			new CountryDefinition("Guatemala","Country_Guatemala01",ECountryRegion.CENTRAL_AMERICA,1,false, new ECountry[]{ECountry.MEXICO,ECountry.ELSALVADOR,ECountry.HONDURAS},															new float[]{0.046f,0.384f,0.0f,0.3f}),	//GUATEMALA
			new CountryDefinition("El Salvador","Country_ElSalvador01",ECountryRegion.CENTRAL_AMERICA,1,false,	new ECountry[]{ECountry.GUATEMALA,ECountry.HONDURAS},														new float[]{0.019f,0.443f,0.0f,0.4f}),	//EL SALVADOR
			new CountryDefinition("Honduras","Country_Honduras01",ECountryRegion.CENTRAL_AMERICA,2,false, new ECountry[]{ECountry.GUATEMALA,ECountry.ELSALVADOR,ECountry.COSTARICA,ECountry.NICARAGUA},										new float[]{0.078f,0.441f,0.1f,0.4f}),	//HONDURAS
			new CountryDefinition("Costa Rica","Country_CostaRica01",ECountryRegion.CENTRAL_AMERICA,3,false,	new ECountry[]{ECountry.HONDURAS,ECountry.NICARAGUA,ECountry.PANAMA},						new float[]{0.059f,0.511f,0.2f,0.4f}),	//COSTA RICA
			new CountryDefinition("Panama","Country_Panama01",ECountryRegion.CENTRAL_AMERICA,2,true,		new ECountry[]{ECountry.COSTARICA,ECountry.COLOMBIA},														new float[]{0.138f,0.492f,0.1f,0.5f}),	//PANAMA
			new CountryDefinition("Nicaragua","Country_Nicaragua01",ECountryRegion.CENTRAL_AMERICA,1,false, new ECountry[]{ECountry.COSTARICA,ECountry.CUBA,ECountry.HONDURAS},														new float[]{0.138f,0.427f,0.1f,0.3f}),	//NICARAGUA
			new CountryDefinition("Cuba","Country_Cuba01",ECountryRegion.CENTRAL_AMERICA,3,true,		new ECountry[]{ECountry.NICARAGUA,ECountry.HAITI,ECountry.US},																				new float[]{0.11f,0.368f,0.1f,0.2f}),	//CUBA
			new CountryDefinition("Haiti","Country_Haiti01",ECountryRegion.CENTRAL_AMERICA,1,false,		new ECountry[]{ECountry.CUBA,ECountry.DOMINICANREPUBLIC},													new float[]{0.191f,0.36f,0.2f,0.2f}),	//HAITI
			new CountryDefinition("Dominican Republic","Country_DominicanRep01",ECountryRegion.CENTRAL_AMERICA,1,false, new ECountry[]{ECountry.HAITI},													new float[]{0.202f,0.426f,0.2f,0.3f}),	//DOMINICAN REPUBLIC
			
			//--------------------------South America----------------------------
			new CountryDefinition("Colombia","Country_Colombia01",ECountryRegion.SOUTH_AMERICA,1,false, new ECountry[]{ECountry.PANAMA,ECountry.ECUADOR,ECountry.VENEZUELA},															new float[]{0.158f,0.558f,0.1f,0.6f}),	//COLOMBIA
			new CountryDefinition("Ecuador","Country_Ecuador01",ECountryRegion.SOUTH_AMERICA,2,false,	new ECountry[]{ECountry.COLOMBIA,ECountry.PERU},															new float[]{0.089f,0.574f,0.0f,0.6f}),	//ECUADOR
			new CountryDefinition("Peru","Country_Peru01",ECountryRegion.SOUTH_AMERICA,2,false,		new ECountry[]{ECountry.ECUADOR,ECountry.BOLIVIA,ECountry.CHILE},											new float[]{0.122f,0.641f,0.0f,0.7f}),	//PERU
			new CountryDefinition("Chile","Country_Chile01",ECountryRegion.SOUTH_AMERICA,3,true,		new ECountry[]{ECountry.PERU,ECountry.ARGENTINA},															new float[]{0.163f,0.813f,0.0f,0.8f}),	//CHILE
			new CountryDefinition("Argentina","Country_Argentina01",ECountryRegion.SOUTH_AMERICA,2,true,		new ECountry[]{ECountry.CHILE,ECountry.URUGUAY,ECountry.PARAGUAY},										new float[]{0.183f,0.886f,0.1f,0.9f}),	//ARGENTINA
			new CountryDefinition("Uruguay","Country_Uruguay01",ECountryRegion.SOUTH_AMERICA,2,false,		new ECountry[]{ECountry.ARGENTINA,ECountry.PARAGUAY,ECountry.BRAZIL},									new float[]{0.233f,0.834f,0.2f,0.8f}),	//URUGUAY
			new CountryDefinition("Paraguay","Country_Paraguay01",ECountryRegion.SOUTH_AMERICA,2,false,	new ECountry[]{ECountry.ARGENTINA,ECountry.URUGUAY,ECountry.BOLIVIA},										new float[]{0.213f,0.755f,0.1f,0.8f}),	//PARAGUAY
			new CountryDefinition("Bolivia","Country_Bolivia01",ECountryRegion.SOUTH_AMERICA,2,false,		new ECountry[]{ECountry.PERU,ECountry.PARAGUAY},															new float[]{0.177f,0.697f,0.1f,0.7f}),	//BOLIVIA
			new CountryDefinition("Brazil","Country_Brazil01",ECountryRegion.SOUTH_AMERICA,2,true,	new ECountry[]{ECountry.URUGUAY,ECountry.VENEZUELA},															new float[]{0.275f,0.625f,0.2f,0.7f}),	//BRAZIL
			new CountryDefinition("Venezuela","Country_Venezuela01",ECountryRegion.SOUTH_AMERICA,2,true,	new ECountry[]{ECountry.COLOMBIA,ECountry.BRAZIL},															new float[]{0.204f,0.49f,0.2f,0.6f}),	//VENEZUELA
			
			//--------------------------Temporary Countries-----------------------
			new CountryDefinition("Chinese Civil War","Country_China01",ECountryRegion.ASIA,3,false, new ECountry[]{ECountry.FIRST},																														new float[]{0.805f,0.285f,0.8f,0.3f}),	//Chinese Civil War
		};
	}
	
	/// <summary>
	/// Returns an empty string for any index outside the table instead of throwing, so callers may
	/// pass unchecked values such as negative indices.
	/// </summary>
	public static string GetCountryDisplayName(int country_index)
	{
		if (country_index < 0 || country_index >= m_Definitions.Length)
		{
			return string.Empty;
		}
		
		string CountryName = m_Definitions[country_index].CountryName;
		// Underscores become slashes for display, so a name stored as Laos_Cambodia shows as
		// Laos/Cambodia.
		return CountryName.Replace('_', '/');
	}
	
	/// <summary>
	/// Builds the absolute scene path of a country widget from the region folder plus either the
	/// prefab name or the country name. definitionIndex must lie inside the table, because there is
	/// no range check here.
	/// </summary>
	public static string GetPathName(int definitionIndex, bool usePrefabName)
	{
		CountryDefinition definition = m_Definitions[definitionIndex];

		// Stays empty for any region the switch does not list, which leaves the name directly
		// under the CountryWidgets folder.
		string pathName = string.Empty;
		switch(definition.Region)
		{			
			case ECountryRegion.NONE:
			{
				pathName = "none/" ;
			}
			break;
			
			// All three European regions share one folder, so their widgets must have distinct
			// names among themselves.
			case ECountryRegion.WESTERN_EUROPE:
			case ECountryRegion.EASTERN_EUROPE:
			case ECountryRegion.EUROPE:
			{
				pathName = "Europe/" ;
			}
			break;
			
			// Both Asian regions share one folder as well.
			case ECountryRegion.SOUTHEAST_ASIA:
			case ECountryRegion.ASIA:
			{
				pathName = "Asia/" ;
			}
			break;
			
			case ECountryRegion.MIDDLE_EAST:
			{
				pathName = "MiddleEast/" ;
			}
			break;
			
			case ECountryRegion.AFRICA:
			{
				pathName = "Africa/" ;
			}
			break;
			
			case ECountryRegion.CENTRAL_AMERICA:
			{
				pathName = "CentralAmerica/" ;
			}
			break;
			
			case ECountryRegion.SOUTH_AMERICA:
			{
				pathName = "SouthAmerica/" ;
			}
			break;
		}
		
		// Example: if a definition in region AFRICA has prefab name Country_Kenya01 and
		// usePrefabName is true, the result is
		// /MapCanvas/Map/GameMap/CountryWidgets/Africa/Country_Kenya01; with false, the last
		// segment is the country name instead.
		return "/MapCanvas/Map/GameMap/CountryWidgets/" + pathName + (usePrefabName ? definition.PrefabName :  definition.CountryName);
	}
	
	/// <summary>
	/// Binds the widget for one definition and returns it, or logs and returns null when no widget
	/// exists at the prefab-name path. The widget is found by prefab name and then renamed to the
	/// country name, which is why the neighbour lookups below try both names.
	/// </summary>
	public static GameObject Create(int definitionIndex)
	{
		CountryDefinition definition = m_Definitions[definitionIndex];

		
		// Uses the prefab name because a widget that is not yet bound still carries it; after this
		// call the widget can be found only by the country name.
		string widgetPathName = GetPathName(definitionIndex, true);
		
		GameObject countryObject = GameObject.Find(widgetPathName);
		// GameObject.Find returns only active objects, so an inactive widget also ends up on this
		// path.
		if(countryObject == null)
		{
			Debug.Log("ERROR: Couldn't find country "+ definition.PrefabName);
			return countryObject;
		}
		
		Country country = countryObject.GetComponent<Country>();

		// SelectCountry and CreateTemporaryCountry later rely on this index matching the table
		// entry the widget was built from.
		country.m_DefinitionIndex = definitionIndex;

		// Stability is set here and again after the neighbour search; the second call, followed by
		// SetInfluence(0,0), leaves the displays showing zero influence against this stability.
		country.SetStabilityValue(definition.Stability);
		
		if(definition.AdjacentCountries != null)
		{
			//adjacents are specified by definition indexes, which map directly to a board country, or use their prefab name in some unusual cases
			foreach(ECountry adjacentCountry in definition.AdjacentCountries)
			{
				// The enum value is used directly as a table index, which relies on the table
				// order above.
				int definitionIndexForAdjacent = (int)adjacentCountry;
				
				// Tries the country name first, which finds a neighbour already bound, and
				// therefore renamed, by an earlier Create call.
				string adjacentWidgetPathName = GetPathName(definitionIndexForAdjacent, false);
				
				GameObject adjacentCountryObject = GameObject.Find(adjacentWidgetPathName);
				if(adjacentCountryObject == null)
				{
					// Falls back to the prefab name for a neighbour that is not yet bound, so the
					// link is found whatever order the countries are created in.
					adjacentWidgetPathName = GetPathName(definitionIndexForAdjacent, true);
				
					adjacentCountryObject = GameObject.Find(adjacentWidgetPathName);
				}
				
				// A neighbour found under neither name is skipped without a log message.
				if(adjacentCountryObject != null)
				{
					// Only this widget's list gains the neighbour; the reverse link comes from the
					// neighbour's own definition when that country is created.
					country.m_adjacentCountries.Add( adjacentCountryObject.GetComponent<Country>());
				}

			}
		}
		
		// Renaming here is what lets later Create calls and CreateTemporaryCountry find this
		// widget by its country name.
		countryObject.name = definition.CountryName;
		country.SetBattleground(definition.bIsBattleground);
		country.SetStabilityValue(definition.Stability);
		// Starts the widget with no influence for either side.
		country.SetInfluence(0,0);
		
		return countryObject;
	}
	
	/// <summary>
	/// Clones a widget already bound by Create, found by country name, so Create must have run for
	/// this index first. It returns null when no widget exists under that name or cloning fails.
	/// The clone shows the same values but has no glow, no enabled collider and no neighbour list.
	/// </summary>
	public static GameObject CreateTemporaryCountry(int definitionIndex)
	{
		CountryDefinition definition = m_Definitions[definitionIndex];

		string widgetPathName = GetPathName(definitionIndex, false);
		
		GameObject countryObject = GameObject.Find(widgetPathName);
		if(countryObject == null)
		{
			return null;
		}
		
		// Instantiate clones the found object together with its components and children.
		GameObject country = Instantiate(countryObject);
		if (country == null)
		{
			return null;
		}
		
		// The source's live values are preferred over the definition's defaults, so the copy
		// matches the board as it is now.
		Country original = countryObject.GetComponent<Country>();
		
		Country countryComponent = country.GetComponent<Country>();
		
		if(null != countryComponent)
		{
			countryComponent.m_DefinitionIndex = definitionIndex;

			// Battleground, stability and influence are copied in that order, so the flags
			// computed inside SetInfluence use the copied stability.
			if (original != null)
			{
				countryComponent.SetBattleground(original.m_bIsBattleground);
				countryComponent.SetStabilityValue(original.GetStabilityValue());
				countryComponent.SetInfluence(original.USSRInfluence, original.USInfluence);
			}
			else
			{
				countryComponent.SetBattleground(definition.bIsBattleground);
				countryComponent.SetStabilityValue(definition.Stability);
				countryComponent.SetInfluence(0, 0);
			}
			
			//don't want a glow
			countryComponent.m_goGlow.SetActive(false);
			
			//don't want to allow clicking this temporary widget
			if(country.GetComponent<Collider>() != null)
			{
				// With the collider disabled, SelectCountry on this copy returns at its first
				// check.
				country.GetComponent<Collider>().enabled = false;
			}
			
			// Places the copy at the world origin.
			country.transform.position = Vector3.zero;
			
			//won't need these
			countryComponent.m_adjacentCountries = null;
		}
		
			
		return country;
	}
	
	#region IPointerEnterHandler/IPointerExitHandler/IPointerDownHandler/IPointerUpHandler		
	/// <summary>
	/// The pointer entering this widget lights the adjacency glow on every linked neighbour;
	/// leaving turns those glows off again.
	/// </summary>
	public void OnPointerEnter(PointerEventData eventData)
	{
		HandleStart();
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		HandleStop();
	}
	
	/// <summary>
	/// Left empty, so pressing and releasing the pointer on the widget has no effect of its own in
	/// this class.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData)
	{
	}
		
	public void OnPointerUp(PointerEventData eventData)
	{
	}
	#endregion	

	/// <summary>
	/// Does nothing when the list is null, as on temporary copies.
	/// </summary>
	private void HandleStart()
	{
		if(m_adjacentCountries != null)
		{
			foreach(Country countryComponent in m_adjacentCountries)
			{
				countryComponent.m_adjacentGlow.SetActive(true);
			}
		}
	}

	private void HandleStop()
	{
		if(m_adjacentCountries != null)
		{
			foreach(Country countryComponent in m_adjacentCountries)
			{
				countryComponent.m_adjacentGlow.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Acts on a click only when the widget's collider is enabled, then asks GameOptions for the
	/// selection hints stored under this definition index. An empty hint list leaves the click with
	/// no effect. A negotiation hint opens the matching action popup instead of selecting an
	/// option, and any other hint set passes the index to GameOptions.SelectOptionByInstanceID.
	/// </summary>
	public void SelectCountry()
	{
        // Temporary copies that have a collider fail this check, because CreateTemporaryCountry
        // disables it.
        if (!GetComponent<Collider>().enabled)
        {
            // prevent clicking on this
            return;
        }

        // The index is narrowed to ushort, which holds every index in the table.
        List<ushort> hints = GameOptions.GetSelectionHints((ushort)m_DefinitionIndex);
		if (hints.Count > 0)
		{
			// handle special case for tutorial
			TwilightStruggle game = GameObject.Find("/TwilightStruggle").GetComponent<TwilightStruggle>();
			// The three hints are tested in the order coup, realignment, war, so a hint list
			// holding several of them opens only the first match.
			if (hints.Contains((ushort)EActionOptions.NEGOTIATION_COUP))
			{
                // The popup opens and the tutorial advances only when no popup is active or hidden
                // and no help is displayed; otherwise the click is used up with no effect.
                if (!game.m_PopupManager.HasActiveOrHiddenPopup() && !game.m_HelpPopups.GetIsDisplayingHelp())
                {
                    ActionPopup_Coup coupPopup = game.m_PopupManager.GetPopup(EPopups.COUP) as ActionPopup_Coup;
                    if (coupPopup != null)
                    {
                        // The local player's index and this country's index fill the popup before
                        // it is shown.
                        coupPopup.UpdateDisplay(game.GetLocalPlayerIndex(), DefinitionIndex, 0);
                        game.m_PopupManager.SetPopup(EPopups.COUP);
                    }
                    // Advanced inside the guard, so a blocked click leaves the tutorial on its
                    // current step.
                    if (null != game.GetTutorial())
                    {
                        game.AdvanceTutorial();
                    }
                }
				// Returning here stops a negotiation click from also reaching
				// SelectOptionByInstanceID.
				return;
			}
			else if (hints.Contains((ushort)EActionOptions.NEGOTIATION_REALIGNMENT))
            {
                // Same guard and tutorial handling as the coup branch, but for the realignment
                // popup, which also receives the game component.
                if (!game.m_PopupManager.HasActiveOrHiddenPopup() && !game.m_HelpPopups.GetIsDisplayingHelp())
                {
                    ActionPopup_Realignment realignPopup = game.m_PopupManager.GetPopup(EPopups.REALIGN) as ActionPopup_Realignment;
                    if (realignPopup != null)
                    {
                        realignPopup.UpdateDisplay(game.GetLocalPlayerIndex(), DefinitionIndex, game);
                        game.m_PopupManager.SetPopup(EPopups.REALIGN);
                    }

                    if (null != game.GetTutorial())
                    {
                        game.AdvanceTutorial();
                    }
                }
                return;
			}
			else if (hints.Contains((ushort)EActionOptions.NEGOTIATION_WAR))
			{
                if (!game.m_PopupManager.HasActiveOrHiddenPopup() && !game.m_HelpPopups.GetIsDisplayingHelp())
                {
                    ActionPopup_War warPopup = game.m_PopupManager.GetPopup(EPopups.WAR) as ActionPopup_War;
                    if (warPopup != null)
                    {
                        warPopup.UpdateDisplay(game.GetLocalPlayerIndex(), DefinitionIndex, game);
                        game.m_PopupManager.SetPopup(EPopups.WAR);
                    }

                    if (null != game.GetTutorial())
                    {
                        game.AdvanceTutorial();
                    }
                }
                return;
			}

			// Reached only when hints exist but none of them is one of the three negotiation
			// hints.
			GameOptions.SelectOptionByInstanceID((ushort)m_DefinitionIndex);
		}
	}

	/// <summary>
	/// Stores the flag and shows or hides the battleground header to match; when the header
	/// reference is empty, only the flag is stored.
	/// </summary>
	public void SetBattleground(bool bIsBattleground)
	{
		m_bIsBattleground = bIsBattleground;
		if(m_BattlegroundHeader != null)
		{
			m_BattlegroundHeader.SetActive(m_bIsBattleground);
		}
	}
	
	
	public int GetStabilityValue()
	{
		return m_StabilityValue;
	}
	
	/// <summary>
	/// Stores the stability, updates its text, then re-evaluates both influence displays, because
	/// the flag each display receives depends on stability. Example with stability 3: USSR 4 and US
	/// 1 give 4 − 1 = 3 ≥ 3, so the USSR display is flagged, and the US display, at 1 − 4 = −3, is
	/// not.
	/// </summary>
	public void SetStabilityValue(int stability)
	{
		m_StabilityValue = stability;
		
		if(m_StabilityText != null)
		{
			m_StabilityText.text = m_StabilityValue.ToString();
		}

		if(m_USSRInfluenceDisplay != null)
		{
			// For stability 1 or more, at most one side can be flagged, because the two
			// differences are negatives of each other; with equal influence neither side is
			// flagged.
			m_USSRInfluenceDisplay.SetInfluenceUSSROnly(USSRInfluence, (USSRInfluence-USInfluence) >= m_StabilityValue);
		}
		if(m_USInfluenceDisplay != null)
		{
			m_USInfluenceDisplay.SetInfluenceUSAOnly(USInfluence, (USInfluence-USSRInfluence) >= m_StabilityValue);
		}
	}
	
	/// <summary>
	/// Clamps each count at zero, stores both, and refreshes both displays against the current
	/// stability; it leaves the stability text alone. Example: SetInfluence(-2, 5) with stability 2
	/// stores 0 and 5, and the US display is flagged because 5 − 0 = 5 ≥ 2.
	/// </summary>
	public void SetInfluence(int USSR_influence, int US_influence)
	{
        USSRInfluence = USSR_influence < 0 ? 0 : USSR_influence;
        USInfluence = US_influence < 0 ? 0 : US_influence;

		// This display logic must stay identical to the matching block in SetStabilityValue, so
		// that both paths flag the same side.
		if(m_USSRInfluenceDisplay != null)
		{
			m_USSRInfluenceDisplay.SetInfluenceUSSROnly(USSRInfluence, (USSRInfluence-USInfluence) >= m_StabilityValue);
		}
		if(m_USInfluenceDisplay != null)
		{
			m_USInfluenceDisplay.SetInfluenceUSAOnly(USInfluence, (USInfluence-USSRInfluence) >= m_StabilityValue);
		}
	}
}
