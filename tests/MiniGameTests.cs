/*
 * Plays the archery mini-game by running frames and reading MiniGameManager's counters:
 * arrows_value counts waves and damaged_value counts hits, and the helpers wait on these counters
 * instead of fixed times. Moving the player is a click on a tile, as in battle. The second half
 * builds small scenes with Engine.Build and SceneKit, giving each script only the objects it looks
 * up, then runs frames and gui clicks to check what the script does to them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The archery mini-game ("Mini_1") and the widgets of scenes this game never loads.
public class MiniGameTests
{
	static GameHost StartMini()
	{
		GameHost h = Harness.Start();
		h.Run("click Battles");
		h.Run("click MiniGame");
		return h;
	}

	static GameObject Manager() { return GameObject.Find("BattleManager"); }
	static Unit Player() { return Manager().GetComponent<MiniGameManager>().player.GetComponent<Unit>(); }

	// Runs frames until the next wave and returns its arrow.
	static ProjectForward NextArrow()
	{
		MiniGameManager mini = Manager().GetComponent<MiniGameManager>();
		int waves = mini.arrows_value;
		while (mini.arrows_value == waves) Engine.Frame();
		return Engine.ActiveObjects().Select(g => g.GetComponent<ProjectForward>()).Last(p => p);
	}

	// Clicks the tile in column 1 on the row the arrow flies along (it starts at x = 20), until an arrow hits.
	static void StandInTheWay(GameHost h)
	{
		MiniGameManager mini = Manager().GetComponent<MiniGameManager>();
		Grid grid = Manager().GetComponent<Grid>();
		while (mini.damaged_value == 0)
		{
			ProjectForward arrow = NextArrow();
			// Only arrows within half the grid's height are followed, and NodeFromWorldPoint gives
			// their row; the loop goes on wave after wave until damaged_value leaves 0.
			if (Mathf.Abs(arrow.transform.position.y) < grid.gridWorldSize.y / 2)
				h.Run("cell 1 " + grid.NodeFromWorldPoint(arrow.transform.position).gridY);
			h.Run("wait 1.5");
		}
	}

	[Fact]
	public void MenuStartsTheGameWithThePlayerPlacedAndItsHpShown()
	{
		GameHost h = StartMini();
		string shown = h.Run("show");
		Assert.Contains("level: Mini_1", shown);
		// The player, Kes, starts on row 2, column 1, with 5 hp.
		Assert.Contains("row 2: w Kes:5/", shown);
		Assert.Contains("text HP: HP: 5/5", shown);
		// The bar draws two l's per hp: ten at 5 hp, eight at 4.
		Assert.Contains("text HPBar: llllllllll", shown);
		Assert.Equal("miniGame", GameObject.Find("CombatStateManager").GetComponent<CombatStateManager>().gameMode);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WavesComeOnTheTimerAndSpeedUp()
	{
		StartMini();
		Generator generator = Manager().GetComponent<Generator>();
		List<float> times = new List<float>();
		List<float> speeds = new List<float>();
		while (times.Count < 10)
		{
			speeds.Add(NextArrow().speed);
			times.Add(Time.time);
		}
		// Waves 1 to 7 come 2 s apart; the 7th cuts the interval to 1.9 s, and the 10th arrow flies faster.
		Assert.InRange(times[6] - times[5], 1.99f, 2.03f);
		Assert.InRange(times[7] - times[6], 1.89f, 1.93f);
		// The tenth arrow's speed is the ninth's 0.3 raised by a tenth to 0.33, and the
		// generator's difficulty reads 11.
		Assert.Equal(0.3f, speeds[8], 3);
		Assert.Equal(0.33f, speeds[9], 3);
		Assert.Equal(11, generator.difficulty);
	}

	[Fact]
	public void ClickOnATileWalksThePlayerThere()
	{
		GameHost h = StartMini();
		h.Run("cell 6 4");
		h.Run("wait 1");
		Grid grid = Manager().GetComponent<Grid>();
		Assert.Equal(Player().gameObject, grid.NodeFromGrid(6, 4).unit);
		// The walk hands the player from tile 1,2 to tile 6,4 and ends exactly on the new tile's
		// position.
		Assert.Null(grid.NodeFromGrid(1, 2).unit);
		Assert.Equal(grid.NodeFromGrid(6, 4).transform.position, Player().transform.position);
	}

	[Fact]
	public void AnArrowReachingThePlayerCostsHpAndCountsAsAHit()
	{
		GameHost h = StartMini();
		StandInTheWay(h);
		Assert.Equal(4, Player().hp);
		Assert.Equal(1, Manager().GetComponent<MiniGameManager>().damaged_value);
		string[] shown = h.Run("show").Split('\n');
		Assert.Contains("text HP: HP: 4/5", shown);
		Assert.Contains("text HPBar: llllllll", shown);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnArrowShowsOverTheFieldAndGoesOnceOffScreenOnTheFarSide()
	{
		GameHost h = StartMini();
		GameObject arrow = NextArrow().gameObject;
		Engine.Frame();
		Assert.True(arrow);
		// Put on tile 3,1, the arrow shows on row 1 as "Arrow".
		arrow.transform.position = Manager().GetComponent<Grid>().NodeFromGrid(3, 1).transform.position;
		Assert.Contains("row 1: w w w Arrow w", h.Run("show"));
		// Moved past the edge of the screen, the arrow lasts one more frame and is gone after the
		// second.
		arrow.transform.position = new Vector3(-8.5f, 4f, 0f);
		Engine.Frame();
		Assert.True(arrow);
		Engine.Frame();
		Assert.False(arrow);
	}

	[Fact]
	public void AtZeroHpTheScoreSheetShowsItsValuesAndSavesThePoints()
	{
		GameHost h = StartMini();
		Manager().GetComponent<MiniGameManager>().score_value = 120;
		// One hp means the first hit ends the game; the score of 120 is set beforehand so the
		// sheet values can be checked.
		Player().hp = 1;
		StandInTheWay(h);
		h.Run("wait 5");
		string shown = h.Run("show");
		// Dodged can be negative, so the pattern allows a minus sign.
		int dodged = int.Parse(Regex.Match(shown, "text Value3: (-?\\d+)").Groups[1].Value);
		Assert.Contains("text Label1: Score", shown);
		Assert.Contains("text Value1: 120", shown);
		Assert.Contains("text Label2: HP Bonus", shown);
		Assert.Contains("text Label3: Dodged", shown);
		Assert.Contains("text Label4: Total", shown);
		// At 0 hp the HP bonus adds nothing, so the total is 120 plus the dodged count.
		Assert.Contains("text Value4: " + (120 + dodged), shown);
		Assert.Contains("text StoryPoints: 2", shown);
		// The hit's HP line, drawn a frame later, does not show over the score sheet.
		Assert.DoesNotContain("text HP:", shown);
		Assert.False(GameObject.Find("Continue"));
		Assert.Equal(0f, Time.timeScale);
		// The sheet stops time and stores 2 story points; ten more seconds leave them unchanged.
		Assert.Equal(2, PlayerPrefs.GetInt("Upgrade_SP"));
		// Later arrows pass over the fallen player: the game ends once.
		h.Run("wait 10");
		Assert.Equal(2, PlayerPrefs.GetInt("Upgrade_SP"));
		Assert.Empty(Engine.Errors);
	}

	// WIDGETS of scenes this game never loads: each test builds just the objects the script looks up.

	[Fact]
	public void GameOverHidesThePlayerStopsTimeAndRetryLoadsHouse()
	{
		// These hosts start with no level; each scene is the one Engine.Build makes.
		GameHost h = new GameHost(null);
		SpriteRenderer body = null;
		Engine.Build(() =>
		{
			body = SceneKit.Sprite("Body", "Images/Units/Kes", SceneKit.Obj("Player"));
			GameOverScript over = SceneKit.Obj("GameOver").AddComponent<GameOverScript>();
			over.retryB = Resources.Load<Texture2D>("GUI/Retry");
			over.menuB = Resources.Load<Texture2D>("GUI/Menu");
		});
		Engine.Frame();
		// The first frame hides the player's sprite and stops time, and the Retry gui button loads
		// "House".
		Assert.False(body.enabled);
		Assert.Equal(0f, Time.timeScale);
		h.Run("gui Retry");
		Assert.Equal("House", Engine.LevelName);
	}

	[Fact]
	public void GameWinDimsTheLightHidesThePlayerAndMenuLoadsStartMenu()
	{
		GameHost h = new GameHost(null);
		SpriteRenderer body = null;
		Light light = null;
		Engine.Build(() =>
		{
			body = SceneKit.Sprite("Body", "Images/Units/Kes", SceneKit.Obj("Player"));
			GameObject win = SceneKit.Obj("GameWin");
			light = win.AddComponent<Light>();
			win.AddComponent<GameWinScript>();
		});
		Engine.Frame();
		Assert.False(body.enabled);
		// GameWinScript dims the light on its own object to 0, hides the player and stops time,
		// and its Menu gui button loads "StartMenu".
		Assert.Equal(0f, light.intensity);
		Assert.Equal(0f, Time.timeScale);
		h.Run("gui Menu");
		Assert.Equal("StartMenu", Engine.LevelName);
	}

	[Fact]
	public void EnemyHpShowsOneBarPerTwoArmorPoints()
	{
		new GameHost(null);
		Unit enemy = null;
		GUIText text = null;
		Engine.Build(() =>
		{
			enemy = SceneKit.Obj("Enemy").AddComponent<Unit>();
			enemy.armor = 5;
			text = SceneKit.Text("EnemyHP", string.Empty, 0.5f, 0.9f);
			text.gameObject.AddComponent<EnemyHPGUI>().fontScale = 20;
		});
		Engine.Frame();
		// One bar per two armor points, rounded up: armor 5 gives 5 / 2 = 2.5, so three bars;
		// armor 0 gives no text.
		Assert.Equal("III", text.text);
		// The font size is the screen width divided by fontScale.
		Assert.Equal(Screen.width / 20, text.fontSize);
		enemy.armor = 0;
		Engine.Frame();
		Assert.Equal(string.Empty, text.text);
	}

	[Fact]
	public void TouchEffectMovesItsSlashThereAndGoesLaterForEnemyAttacks()
	{
		new GameHost(null);
		GameObject slash = null, enemySlash = null, touch = null, enemyTouch = null;
		Engine.Build(() =>
		{
			slash = SceneKit.Obj("Slash");
			enemySlash = SceneKit.Obj("EnemySlash");
			touch = SceneKit.Obj("Touch", null, 3f, 4f);
			touch.AddComponent<TouchEffect>().slashEffect = slash;
			enemyTouch = SceneKit.Obj("EnemyTouch", null, -2f, 1f);
			enemyTouch.tag = "EnemyAttack";
			enemyTouch.AddComponent<TouchEffect>().slashEffect = enemySlash;
		});
		// After 70 frames the plain touch has moved its slash to its own position, 3,4, and is
		// gone; the touch tagged EnemyAttack is still waiting, with its slash unmoved.
		for (int i = 0; i < 70; i++) Engine.Frame();
		Assert.False(touch);
		Assert.Equal(new Vector3(3f, 4f, 0f), slash.transform.position);
		Assert.True(enemyTouch);
		Assert.Equal(Vector3.zero, enemySlash.transform.position);
		// By 35 more frames the enemy touch has moved its slash to -2,1 and is gone too.
		for (int i = 0; i < 35; i++) Engine.Frame();
		Assert.False(enemyTouch);
		Assert.Equal(new Vector3(-2f, 1f, 0f), enemySlash.transform.position);
	}
}
