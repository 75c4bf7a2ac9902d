using UnityEngine;

/// <summary>
/// Carries a location story between the map and the Dialogue scene: which script to read, and what
/// the story unlocked, finished or changed in the party. Kept across scene loads.
/// </summary>
public class DialogueManager : MonoBehaviour {

	public string scriptName;

	// Set by the story's go_navigation line; the map then moves the location's storyProg on.
	public bool finished = false;

	// Set by an "unlock;Location;storyProg" line.
	public bool unlockNext = false;
	public string unlockLocation;
	public int unlockNumber;

	// Set by a "currentParty;A,B,C" line; empty when the story recruited no one.
	public string currentParty = string.Empty;

	void Awake () {
		DontDestroyOnLoad (transform.gameObject);
	}
}
