using System.IO;
using UnityEngine;
using Xunit;

// The map ("Navigation"), the location stories ("Dialogue"), the save slots; DialogueManager, SaveManager, Serializer.
public class MapTests
{
	// A new map game from the menu: "intro" is read to its end, which opens the map.
	static GameHost NewGame(GameHost h = null)
	{
		h = h ?? Harness.Start();
		h.Run("click MapStory");
		for (int i = 0; i < 3; i++) h.Run("click");
		return h;
	}

	// Reads Forest_1 from the map to its end (its fastFight takes input away for a while).
	static void PlayForest(GameHost h)
	{
		h.Run("click Story");
		for (int i = 0; i < 3; i++) h.Run("click");
		h.Run("wait 2");
		for (int i = 0; i < 4; i++) h.Run("click");
	}

	static NavNode Location(string name) { return GameObject.Find(name).GetComponent<NavNode>(); }

	[Fact]
	public void NewMapGamePlaysIntroAndOpensTheMapAtForest()
	{
		GameHost h = Harness.Start();
		h.Run("click MapStory");
		h.Run("click");
		Assert.Contains("text Text: The war reached the capital", h.Run("show"));
		h.Run("click");
		h.Run("click");
		string map = h.Run("show");
		Assert.Contains("level: Navigation", map);
		Assert.Contains("text CityTitle: Forest", map);
		// intro unlocked Forest at its first story, without finishing a story.
		Assert.Equal(1, Location("Forest").storyProg);
		Assert.Contains("text Story: Story", map);
		Assert.DoesNotContain("error:", map);
	}

	[Fact]
	public void ClickWalksToUnlockedLocationsOnlyAndTheTitleFollows()
	{
		GameHost h = NewGame();
		PlayForest(h);
		h.Run("click Camp");
		Assert.Contains("text CityTitle: Forest", h.Run("show"));
		h.Run("click Village");
		Assert.Contains("text CityTitle: Village", h.Run("show"));
		Assert.Equal("Village", PlayerPrefs.GetString("Slot0_CurrentLevel"));
	}

	[Fact]
	public void StoryLabelPlaysTheLocationScriptAndGoNavigationAppliesItsResults()
	{
		GameHost h = NewGame();
		PlayerPrefs.SetInt("Upgrade_SP", 5);
		h.Run("click Story");
		h.Run("click");
		// The line after the music cue is read.
		Assert.Contains("text Text: Smoke rose from the camp at the edge of the trees.", h.Run("show"));
		h.Run("click");
		Assert.Contains("text NameLabel: Niv", h.Run("show"));
		h.Run("click");
		h.Run("wait 2");
		Assert.Contains("sound: kick2", h.Run("show"));
		h.Run("click");
		h.Run("click");
		Assert.Contains("sprite Tutorial1: tutorial1", h.Run("show"));
		h.Run("click");
		h.Run("click");
		string map = h.Run("show");
		Assert.Contains("level: Navigation", map);
		Assert.Contains("text StoryPoints: 2", map);
		// Forest_2 does not exist, so the label goes; Forest's story moved on and Village opened.
		Assert.DoesNotContain("text Story:", map);
		Assert.Equal("Forest:2,Village:1,Camp:0", PlayerPrefs.GetString("Slot0_Progression"));
		Assert.Equal("Kes,Niv,Guard(Archer)", PlayerPrefs.GetString("Slot0_CurrentParty"));
		Assert.Equal(2, PlayerPrefs.GetInt("Slot0_Upgrade_SP"));
	}

	[Fact]
	public void CombatLineStartsTheBattleAndContinueReadsOnAfterIt()
	{
		GameHost h = NewGame();
		PlayForest(h);
		h.Run("click Village");
		h.Run("click Story");
		for (int i = 0; i < 3; i++) h.Run("click");
		Assert.Contains("level: Battle", h.Run("show"));
		CombatStateManager combat = GameObject.Find("CombatStateManager").GetComponent<CombatStateManager>();
		Assert.Equal(new[] { "Bandit", "Bandit(Spear)" }, combat.enemies);
		Assert.Equal("bg_village", combat.map);
		h.Run("key V");
		h.Run("wait 3");
		h.Run("click Continue");
		string story = h.Run("show");
		Assert.Contains("level: Dialogue", story);
		Assert.Contains("text Text: You fight well for a forest guard.", story);
	}

	[Fact]
	public void WithBattlesOffTheCombatLineIsPassedAndReadingGoesOn()
	{
		GameHost h = Harness.Start();
		h.Run("click Options_Battle");
		NewGame(h);
		PlayForest(h);
		h.Run("click Village");
		h.Run("click Story");
		for (int i = 0; i < 3; i++) h.Run("click");
		Assert.Contains("text Text: You fight well for a forest guard.", h.Run("show"));
		h.Run("click");
		Assert.Equal("Navigation", Engine.LevelName);
	}

	[Fact]
	public void SavedSlotIsLoadedInALaterRunWithItsLabel()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "map-" + System.Guid.NewGuid() + ".prefs.json");
		try
		{
			GameHost h = new GameHost(prefs);
			h.Start();
			NewGame(h);
			PlayForest(h);
			h.Run("click Village");
			PlayerPrefs.SetInt("Upgrade_Attack", 2);
			h.Run("click Save2");
			// Play on past the save: these changes must not come back with the slot.
			h.Run("click Forest");
			PlayerPrefs.SetInt("Upgrade_Attack", 0);

			h = new GameHost(prefs);
			h.Start();
			// One story of the 43 done.
			Assert.Contains("text Save2: Village    2%", h.Run("show"));
			h.Run("click Save2");
			string map = h.Run("show");
			Assert.Contains("text CityTitle: Village", map);
			Assert.Contains("text Story: Story", map);
			Assert.Equal(1, Location("Village").storyProg);
			Assert.Equal("Kes,Niv,Guard(Archer)", GameObject.Find("NavigationManager").GetComponent<NavigationManager>().currentParty);
			Assert.Equal(2, PlayerPrefs.GetInt("Upgrade_Attack"));
		}
		finally { File.Delete(prefs); }
	}

	[Fact]
	public void AStoryFightQuitToTheMapLeavesTheNextMenuPlain()
	{
		GameHost h = StoryTests.Chapter(2, 4);
		h.Run("click Fight");
		h.Run("key V");
		h.Run("click Quit");
		Assert.Equal("Navigation", Engine.LevelName);
		// As the next start does: the Main Menu opens on the map's prefs.
		Application.LoadLevel("Main Menu");
		h.Run("wait 0.1");
		string menu = h.Run("show");
		Assert.Contains("text Continue: Continue", menu);
		Assert.DoesNotContain("text Text:", menu);
	}

	[Fact]
	public void EmptySlotLabelIsBlankAndLoadingItKeepsTheAutosave()
	{
		GameHost h = NewGame();
		PlayForest(h);
		Application.LoadLevel("Main Menu");
		h.Run("wait 0.1");
		Assert.DoesNotContain("text Save1:", h.Run("show"));
		h.Run("click Save1");
		Assert.Equal(2, Location("Forest").storyProg);
	}

	[Fact]
	public void EncounterLabelStartsARandomFightInEncounterMode()
	{
		GameHost h = NewGame();
		PlayForest(h);
		// Each arrival rolls for an encounter.
		for (int i = 0; i < 20 && !GameObject.Find("Encounter"); i++)
			h.Run(i % 2 == 0 ? "click Village" : "click Forest");
		h.Run("click Encounter");
		CombatStateManager combat = GameObject.Find("CombatStateManager").GetComponent<CombatStateManager>();
		Assert.Contains("level: Battle", h.Run("show"));
		Assert.Equal("encounter", combat.gameMode);
		Assert.Equal(new[] { "Kes", "Niv", "Guard(Archer)" }, combat.allies);
		Assert.Equal(2, combat.enemies.Length);
	}
}
