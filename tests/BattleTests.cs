/*
 * Drives the battle scene through the test host: each test starts a fight with
 * CombatStateManager.StartCombat, lets simulated time pass with the host's text commands ("wait",
 * "cell", "click", "key"), then checks unit fields, tile flags and the text that "show" prints.
 * The static helpers look the scene objects up by name on every call, so they always read the
 * current scene, even after Retry or Continue loads the level again. Most tests first move a unit
 * with Place so that the first ally's turn is showing before they click. Tiles run from column 0
 * to 13 and row 0 to 4.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The battle ("Battle"): placing, moving, attacking, the action buttons, items, the enemy's turns, the score board
// and what follows it; Pathfinding, CombatStateManager and PerlinShake.
public class BattleTests
{
	// A fight set up as a combat line does it; returns once the units stand, before the first ally's turn shows.
	static GameHost Fight(string allies, string enemies, string type = "faceoff", int potions = 0)
	{
		// Fight sets the potion count after Harness.Start and before StartCombat, so the fight
		// begins with that count; PotionHealsAndCountsDown sees its 2 as the item label.
		GameHost h = Harness.Start();
		PlayerPrefs.SetInt("Upgrade_Potion", potions);
		Combat().StartCombat(allies, enemies, type, "bg_forest");
		// A tenth of a second is enough for the units to be placed, but not for the first ally's
		// turn, which is why Place and several tests wait a further half second.
		h.Run("wait 0.1");
		return h;
	}

	static CombatStateManager Combat() { return GameObject.Find("CombatStateManager").GetComponent<CombatStateManager>(); }
	static BattleManager Manager() { return GameObject.Find("BattleManager").GetComponent<BattleManager>(); }
	/// <summary>
	/// All tile lookups go through the Grid on the BattleManager object, by column then row.
	/// </summary>
	static Node Tile(int x, int y) { return GameObject.Find("BattleManager").GetComponent<Grid>().NodeFromGrid(x, y); }
	static Unit UnitAt(int x, int y) { return Tile(x, y).unit.GetComponent<Unit>(); }
	/// <summary>
	/// The "(Clone)" suffix that instantiating adds is cut off, so asserts compare plain unit
	/// names; an empty tile reads "-".
	/// </summary>
	static string At(int x, int y) { return Tile(x, y).unit ? Tile(x, y).unit.name.Replace("(Clone)", string.Empty) : "-"; }

	// Moves the unit at (fromX, fromY) to (x, y) and lets the first ally's turn show.
	static void Place(GameHost h, int fromX, int fromY, int x, int y)
	{
		// The unit is taken from the source tile and handed to the target tile, which moves it
		// without spending a turn.
		Tile(x, y).moveCurrentUnitToThisNode(Tile(fromX, fromY).unit);
		h.Run("wait 0.5");
	}

	[Theory]
	[InlineData("faceoff", "Bandit,Bandit(Spear)|-|-|-|Kes,Guard,Guard(Archer)")]
	[InlineData("surround", "Bandit|-|Kes,Guard,Guard(Archer)|-|Bandit(Spear)")]
	[InlineData("esurround", "Kes|-|Bandit,Bandit(Spear)|-|Guard,Guard(Archer)")]
	public void FightStartsWithTheUnitsPlacedForItsType(string type, string columns)
	{
		Fight("Kes,Guard,Guard(Archer)", "Bandit,Bandit(Spear)", type);
		// Columns 0, 6 and 13 hold the units from the bottom row up, on every other row.
		string Column(int x) { return string.Join(",", new[] { 0, 2, 4 }.Select(y => At(x, y)).Where(n => n != "-")); }
		// Column returns an empty string for a column with no units, and that is printed as "-";
		// for "faceoff" column 0 gives "Bandit,Bandit(Spear)" from rows 0 and 2, and columns 3, 6
		// and 9 give "-".
		string shown = string.Join("|", new[] { 0, 3, 6, 9, 13 }.Select(x => Column(x) == string.Empty ? "-" : Column(x)));
		Assert.Equal(columns, shown);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AllysTurnShowsItsMoveRangeGreenAndAttackRangeOrange()
	{
		GameHost h = Fight("Kes", "Bandit");
		Place(h, 0, 0, 12, 0);
		string shown = h.Run("show");
		// Kes is at full hp on column 13 with the Bandit, moved beside it, marked o; g marks the
		// green move range and o the orange attack range, as the test's name has them.
		Assert.Contains("row 0: w w w w w w w w w w w w Bandit:27/o Kes:60/h", shown);
		Assert.Contains("row 1: w w w w w w w w w w w g g g", shown);
		// On row 3 only column 13 is green, so the move range climbs the free edge column.
		Assert.Contains("row 3: w w w w w w w w w w w w w g", shown);
		Assert.Contains("sprite Portrait: Kes", shown);
		Assert.Contains("text HP: HP: 60/60", shown);
		Assert.Contains("text Charge: SP: 4/4", shown);
	}

	[Fact]
	public void ClickOnAGreenTileWalksThereThenShowsWhatItCanAttack()
	{
		GameHost h = Fight("Kes", "Bandit");
		Place(h, 0, 0, 9, 0);
		h.Run("cell 10 0");
		Assert.Equal("Kes", At(10, 0));
		Assert.Equal("-", At(13, 0));
		// currentSortingLayer follows the row the unit now stands on, here row 0.
		Assert.Equal(0, Tile(10, 0).unit.GetComponent<Unit>().currentSortingLayer);
		Assert.Contains("row 0: w w w w w w w w w Bandit:27/o Kes:60/h o w w", h.Run("show"));
		// Tile 11 is shown orange as in reach, yet only tile 9, which holds the enemy, has
		// attackable set.
		Assert.True(Tile(9, 0).attackable);
		Assert.False(Tile(11, 0).attackable);
		Assert.True(Manager().clickEnabled);
	}

	[Fact]
	public void ClickOnAnAttackableEnemyAttacksIt()
	{
		GameHost h = Fight("Kes", "Bandit");
		Place(h, 0, 0, 12, 0);
		Unit bandit = UnitAt(12, 0);
		h.Run("cell 12 0");
		// Attack 12 plus a random 1 to 4 minus armor 2 gives a loss of 11 to 14.
		Assert.InRange(bandit.hp, 27 - 14, 27 - 11);
		Assert.Equal(27 - bandit.hp, Manager().score_damage);
		// After a hit the target's tile has its nodeStatus set to "hp".
		Assert.Equal("hp", Tile(12, 0).nodeStatus);
		Assert.Contains("sound: knife_meat", h.Run("show"));
	}

	[Fact]
	public void ACriticalHitMultipliesTheAttackWithTheBoughtCritDamage()
	{
		// Fight is not used here, so that the crit upgrade can be stored in the same place Fight
		// uses for potions: after Harness.Start and before StartCombat.
		GameHost h = Harness.Start();
		PlayerPrefs.SetInt("Upgrade_CritDmg", 10);
		Combat().StartCombat("Kes", "Bandit", "faceoff", "bg_forest");
		h.Run("wait 0.1");
		Place(h, 0, 0, 12, 0);
		Unit bandit = UnitAt(12, 0);
		// The Bandit gets 100 hp so it survives a crit, and Kes gets a crit chance of 1 so every
		// hit is a crit.
		bandit.hp = 100;
		UnitAt(13, 0).critChance = 1f;
		h.Run("cell 12 0");
		// Attack 12, random 1 to 4, armor 2; the crit multiplier is 2 plus 10 levels of a tenth, so 12 * 2 more.
		Assert.InRange(bandit.hp, 100 - 38, 100 - 35);
	}

	[Fact]
	public void BlockHalvesDamageParryStopsItAndABackstabAddsTwoFifths()
	{
		GameHost h = Fight("Kes", "Bandit");
		Place(h, 0, 0, 12, 0);
		Unit bandit = UnitAt(12, 0);
		BattleManager manager = Manager();
		bandit.blocking = true;
		// A chance of 1 makes the block certain; 9 blocked costs 5, so the halved damage is
		// rounded up.
		bandit.blockChance = 1f;
		manager.dealDamage(bandit.gameObject, 9);
		Assert.Equal(27 - 5, bandit.hp);
		bandit.blocking = false;
		bandit.parrying = true;
		bandit.parryChance = 1f;
		// A certain parry takes nothing off, so hp stays at 22.
		manager.dealDamage(bandit.gameObject, 9);
		Assert.Equal(27 - 5, bandit.hp);
		bandit.parrying = false;
		bandit.facing = "left";
		// With the Bandit turned to face left the hit counts as a backstab: 10 becomes 14, two
		// fifths more.
		manager.dealDamage(bandit.gameObject, 10);
		Assert.Equal(27 - 5 - 14, bandit.hp);
	}

	[Fact]
	public void LastEnemyDyingEndsTheFightWithTheScoreSaved()
	{
		GameHost h = Fight("Kes", "Bandit");
		Place(h, 0, 0, 12, 0);
		// One hp left means Kes's first hit kills the Bandit, which is the last enemy.
		UnitAt(12, 0).hp = 1;
		h.Run("cell 12 0");
		h.Run("wait 3");
		string shown = h.Run("show");
		Assert.Contains("text Label1: Damage", shown);
		Assert.Contains("text Value3: 60", shown);
		Assert.DoesNotContain("Bandit", shown);
		Assert.Contains("text StoryPoints: 1", shown);
		Assert.DoesNotContain("Portrait", shown);
		BattleManager manager = Manager();
		Assert.True(manager.gameWon);
		// The total is the damage dealt, minus the turns taken, plus Value3, which is Kes's
		// untouched 60 hp.
		Assert.Contains("text Value4: " + (manager.score_damage - manager.score_turns + 60), shown);
		Assert.Equal(1, PlayerPrefs.GetInt("Upgrade_SP"));
		// The dead Bandit's tile is walkable again.
		Assert.True(Tile(12, 0).walkable);
		// The turn that passed to the enemies finds none and does nothing.
		Assert.Equal(60, UnitAt(13, 0).hp);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ActionButtonsRaiseAttackAndDefenseOrGuardAndEndTheTurn()
	{
		GameHost h = Fight("Kes,Guard,Guard(Archer)", "Bandit");
		h.Run("wait 0.5");
		// AttackUp costs Kes 9 hp, adds one attack stack and ends its turn, so the next ally, the
		// Guard on 13,2, acts.
		h.Run("click AttackUp");
		Unit kes = UnitAt(13, 0);
		Assert.Equal(1, kes.attackStack);
		Assert.Equal(60 - 9, kes.hp);
		h.Run("wait 0.2");
		Assert.Equal("Guard(Clone)", Manager().currentUnit.name);
		h.Run("click DefenseUp");
		Assert.Equal(1, UnitAt(13, 2).blockStack);
		h.Run("wait 0.2");
		h.Run("click Parry");
		Assert.True(UnitAt(13, 4).parrying);
		// The two seconds cover the enemy's turn, so Kes acts again; Block sets blocking and
		// leaves parrying off.
		h.Run("wait 2");
		h.Run("click Block");
		Assert.True(kes.blocking);
		Assert.False(kes.parrying);
	}

	[Fact]
	public void PotionHealsAndCountsDown()
	{
		GameHost h = Fight("Kes", "Bandit", "faceoff", 2);
		h.Run("wait 0.5");
		Assert.Contains("text Label: 2", h.Run("show"));
		Unit kes = UnitAt(13, 0);
		kes.hp = 10;
		// The potion heals 24 and does not end the turn, since Kes stays the current unit.
		h.Run("click Potion");
		Assert.Equal(10 + 24, kes.hp);
		string shown = h.Run("show");
		Assert.Contains("text Label: 1", shown);
		Assert.Contains("text HP: HP: 34/60", shown);
		Assert.Equal(kes.gameObject, Manager().currentUnit);
	}

	[Fact]
	public void CriticalButtonRunsTheHerosSpecial()
	{
		GameHost h = Fight("Kes", "Bandit");
		Place(h, 0, 0, 12, 0);
		Unit bandit = UnitAt(12, 0);
		bandit.hp = 200;
		h.Run("click Critical");
		// The Critical button arms the special, and the click on the Bandit fires it.
		h.Run("cell 12 0");
		h.Run("wait 2");
		Unit kes = UnitAt(13, 0);
		// The special spends all of Kes's charge points (SP 4 of 4 at the start).
		Assert.Equal(0, kes.chargePoints);
		// Five hits of at least 11 each.
		Assert.True(bandit.hp <= 200 - 5 * 11, "hp " + bandit.hp);
		// Once the charge is spent, the Critical button no longer shows.
		Assert.DoesNotContain("text Critical", h.Run("show"));
	}

	[Fact]
	public void SevsCriticalHealsAnAlly()
	{
		GameHost h = Fight("Sev,Guard", "Bandit");
		// The Guard is moved from 13,2 to 10,0, three tiles to Sev's left on row 0.
		Place(h, 13, 2, 10, 0);
		Unit guard = UnitAt(10, 0);
		guard.hp = 20;
		h.Run("click Critical");
		// After Critical the Guard's tile is marked p, a target for Sev's heal.
		Assert.Contains("Guard:20/p w w Sev:50/h", h.Run("show"));
		h.Run("cell 10 0");
		h.Run("wait 1");
		// Three heals of ceil(5.0) plus 1..3 each.
		Assert.InRange(guard.hp, 20 + 3 * 6, 20 + 3 * 8);
		Assert.Contains("sound: healUnit", h.Run("show"));
	}

	[Fact]
	public void ItemsAppearAndAreTakenByTheUnitThatStepsThere()
	{
		GameHost h = Fight("Kes", "Bandit");
		h.Run("wait 0.5");
		Generator generator = GameObject.Find("BattleManager").GetComponent<Generator>();
		int items = 0;
		// Twenty tries of GenerateRandomItem must leave an item on at least one tile.
		for (int i = 0; i < 20; i++) generator.GenerateRandomItem();
		for (int x = 0; x < 14; x++) for (int y = 0; y < 5; y++) if (Tile(x, y).item) items++;
		Assert.True(items > 0);

		// An attack item is put by hand on 11,0, two tiles to Kes's left, so the click walks onto
		// it.
		Tile(11, 0).item = Object.Instantiate(generator.item_attack, Tile(11, 0).transform.position, Quaternion.identity) as GameObject;
		Assert.Contains("*ItemAttack", h.Run("show"));
		h.Run("cell 11 0");
		// Stepping on the item raises Kes's attack from 12 to 14, clears the tile and shows a
		// floating "Attack + 2".
		Assert.Equal(12 + 2, UnitAt(11, 0).attackDamage);
		Assert.Null(Tile(11, 0).item);
		Assert.Contains("text Damage(Clone): Attack + 2", h.Run("show"));
	}

	[Fact]
	public void EnemiesWalkTowardTheNearestAllyAndAttack()
	{
		GameHost h = Fight("Kes", "Bandit");
		h.Run("wait 0.5");
		Unit kes = UnitAt(13, 0);
		// Kes blocks each turn until it is first hit, up to seven turns, giving the Bandit time to
		// walk from column 0.
		for (int turn = 0; turn < 7 && kes.hp == 60; turn++)
		{
			h.Run("click Block");
			h.Run("wait 2");
		}
		Assert.Equal("Bandit", At(12, 0));
		Assert.True(kes.hp < 60);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AnEnemyInRangeOfAnAllyOnTheEdgeColumnAttacksFromWhereItStands()
	{
		GameHost h = Fight("Kes", "Bandit(Archer)");
		Place(h, 0, 0, 10, 0);
		h.Run("click Block");
		h.Run("wait 2");
		// The archer stays on column 10 and still hits Kes on column 13, three tiles away.
		Assert.Equal("Bandit(Archer)", At(10, 0));
		Assert.True(UnitAt(13, 0).hp < 60);
	}

	[Fact]
	public void PathGoesAroundUnitsAndFailsWhenWalledIn()
	{
		GameHost h = Fight("Kes,Guard,Guard(Archer)", "Bandit");
		Grid grid = GameObject.Find("BattleManager").GetComponent<Grid>();
		Pathfinding pathFinder = GameObject.Find("BattleManager").GetComponent<Pathfinding>();
		// The allies stand on rows 0, 2 and 4 of column 13; row 1 and 3 of it are free.
		pathFinder.FindPath(Tile(12, 0).transform.position, Tile(13, 1).transform.position);
		// FindPath leaves its result in grid.path and marks success in grid.pathUpdated.
		Assert.True(grid.pathUpdated);
		// Steps are one row or column at a time and leave out the start tile, so 12,0 to 13,1 goes
		// by 12,1; 11,0 to 13,3 takes 2 + 3 = 5 steps.
		Assert.Equal(new[] { "12,1", "13,1" }, grid.path.Select(n => n.gridX + "," + n.gridY));
		pathFinder.FindPath(Tile(11, 0).transform.position, Tile(13, 3).transform.position);
		Assert.Equal(5, grid.path.Count);
		// The Bandit from 0,0 goes to 12,3 and Kes from 13,0 to 12,1; with the Guards on 13,2 and
		// 13,4, tile 13,3 has no free neighbor.
		Tile(12, 3).moveCurrentUnitToThisNode(Tile(0, 0).unit);
		Tile(12, 1).moveCurrentUnitToThisNode(Tile(13, 0).unit);
		pathFinder.FindPath(Tile(5, 0).transform.position, Tile(13, 3).transform.position);
		// A failed search sets pathUpdated back to false after the earlier successful search.
		Assert.False(grid.pathUpdated);
	}

	[Fact]
	public void ChallengeFromTheMenuGoesOnThroughThreeFightsThenToTheMap()
	{
		GameHost h = Harness.Start();
		PlayerPrefs.SetInt("Upgrade_Potion", 2);
		h.Run("click Battles");
		h.Run("click Challenge");
		Assert.Equal("Battle", Engine.LevelName);
		// The first challenge fight has two enemies; each key V followed by Continue ends a fight
		// and moves on.
		Assert.Equal(2, Combat().enemies.Length);
		h.Run("key V");
		h.Run("click Continue");
		Assert.Equal("Battle", Engine.LevelName);
		// The second fight is challenge level 1, with three Bandit enemies against the fixed
		// allies Kes, Guard and Guard(Archer).
		Assert.Equal(1, Combat().challengeLevel);
		Assert.Equal(3, Combat().enemies.Length);
		Assert.All(Combat().enemies, e => Assert.StartsWith("Bandit", e));
		Assert.Equal(new[] { "Kes", "Guard", "Guard(Archer)" }, Combat().allies);
		h.Run("key V");
		h.Run("click Continue");
		Assert.Equal(2, Combat().challengeLevel);
		h.Run("wait 0.5");
		h.Run("click Potion");
		h.Run("key V");
		h.Run("click Continue");
		// After the third fight, level 2, Continue leads to the map.
		Assert.Equal("Navigation", Engine.LevelName);
		// The potion used in the last fight stays used on the map.
		Assert.Equal(1, PlayerPrefs.GetInt("Upgrade_Potion"));
	}

	[Fact]
	public void RetryPlaysTheSameFightAndQuitGoesToTheMap()
	{
		GameHost h = Fight("Sev", "Bandit,Bandit(Archer)", "surround");
		h.Run("key V");
		h.Run("click Retry");
		Assert.Equal("Battle", Engine.LevelName);
		// Retry resets the time scale to 1, so the fight plays again.
		Assert.Equal(1f, Time.timeScale);
		// The "surround" layout repeats: the Bandit on 0,0, Sev on 6,0 and the archer on 13,2.
		Assert.Equal("Bandit|Sev|Bandit(Archer)", At(0, 0) + "|" + At(6, 0) + "|" + At(13, 2));
		int line = PlayerPrefs.GetInt("lineNumber");
		h.Run("key V");
		h.Run("click Quit");
		Assert.Equal("Navigation", Engine.LevelName);
		// Quit moves the story on by one line before the map loads.
		Assert.Equal(line + 1, PlayerPrefs.GetInt("lineNumber"));
		// The free version asks for an ad at each end button.
		Assert.Equal(2, Engine.Ads.Count);
	}

	[Fact]
	public void ShakeMovesTheCameraAndPutsItBack()
	{
		GameHost h = Harness.Start();
		Transform cam = Camera.main.transform;
		Vector3 start = cam.position;
		// Ten frames are sampled right after the shake starts, so one moved frame is enough.
		cam.GetComponent<PerlinShake>().PlayShake(0.5f, 5f, 0.2f);
		bool moved = false;
		for (int i = 0; i < 10; i++) { Engine.Frame(); moved |= cam.position != start; }
		h.Run("wait 0.5");
		Assert.True(moved);
		// After half a second the camera is back exactly where it started.
		Assert.Equal(start, cam.position);
	}
}
