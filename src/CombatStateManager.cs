using UnityEngine;

/// <summary>
/// Holds the fight to play across scene loads: the units of each side (prefab names under Prefabs/Units), how they
/// stand (gameType), the background (map) and where the fight came from (gameMode: "" for the story, "challenge",
/// "encounter" or "miniGame").
/// </summary>
public class CombatStateManager : MonoBehaviour {

	public string[] allies;
	public string[] enemies;
	public string gameType;
	public string map;
	public string gameMode = string.Empty;
	public int challengeLevel;

	void Awake() {
		// Kept across loads so the fight set up is never lost.
		DontDestroyOnLoad(transform.gameObject);
	}

	// Starts a fight given by a combat line: the units are comma separated.
	public void StartCombat(string allyString, string enemyString, string type, string background) {
		allies = allyString.Split(',');
		enemies = enemyString.Split(',');
		gameType = type;
		map = background;
		Application.LoadLevel("Battle");
	}

	// Starts a fight against enemies drawn at random from Prefabs/Units/EnemyList, two plus one for each level.
	public void StartRandomCombat(string allyString, string background, int level) {
		TextAsset enemyList = Resources.Load<TextAsset>("Prefabs/Units/EnemyList");
		string[] enemyTypes = enemyList.text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);

		allies = allyString.Split(',');
		enemies = new string[2 + level];
		for (int i = 0; i < enemies.Length; i++) {
			enemies[i] = enemyTypes[Random.Range(0, enemyTypes.Length)];
		}
		map = background;
		challengeLevel = level;
		Application.LoadLevel("Battle");
	}
}
