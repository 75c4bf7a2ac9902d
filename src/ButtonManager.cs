using UnityEngine;

/// <summary>
/// Runs the actions named by the ButtonFadeOnClick buttons of a scene; ButtonFadeOnClick invokes them by name, so each
/// method name must match a button's action (save and load slots get the slot digit appended).
/// </summary>
public class ButtonManager : MonoBehaviour {

	// STORY (the reader is "Text": Textarea on the Main Menu, Dialogue on the Dialogue scene; both answer these)

	// Resumes the main story where it was left.
	void Continue () {
		GameObject.Find ("Text").GetComponent<Textarea> ().Initialize ();
	}

	void Dialogue_Backlog () {
		GameObject.Find ("Text").SendMessage ("DisplayBacklog");
	}

	void Close_Backlog () {
		GameObject.Find ("Text").SendMessage ("DestroyBacklog");
	}

	void Return_Menu () {
		GameObject.Find ("Text").SendMessage ("returnMenu");
	}

	// BATTLE MENU (opened by a combat line)

	// Fights the battle the main story's combat line set up; scriptName "main" has battleCont take a win back to the
	// Main Menu's reader.
	void Battle_Fight () {
		GameObject.Find ("DialogueManager").GetComponent<DialogueManager> ().scriptName = "main";
		GameObject.Find ("CombatStateManager").GetComponent<CombatStateManager> ().gameMode = string.Empty;
		Application.LoadLevel ("Battle");
	}

	void Skip_Battle () {
		GameObject.Find ("Text").SendMessage ("Skip_Battle");
	}

	void Battle_Upgrade () {
		Application.LoadLevel ("Upgrade");
	}

	// BATTLE LIST (fights started from the menu)

	// The archery mini-game; from_menu keeps battleQuit from moving the story on.
	void Mini_Game () {
		PlayerPrefs.SetInt ("from_menu", 1);
		GameObject.Find ("CombatStateManager").GetComponent<CombatStateManager> ().gameMode = "miniGame";
		Application.LoadLevel ("Mini_1");
	}

	// A challenge: three random fights in a row (levels 0, 1 and 2, each with one more enemy) with the saved party;
	// battleCont starts the next one.
	void Battle_Challenge () {
		string party = PlayerPrefs.GetString ("CurrentParty");
		if (party == string.Empty)
			party = "Kes,Guard,Guard(Archer)";
		PlayerPrefs.SetInt ("from_menu", 1);
		CombatStateManager combatState = GameObject.Find ("CombatStateManager").GetComponent<CombatStateManager> ();
		combatState.gameMode = "challenge";
		combatState.gameType = "faceoff";
		combatState.StartRandomCombat (party, "bg_forest", 0);
	}

	// UPGRADE SHOP from the menu: from_menu makes its Back clear the story flags and the menu reopen as it was.
	void Menu_Upgrade () {
		PlayerPrefs.SetInt ("from_menu", 1);
		Application.LoadLevel ("Upgrade");
	}

	// OPTIONS (music, sound effects and battles are "On" or "Off"; a missing key reads as on)

	void Options_Music () {
		ToggleOption ("Options_Music");
		// Music already playing stops at once; MainSoundEffectsHelper starts no new music while it is off.
		if (PlayerPrefs.GetString ("Options_Music") == "Off")
			GameObject.Find ("Sounds").GetComponent<MainSoundEffectsHelper> ().nomusic ();
	}

	void Options_SFX () {
		ToggleOption ("Options_SFX");
	}

	void Options_Battle () {
		ToggleOption ("Options_Battle");
	}

	// Steps 1, 2, 3 and back to 1; BattleManager divides the enemies' hp cut by it.
	void Options_Difficulty () {
		PlayerPrefs.SetInt ("Options_Difficulty", PlayerPrefs.GetInt ("Options_Difficulty") % 3 + 1);
		ShowOptions ();
	}

	void ToggleOption (string key) {
		PlayerPrefs.SetString (key, PlayerPrefs.GetString (key) == "Off" ? "On" : "Off");
		ShowOptions ();
	}

	// Each option button's label shows its setting.
	void ShowOptions () {
		foreach (string key in new string[] { "Options_Music", "Options_SFX", "Options_Battle", "Options_Difficulty" }) {
			GameObject button = GameObject.Find (key);
			if (button) {
				string value = key == "Options_Difficulty" ? PlayerPrefs.GetInt (key).ToString () : (PlayerPrefs.GetString (key) == "Off" ? "Off" : "On");
				button.guiText.text = key.Substring ("Options_".Length) + ": " + value;
			}
		}
	}

	void Start () {
		ShowOptions ();
	}

	// MAP STORY

	// A new map game from the menu: the map's progress keys are cleared and the game counts as loaded, so after
	// "intro" the map starts at Forest instead of reloading the autosave.
	void Map_Story () {
		PlayerPrefs.DeleteKey ("Progression");
		PlayerPrefs.DeleteKey ("CurrentLevel");
		PlayerPrefs.DeleteKey ("CurrentParty");
		GameObject.Find ("SaveManager").GetComponent<SaveManager> ().gameLoaded = true;
		GameObject.Find ("DialogueManager").GetComponent<DialogueManager> ().scriptName = "intro";
		Application.LoadLevel ("Dialogue");
	}

	void LoadStory () {
		GameObject.Find ("NavigationManager").GetComponent<NavigationManager> ().LoadStory ();
	}

	// A random fight with the party, on the background of the location the player stands on.
	void Random_Encounter () {
		NavigationManager nav = GameObject.Find ("NavigationManager").GetComponent<NavigationManager> ();
		CombatStateManager combatState = GameObject.Find ("CombatStateManager").GetComponent<CombatStateManager> ();
		combatState.gameMode = "encounter";
		combatState.gameType = "faceoff";
		combatState.StartRandomCombat (nav.currentParty, nav.currentMap, 0);
	}

	// SAVE SLOTS (the map's "Save" buttons save; the menu's slot labels, action "Load", load and open the map)

	void Save1 () { SaveSlot (1); }
	void Save2 () { SaveSlot (2); }
	void Save3 () { SaveSlot (3); }
	void Load1 () { LoadSlot (1); }
	void Load2 () { LoadSlot (2); }
	void Load3 () { LoadSlot (3); }

	void SaveSlot (int slot) {
		GameObject.Find ("SaveManager").GetComponent<SaveManager> ().SaveState (slot);
		// The button's click disabled the map's clicks; saving stays on the map.
		GameObject.Find ("NavigationManager").GetComponent<NavigationManager> ().clickEnabled = true;
	}

	void LoadSlot (int slot) {
		GameObject.Find ("SaveManager").GetComponent<SaveManager> ().LoadState (slot);
		Application.LoadLevel ("Navigation");
	}

}
