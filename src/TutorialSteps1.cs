/// <summary>
/// Holds an entire scripted tutorial game as one static TutorialStep array, alongside private
/// string constants for the rich-text tag pairs and the click wording that the step texts contain.
/// The steps run from deck draws and board setup through a headline phase and both sides' action
/// rounds to the start of a second turn. Along the way they interleave opponent moves, waits,
/// die-result steps, user prompts and popups. Later popups quote the board, rolls and point totals
/// that earlier steps produce, so the steps only make sense in array order. The field is public,
/// static and not readonly, so any code may reassign it or overwrite single steps.
/// </summary>
public class TutorialSteps1
{
	/// <summary>
	/// Every element is built with the same nine-argument TutorialStep constructor: step type, a
	/// uint, three ints, a text, two more ints and an optional TutorialCallout array, null where a
	/// step has none. Neighbouring entries depend on each other: the Marshall Plan popup promising
	/// 7 Influence is followed by seven placement prompts, and the three France prompts count down
	/// "3", "2 more", "1 more", so removing or moving one breaks the surrounding prose. Each
	/// DieRollResult's nonzero integers match the rolls the following popups quote, such as 3 and 4
	/// before "You rolled a 4... opponent rolled a 3"; edit both together.
	/// </summary>
	public static TutorialStep[] m_TutorialSteps = new TutorialStep[]
	{
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 114, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 123, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 124, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 102, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 122, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 108, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 109, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 113, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 116, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 118, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 105, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 127, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 104, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 120, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 125, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DrawCardFromDeck, 0u, 0, 112, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 0u, 41010, 17, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 0u, 41010, 17, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 0u, 41010, 17, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 0u, 41010, 14, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 0u, 41010, 20, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 0u, 41010, 22, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.SetupAction, 0u, 41010, 15, 0, "Place 3 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>West Germany</b></color>.", 0, 0, null),
		new TutorialStep(TutorialStepType.SetupAction, 0u, 41010, 15, 0, "Place 2 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>West Germany</b></color>.", 0, 0, null),
		new TutorialStep(TutorialStepType.SetupAction, 0u, 41010, 15, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>West Germany</b></color>.", 0, 0, null),
		new TutorialStep(TutorialStepType.SetupAction, 0u, 41010, 12, 0, "Place 2 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Italy</b></color>.", 0, 0, null),
		new TutorialStep(TutorialStepType.SetupAction, 0u, 41010, 12, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Italy</b></color>.", 0, 0, null),
		new TutorialStep(TutorialStepType.SetupAction, 0u, 41010, 13, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Greece</b></color>.", 0, 0, null),
		new TutorialStep(TutorialStepType.SetupAction, 0u, 41010, 23, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Turkey</b></color>.", 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "<color=#f0f0f0ff><b>Twilight Struggle</b></color> is a game about the Cold War. The game is played over ten turns. To win, you’ll need to get to 20 <color=#f0f0f0ff><b>Victory Points</b></color>, or end up with more points than your opponent once the last turn is over.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "In this tutorial you’ll play as the United States and your opponent will play as the USSR.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "At the start of each turn, each player will be dealt a hand of cards. For the first turn, you get 8 cards.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 123, 0, "Each card has an <color=#f0f0f0ff><b>Operations Point Value</b></color>, which represents that card's strength. The text on the card describes the effect that occurs when the card is played.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(13, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Some cards have an event for the US only.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(14, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 112, 0, "Some cards have an event for the USSR only.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(16, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 120, 0, "Some cards have a Neutral event that can be used by either player.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(15, 0)
		}),
		new TutorialStep(TutorialStepType.Wait, 2113536u, 18, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 0, 23, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 2097152u, 0, 0, 0, "The first phase of every turn is called the <color=#f0f0f0ff><b>Headline Phase</b></color>. Each player will secretly choose one card to play. A good choice here is <color=#98f066ff><b>Marshall Plan</b></color>.", 1, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 0u, 40992, 114, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 40992, 123, 0, "Play <color=#98f066ff><b>Marshall Plan</b></color> as your <color=#f0f0f0ff><b>Headline Event</b></color>. To play it, click and drag the card from your hand. Drop it onto the Headline Card banner that appears in the center of the screen after you start to drag.", 2, 0, null),
		new TutorialStep(TutorialStepType.Wait, 8192u, 8, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 8192u, 9, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 8192u, 8, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 114, 0, "The USSR has chosen <color=#98f066ff><b>COMECON</b></color> for their Headline Event. Since the <color=#f0f0f0ff><b>Operations Point Value</b></color> of <color=#98f066ff><b>Marshall Plan</b></color> (4) is higher than <color=#98f066ff><b>COMECON</b></color> (3), your event will be played first.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(17, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 123, 0, "<color=#98f066ff><b>Marshall Plan</b></color> allows you to place 7 <color=#f0f0f0ff><b>Influence</b></color> onto the board. You may place this <color=#f0f0f0ff><b>Influence</b></color> into any country in Western Europe that the USSR doesn't control, but each country may only gain 1 <color=#f0f0f0ff><b>Influence</b></color>.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(27, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 6291456u, 0, 0, 0, "Europe is divided into two subregions. Countries in Western Europe are shaded dark purple on the map. Eastern Europe is shaded light purple.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "<color=#ffa500ff><b>Austria</b></color> and <color=#ffa500ff><b>Finland</b></color> are considered to be in both Western and Eastern Europe, so they are shaded both colors.", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(7, 14),
			new TutorialCallout(3, 7)
		}),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41010, 23, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Turkey</b></color> by clicking on the highlighted country.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(1, 23)
		}),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 23, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Notice that your <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Turkey</b></color> changed to a blue background. This indicates that you now control this country. This is because there's enough US <color=#f0f0f0ff><b>Influence</b></color> in the country to match the <color=#f0f0f0ff><b>Stability Number</b></color> for <color=#ffa500ff><b>Turkey</b></color>.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(1, 23)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Every country has a <color=#f0f0f0ff><b>Stability Number</b></color>. If the amount of <color=#f0f0f0ff><b>Influence</b></color> you have in a country exceeds your opponent's <color=#f0f0f0ff><b>Influence</b></color> by at least the <color=#f0f0f0ff><b>Stability Number</b></color>, then you control the country.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 16777216u, 0, 0, 0, "Examples of Country Control:\n<color=#ff00ffff>[<i>Show Peru with 1 US & 0 USSR</i>]</color>No Control - Stability not matched\n<color=#ff00ffff>[<i>Show Peru with 2 US & 0 USSR</i>]</color>Control - Stability matched\n<color=#ff00ffff>[<i>Show Peru with 2 US & 1 USSR</i>]</color>No Control - US needs 2 more than USSR\n<color=#ff00ffff>[<i>Show Peru with 3 US & 1 USSR</i>]</color>Control - Exceeds opponent by 2", 0, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41010, 13, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Greece</b></color> by clicking on the highlighted country.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(7, 13)
		}),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 13, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41010, 12, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Italy</b></color> by clicking on the highlighted country.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(7, 12)
		}),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 12, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41010, 15, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>West Germany</b></color> by clicking on the highlighted country.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(8, 15)
		}),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 15, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41010, 10, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>France</b></color> by clicking on the highlighted country.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(8, 10)
		}),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 10, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41010, 9, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Benelux</b></color> by clicking on the highlighted country.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(7, 9)
		}),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 9, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41010, 11, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Spain/Portugal</b></color> by clicking on the highlighted country.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(7, 11)
		}),
		new TutorialStep(TutorialStepType.Wait, 8192u, 6, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 589824u, 11, 11, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 8388608u, 0, 0, 0, "Now the effect of <color=#98f066ff><b>Marshall Plan</b></color> is complete. Any time a card is played for the Event or for <color=#f0f0f0ff><b>Operations Points</b></color>, it is put into the discard pile afterwards.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 123, 0, "However, <color=#98f066ff><b>Marshall Plan</b></color> has an asterisk next to the Event Title. This means that if the Event is played, it is removed from the game instead.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(34, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Whenever the draw pile is out of cards, the discard pile will be reshuffled to form a new draw pile. If a card is removed from the game, it won't be included in this reshuffle.", 2, 0, null),
		new TutorialStep(TutorialStepType.Wait, 2105344u, 6, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 8192u, 5, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "After <color=#98f066ff><b>Marshall Plan</b></color> is removed from play, your opponent will play <color=#98f066ff><b>COMECON</b></color>.", 1, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41010, 14, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41010, 18, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41010, 19, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41010, 21, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 4194304u, 0, 0, 0, "<color=#98f066ff><b>COMECON</b></color> allows placement of <color=#f0f0f0ff><b>Influence</b></color> into Eastern Europe, so your opponent has added 1 <color=#f0f0f0ff><b>Influence</b></color> into <color=#ffa500ff><b>Austria</b></color>, <color=#ffa500ff><b>Czechoslovakia</b></color>, <color=#ffa500ff><b>Hungary</b></color> and <color=#ffa500ff><b>Romania</b></color>.", 2, 0, new TutorialCallout[4]
		{
			new TutorialCallout(1, 14),
			new TutorialCallout(2, 18),
			new TutorialCallout(2, 19),
			new TutorialCallout(2, 21)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 8388608u, 0, 0, 0, "<color=#98f066ff><b>COMECON</b></color> also has an asterisk next to the Event Title, so it will be removed from play after the Event is finished.", 1, 0, null),
		new TutorialStep(TutorialStepType.Wait, 8192u, 5, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 8388608u, 0, 0, 0, "After both players have played their Headline card, the Headline Phase is over. The next Phase is Action Rounds. The players will alternate playing one card each for 6 Action Rounds. The USSR always takes the first Action Round.", 1, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 40976, 124, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41008, 124, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 532480u, 6, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 124, 0, "For the first Action Round, your Opponent chooses to play <color=#98f066ff><b>Indo-Pakistani War</b></color>. Playing a card during an Action Round requires the player to choose either to play the card for its Event or to use its <color=#f0f0f0ff><b>Operations Points</b></color>.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(18, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 2097152u, 0, 0, 0, "In this case, the USSR wants to improve its <color=#f0f0f0ff><b>Influence</b></color> on the map, so they choose to play the card for <color=#f0f0f0ff><b>Operations Points</b></color> and to use the <color=#f0f0f0ff><b>Ops Points</b></color> to <color=#f0f0f0ff><b>Place Influence</b></color>. When playing a card for the <color=#f0f0f0ff><b>Ops Points</b></color>, if it contains your event or a Neutral event, then the event text is not played.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 4194304u, 0, 0, 0, "When using <color=#f0f0f0ff><b>Operations Points</b></color> to <color=#f0f0f0ff><b>Place Influence</b></color>, you may only add <color=#f0f0f0ff><b>Influence</b></color> in or adjacent to countries where you already have <color=#f0f0f0ff><b>Influence</b></color>. The USSR wishes to add <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Italy</b></color>. This is allowed because they already have <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Austria</b></color> and <color=#ffa500ff><b>Yugoslavia</b></color>, which are both adjacent to <color=#ffa500ff><b>Italy</b></color>.", 2, 0, new TutorialCallout[3]
		{
			new TutorialCallout(7, 12),
			new TutorialCallout(2, 14),
			new TutorialCallout(2, 20)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Normally, adding 1 <color=#f0f0f0ff><b>Influence</b></color> into a country costs 1 <color=#f0f0f0ff><b>Operations Point</b></color>. However, if your opponent already controls a country, it costs 2 <color=#f0f0f0ff><b>Operations Points</b></color> to place 1 <color=#f0f0f0ff><b>Influence</b></color>.", 2, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41009, 12, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Since you control <color=#ffa500ff><b>Italy</b></color>, the USSR uses the 2 <color=#f0f0f0ff><b>Ops Points</b></color> from <color=#98f066ff><b>Indo-Pakistani War</b></color> to place 1 <color=#f0f0f0ff><b>Influence</b></color> into <color=#ffa500ff><b>Italy</b></color> and then the Action Round is completed.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 8388608u, 0, 0, 0, "<color=#98f066ff><b>Indo-Pakistani War</b></color> was used for the <color=#f0f0f0ff><b>Operations Points</b></color>, so it will be placed in the discard pile.", 1, 0, null),
		new TutorialStep(TutorialStepType.Wait, 8404992u, 20, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 0, 20, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Now the US gets their first Action Round. You have some good cards, but three of them have events associated with your opponent! When you play these cards for the <color=#f0f0f0ff><b>Operations Points</b></color> during an Action Round, you also have to allow your opponent to play the associated event. Managing the situation when you have your opponent's cards in hand is a big part of <color=#f0f0f0ff><b>Twilight Struggle</b></color>.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "There are currently several areas of concern on the map. One possiblity is to strengthen your position in the Middle East. When you play a card for <color=#f0f0f0ff><b>Operations Points</b></color>, you may use those points to Attempt a Coup.  Let's try that now.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "When you Attempt a Coup, you spend all of the <color=#f0f0f0ff><b>Operations Points</b></color> on one card to target a Country where your opponent has <color=#f0f0f0ff><b>Influence</b></color>. The lower the <color=#f0f0f0ff><b>Stability Number</b></color> of the Country, the more likely that the Coup Attempt will succeed.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "When you play your opponent's event, you get to decide if the Event is played before or after you use the <color=#f0f0f0ff><b>Operations Points</b></color>. In this case, we'll play <color=#98f066ff><b>Fidel</b></color> and we'll choose to use the <color=#f0f0f0ff><b>Ops Points</b></color> first.", 1, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 40976, 108, 0, "Click and Drag the <color=#98f066ff><b>Fidel</b></color> card from your hand.  Drop it onto the Attempt Coup banner that appears after you start to drag.", 2, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41040, 108, 0, "Click and Drag the <color=#98f066ff><b>Fidel</b></color> card from your hand.  Drop it onto the Attempt Coup banner that appears after you start to drag.", 2, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 4194304u, 41041, 28, 0, "Now we have to choose the target country for the Coup Attempt. <color=#ffa500ff><b>Syria</b></color> is a good choice since it has a low <color=#f0f0f0ff><b>Stability Number</b></color>. Select <color=#ffa500ff><b>Syria</b></color> by clicking on the highlighted country.", 2, 3, new TutorialCallout[1]
		{
			new TutorialCallout(3, 28)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 144u, 0, 0, 0, "Before you <color=#f0f0f0ff><b>Attempt a Coup</b></color>, you will be shown a summary of the possible outcomes of the Coup Attempt.", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "The Coup Strength is determined by rolling a six-sided die and adding the card's <color=#f0f0f0ff><b>Operations Points</b></color>. ", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "The Coup Defense is double the <color=#f0f0f0ff><b>Stability Number</b></color> of the target country. Since <color=#ffa500ff><b>Syria</b></color> has a <color=#f0f0f0ff><b>Stability Number</b></color> of 2, the Coup Defense is 4.", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "If the Coup Strength is greater than the Coup Defense, the <color=#f0f0f0ff><b>Coup Attempt</b></color> is successful and your opponent must remove <color=#f0f0f0ff><b>Influence</b></color> equal to the difference between those values. If the difference is greater than your opponent's <color=#f0f0f0ff><b>Influence</b></color>, then the remainder will be added to your <color=#f0f0f0ff><b>Influence</b></color>.", 3, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 2048u, 41041, 28, 0, "Click the Roll Die Button to initiate the <color=#f0f0f0ff><b>Coup Attempt</b></color>.", 3, 0, null),
		new TutorialStep(TutorialStepType.DieRollResult, 0u, 4, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 1, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 32u, 0, 0, 0, "You rolled a 4 and add 2 <color=#f0f0f0ff><b>Ops Points</b></color> from <color=#98f066ff><b>Fidel</b></color> for a total Coup Strength of 6. You have succeeded in your <color=#f0f0f0ff><b>Coup Attempt</b></color> since 6 is greater than the Coup Defense of 4. ", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 8u, 0, 0, 0, "You succeeded by a margin of 2, but your opponent only has one <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Syria</b></color>. The remaining difference is instead used to add your <color=#f0f0f0ff><b>Influence</b></color> to the country. So <color=#ffa500ff><b>Syria</b></color> is left with 0 USSR <color=#f0f0f0ff><b>Influence</b></color> and 1 US <color=#f0f0f0ff><b>Influence</b></color>.", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 8388608u, 0, 0, 0, "Each turn, to avoid a <color=#f0f0f0ff><b>Victory Point</b></color> penalty, both players must conduct <color=#f0f0f0ff><b>Military Operations</b></color>. Coups add to your <color=#f0f0f0ff><b>Military Operations</b></color> for the turn. You gain the number of <color=#f0f0f0ff><b>Operations Points</b></color> used for the <color=#f0f0f0ff><b>Coup Attempt</b></color>, so you now have 2 <color=#f0f0f0ff><b>MilOps Points</b></color>.", 1, 0, new TutorialCallout[1]
		{
			new TutorialCallout(10, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 8388608u, 0, 0, 0, "At the end of the turn, if you have fewer <color=#f0f0f0ff><b>Military Operations</b></color> than the <color=#f0f0f0ff><b>DEFCON Status</b></color>, you will lose the difference in <color=#f0f0f0ff><b>Victory Points</b></color>. So you need to either gain 3 more <color=#f0f0f0ff><b>MilOps Points</b></color> or lower the <color=#f0f0f0ff><b>DEFCON Status</b></color> before the turn ends.", 1, 0, new TutorialCallout[1]
		{
			new TutorialCallout(10, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 108, 0, "Now that you've finished using the <color=#f0f0f0ff><b>Operations Points</b></color> for your Coup Attempt, your opponent gets to play the <color=#98f066ff><b>Fidel</b></color> Event.", 4, 0, new TutorialCallout[1]
		{
			new TutorialCallout(28, 0)
		}),
		new TutorialStep(TutorialStepType.Wait, 2162688u, 11, 74, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "3 <color=#f0f0f0ff><b>Influence</b></color> has been added to <color=#ffa500ff><b>Cuba</b></color> by the event, and the USSR now controls a country in Central America.", 4, 0, new TutorialCallout[1]
		{
			new TutorialCallout(1, 74)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 8388608u, 0, 0, 0, "You used <color=#98f066ff><b>Fidel</b></color> for the <color=#f0f0f0ff><b>Operations Points</b></color>, but your opponent played the Event. Since <color=#98f066ff><b>Fidel</b></color> has an asterisk next to the Event Title, it will be removed from the game.", 1, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 40976, 122, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41008, 122, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 8192u, 9, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41009, 30, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41009, 10, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 10, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "The USSR gets to play their 2nd Action Round in the turn. Your opponent chooses to play <color=#98f066ff><b>Independent Reds</b></color> for 2 <color=#f0f0f0ff><b>Operations Points</b></color>, placing 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Iran</b></color> and another in <color=#ffa500ff><b>France</b></color>.", 5, 0, new TutorialCallout[2]
		{
			new TutorialCallout(1, 30),
			new TutorialCallout(8, 10)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 122, 0, "<color=#98f066ff><b>Independent Reds</b></color> is an Event associated with the US, so after the Soviets use the <color=#f0f0f0ff><b>Operations Points</b></color>, you can take advantage of the Event.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(30, 0)
		}),
		new TutorialStep(TutorialStepType.UserAction, 6291456u, 41014, 20, 0, "You can match the USSR <color=#f0f0f0ff><b>Influence</b></color> in any of 5 different countries, but each of those countries currently only has 1 USSR <color=#f0f0f0ff><b>Influence</b></color>. Select <color=#ffa500ff><b>Yugoslavia</b></color> by clicking on the highlighted country.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(2, 20)
		}),
		new TutorialStep(TutorialStepType.Wait, 8192u, 6, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 589824u, 11, 20, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 8404992u, 20, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 0, 20, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 102, 0, "Most scoring in <color=#f0f0f0ff><b>Twilight Struggle</b></color> comes from Scoring Cards. You currently have one in your hand: <color=#98f066ff><b>Europe Scoring</b></color>. Scoring Cards must be played during the same turn that you draw them.", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(19, 0),
			new TutorialCallout(20, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "If a Scoring Card is still in your hand after all Action Rounds have been played in a turn, you will immediately lose the game!", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(19, 0),
			new TutorialCallout(20, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "When played, <color=#98f066ff><b>Europe Scoring</b></color> gives points to each side based on their strength in the Region shown on the card.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 35651584u, 0, 0, 0, "Strength in a Region is primarily driven by Battleground countries. Battleground countries have a red background behind the country name. Non-battleground countries have a dark background.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 102, 0, "First, the Scoring Card shows the <color=#f0f0f0ff><b>Victory Points</b></color> earned for controlling more countries in the region than your opponent.", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(19, 0),
			new TutorialCallout(21, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "To qualify for <color=#f0f0f0ff><b>Presence</b></color>, you only need to control at least one country in the Region.", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(19, 0),
			new TutorialCallout(22, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 6291456u, 0, 0, 0, "Currently, the US controls 5 countries in Europe (<color=#ffa500ff><b>UK</b></color>, <color=#ffa500ff><b>West Germany</b></color>, <color=#ffa500ff><b>Italy</b></color>, <color=#ffa500ff><b>Greece</b></color>, and <color=#ffa500ff><b>Turkey</b></color>).  So you would qualify for <color=#f0f0f0ff><b>Presence</b></color> and gain 3 <color=#f0f0f0ff><b>Victory Points</b></color>.", 2, 0, new TutorialCallout[5]
		{
			new TutorialCallout(2, 4),
			new TutorialCallout(2, 15),
			new TutorialCallout(2, 12),
			new TutorialCallout(2, 13),
			new TutorialCallout(2, 23)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 4194304u, 0, 0, 0, "The USSR controls 2 countries in Europe (<color=#ffa500ff><b>East Germany</b></color> and <color=#ffa500ff><b>Poland</b></color>).  So they would also qualify for <color=#f0f0f0ff><b>Presence</b></color> and gain 3 <color=#f0f0f0ff><b>Victory Points</b></color>.", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(2, 16),
			new TutorialCallout(2, 17)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 102, 0, "To qualify for <color=#f0f0f0ff><b>Domination</b></color>, you need to control more total countries <b>and</b> more Battleground countries in the Region than your opponent does. In addition, you must control at least 1 non-battleground country.", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(19, 0),
			new TutorialCallout(23, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 6291456u, 0, 0, 0, "The US currently controls more countries in Europe, but you each have 2 Battlegrounds, so neither player has <color=#f0f0f0ff><b>Domination</b></color>.", 2, 0, new TutorialCallout[4]
		{
			new TutorialCallout(6, 15),
			new TutorialCallout(6, 12),
			new TutorialCallout(2, 16),
			new TutorialCallout(2, 17)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 102, 0, "To qualify for <color=#f0f0f0ff><b>Control</b></color>of a region, you need to control more total countries and control all of the Battleground countries in the Region.", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(19, 0),
			new TutorialCallout(24, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "For most Regions, <color=#f0f0f0ff><b>Control</b></color> will grant a large number of points. However, Europe is special: if you <color=#f0f0f0ff><b>Control</b></color> Europe when the Scoring Card is played, you will immediately <b>win</b> the game!", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(19, 0),
			new TutorialCallout(24, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Each player is also granted 1 <color=#f0f0f0ff><b>Victory Point</b></color> for each Battleground country they control. Currently, you control 2 Battlegrounds so you would gain 2 VP along with the 3 points for <color=#f0f0f0ff><b>Presence</b></color>.", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(19, 0),
			new TutorialCallout(25, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Finally, some Regions have Countries that are adjacent to the Superpower countries. Each Country that you control adjacent to the enemy Superpower is worth 1 additional <color=#f0f0f0ff><b>Victory Point</b></color>.", 2, 0, new TutorialCallout[2]
		{
			new TutorialCallout(19, 0),
			new TutorialCallout(26, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 6291456u, 0, 0, 0, "In Europe, <color=#ffa500ff><b>Finland</b></color>, <color=#ffa500ff><b>Poland</b></color>, and <color=#ffa500ff><b>Romania</b></color> are adjacent to the USSR, but you do not currently control any of these.", 2, 0, new TutorialCallout[3]
		{
			new TutorialCallout(3, 7),
			new TutorialCallout(3, 17),
			new TutorialCallout(3, 21)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 4194304u, 0, 0, 0, "<color=#ffa500ff><b>Canada</b></color> is the only country in Europe adjacent to the US, and the USSR does not control it, so no <color=#f0f0f0ff><b>Victory Points</b></color> would be awarded for adjacent countries.", 4, 0, new TutorialCallout[1]
		{
			new TutorialCallout(4, 3)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 9437184u, 0, 102, 0, "Adding up your score for the current state of Europe will grant you 5 VP: 3 for <color=#f0f0f0ff><b>Presence</b></color> and 2 more for Battleground countries. The USSR will also gain 5 VP for <color=#f0f0f0ff><b>Presence</b></color> and 2 Battleground countries.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 2097152u, 0, 0, 0, "The final result of playing Europe Scoring during this Action Round would be even, and the <color=#f0f0f0ff><b>Victory Point Track</b></color> would remain at zero.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(11, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Since you have to play <color=#98f066ff><b>Europe Scoring</b></color> during this turn, you want to gain as many points as possible for it, and <color=#f0f0f0ff><b>Domination</b></color> of the Region is the best way to do that. <color=#ffa500ff><b>France</b></color> is the last remaining uncontrolled Battleground, so it is the key to <color=#f0f0f0ff><b>Domination</b></color>.", 4, 0, new TutorialCallout[1]
		{
			new TutorialCallout(8, 10)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "You could attempt a Coup since your opponent has <color=#f0f0f0ff><b>Influence</b></color>, but the high <color=#f0f0f0ff><b>Stability Number</b></color> (3) in <color=#ffa500ff><b>France</b></color> makes that a risky play. The safest route is to use one of your cards with high <color=#f0f0f0ff><b>Operations Points</b></color> to place enough <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>France</b></color> to control it.", 4, 0, new TutorialCallout[1]
		{
			new TutorialCallout(8, 10)
		}),
		new TutorialStep(TutorialStepType.UserAction, 8388608u, 40976, 127, 0, "Click and Drag <color=#98f066ff><b>US/Japan Mutual Defense Pact</b></color> from your hand.  Drop it onto the <color=#f0f0f0ff><b>Place Influence</b></color> banner that appears after you start to drag.", 2, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41008, 127, 0, "Click and Drag <color=#98f066ff><b>US/Japan Mutual Defense Pact</b></color> from your hand.  Drop it onto the <color=#f0f0f0ff><b>Place Influence</b></color> banner that appears after you start to drag.", 2, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 4194304u, 41009, 10, 0, "Place 3 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>France</b></color> by clicking on the highlighted country.", 4, 0, new TutorialCallout[1]
		{
			new TutorialCallout(8, 10)
		}),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 10, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 4194304u, 41009, 10, 0, "Place 2 more <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>France</b></color> by clicking on the highlighted country.", 4, 0, new TutorialCallout[1]
		{
			new TutorialCallout(8, 10)
		}),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 10, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 4194304u, 41009, 10, 0, "Place 1 more <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>France</b></color> by clicking on the highlighted country.", 4, 0, new TutorialCallout[1]
		{
			new TutorialCallout(8, 10)
		}),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 10, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "You now control <color=#ffa500ff><b>France</b></color> and qualify for <color=#f0f0f0ff><b>Domination</b></color> in Europe! However, the USSR will have an Action Round to respond before you will have a chance to play <color=#98f066ff><b>Europe Scoring</b></color>.", 4, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 4194304u, 41009, 27, 0, "You still have 1 <color=#f0f0f0ff><b>Operations Point</b></color> left from <color=#98f066ff><b>US/Japan Mutual Defense Pact</b></color>. Let's use it in a different Region. Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Lebanon</b></color> by clicking on the highlighted country.", 4, 3, new TutorialCallout[1]
		{
			new TutorialCallout(6, 27)
		}),
		new TutorialStep(TutorialStepType.Wait, 8192u, 6, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 589824u, 11, 27, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 0, 19, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 8392704u, 40976, 109, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41040, 109, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41041, 10, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DieRollResult, 0u, 1, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 1, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 32u, 0, 0, 0, "For the USSR 3rd Action Round, your opponent has played <color=#98f066ff><b>Vietnam Revolts</b></color> for 2 <color=#f0f0f0ff><b>Ops Points</b></color> to attempt a Coup in <color=#ffa500ff><b>France</b></color>.", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 8u, 0, 0, 0, "The die roll was a 1, so adding the 2 <color=#f0f0f0ff><b>Ops Points</b></color> gets a Coup Strength of 3. This is less than the Coup Defense of 6 (double the <color=#f0f0f0ff><b>Stability Number</b></color> of 3), so the Coup Attempt has failed!", 3, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 21, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Any Coup Attempt in a Battleground country will automatically lower the <color=#f0f0f0ff><b>DEFCON Status</b></color> by 1. Keep a close eye on the <color=#f0f0f0ff><b>DEFCON Status</b></color>: if it reaches 1 during your Action Round, you will immediately lose the game!", 3, 0, new TutorialCallout[1]
		{
			new TutorialCallout(10, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "As <color=#f0f0f0ff><b>DEFCON Status</b></color> gets lower, more of the map becomes off-limits to Coup and Realigment Attempts. Now that we're at DEFCON 4, Europe is restricted. You can click on the DEFCON Track at the top of the screen to the see the effects at each <color=#f0f0f0ff><b>DEFCON Status</b></color>.", 1, 0, new TutorialCallout[1]
		{
			new TutorialCallout(10, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Your opponent's Coup Attempt also granted 2 <color=#f0f0f0ff><b>Military Operations Points</b></color>. At the end of the turn, each player loses 1 <color=#f0f0f0ff><b>Victory Point</b></color> for every Mil Op that they are short of the <color=#f0f0f0ff><b>DEFCON Status</b></color>.", 1, 0, new TutorialCallout[1]
		{
			new TutorialCallout(10, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "If the turn ended right now, both players would lose 2 <color=#f0f0f0ff><b>Victory Points</b></color> since you each have 2 <color=#f0f0f0ff><b>MilOps Points</b></color> and the <color=#f0f0f0ff><b>DEFCON Status</b></color> is at 4. You need to gain some <color=#f0f0f0ff><b>MilOps Points</b></color> or else further lower the <color=#f0f0f0ff><b>DEFCON Status</b></color> to avoid this penalty.", 1, 0, new TutorialCallout[1]
		{
			new TutorialCallout(10, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 8388608u, 0, 0, 0, "Your opponent used <color=#98f066ff><b>Vietnam Revolts</b></color> for the <color=#f0f0f0ff><b>Operations Points</b></color>. Even though it has an asterisk next to the Event Title, it will be placed in the discard pile since the Event was not played.", 1, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 0, 20, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "It is now your 3rd Action Round. The Soviet coup in <color=#ffa500ff><b>France</b></color> has failed to break your <color=#f0f0f0ff><b>Domination</b></color> of the Region. So you can play <color=#98f066ff><b>Europe Scoring</b></color> for a big points reward!", 1, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 40977, 102, 0, "Click and Drag <color=#98f066ff><b>Europe Scoring</b></color> from your hand.  Drop it onto the Region Score Card banner that appears after you start to drag.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 80u, 0, 0, 0, "Before you confirm the play of a Scoring Card, you may review what the outcome will be.", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "You will gain 10 VP: 7 for <color=#f0f0f0ff><b>Domination</b></color> and another 3 for your Battleground countries. The USSR will gain 5 VP: 3 for <color=#f0f0f0ff><b>Presence</b></color> and 2 for Battlegrounds.", 3, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 1024u, 40977, 102, 0, "Click the Commit Button to the right of the Scoring Summary to finalize your decision.", 3, 0, null),
		new TutorialStep(TutorialStepType.Wait, 8192u, 6, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "The net difference of 5 VP has moved the <color=#f0f0f0ff><b>Victory Point Track</b></color> in your favor. You need just 15 more <color=#f0f0f0ff><b>Victory Points</b></color> to win the game!", 1, 0, new TutorialCallout[1]
		{
			new TutorialCallout(11, 0)
		}),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 40976, 116, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 40993, 116, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41120, 0, 1, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41010, 20, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41010, 20, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41010, 18, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41010, 18, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41010, 16, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 4194304u, 0, 0, 0, "For the USSR 4th Action Round, your opponent has played <color=#98f066ff><b>Warsaw Pact Formed</b></color> for the Event, placing 2 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Yugoslavia</b></color>, 2 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Czechoslovakia</b></color>, and 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>East Germany</b></color> to solidify its hold on Eastern Europe.", 2, 0, new TutorialCallout[3]
		{
			new TutorialCallout(2, 20),
			new TutorialCallout(2, 18),
			new TutorialCallout(2, 16)
		}),
		new TutorialStep(TutorialStepType.Wait, 8421376u, 0, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "It is now your 4th Action Round. The third way in which you can use <color=#f0f0f0ff><b>Operations Points</b></color> is to Attempt Realignment. For each <color=#f0f0f0ff><b>Ops Point</b></color> you spend, you can make one roll to remove <color=#f0f0f0ff><b>Influence</b></color> in a country (provided that country isn't restricted by the <color=#f0f0f0ff><b>DEFCON Status</b></color>). Perhaps the new leader of Cuba might be amenable to some persuasion?", 1, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 40976, 120, 0, "Click and Drag <color=#98f066ff><b>Olympic Games</b></color> from your hand.  Drop it onto the Realignment banner that appears after you start to drag.", 4, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41024, 120, 0, "Click and Drag <color=#98f066ff><b>Olympic Games</b></color> from your hand.  Drop it onto the Realignment banner that appears after you start to drag.", 4, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 4194304u, 41025, 74, 0, "Since this card has 2 <color=#f0f0f0ff><b>Operations Points</b></color>, you get to make 2 Realignment Attempts. Select <color=#ffa500ff><b>Cuba</b></color> for your first attempt by clicking on the highlighted country.", 4, 1, new TutorialCallout[1]
		{
			new TutorialCallout(8, 74)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 144u, 0, 0, 0, "For a Realignment Attempt, each player rolls one six-sided die. Whichever side rolls higher can remove the difference in <color=#f0f0f0ff><b>Influence</b></color> from the country. Realignments can never add <color=#f0f0f0ff><b>Influence</b></color> to a country.", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "The USSR gets a +1 bonus to its roll because it currently has more <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Cuba</b></color>. Each player will also get a +1 bonus for each adjacent country that they control. Your Superpower counts for this, so you will get +1 for the US being adjacent to <color=#ffa500ff><b>Cuba</b></color>.", 3, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 2048u, 41025, 74, 0, "Click the Roll Die Button to initiate the Realignment Attempt.", 3, 0, null),
		new TutorialStep(TutorialStepType.DieRollResult, 0u, 3, 4, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 2, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 40u, 0, 0, 0, "You rolled a 4.  Adding your +1 bonus gives a total of 5. Your opponent rolled a 3. Adding the +1 bonus gives a total of 4. You won the roll by 1, so 1 USSR <color=#f0f0f0ff><b>Influence</b></color> is removed from <color=#ffa500ff><b>Cuba</b></color>.", 3, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41025, 74, 0, "The USSR no longer has control in <color=#ffa500ff><b>Cuba</b></color>, but their presence lingers. You have still have one more Realignment Attempt remaining. Let's use the second roll against <color=#ffa500ff><b>Cuba</b></color> to see if we can remove the USSR from the Region. Select <color=#ffa500ff><b>Cuba</b></color> by clicking on the highlighted country.", 4, 0, new TutorialCallout[1]
		{
			new TutorialCallout(8, 74)
		}),
		new TutorialStep(TutorialStepType.UserAction, 2048u, 41025, 74, 0, "Click the Roll Die Button to initiate the Realignment Attempt.", 3, 0, null),
		new TutorialStep(TutorialStepType.DieRollResult, 0u, 2, 5, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 2, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 40u, 0, 0, 0, "You rolled a 5.  Adding your +1 bonus gives a total of 6. Your opponent rolled a 2. Adding the +1 bonus gives a total of 3. You won the roll by 3, so the 2 USSR <color=#f0f0f0ff><b>Influence</b></color> is removed from <color=#ffa500ff><b>Cuba</b></color>.", 3, 0, null),
		new TutorialStep(TutorialStepType.Wait, 8192u, 6, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 8388608u, 0, 0, 0, "Success!  All of the Soviet <color=#f0f0f0ff><b>Influence</b></color> is gone from <color=#ffa500ff><b>Cuba</b></color>. Realignment Attempts are less dramatic than Coups, but can be just as important.", 3, 0, new TutorialCallout[1]
		{
			new TutorialCallout(8, 74)
		}),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 40976, 106, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41008, 106, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41009, 31, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41009, 30, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41009, 29, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41009, 29, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "The USSR has played <color=#98f066ff><b>The China Card</b></color> to <color=#f0f0f0ff><b>Place Influence</b></color> in their 5th Action Round.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 106, 0, "<color=#98f066ff><b>The China Card</b></color> is a unique card; when played, instead of going to the discard pile it goes to your opponent!  The USSR starts the game with it, and has now chosen to play it.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(31, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "This means you now possess <color=#98f066ff><b>The China Card</b></color>, but it is face down and unavailable for play. At the end of the turn, it will flip face up and you will be able to play it next turn.", 2, 0, null),
		new TutorialStep(TutorialStepType.Wait, 2129920u, 0, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 113, 0, "Soviet plans in the Middle East continue. You hold <color=#98f066ff><b>Arab-Israeli War</b></color>, a powerful event that could put the US position in the Middle East at risk. Luckily, there's a way to avoid that event.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "The fourth and final way in which you may spend <color=#f0f0f0ff><b>Operations Points</b></color> is on a Space Race Attempt. If you spend a card's <color=#f0f0f0ff><b>Ops Points</b></color> on the Space Race, the Event is not played.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 2097152u, 0, 0, 0, "You may only make one Space Race Attempt each turn. Your current position on the Space Race Track will determine which cards you may use for a Space Race Attempt.", 1, 0, new TutorialCallout[1]
		{
			new TutorialCallout(12, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "To advance to the next box on the Space Race Track, you need to play a card worth 2 or more <color=#f0f0f0ff><b>Ops Points</b></color> and then roll between 1 and 3 on a six-sided die.", 1, 0, new TutorialCallout[1]
		{
			new TutorialCallout(12, 0)
		}),
		new TutorialStep(TutorialStepType.UserAction, 0u, 40976, 113, 0, "Click and Drag <color=#98f066ff><b>Arab-Israeli War</b></color> from your hand.  Drop it onto the Space Race banner that appears after you start to drag.", 4, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41056, 113, 0, "Click and Drag <color=#98f066ff><b>Arab-Israeli War</b></color> from your hand.  Drop it onto the Space Race banner that appears after you start to drag.", 4, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 144u, 0, 0, 0, "Before you initiate a Space Race Attempt, you may review the possible outcomes.", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "You must roll between 1 and 3 on a six-sided die to advance on the Space Race Track.", 3, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 2048u, 41056, 113, 0, "Click the Roll Die Button to initiate the Space Race Attempt.", 3, 0, null),
		new TutorialStep(TutorialStepType.DieRollResult, 0u, 2, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 4, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 32u, 0, 0, 0, "You rolled a 2, so your Space Race Attempt is successful. You advance one box on the Space Race Track and gain the rewards listed on the track. In this case, you gain 2 <color=#f0f0f0ff><b>Victory Points</b></color>.", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 8u, 0, 0, 0, "The launch of the first man-made satellite into orbit is a success, and there is no war in the Middle East...  for now.", 3, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 40976, 125, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41040, 125, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.OpponentAction, 4096u, 41041, 30, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.DieRollResult, 0u, 5, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 1, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 32u, 0, 0, 0, "For the final USSR Action Round in the turn, your opponent has played <color=#98f066ff><b>Containment</b></color> for 3 <color=#f0f0f0ff><b>Ops Points</b></color> to attempt a Coup in <color=#ffa500ff><b>Iran</b></color>.", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 8u, 0, 0, 0, "The die roll was a 5, so adding the 3 <color=#f0f0f0ff><b>Ops Points</b></color> gets a Coup Strength of 8. This is greater than the Coup Defense of 4 (double the <color=#f0f0f0ff><b>Stability Number</b></color> of 2), so the Coup Attempt was a success!", 3, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 21, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Iran is a Battleground country, so <color=#f0f0f0ff><b>DEFCON Status</b></color> has degraded to 3.", 3, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 125, 0, "<color=#98f066ff><b>Containment</b></color> is a strong US Event, but it is best when played early in the turn. The Soviets have greatly minimized this card by holding it until their final Action Round in the turn. It is removed from the game because it's Event was played, but you will only benefit from the effect for one Action Round.", 2, 0, null),
		new TutorialStep(TutorialStepType.Wait, 2129920u, 0, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "This is your last Action Round before the end of the turn. You have two 1 <color=#f0f0f0ff><b>Ops Point</b></color> cards remaining in your hand. Playing one of them this Action Round will be worth 2 <color=#f0f0f0ff><b>Ops Points</b></color> due to <color=#98f066ff><b>Containment</b></color>.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 118, 0, "<color=#98f066ff><b>Captured Nazi Scientist</b></color> is a Neutral Event that will advance you one space on the Space Race Track.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 112, 0, "<color=#98f066ff><b>Romanian Abdication</b></color> is a USSR event. It will give your opponent control of Romania if you play it for the <color=#f0f0f0ff><b>Operations Points</b></color>.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(32, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 1048576u, 0, 112, 0, "<color=#98f066ff><b>Romanian Abdication</b></color> has an Asterisk, so it will be removed from the game if the Event is played. Sometimes it is better to accept the outcome of the Event just so your opponent has fewer cards in the Draw Pile during the later turns.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(35, 0)
		}),
		new TutorialStep(TutorialStepType.TextPopup, 2097152u, 0, 0, 0, "Let's play <color=#98f066ff><b>Romanian Abdication</b></color>, but this time we'll see an example of how to allow your opponent to play the Event first and then you can decide how to use the <color=#f0f0f0ff><b>Operations Points</b></color> afterwards.", 1, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 2097152u, 40976, 112, 0, "Click and Drag <color=#98f066ff><b>Romanian Abdication</b></color> from your hand.  Drop it onto the Trigger Event banner that appears after you start to drag.", 2, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 40994, 112, 0, "Click and Drag <color=#98f066ff><b>Romanian Abdication</b></color> from your hand.  Drop it onto the Trigger Event banner that appears after you start to drag.", 2, 0, null),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 21, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "The USSR has gained control of Romania. Now you may use the <color=#f0f0f0ff><b>Ops Points</b></color> from <color=#98f066ff><b>Romanian Abdication</b></color>.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(3, 21)
		}),
		new TutorialStep(TutorialStepType.UserAction, 0u, 40979, 112, 0, "Click and Drag <color=#98f066ff><b>Romanian Abdication</b></color> again.  Drop it onto the <color=#f0f0f0ff><b>Place Influence</b></color> banner that appears after you start to drag.", 2, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41008, 112, 0, "Click and Drag <color=#98f066ff><b>Romanian Abdication</b></color> again.  Drop it onto the <color=#f0f0f0ff><b>Place Influence</b></color> banner that appears after you start to drag.", 2, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 4194304u, 0, 0, 0, "<color=#ffa500ff><b>Thailand</b></color> is a Battleground country in South East Asia. It is usually a key country in the fight for Asia. You aren't allowed to <color=#f0f0f0ff><b>Place Influence</b></color> there now because you don't have <color=#f0f0f0ff><b>Influence</b></color> in an adjacent country. Let's do something about that.", 2, 5, new TutorialCallout[1]
		{
			new TutorialCallout(7, 39)
		}),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41009, 41, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Malaysia</b></color> by clicking on the highlighted country.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(3, 41)
		}),
		new TutorialStep(TutorialStepType.Wait, 65536u, 11, 41, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "You now have <color=#f0f0f0ff><b>Influence</b></color> adjacent to <color=#ffa500ff><b>Thailand</b></color>, but you still aren't allowed to place Influence there because you weren't adjacent at the start of this action. Instead, let's spread out into South East Asia.", 2, 0, null),
		new TutorialStep(TutorialStepType.UserAction, 0u, 41009, 43, 0, "Place 1 <color=#f0f0f0ff><b>Influence</b></color> in <color=#ffa500ff><b>Indonesia</b></color> by clicking on the highlighted country.", 2, 0, new TutorialCallout[1]
		{
			new TutorialCallout(2, 43)
		}),
		new TutorialStep(TutorialStepType.Wait, 8192u, 6, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 589824u, 11, 43, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 8388608u, 0, 0, 0, "Your Action Round is over and so is the first turn of the game.", 1, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 22, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "At the end of turn, <color=#f0f0f0ff><b>Military Operations</b></color> is checked against the <color=#f0f0f0ff><b>DEFCON Status</b></color>. Your opponent has sufficient <color=#f0f0f0ff><b>Military Operations Points</b></color>, but you only gained 2 <color=#f0f0f0ff><b>MilOps Points</b></color> this turn and the <color=#f0f0f0ff><b>DEFCON Status</b></color> is at 3. So you lose 1 <color=#f0f0f0ff><b>Victory Point</b></color> at the end of the turn.", 3, 0, new TutorialCallout[1]
		{
			new TutorialCallout(10, 0)
		}),
		new TutorialStep(TutorialStepType.Wait, 16384u, 18, 0, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.Wait, 16384u, 0, 23, 0, string.Empty, 0, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "We've begun Turn 2. At the beginning of every turn, the <color=#f0f0f0ff><b>DEFCON Status</b></color> improves by 1.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "Each player draws enough cards to have 8 cards in hand. You had 1 card held from last turn, so you drew 7 new cards. Also, <color=#98f066ff><b>The China Card</b></color> has flipped over and is now available for you to play.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "So you have 9 cards available to you this turn. You will choose one of them for your Headline Event and you will need 6 of them for your Action Rounds. You should have 2 cards left at the end of the turn (although some Events can add or remove cards from your hand).", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "There are only 6 cards left in the draw pile, so the discard pile will be reshuffled after those cards are drawn during the start of Turn 3. <color=#98f066ff><b>Europe Scoring</b></color> was played last turn, so you know that <color=#98f066ff><b>Asia Scoring</b></color> and <color=#98f066ff><b>Middle East Scoring</b></color> will both appear either this turn or next.", 1, 0, null),
		new TutorialStep(TutorialStepType.TextPopup, 0u, 0, 0, 0, "This ends the <color=#f0f0f0ff><b>Twilight Struggle Overview Tutorial</b></color>. You may play on from this position. Try to see what you can do to address the expanding Soviet presence in the Middle East, or spread your own influence in Asia. The world is your stage and the stakes couldn't be higher. Good Luck, Mr. or Madame President!", 1, 0, null)
	};

	/// <summary>
	/// Opening tags for rule terms: a color tag with an eight-hex-digit value, then bold. The
	/// popups wrap terms such as Influence, Operations Points and Stability Number in this exact
	/// character sequence, but they write it out inline in each literal rather than referring to
	/// this constant. Changing the value here therefore leaves every existing step text as it is.
	/// </summary>
	private const string TEXTBEGIN_KEYWORD = "<color=#f0f0f0ff><b>";

	/// <summary>
	/// Closes a keyword span by ending bold before color, the reverse of the order
	/// TEXTBEGIN_KEYWORD opens them, so the tags nest. Its value is identical to TEXTEND_CARDNAME
	/// and TEXTEND_COUNTRYNAME, so a closing sequence on its own cannot tell which kind of span it
	/// ends; only the color value in the opener distinguishes them.
	/// </summary>
	private const string TEXTEND_KEYWORD = "</b></color>";

	/// <summary>
	/// Opening tags for card titles such as Marshall Plan, COMECON and The China Card. It has the
	/// same color-then-bold structure as the keyword opener and differs only in the color value,
	/// which is the sole thing in the text that marks a card name apart from a rule term or a
	/// country.
	/// </summary>
	private const string TEXTBEGIN_CARDNAME = "<color=#98f066ff><b>";

	/// <summary>
	/// Pairs with TEXTBEGIN_CARDNAME and has the same value as the other two closing constants.
	/// Because the opener sets color first and bold second, this closer must end bold first, as it
	/// does, for a card-name span to be well formed.
	/// </summary>
	private const string TEXTEND_CARDNAME = "</b></color>";

	/// <summary>
	/// Opening tags for country names such as West Germany, Syria and Cuba. This text highlight is
	/// independent of the callout array on the same step. For example, the "Since you control
	/// Italy" popup names Italy with this span but passes null callouts, so nothing on the map is
	/// marked for it.
	/// </summary>
	private const string TEXTBEGIN_COUNTRYNAME = "<color=#ffa500ff><b>";

	/// <summary>
	/// Pairs with TEXTBEGIN_COUNTRYNAME. Compound names like Spain/Portugal sit inside a single
	/// span, so the slash is part of the highlighted text rather than a separator between two
	/// spans.
	/// </summary>
	private const string TEXTEND_COUNTRYNAME = "</b></color>";

	/// <summary>
	/// Opens a bracketed italic note in a fourth color, distinct from the keyword, card and country
	/// openers. The square bracket and italic tag are built into the constant, so it only balances
	/// when followed by TEXTEND_INTERNALNOTE. The country-control examples popup uses this form
	/// four times, each note followed by a caption such as "Control - Stability matched".
	/// </summary>
	private const string TEXTBEGIN_INTERNALNOTE = "<color=#ff00ffff>[<i>";

	/// <summary>
	/// Ends italic, then closes the bracket, then ends color, the mirror of the opener's color,
	/// bracket, italic order. Using this with any of the plain closers instead would leave an
	/// unmatched bracket and an open italic tag.
	/// </summary>
	private const string TEXTEND_INTERNALNOTE = "</i>]</color>";

	/// <summary>
	/// Lowercase form, found in "You can click on the DEFCON Track" and in the lowercase drag
	/// phrase. Because "click" is a prefix of "clicking" and begins "click and drag", any text
	/// containing either of those longer constants also contains this one.
	/// </summary>
	private const string TEXT_click = "click";

	/// <summary>
	/// Capitalised form that opens sentences such as "Click the Roll Die Button..." and "Click and
	/// Drag...". It differs from TEXT_click only in its first letter, so an ordinal comparison
	/// treats the two as different while a case-insensitive one treats them as equal.
	/// </summary>
	private const string TEXT_Click = "Click";

	/// <summary>
	/// Matches the placement and selection prompts, which are phrased "by clicking on the
	/// highlighted country" (Turkey, Syria, France, Cuba, Malaysia and others). It does not occur
	/// in the drag or Roll Die prompts, whose wording uses the bare verb.
	/// </summary>
	private const string TEXT_clicking = "clicking";

	/// <summary>
	/// Lowercase phrase. In the array it occurs only mid-sentence in the first headline prompt ("To
	/// play it, click and drag the card..."). Every later drag prompt begins with the capitalised
	/// TEXT_ClickAndDrag form instead.
	/// </summary>
	private const string TEXT_clickanddrag = "click and drag";

	/// <summary>
	/// Title-cased phrase that opens each later drag prompt, for example "Click and Drag Olympic
	/// Games from your hand." "Drag" is capitalised as well, so this value is not TEXT_Click
	/// followed by the lowercase remainder of TEXT_clickanddrag, and a case-sensitive search for
	/// one form will not find the other.
	/// </summary>
	private const string TEXT_ClickAndDrag = "Click and Drag";
}
