/*
 * Spawns pickups on the battle grid and, in the Mini_1 scene only, arrows. A countdown timer fires
 * one spawn round per interval. Difficulty counts the rounds: it widens the arrow directions and
 * drives ResetTimer to shorten the interval and raise arrow speed. Each round also increments
 * MiniGameManager.arrows_value on the same object.
 */
using UnityEngine;

public class Generator : MonoBehaviour
{
	public GameObject item_hp;
	public GameObject item_armor;
	public GameObject item_attack;
	public GameObject item_crit;
	public GameObject mini_arrow;

	public float timer;
	public float origTimer;
	public float arrowSpeed;
	public int difficulty;


	private Grid grid;
	private bool miniGame;
	
	void Start ()
	{
		grid = GameObject.Find ("BattleManager").GetComponent<Grid> ();	
		difficulty = 1;
		arrowSpeed = 0.3f;
		timer = 2.0f;
		origTimer = 2.0f;

		if (Application.loadedLevelName == "Mini_1") {
			miniGame = true;
		}
	}
	
	void Update ()
	{
		if (miniGame) {
			ArrowTimer ();
		}
	}

	void ArrowTimer ()
	{

		// The timer counts down while non-negative. When it crosses zero, one round spawns and
		// ResetTimer refills it.
		if (timer >= 0) {
			timer -= Time.deltaTime;

			if (timer <= 0) {
				// The first 15 rounds spawn only "left" arrows; after that the side is a coin
				// flip, and from round 50 a down arrow is added 40% of the time.
				if (difficulty <= 15) { // easy levels
					GenerateSideArrow ("left");
				} else {
					if (Random.value <= 0.5f) {
						GenerateSideArrow ("left");
					} else {
						GenerateSideArrow ("right");
					}
					if (difficulty >= 50) {
						if (Random.value <= 0.4f) {
							GenerateDownArrow ();
						}
					}
				}
				
				difficulty ++;
				GetComponent<MiniGameManager> ().arrows_value ++;
				ResetTimer ();
			}
		}
	}

	void ResetTimer ()
	{
		timer = origTimer;
		// The timer is refilled before origTimer shrinks, so a shorter interval applies from the
		// next round. Every 7th round cuts 0.1 while origTimer is at least 0.55, taking 2.0 down
		// to about 0.5.
		if (difficulty % 7 == 0 && origTimer >= 0.55f) {
			origTimer -= 0.1f;
		}

		// Every 10th round adds 0.03 to speed while it is at most 0.55, so speed climbs from 0.3
		// to about 0.57.
		if (difficulty % 10 == 0 && arrowSpeed <= 0.55f) {
			arrowSpeed += 0.03f;
		}
	}

	public void GenerateRandomItem ()
	{
		// Picks one random cell; if it already holds a unit or item, nothing is spawned this call.
		int randX = Random.Range (0, grid.gridSizeX);
		int randY = Random.Range (0, grid.gridSizeY);
		
		Node node = grid.grid [randX, randY].GetComponent<Node> ();

		if (!node.unit && !node.item) {
			Vector3 pos = new Vector3 (node.worldPosition.x, node.worldPosition.y + 0.3f, 0);
			GameObject item = null;
		
			float dieVal = Random.value;
			// 25% of spawns are hp items and the rest are attack items; a missing prefab leaves
			// node.item null.
			if (dieVal <= 0.25f) {
				//hp
				if (item_hp) {
					item = Instantiate (item_hp, pos, Quaternion.identity) as GameObject;
				}
			} else {
				if (item_attack) {
					item = Instantiate (item_attack, pos, Quaternion.identity) as GameObject;
				}	
			}
			
			node.item = item;
		}
	}

	public void GenerateSideArrow (string dir)
	{
		if (!mini_arrow) {
			return;
		}

		GameObject arrow = null;
		Vector3 pos;
		Quaternion rot;

		if (dir == "left") {

			// "left" arrows start at x = 20 and are rotated 270 degrees; "right" arrows mirror
			// this at x = -20 with 90 degrees.
			rot = Quaternion.Euler (0, 0, 270);
			pos = new Vector3 (20, Random.Range (-3f, 5f), 0);


			arrow = Instantiate (mini_arrow, pos, rot) as GameObject;
			arrow.GetComponent<ProjectForward> ().direction = dir;
			
			
		} else if (dir == "right") {
			rot = Quaternion.Euler (0, 0, 90);
			pos = new Vector3 (-20, Random.Range (-3f, 5f), 0);
			
			arrow = Instantiate (mini_arrow, pos, rot) as GameObject;
			arrow.GetComponent<ProjectForward> ().direction = dir;
		} 
		
		arrow.GetComponent<ProjectForward> ().speed = arrowSpeed;
	}

	public void GenerateDownArrow ()
	{
		if (!mini_arrow) {
			return;
		}
		
		GameObject arrow = null;
		Vector3 pos;
		Quaternion rot;

		
		rot = Quaternion.Euler (0, 0, 0);
		// Down arrows start above the field at y = 14 with a random x between -5 and 5.
		pos = new Vector3 (Random.Range (-5f, 5f), 14, 0);
		
		arrow = Instantiate (mini_arrow, pos, rot) as GameObject;
		arrow.GetComponent<ProjectForward> ().direction = "down";
		
		arrow.GetComponent<ProjectForward> ().speed = arrowSpeed;
	}
}
