/*
 * Drives the upgrade shop through a scripted GameHost, which takes text commands such as click,
 * wait, key and show and returns the printed screen. Each test starts a fresh game and sets
 * PlayerPrefs wherever the starting state matters. It then opens the shop and asserts on the shown
 * lines, the stored Upgrade_ levels and the credits. A purchase is stored at once, but the credits
 * label counts up over time, so tests wait before calling show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The upgrade shop ("Upgrade"): opened from the menu and the story's battle menu; Back returns there.
public class ShopTests
{
	// Opens the shop from the menu and lets the credits count up; returns what `show` prints, line by line.
	static string[] OpenShop(GameHost h)
	{
		h.Run("click Upgrades");
		h.Run("wait 3");
		return Show(h);
	}

	/// <summary>
	/// Splits the show output on newlines, so Contains on the array must match a whole printed line
	/// exactly.
	/// </summary>
	static string[] Show(GameHost h)
	{
		return h.Run("show").Split('\n');
	}

	[Fact]
	public void CreditsStartAtTheFreeAmountAndAreShown()
	{
		// On a fresh start the shop shows 1,000c, and Attack at level zero costs 300c with a
		// six-dash bar.
		string[] shown = OpenShop(Harness.Start());

		Assert.Contains("level: Upgrade", shown);
		Assert.Contains("text Credits: 1,000c", shown);
		Assert.Contains("text AttackLabel: Attack             300c", shown);
		Assert.Contains("text AttackBar: ------", shown);
		// Engine.Errors must stay empty, so opening the shop may log no engine error.
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CreditsCountUpToTheAmount()
	{
		GameHost h = Harness.Start();
		OpenShop(h);
		GUICredits credits = h.Find("Credits").GetComponent<GUICredits>();
		// Starts a count-up to 3 directly on the label; one waited second is enough for it to land
		// on 3c.
		credits.StartCoroutine(credits.UpdateCredits(3));
		h.Run("wait 1");
		Assert.Contains("text Credits: 3c", Show(h));
	}

	[Fact]
	public void BuyingTakesTheCostRaisesTheLevelFillsTheBarAndShowsMaxAtTheCap()
	{
		GameHost h = Harness.Start();
		OpenShop(h);

		h.Run("click Attack");
		// One Attack at 300c and five Potion levels leave 200c, so the five Potion levels together
		// cost 500c; the six purchase sounds are one per click.
		for (int i = 0; i < 5; i++)
			h.Run("click Potion");
		h.Run("wait 2");
		string[] shown = Show(h);

		Assert.Equal(1, PlayerPrefs.GetInt("Upgrade_Attack"));
		Assert.Equal(5, PlayerPrefs.GetInt("Upgrade_Potion"));
		Assert.Contains("text Credits: 200c", shown);
		// Attack's bar grows from six dashes at level zero to nine at level one.
		Assert.Contains("text AttackBar: ---------", shown);
		Assert.Contains("text PotionBar: " + new string('-', 21), shown);
		// At its fifth level Potion shows max in its label where a price would be.
		Assert.Contains("text PotionLabel: max             Potion", shown);
		Assert.Equal(6, shown.Count(l => l == "sound: purchase"));
	}

	[Fact]
	public void MaxShowsOnlyOnceTheLastLevelIsBought()
	{
		GameHost h = Harness.Start();
		// Level 4 still shows the 300c price; only buying level 5 turns the label to max and
		// stores 5.
		PlayerPrefs.SetInt("Upgrade_Attack", 4);
		Assert.Contains("text AttackLabel: Attack             300c", OpenShop(h));

		h.Run("click Attack");
		h.Run("wait 2");
		Assert.Contains("text AttackLabel: Attack             max", Show(h));
		Assert.Equal(5, PlayerPrefs.GetInt("Upgrade_Attack"));
	}

	[Fact]
	public void TooDearOrPastTheCapPlaysTheErrorAndChangesNothing()
	{
		GameHost h = Harness.Start();
		// 250c is below Attack's 300c price and Potion is already at 5, so both clicks fail. That
		// gives two error sounds and no purchase sound, and credits and levels stay as set.
		PlayerPrefs.SetInt("credits", 250);
		PlayerPrefs.SetInt("Upgrade_Potion", 5);
		OpenShop(h);

		h.Run("click Attack");
		h.Run("click Potion");
		h.Run("wait 2");
		string[] shown = Show(h);

		Assert.Equal(2, shown.Count(l => l == "sound: error"));
		Assert.DoesNotContain("sound: purchase", shown);
		Assert.Contains("text Credits: 250c", shown);
		Assert.Equal(0, PlayerPrefs.GetInt("Upgrade_Attack"));
		Assert.Equal(5, PlayerPrefs.GetInt("Upgrade_Potion"));
		Assert.Equal(250, PlayerPrefs.GetInt("credits"));
	}

	[Fact]
	public void ClickingALabelBuysAsItsButtonDoes()
	{
		GameHost h = Harness.Start();
		OpenShop(h);

		// Clicking the Crit label buys one Crit level for 200c, which is the drop from 1,000c to
		// 800c.
		h.Run("click CritLabel");
		h.Run("wait 2");
		string[] shown = Show(h);

		Assert.Equal(1, PlayerPrefs.GetInt("Upgrade_Crit"));
		Assert.Contains("text Credits: 800c", shown);
		Assert.Contains("sound: purchase", shown);
	}

	[Fact]
	public void TheBoardShowsEveryLevelAndTheEarnedPoints()
	{
		GameHost h = Harness.Start();
		string[] keys = { "Attack", "Crit", "Block", "CritDmg", "Potion", "UP", "SP" };
		// Each key gets a distinct level, i+1, so a board entry showing another key's level would
		// fail.
		for (int i = 0; i < keys.Length; i++)
			PlayerPrefs.SetInt("Upgrade_" + keys[i], i + 1);

		string[] shown = OpenShop(h);

		for (int i = 0; i < keys.Length; i++)
			Assert.Contains("text Board" + keys[i] + ": " + (i + 1), shown);
	}

	[Fact]
	public void BackFromTheMenuReopensTheMenu()
	{
		GameHost h = Harness.Start();
		OpenShop(h);

		h.Run("click Back");
		string[] shown = Show(h);

		// Opened from the menu, Back lands on Main Menu with Continue shown.
		Assert.Contains("level: Main Menu", shown);
		Assert.Contains("text Continue: Continue", shown);
		// from_menu: Back does not send the story on to its battle menu.
		Assert.DoesNotContain("text Fight: Fight", shown);
	}

	[Fact]
	public void BackToTheStoryBattleMenuThenTheFightUsesTheBoughtLevels()
	{
		GameHost h = Harness.Start();
		h.Run("click Chapters");
		h.Run("click Chapter2");
		// Four Enters into chapter 2 reach the battle menu that offers Upgrade; the levels bought
		// there carry through Back and Fight into the battle.
		for (int i = 0; i < 4; i++)
			h.Run("key enter");
		h.Run("click Upgrade");
		h.Run("click Attack");
		h.Run("click Potion");
		h.Run("click Back");
		h.Run("click Fight");
		h.Run("wait 2");
		string[] shown = Show(h);

		Assert.Contains("level: Battle", shown);
		// Kes: attack 12, plus the one Attack level; the potion button counts the one Potion level.
		Assert.Contains("text Attack: Attack: 13", shown);
		Assert.Contains("text Label: 1", shown);
	}
}
