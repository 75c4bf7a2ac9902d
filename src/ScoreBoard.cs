/*
 * Runs the end-of-round scoreboard. When enabled, it hides the portrait UI and, depending on game
 * mode, the continue button; Start then labels the rows for the Battle or Mini_1 scene. EndGame
 * animates six numbers into their texts, adds the two point values to PlayerPrefs totals and
 * saves. The Battle scene shows the continue button again. Once counting ends, PauseGame freezes
 * the game by setting the time scale to zero.
 */
using UnityEngine;
using System.Collections;

public class ScoreBoard : MonoBehaviour {

	public GUIText title;
	public GUIText label_1;
	public GUIText label_2;
	public GUIText label_3;
	public GUIText label_4;
	public GUIText value_1;
	public GUIText value_2;
	public GUIText value_3;
	public GUIText value_4;
	public GUIText sp_1;
	public GUIText sp_2;
	public GameObject contButton;
	private string scene;

	void Start () {

		scene = Application.loadedLevelName;

		if (scene == "Battle")
		{
			SetBattleLabels();
		}

		else if (scene == "Mini_1")
		{
			SetMiniLabels();
		}
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {

		// Portrait is looked up twice, and the second lookup works only because the object is
		// deactivated after it, since GameObject.Find skips inactive objects.
		GameObject.Find("Portrait").GetComponent<PortraitManager>().DestroyPreviousStatus();
		GameObject.Find("Portrait").SetActive(false);
		GameObject.Find("PortraitBack").SetActive(false);
	
		CombatStateManager csm = GameObject.Find("CombatStateManager").GetComponent<CombatStateManager>();

		if (csm.gameMode == "miniGame" || csm.gameMode == "encounter")
		{
			contButton.SetActive(false);
		}
		else if (csm.gameMode == "challenge" && csm.challengeLevel == 2)
			contButton.SetActive(false);
	}
	
	void SetMiniLabels() { 

		label_1.text = "Score";
		label_2.text = "HP Bonus";
		label_3.text = "Dodged";
		label_4.text = "Total";

	}

	void SetBattleLabels() { 
		
		label_1.text = "Damage";
		label_2.text = "Turns";
		label_3.text = "HP";
		label_4.text = "Total";
		
	}

	/// IENUMERATORS ///
	
	public IEnumerator IncrementScore(int[] vals, GUIText[] labels) {

		for(int i = 0; i < vals.Length; i++) {

			// Counts up through the last 20 values only, e.g. 150 shows 130 to 150, and from 0 below 20.
			int value = Mathf.Max(vals[i] - 20, Mathf.Min(0, vals[i]));
			int score = vals[i];

			while(value <= score) {

				labels[i].text = value.ToString();
				value += 1;
				// The tiny wait resumes no sooner than the next frame, so each count step takes
				// about one frame.
				yield return new WaitForSeconds(0.001f);
			}
			yield return null;
		}

		// Pausing starts only after all six rows finish counting, because a zero time scale would
		// stall these WaitForSeconds steps.
		StartCoroutine(PauseGame());
	}

	public IEnumerator PauseGame() {

		yield return new WaitForSeconds(0.1f);

		Time.timeScale = 0;
	}

	/// PUBLIC FUNCTIONS ///

	public void EndGame(int val1, int val2, int val3, int val4, int sp1, int sp2) {
	
		// Positions pair each value with its label, so sp1 goes to sp_1 and sp2 to sp_2.
		int[] vals = { val1, val2, val3, val4, sp1, sp2 };
		GUIText[] labels = { value_1, value_2, value_3, value_4, sp_1, sp_2};

		StartCoroutine(IncrementScore(vals, labels));

		SaveManager saveManager = GameObject.Find("SaveManager").GetComponent<SaveManager>();

		if (Application.loadedLevelName == "Battle") {

			contButton.SetActive(true);

		}

		// GetInt returns 0 for a missing key, so the first round starts each total from zero.
		PlayerPrefs.SetInt("Upgrade_SP", PlayerPrefs.GetInt("Upgrade_SP") + sp1);
		PlayerPrefs.SetInt("Upgrade_UP", PlayerPrefs.GetInt("Upgrade_UP") + sp2);
		saveManager.SaveUpgradeState();
	}
}
