/// <summary>
/// Defines a fixed, ordered table of tutorial steps as a public static array, with instruction text
/// built by wrapping words in the paired rich-text tag constants declared at the top of the class.
/// The entries are grouped in sequence: a run of deck draws, six opponent actions, seven setup
/// actions whose text tells the player how much Influence to place and where, one text popup, a
/// wait step, then an opponent action followed by a user action. Each step passes its type, its
/// numeric arguments and its display text to the TutorialStep constructor, and steps with no text
/// pass string.Empty.
/// </summary>
public class TutorialSteps2
{
	// UI Text Colors Support
	const string TEXTBEGIN_KEYWORD = "<color=#f0f0f0ff><b>";
	/// <summary>
	/// Each begin tag opens the color before the bold, so each end tag closes the bold first and
	/// the color last; changing one half of a pair without the other leaves the markup unbalanced
	/// in the rendered text.
	/// </summary>
	const string TEXTEND_KEYWORD = "</b></color>";

	/// <summary>
	/// Card titles are wrapped in this pair, as in the closing user action that names the card to
	/// play as the Headline Event.
	/// </summary>
	const string TEXTBEGIN_CARDNAME = "<color=#98f066ff><b>";
	const string TEXTEND_CARDNAME = "</b></color>";

	/// <summary>
	/// Country names in the setup instructions use this pair, for example West Germany, Italy and
	/// France.
	/// </summary>
	const string TEXTBEGIN_COUNTRYNAME = "<color=#ffa500ff><b>";
	const string TEXTEND_COUNTRYNAME = "</b></color>";

	/// <summary>
	/// Unlike the other pairs, this one adds literal square brackets and italics inside its color,
	/// and its end string closes the italics before the bracket and the color so the nesting
	/// matches.
	/// </summary>
	const string TEXTBEGIN_INTERNALNOTE = "<color=#ff00ffff>[<i>";
	const string TEXTEND_INTERNALNOTE = "</i>]</color>";
	 
	// Helpful TEXT
	const string TEXT_click = "click";
	/// <summary>
	/// These plain words come in lowercase and capitalized forms so a phrase can be joined in
	/// mid-sentence or at the start of a sentence.
	/// </summary>
	const string TEXT_Click = "Click";
	const string TEXT_clicking = "clicking";
	const string TEXT_clickanddrag = "click and drag";
	const string TEXT_ClickAndDrag = "Click and Drag";

	// Order List
	public static TutorialStep[] m_TutorialSteps = new TutorialStep[]
	{
		/**** CARD DISPLAY SEQUENCE ****/ 
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 120, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 103, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 121, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 135, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 133, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 125, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 114, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 132, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 116, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 108, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 119, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 102, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 117, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 111, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 118, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0, 0, 126, 0, string.Empty, 0, 0),

		new TutorialStep(TutorialStepType.OpponentAction, 0, 41010, 17, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.OpponentAction, 0, 41010, 17, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.OpponentAction, 0, 41010, 17, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.OpponentAction, 0, 41010, 17, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.OpponentAction, 0, 41010, 16, 0, string.Empty, 0, 0),
		new TutorialStep(TutorialStepType.OpponentAction, 0, 41010, 20, 0, string.Empty, 0, 0),

		new TutorialStep(TutorialStepType.SetupAction, 0, 41010, 15, 0, "Place 2 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "West Germany" + TEXTEND_COUNTRYNAME + ".", 0, 0),	
		new TutorialStep(TutorialStepType.SetupAction, 0, 41010, 15, 0, "Place 1 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "West Germany" + TEXTEND_COUNTRYNAME + ".", 0, 0),
		new TutorialStep(TutorialStepType.SetupAction, 0, 41010, 12, 0, "Place 4 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "Italy" + TEXTEND_COUNTRYNAME + ".", 0, 0),
		new TutorialStep(TutorialStepType.SetupAction, 0, 41010, 12, 0, "Place 3 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "Italy" + TEXTEND_COUNTRYNAME + ".", 0, 0),
		new TutorialStep(TutorialStepType.SetupAction, 0, 41010, 12, 0, "Place 2 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "Italy" + TEXTEND_COUNTRYNAME + ".", 0, 0),
		new TutorialStep(TutorialStepType.SetupAction, 0, 41010, 12, 0, "Place 1 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "Italy" + TEXTEND_COUNTRYNAME + ".", 0, 0),
		new TutorialStep(TutorialStepType.SetupAction, 0, 41010, 10, 0, "Place 1 " + TEXTBEGIN_KEYWORD + "Influence" + TEXTEND_KEYWORD + " in " + TEXTBEGIN_COUNTRYNAME + "France" + TEXTEND_COUNTRYNAME + ".", 0, 0),

		new TutorialStep(TutorialStepType.TextPopup, 0, 0, 0, 0, TEXTBEGIN_KEYWORD + "Twilight Struggle" + TEXTEND_KEYWORD + " is a game about the Cold War. The game is played over ten turns. " +
		"To win, you’ll need to get to 20 " + TEXTBEGIN_KEYWORD + "Victory Points" + TEXTEND_KEYWORD + ", or end up with more points than your opponent once the last turn is over.", 1, 0),

		new TutorialStep(TutorialStepType.Wait, 0x4000, 0, 23, 0, string.Empty, 0, 0),

		new TutorialStep(TutorialStepType.OpponentAction, 0, 40992, 120, 0, string.Empty, 0, 0),		
		new TutorialStep(TutorialStepType.UserAction, 0, 40977, 103, 0, "Play " + TEXTBEGIN_CARDNAME + "Mideast Scoring" + TEXTEND_CARDNAME + " as your " + TEXTBEGIN_KEYWORD + "Headline Event" + TEXTEND_KEYWORD + ".", 2, 0)
	};
}
