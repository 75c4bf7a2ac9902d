/*
 * Plays the main story on the Main Menu through GameHost commands and checks what the reader
 * shows: text, speaker name, background, music, sounds, screen effects and portraits. Chapter
 * starts a fresh game, opens a chapter from the list and presses Enter a set number of times, so
 * each test lands on a fixed story line. PlayerPrefs record the current script, the route counters
 * and the loaded character. Tests follow choices into decision scripts and back to Scripts/main,
 * open the battle list and the backlog, and go into a battle or the upgrade shop and return to the
 * following story line.
 */
using UnityEngine;
using Xunit;

// The main story on the Main Menu: Textarea reading Scripts/main, Continue, chapters, backlog, routes, the battle
// list and combat lines.
public class StoryTests
{
	// Opens chapter n (1..7) from the chapter list and presses Enter that many times.
	internal static GameHost Chapter(int n, int enters)
	{
		GameHost h = Harness.Start();
		h.Run("click Chapters");
		h.Run("click Chapter" + n);
		for (int i = 0; i < enters; i++)
			h.Run("key enter");
		return h;
	}

	/// <summary>
	/// Looked up on each use, so it finds the Text object of whichever level is loaded at the time.
	/// </summary>
	static Textarea Reader { get { return GameObject.Find("Text").GetComponent<Textarea>(); } }

	[Fact]
	public void ReadsTheStoryWithEnterAndClicks()
	{
		GameHost h = Harness.Start();
		// On a fresh start Continue begins the story; one Enter reaches the narration line with
		// its forest background and music.
		h.Run("click Continue");
		h.Run("key enter");
		string screen = h.Run("show");
		Assert.Contains("text Text: Wind moved through the pines above the old border road.", screen);
		Assert.Contains("sprite Background: bg_forest", screen);
		Assert.Contains("music: env_forest", screen);

		// A bare click reads on one line, just as Enter does.
		h.Run("click");
		screen = h.Run("show");
		Assert.Contains("text NameLabel: Kes", screen);
		Assert.Contains("text Text: Another quiet watch. I almost miss the noise of the city.", screen);
		// With Kes speaking, the text colour's red channel is 0.7, checked to three decimal
		// places. LoadChar holds K1, the same name as the face sprite shown in chapter one.
		Assert.Equal(0.7f, Reader.guiText.color.r, 3);
		Assert.Equal("K1", PlayerPrefs.GetString("LoadChar"));

		h.Run("key enter");
		Assert.Contains("sound: walking2", h.Run("show"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AChapterButtonStartsItsChapter()
	{
		GameHost h = Chapter(1, 1);
		string screen = h.Run("show");
		Assert.Contains("text Text: Chapter One - The Stranger", screen);
		Assert.Contains("sprite Background: bg_village", screen);
		Assert.Contains("music: bgm_peace1", screen);

		h.Run("key enter");
		screen = h.Run("show");
		Assert.Contains("sprite CharFace: K1", screen);
		Assert.Contains("sprite CharBody: Kbody", screen);
	}

	[Fact]
	public void SoundsPlayWithTheirScreenEffectsAndRedScreenTints()
	{
		// Three Enters into chapter 3 play the door sound with no spark effect yet; the spark
		// appears only with the knife hit two lines later.
		GameHost h = Chapter(3, 3);
		Assert.Contains("sound: door", h.Run("show"));
		Assert.Null(GameObject.Find("ScreenSpark(Clone)"));

		h.Run("key enter");
		h.Run("key enter");
		string screen = h.Run("show");
		Assert.Contains("sound: knife_hit1", screen);
		Assert.Contains("sprite ScreenSpark(Clone): cg_spark", screen);
		// Under the red tint the background's green channel drops to 0.4, and it returns to 1 once
		// the fight lines end.
		Assert.Equal(0.4f, GameObject.Find("Background").GetComponent<SpriteRenderer>().color.g, 3);

		h.Run("key enter");
		Assert.Contains("sprite ScreenBlood(Clone): cg_blood", h.Run("show"));
		// The blood effect removes itself within one waited second, with no further Enter.
		h.Run("wait 1");
		Assert.Null(GameObject.Find("ScreenBlood(Clone)"));

		h.Run("key enter");
		h.Run("key enter");
		h.Run("key enter");
		Assert.Contains("text Text: It is over. The raider is down.", h.Run("show"));
		Assert.Equal(1f, GameObject.Find("Background").GetComponent<SpriteRenderer>().color.g, 3);
	}

	[Fact]
	public void AMiniSceneShowsUntilMininone()
	{
		// The campfire mini scene that appears two lines in stays on screen until a Mininone line
		// clears it two Enters later.
		GameHost h = Chapter(4, 2);
		Assert.Contains("sprite MS_campfire(Clone): campfire", h.Run("show"));
		h.Run("key enter");
		h.Run("key enter");
		string screen = h.Run("show");
		Assert.Contains("text Text: Come. The captain wants us ready at first light.", screen);
		Assert.DoesNotContain("MS_campfire", screen);
	}

	[Fact]
	public void ExitHidesTheSmallPortrait()
	{
		// Chapter 7 shows the small portrait on its second line. The next Enter runs an exit that
		// hides it and shows no text, and one more Enter reaches the closing line.
		GameHost h = Chapter(7, 2);
		Assert.True(Reader.char_mini.gameObject.activeSelf);
		h.Run("key enter");
		Assert.False(Reader.char_mini.gameObject.activeSelf);
		Assert.DoesNotContain("text Text:", h.Run("show"));
		h.Run("key enter");
		Assert.Contains("text Text: The end of book one.", h.Run("show"));
	}

	[Fact]
	public void ContinueResumesTheSavedLine()
	{
		GameHost h = Harness.Start();
		h.Run("click Continue");
		// Four Enters, plus the line the MenuButton click reads on, save the place. Continue then
		// reopens on that saved line, the Unknown speaker's call for help.
		for (int i = 0; i < 4; i++)
			h.Run("key enter");
		// A click reads on one line, as any click does, before the menu comes back.
		h.Run("click MenuButton");
		string screen = h.Run("show");
		Assert.Contains("text Continue: Continue", screen);
		Assert.DoesNotContain("text Text:", screen);

		h.Run("click Continue");
		screen = h.Run("show");
		Assert.Contains("text NameLabel: Unknown", screen);
		Assert.Contains("text Text: Help me... please, over here.", screen);
		h.Run("key enter");
		Assert.Contains("text Text: End of the prologue.", h.Run("show"));
	}

	[Fact]
	public void TheBacklogListsEarlierLinesAndCloses()
	{
		GameHost h = Chapter(1, 3);
		// The backlog holds only earlier lines: the line on screen and background commands such as
		// bg_village are left out.
		h.Run("click BacklogButton");
		// The click's release does not read on: the backlog opens on the line shown.
		string screen = h.Run("show");
		Assert.Contains("text Text: Thank you for carrying me here, scout.", screen);
		Assert.Contains("text BacklogName(Clone): Kes", screen);
		Assert.Contains("text BacklogText(Clone): The stranger is called Niv. The healer says she will live.", screen);
		Assert.DoesNotContain("BacklogText(Clone): bg_village", screen);
		Assert.DoesNotContain("BacklogText(Clone): Thank you", screen);

		// Closing removes every object tagged Backlog, and two more Enters go on reading from
		// where the story stood.
		h.Run("click BacklogClose");
		Assert.Empty(GameObject.FindGameObjectsWithTag("Backlog"));
		h.Run("key enter");
		h.Run("key enter");
		Assert.Contains("text Text: My pack holds a map of the hills. The Barians want it back.", h.Run("show"));
	}

	[Fact]
	public void ARouteChoiceReadsItsDecisionScriptAndReturns()
	{
		// Six Enters into chapter 1 reach a two-way choice, and no Choice3 is shown at all.
		GameHost h = Chapter(1, 6);
		string screen = h.Run("show");
		Assert.Contains("text Choice1: Take the river path", screen);
		Assert.Contains("text Choice2: Take the hill road", screen);
		Assert.DoesNotContain("Choice3", screen);

		// Choosing Choice2 adds one to routeb and reads its decision script; three Enters later
		// currentScript is back to Scripts/main for the shared line.
		h.Run("click Choice2");
		h.Run("key enter");
		Assert.Contains("text Text: The hill road is quick, and the wind is cold.", h.Run("show"));
		Assert.Equal(1, PlayerPrefs.GetInt("routeb"));

		h.Run("key enter");
		h.Run("key enter");
		h.Run("key enter");
		Assert.Contains("text Text: Whichever way we went, the night came early.", h.Run("show"));
		Assert.Equal("Scripts/main", PlayerPrefs.GetString("currentScript"));
	}

	[Fact]
	public void RouteCountersLockOrOpenTheChoices()
	{
		GameHost h = Chapter(5, 2);
		// With routea at 2 and routeb at 1, only the first choice is open; clicking a locked
		// choice does nothing, so routec stays 0.
		PlayerPrefs.SetInt("routea", 2);
		PlayerPrefs.SetInt("routeb", 1);
		h.Run("key enter");
		Assert.False(Reader.choice1Text.GetComponent<Menu_Route_Btn>().locked);
		Assert.True(Reader.choice2Text.GetComponent<Menu_Route_Btn>().locked);
		Assert.True(Reader.choice3Text.GetComponent<Menu_Route_Btn>().locked);
		h.Run("click Choice3");
		Assert.Equal(0, PlayerPrefs.GetInt("routec"));

		// Raising both counters to 6 before the next choice unlocks the third; taking it sets
		// routec to 1 and shows its line.
		PlayerPrefs.SetInt("routea", 6);
		PlayerPrefs.SetInt("routeb", 6);
		h.Run("key enter");
		Assert.False(Reader.choice3Text.GetComponent<Menu_Route_Btn>().locked);
		h.Run("click Choice3");
		h.Run("key enter");
		Assert.Contains("text Text: Patience. The Barians will show us where they hide.", h.Run("show"));
		Assert.Equal(1, PlayerPrefs.GetInt("routec"));
	}

	[Fact]
	public void TheBattlesButtonTogglesTheBattleList()
	{
		GameHost h = Harness.Start();
		// The battle list and SeqNum are never present together; each click on Battles swaps one
		// for the other.
		h.Run("click Battles");
		Assert.NotNull(GameObject.Find("BattleList"));
		Assert.Null(GameObject.Find("SeqNum"));
		h.Run("click Battles");
		Assert.Null(GameObject.Find("BattleList"));
		Assert.NotNull(GameObject.Find("SeqNum"));
	}

	[Fact]
	public void FightPlaysTheCombatLineAndTheStoryGoesOnAfterIt()
	{
		GameHost h = Chapter(6, 3);
		Assert.Contains("text Fight: Fight", h.Run("show"));
		CombatStateManager combat = GameObject.Find("CombatStateManager").GetComponent<CombatStateManager>();
		// The combat line loads three enemies and the game type esurround into CombatStateManager
		// before Fight is clicked.
		Assert.Equal(new[] { "Bandit", "Bandit(Archer)", "Bandit(Spear)" }, combat.enemies);
		Assert.Equal("esurround", combat.gameType);

		h.Run("click Fight");
		Assert.Equal("Battle", Application.loadedLevelName);
		// In the Battle level, key V then Continue return to Main Menu, where the story reads on
		// past the combat line and shows an ad.
		h.Run("key V");
		h.Run("click Continue");
		string screen = h.Run("show");
		Assert.Contains("level: Main Menu", screen);
		// The line after the music cue that follows the combat line.
		Assert.Contains("text Text: The bandits lost our trail in the smoke.", screen);
		Assert.Contains("ad: Default", screen);
	}

	[Fact]
	public void AChapterStartsWithNoScriptOrMiniSceneLeftFromAnother()
	{
		// A decision script and then a mini scene are left open before chapter 3 starts, and
		// chapter 3 must open on its own title with neither carried over.
		GameHost h = Chapter(1, 6);
		h.Run("click Choice1");
		h.Run("key enter");
		h.Run("click MenuButton");
		h.Run("click Chapters");
		h.Run("click Chapter4");
		h.Run("key enter");
		h.Run("key enter");
		Assert.Contains("MS_campfire", h.Run("show"));
		h.Run("click MenuButton");
		h.Run("click Chapters");
		h.Run("click Chapter3");
		h.Run("key enter");
		string screen = h.Run("show");
		Assert.Contains("text Text: Chapter Three - Embers", screen);
		Assert.DoesNotContain("MS_campfire", screen);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UpgradeOpensTheShopAndSkipPassesTheFight()
	{
		// Four Enters into chapter 2 reach a battle menu that offers Upgrade. Back returns to that
		// menu, and Skip passes the fight straight to the next story line with BattleMenu gone.
		GameHost h = Chapter(2, 4);
		h.Run("click Upgrade");
		Assert.Equal("Upgrade", Application.loadedLevelName);
		h.Run("click Back");
		Assert.Contains("text Skip: Skip", h.Run("show"));

		h.Run("click Skip");
		string screen = h.Run("show");
		Assert.Contains("text Text: That is the last of them. We should leave the open ground.", screen);
		Assert.Null(GameObject.Find("BattleMenu"));
	}
}
