using UnityEngine;

/// <summary>
/// Runs the archery mini-game: places the player once the grid exists and fills the score sheet
/// when the game ends.
/// </summary>
public class MiniGameManager : MonoBehaviour {

	//Main Manager for Mini-Games (Archery)
	private bool gameStarted;
	private Grid grid;
	public bool clickEnabled;
	public GameObject gameOverMenu, winMenu;

	public GameObject player;

	//Score Components
	public int score_value = 0, arrows_value = 0, hpbonus_value = 0, damaged_value = 0;


	void Awake (){
		gameStarted = false;
		clickEnabled = true;
	}

	// Use this for initialization
	void Start () {
		grid = GetComponent<Grid> ();
		gameOverMenu.SetActive (false);
		winMenu.SetActive (false);

		//HP Sliders always render after portrait set-up.
		StartCoroutine (GameObject.Find ("Portrait").GetComponent<PortraitManager> ().StatusTextDataHPOnly (player));
	
	}

	//We wait until the grid has been generated before we start the game.
	void Update () {
		// The grid is built elsewhere, so this polls each frame; gameStarted keeps StartGame to a
		// single call.
		if (!gameStarted && grid.gridSizeX > 2) {
			gameStarted = true;
			StartGame();

		}
	}

	/**
	 * Function: StartGame
	 * 
	 * Description:
	 * 	Starts combat:
	 * 	- Sets up player position
	 **/
	private void StartGame() { 
		Node player_node = grid.NodeFromGrid (1, 2);
		player_node.moveCurrentUnitToThisNode (player);
	}

	/**
	 * Function: EndGame
	 * 
	 * Description:
	 * 	Ends combat:
	 * 	- Enables score sheet
	 * 	- Tallies up total values on score sheet
	 **/
	public void EndGame(){
		gameOverMenu.SetActive (true);
		// Integer division already floors, so 149 points gives 2 XP; gold uses the same rate.
		int xpgain = Mathf.FloorToInt (score_value / 50);
		int goldgain = Mathf.FloorToInt ((score_value / 50));

		// Arrow points are net of damage taken, so that term can go negative; the total is score +
		// hp bonus + (arrows - damaged).
		gameOverMenu.GetComponent<ScoreBoard> ().EndGame (score_value, hpbonus_value, (arrows_value - damaged_value), (score_value + hpbonus_value + (arrows_value- damaged_value)), xpgain, goldgain);
	}
}
