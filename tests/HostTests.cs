/*
 * Starts the game through Harness.Start and checks the menu, the options, sound, ads and touch
 * input by reading PlayerPrefs, the text that "show" prints, and the engine's Played and Ads
 * lists. Tests that load a level with Application.LoadLevel then run three frames, which these
 * tests give a fresh scene to run its start-up before they look. Screen size is shared state, so
 * the screen test puts it back in a finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The start, the options, sound, ads in the free version, touch forwarding and the screen-fit and fade helpers.
public class HostTests
{
	/// <summary>
	/// Frames runs whole engine frames with no host command, for tests that need exact frame
	/// counts.
	/// </summary>
	static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

	[Fact]
	public void GameStartsAsTheFreeVersionOnTheMainMenu()
	{
		GameHost h = Harness.Start();
		Assert.StartsWith("level: Main Menu", h.Run("show"));
		// A first start stores difficulty 1 and paid 0, shows the ad object and hides FullVersion.
		Assert.Equal(1, PlayerPrefs.GetInt("Options_Difficulty"));
		Assert.Equal(0, PlayerPrefs.GetInt("paid"));
		Assert.NotNull(h.Find("cbAdObject"));
		Assert.Null(h.Find("FullVersion"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AChosenDifficultyIsKeptAcrossStarts()
	{
		Harness.Start();
		PlayerPrefs.SetInt("Options_Difficulty", 3);
		// Loading "Application" again goes on to the Main Menu and keeps the stored difficulty.
		Application.LoadLevel("Application");
		Frames(3);
		Assert.Equal(3, PlayerPrefs.GetInt("Options_Difficulty"));
		Assert.Equal("Main Menu", Application.loadedLevelName);
	}

	[Fact]
	public void OptionButtonsToggleTheSettingsTheGameReads()
	{
		GameHost h = Harness.Start();
		h.Run("click Options_Music");
		h.Run("click Options_SFX");
		h.Run("click Options_Battle");
		h.Run("click Options_Difficulty");
		Assert.Equal("Off", PlayerPrefs.GetString("Options_Music"));
		Assert.Equal("Off", PlayerPrefs.GetString("Options_SFX"));
		Assert.Equal("Off", PlayerPrefs.GetString("Options_Battle"));
		// Each click switches an option: the three On settings become Off and difficulty goes from
		// 1 to 2.
		Assert.Equal(2, PlayerPrefs.GetInt("Options_Difficulty"));
		string shown = h.Run("show");
		Assert.Contains("text Options_Music: Music: Off", shown);
		Assert.Contains("text Options_Difficulty: Difficulty: 2", shown);

		// Music off hides the music icon when the menu loads again; difficulty wraps from 3 to 1.
		Application.LoadLevel("Main Menu");
		Frames(3);
		Assert.Null(h.Find("MusicOn"));
		h.Run("click Options_Difficulty");
		h.Run("click Options_Difficulty");
		Assert.Equal(1, PlayerPrefs.GetInt("Options_Difficulty"));
		h.Run("click Options_Music");
		Assert.Equal("On", PlayerPrefs.GetString("Options_Music"));
	}

	[Fact]
	public void CombatDialogueOptionToggles()
	{
		GameHost h = Harness.Start();
		Assert.Contains("text CombatDialogue: Combat Dialogue: On", h.Run("show"));
		h.Run("click CombatDialogue");
		// Combat dialogue starts On, and a click stores 0.
		Assert.Equal(0, PlayerPrefs.GetInt("CombatDialogue"));
		Assert.Contains("text CombatDialogue: Combat Dialogue: Off", h.Run("show"));
	}

	[Fact]
	public void MusicAndSoundPlayByNameUnlessSwitchedOff()
	{
		GameHost h = Harness.Start();
		h.Run("show");
		GameObject sounds = GameObject.Find("Sounds");
		MainSoundEffectsHelper sfx = sounds.GetComponent<MainSoundEffectsHelper>();
		// The music is started through Invoke by track name, so it plays after the frame, which is
		// why the door sound is listed first.
		sfx.Invoke("bgm_sad", 0f);
		sfx.playSound("door");
		Frames(1);
		Assert.Equal(new[] { "sound: door", "music: bgm_sad" }, Engine.Played);
		Assert.True(sounds.audio.isPlaying);

		Engine.Played.Clear();
		PlayerPrefs.SetString("Options_Music", "Off");
		PlayerPrefs.SetString("Options_SFX", "Off");
		sfx.Invoke("bgm_dark", 0f);
		sfx.playSound("door");
		Frames(1);
		Assert.Empty(Engine.Played);
		// With music off the new track is not loaded, so the clip stays bgm_sad.
		Assert.Equal("bgm_sad", sounds.audio.clip.name);
	}

	[Fact]
	public void AnAdShowsEveryHundredPressesInTheFreeVersionOnly()
	{
		Harness.Start();
		// 99 presses of Return show no ad; the 100th shows the "Default" ad and sets adCount back
		// to 0.
		for (int i = 0; i < 99; i++) { Engine.QueueKey(KeyCode.Return); Frames(1); }
		Assert.Empty(Engine.Ads);
		Engine.QueueKey(KeyCode.Return);
		Frames(1);
		Assert.Equal(new[] { "Default" }, Engine.Ads);
		Assert.Equal(0, PlayerPrefs.GetInt("adCount"));

		// A paid copy hides the ad object and shows what the free version hides.
		PlayerPrefs.SetInt("paid", 1);
		Application.LoadLevel("Main Menu");
		Frames(3);
		Assert.Null(GameObject.Find("cbAdObject"));
		Assert.NotNull(GameObject.Find("FullVersion"));
	}

	[Fact]
	public void ATouchOnTheMenuClicksTheButtonUnderIt()
	{
		GameHost h = Harness.Start();
		Rect r = h.Find("Continue").guiText.GetScreenRect();
		// A touch five pixels inside Continue's screen rect acts as a click on it: MenuButton
		// appears and Continue is gone.
		h.Run("touch " + (r.x + 5) + " " + (r.y + 5));
		Assert.NotNull(h.Find("MenuButton"));
		Assert.Null(h.Find("Continue"));
	}

	// A touch in the middle of where each button shows: Upgrades under the open chapter list, Close over MenuButton.
	[Fact]
	public void ATouchWhereAButtonShowsReachesItOverTheOthers()
	{
		GameHost h = StoryTests.Chapter(1, 3);
		h.Run("click BacklogButton");
		Rect r = h.Find("BacklogClose").guiText.GetScreenRect();
		h.Run("touch " + (r.x + r.width / 2) + " " + (r.y + r.height / 2));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Backlog"));

		h = Harness.Start();
		h.Run("click Chapters");
		r = h.Find("Upgrades").guiText.GetScreenRect();
		h.Run("touch " + (r.x + r.width / 2) + " " + (r.y + r.height / 2));
		Assert.Equal("Upgrade", Engine.LevelName);
	}

	[Fact]
	public void ATouchInTheShopBuysWithTheButtonUnderIt()
	{
		GameHost h = Harness.Start();
		h.Run("click Upgrades");
		// The shop buttons are GUITextures, so their rect is read from the guiTexture.
		Rect r = h.Find("Attack").guiTexture.GetScreenRect();
		h.Run("touch " + (r.x + 5) + " " + (r.y + 5));
		Assert.Equal(1, PlayerPrefs.GetInt("Upgrade_Attack"));
	}

	[Fact]
	public void TheDialoguesBattleMenuForwardsATap()
	{
		GameHost h = Harness.Start();
		// Back from the shop, a location story shows its battle menu again.
		GameObject.Find("DialogueManager").GetComponent<DialogueManager>().scriptName = "Village_1";
		PlayerPrefs.SetInt("lineNumber", 5);
		PlayerPrefs.SetInt("from_upgrade", 1);
		Application.LoadLevel("Dialogue");
		h.Run("wait 0.1");
		Rect r = h.Find("Skip").guiText.GetScreenRect();
		// A canceled touch is not forwarded and the battle menu stays; a finished touch on Skip
		// closes it.
		h.Run("touch " + (r.x + 5) + " " + (r.y + 5) + " canceled");
		Assert.NotNull(h.Find("BattleMenu"));
		h.Run("touch " + (r.x + 5) + " " + (r.y + 5));
		Assert.Null(h.Find("BattleMenu"));
	}

	[Fact]
	public void ScreenFitAndFadeHelpersFollowTheScreen()
	{
		Screen.width = 1024;
		Screen.height = 768;
		try
		{
			GameHost h = Harness.Start();
			// At 1024 wide the font size is 1024 / 40 = 25.
			Assert.Equal(1024 / 40, h.Find("Continue").guiText.fontSize);
			// The MusicOn icon is widened by (16 / 9) / (4 / 3), about 1.333, to fit a 4:3 screen.
			Assert.Equal((16f / 9f) / (4f / 3f), h.Find("MusicOn").transform.localScale.x, 3);
			GUIText title = h.Find("Title").guiText;
			Assert.Equal(0.7f, title.color.r, 3);
			// The title starts red 0.7 and mostly faded; after 2 s its alpha is past 1, so the
			// fade keeps going up without stopping at 1.
			Assert.InRange(title.color.a, 0.2f, 0.4f);
			h.Run("wait 2");
			Assert.True(title.color.a > 1f);

			// The backlog's background is sized from the screen when it first shows: a square art fits the height.
			h.Run("click Continue");
			h.Run("click BacklogButton");
			// On a 1024 by 768 screen the square art becomes 768 by 768, set at the left edge.
			Assert.Equal(new Rect(0, 0, 768, 768), h.Find("BacklogBG").guiTexture.pixelInset);
		}
		finally
		{
			// The screen goes back to 1280 by 720 even when an assert fails, so later tests start
			// from that size.
			Screen.width = 1280;
			Screen.height = 720;
		}
	}
}
