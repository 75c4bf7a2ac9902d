/*
 * Base class for buttons on the upgrade screen. Start seeds the credit balance on first run, then
 * shows it with a count-up animation. If a label is attached, it fills the stat bar and the padded
 * price label. A click fades the button out and checks the balance. If affordable, it calls the
 * overridable performPurchase, where subclasses deduct credits, then refreshes the stats and
 * credits. FindLimit and CheckMax share a per-upgrade level cap that switches the price label to
 * "max".
 */
using UnityEngine;
using System.Collections;

public class Buttonable : MonoBehaviour
{

	public int availableCredits;
	public int cost;
	public string upgradeType;
	public string originalGUIText;
	public GUIText textValue;
	public string position;
	public GUIText statbar;

	private GameObject GUICredit;


	void Start ()
	{
		GUICredit = GameObject.Find ("Credits");
		// Seeds the balance only when no "credits" key exists, so later visits keep the saved
		// amount.
		if (!PlayerPrefs.HasKey ("credits")) {
			// free version starter set

			if (PlayerPrefs.GetInt ("paid") != 1) {
				PlayerPrefs.SetInt ("credits", 1000);
			} else {
				PlayerPrefs.SetInt ("credits", 5000);
			}
		}

		availableCredits = PlayerPrefs.GetInt ("credits");

		if (GUICredit) {
			StartCoroutine (UpdateCredits (PlayerPrefs.GetInt ("credits")));
		}

		if (guiTexture && textValue) {
			UpdateStats ();
			originalGUIText = textValue.text;
			setText ();
			// Passes the stored level minus one because CheckMax treats its argument as the level
			// before the last purchase.
			CheckMax (PlayerPrefs.GetInt (upgradeType) - 1, FindLimit (upgradeType));
		}


	}
	
	// Update is called once per frame
	void Update ()
	{
		fadeEffect ();
	}
	
	public void fadeEffect ()
	{
		if (textValue) {
			if (textValue.color.a <= 1.0f) {
				textValue.color = new Color (textValue.color.r, textValue.color.g, textValue.color.b, textValue.color.a + (Time.deltaTime * 2));
			}
		}
		if (guiTexture) {
			if (guiTexture.color.a <= 1.0f) {
				guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, guiTexture.color.a + (Time.deltaTime * 2));
			}
		}
	}
	
	void setText ()
	{
		int space = 18; // number of total chars in a button's name

		// Pads the name to the 18-character width plus one space: "Shield" (6 chars) gives
		// spaceCount 12 and 13 spaces. A name longer than 18 gets no padding because the loop does
		// not run.
		int spaceCount = space - originalGUIText.Length;
		
		string padSpaces = string.Empty;
		for (int i = 0; i <= spaceCount; i++) {
			padSpaces += " ";	

		}
		
		if (position == "right") {
			// "n0" adds group separators, so a cost of 1500 shows as "1,500c".
			textValue.text = cost.ToString ("n0") + "c" + padSpaces + originalGUIText;
		} else {
			textValue.text = originalGUIText + padSpaces + cost.ToString ("n0") + "c";
			
		}
	}

	public virtual void OnMouseDown ()
	{
		PurchaseAction ();
	}
	
	public void PurchaseAction ()
	{
		if (textValue) {
			textValue.color = new Color (textValue.color.r, textValue.color.g, textValue.color.b, 0);
		}
		
		if (guiTexture) {
			guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0);
		}
		
		availableCredits = PlayerPrefs.GetInt ("credits");
		
		// Only the balance check lives here; the base performPurchase does nothing, so any
		// deduction is up to the subclass.
		if (cost > availableCredits) {
			UpgradeSoundHelper.Instance.Error ();
		} else {
			performPurchase ();
			UpdateStats ();
			
			StartCoroutine (UpdateCredits (PlayerPrefs.GetInt ("credits")));
		}		
	}

	public void UpdateStats ()
	{	
		int stat = PlayerPrefs.GetInt (upgradeType);

		StartCoroutine (UpdateStatBar (stat));
	}

	IEnumerator UpdateCredits (int creds)
	{
		if (creds < 500) {
			GUICredit.guiText.text = creds.ToString ("n0") + "c";
		} else {
			// Counts up from 500 below the target in steps of 10, which is 51 frames of text. The
			// closing line rewrites the stored balance after a second.
			int temp = creds - 500;
		
			while (temp <= creds) {
				yield return new WaitForSeconds (0.001f);
			
				GUICredit.guiText.text = temp.ToString ("n0") + "c";
				temp += 10;
			} 
		}

		yield return new WaitForSeconds(1);

		GUICredit.guiText.text = PlayerPrefs.GetInt ("credits").ToString ("n0") + "c";
	}
	
	IEnumerator UpdateStatBar (int stat)
	{
		// Starts with three dashes and adds three per step for stat + 1 steps, so a stat of 2
		// gives 12 dashes.
		string bar = "---";
		int i = 0;

		while (i <= stat) {
			yield return new WaitForSeconds (0.01f);
			bar += "---";
			statbar.text = bar;

			i ++;
		}
	}

	/// <summary>
	/// Maps each upgrade key to its maximum level; any key not listed gets 5.
	/// </summary>
	public int FindLimit (string ut)
	{
		// player stats
		if (ut == "combat_boost") {
			return 12;
		}		 
		if (ut == "combat_missiles") {
			return 12;
		}		
		if (ut == "combat_defensive_fighters") {
			return 10;
		}	
		if (ut == "combat_fighters") {
			return 10;
		}		
		if (ut == "combat_repair") {
			return 12;
		}		
		if (ut == "combat_laser_dmg") {
			return 10;
		}		
		if (ut == "combat_missile_dmg") {
			return 10;
		}		
		if (ut == "combat_shield") {
			return 12;
		}		
		if (ut == "combat_hull") {
			return 12;
		}		
		if (ut == "combat_speed") {
			return 10;
		}

		// enemy stats
		if (ut == "f_combat_shield") {
			return 12;
		}
		if (ut == "f_combat_hull") {
			return 12;
		}
		if (ut == "f_combat_speed") {
			return 11;
		}
		if (ut == "f_combat_laser_dmg") {
			return 10;
		}
		if (ut == "f_combat_missile_dmg") {
			return 10;
		}

		return 5;
	}

	public void CheckMax (int level, int limit)
	{
		int space = 18; // number of total chars in a button's name
		
		int spaceCount = space - originalGUIText.Length;
		
		string padSpaces = string.Empty;
		for (int i = 0; i <= spaceCount; i++) {
			padSpaces += " ";	
			
		}

		// level is the level before the last purchase, one below the stored level, so "max" shows
		// from limit - 1 up.
		if (level >= limit - 1) {
			if (position == "right") {
				textValue.text = "max" + padSpaces + originalGUIText;
			} else {
				textValue.text = originalGUIText + padSpaces + "max";
			}
		}
	}
	public virtual void performPurchase ()
	{
		
	}
}
