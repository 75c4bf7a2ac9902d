using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the map game's progress keys in save slots. Slot 0 is the autosave that the map loads on
/// every visit and writes on every change; slots 1 and up are the player's. A slot's copy of a key
/// is stored as "Slot" + slot + "_" + key. Kept across scene loads.
/// </summary>
public class SaveManager : MonoBehaviour {

	// Set when a player's slot has been loaded, so the map keeps it instead of reloading slot 0.
	public bool gameLoaded = false;

	private string[] progressKeys = {"Progression", "CurrentLevel", "CurrentParty"};
	private string[] upgradeKeys = {"Upgrade_Attack", "Upgrade_Crit", "Upgrade_Block", "Upgrade_CritDmg", "Upgrade_Potion", "Upgrade_UP", "Upgrade_SP", "credits"};

	private Serializer serializer = new Serializer ();

	void Awake () {
		DontDestroyOnLoad (transform.gameObject);
	}

	private string SlotPrefix(int slot){
		return "Slot" + slot + "_";
	}

	/**
	 * Function: SaveState
	 * 
	 * Description:
	 * 	Writes the map's progress and party to their keys, then copies every progress key into the slot.
	 *  Only called on the map.
	 **/
	public void SaveState(int slot){
		NavigationManager nav = GameObject.Find ("NavigationManager").GetComponent<NavigationManager> ();
		PlayerPrefs.SetString ("Progression", serializer.SerializeProgression (nav.allNodes));
		PlayerPrefs.SetString ("CurrentParty", nav.currentParty);

		CopyKeys (progressKeys, true, string.Empty, SlotPrefix (slot));
		CopyKeys (upgradeKeys, false, string.Empty, SlotPrefix (slot));
	}

	/**
	 * Function: SaveUpgradeState
	 * 
	 * Description:
	 * 	Puts the upgrades, points and credits into the autosave, as SaveState does on the map.
	 **/
	public void SaveUpgradeState(){
		CopyKeys (upgradeKeys, false, string.Empty, SlotPrefix (0));
	}

	/**
	 * Function: LoadState
	 * 
	 * Description:
	 * 	Copies the slot's keys back; a slot that was never saved changes nothing.
	 **/
	public void LoadState(int slot){
		if (GetSlotLocation (slot) == "New") {
			return;
		}
		CopyKeys (progressKeys, true, SlotPrefix (slot), string.Empty);
		// The autosave leaves the upgrades, points and credits as they are now; a player's slot gives back its own.
		if (slot != 0) {
			CopyKeys (upgradeKeys, false, SlotPrefix (slot), string.Empty);
			gameLoaded = true;
		}
	}

	/**
	 * Function: SetProgressionStatsOnNav
	 * 
	 * Description:
	 * 	Gives each map node its storyProg from the Progression string; nodes it doesn't name keep theirs.
	 **/
	public void SetProgressionStatsOnNav(string progression){
		Dictionary<string, int> storyProgs = serializer.DeserializeProgression (progression);
		foreach (GameObject node in GameObject.Find ("NavigationManager").GetComponent<NavigationManager> ().allNodes) {
			if (storyProgs.ContainsKey (node.name)) {
				node.GetComponent<NavNode> ().storyProg = storyProgs[node.name];
			}
		}
	}

	public string GetSlotLocation(int slot){
		if (!PlayerPrefs.HasKey (SlotPrefix (slot) + "CurrentLevel")) {
			return "New";
		}
		return PlayerPrefs.GetString (SlotPrefix (slot) + "CurrentLevel");
	}

	/**
	 * Function: GetSlotProgression
	 * 
	 * Description:
	 * 	Story steps done in the slot: a node unlocked at storyProg 1 has finished storyProg - 1 stories.
	 **/
	public int GetSlotProgression(int slot){
		int done = 0;
		foreach (int storyProg in serializer.DeserializeProgression (PlayerPrefs.GetString (SlotPrefix (slot) + "Progression")).Values) {
			if (storyProg > 1) {
				done += storyProg - 1;
			}
		}
		return done;
	}

	// A key missing at the source is removed at the destination, so a load gives back the slot exactly.
	private void CopyKeys(string[] keys, bool isString, string fromPrefix, string toPrefix){
		foreach (string key in keys) {
			if (!PlayerPrefs.HasKey (fromPrefix + key)) {
				PlayerPrefs.DeleteKey (toPrefix + key);
			} else if (isString) {
				PlayerPrefs.SetString (toPrefix + key, PlayerPrefs.GetString (fromPrefix + key));
			} else {
				PlayerPrefs.SetInt (toPrefix + key, PlayerPrefs.GetInt (fromPrefix + key));
			}
		}
	}
}
