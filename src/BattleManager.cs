using UnityEngine;
using System;                                           // Used for Date and Time
using System.Collections;                               // Used for Array functions...
using System.Collections.Generic;                       // Used for List<> functions.
using System.Linq;                                      // Used for the .Contains function for string[] arrays.

public class BattleManager : MonoBehaviour {
	private Generator generator;
	public GameObject currentUnit;
	public GameObject[] allies;
	public GameObject[] enemies;
	public bool playerTurn;
	public MainSoundEffectsHelper sfx;
	public int enemyIndex;
	public int allyIndex;
	public int potionCount;
	public GameObject gameOverMenu;
	public bool gameWon;
	public GameObject critButton;
	public GameObject attButton;
	public GameObject defButton;
	public GameObject potionButton;
	public SpriteRenderer background;
	public bool clickEnabled;
	public Transform spinner;

	// Game states.
	private CombatStateManager combatState;
	private bool firstTurn = true;
	private bool gameStarted;

	// Grid variables.
	private Grid grid;
	private Pathfinding pathFinder;

	// Score variables.
	public int score_damage;
	public int score_turns;

	// Awake is called when the script instance is being loaded.
	private void Awake() {
		// Sets the variables of this script.
		gameStarted = false;
	}

	// Start is called just before any of the Update methods is called the first time.
	private void Start() {
		// Sets the variables of this script.
		combatState = GameObject.Find("CombatStateManager").GetComponent<CombatStateManager>();
		generator = GetComponent<Generator>();
		sfx = GameObject.Find("Sounds").GetComponent<MainSoundEffectsHelper>();
		reScanUnits();
		allyIndex = 0;
		enemyIndex = 0;
		potionCount = PlayerPrefs.GetInt("Upgrade_Potion");
		grid = GetComponent<Grid>();
		pathFinder = GetComponent<Pathfinding>();

		// Sets the action buttons.
		gameOverMenu.SetActive(false);
		critButton.SetActive(false);
		attButton.SetActive(false);
		defButton.SetActive(false);
		potionButton.SetActive(false);
	}

	// Update is called once per frame.
	private void Update() {
		// When the test button is pressed, we end the game.
		if (Input.GetKeyDown(KeyCode.V)) {
			EndGame();
		}

		// When the game has not started and the grid has been initialized.
		if (!gameStarted && grid.gridSizeX > 10) {
			gameStarted = true;

			// Start the game!
			StartBattle();
		}

		// Reposition the spinner.
		if (currentUnit) {
			// The spinner z is forced to 0 so it keeps drawing in the 2D plane whatever the unit's
			// z is.
			spinner.transform.position = new Vector3(currentUnit.transform.position.x, currentUnit.transform.position.y, 0.0f);
		}
	}

	// Called when the battle starts.
	public void StartBattle() {
		// Sets the variables of this script.
		playerTurn = true;
		// currentUnit is set before EndTurn runs, because EndTurn calls resetSortingLayer on it
		// right away. An empty allies array throws here.
		currentUnit = allies[0];

		// Positions the units.
		setUnitPositions(combatState.gameType);

		// Sets the background.
		background.sprite = Resources.Load("Images/Backgrounds/" + combatState.map, typeof(Sprite)) as Sprite;

		// Setup user interface controls.
		updatePotionCount();

		// Own the first turn.
		EndTurn();
	}

	// Applies the upgrades to a unit.
	private void applyUpgrades(GameObject obj) {
		// Gets the variables of this script.
		Unit script = obj.GetComponent<Unit>();
		// Every upgrade level across the four stats counts toward the HP bonus. Each level adds
		// 1/90 of base HP, so 30 levels on a 100 HP unit give floor(30/90*100) = 33 extra HP.
		int levels = PlayerPrefs.GetInt("Upgrade_Attack") + PlayerPrefs.GetInt("Upgrade_CritDmg") + PlayerPrefs.GetInt("Upgrade_Crit") + PlayerPrefs.GetInt("Upgrade_Block");
		int bonus;
		float adjustment;

		// Add HP bonus if an upgrade is purchased.
		bonus = Mathf.FloorToInt((levels / 90.0f) * script.hp);

		// Modify the HP adjustment for allies and enemies..
		script.hp += bonus;

		// Allies get the bonus. Enemies have a scaling opponent system.
		if (obj.tag == "Ally") {
			// Applies the stats to the player unit.
			script.attackDamage += PlayerPrefs.GetInt("Upgrade_Attack");
			// CritDmg levels add a tenth each to the crit multiplier, so 10 levels add 1.0. Crit
			// and Block levels add a hundredth each to their chances, so 25 levels add 0.25.
			script.critMultiplier += (PlayerPrefs.GetInt("Upgrade_CritDmg") / 10.0f);
			script.critChance += (PlayerPrefs.GetInt("Upgrade_Crit") / 100.0f);
			script.blockChance += (PlayerPrefs.GetInt("Upgrade_Block") / 100.0f);
		} else {
			// Gets the difficulty adjustment.
			adjustment = (0.55f/PlayerPrefs.GetInt("Options_Difficulty"));

			// Applies the stats to the enemy units.
			script.hp -= Mathf.FloorToInt(script.hp * adjustment);
			// Enemies scale with half of each purchased player upgrade, so buying upgrades still
			// leaves the player ahead. Attack is floored, so 5 levels give +2.
			script.attackDamage += Mathf.FloorToInt(PlayerPrefs.GetInt("Upgrade_Attack") / 2.0f);
			script.critMultiplier += (PlayerPrefs.GetInt("Upgrade_CritDmg") / 20.0f);
			script.critChance += (PlayerPrefs.GetInt("Upgrade_Crit") / 200.0f);
			script.blockChance += (PlayerPrefs.GetInt("Upgrade_Block") / 200.0f);
		}
	}

	// Updates the potion count.
	public void updatePotionCount() {
		// Updates the count.
		potionButton.transform.Find("Label").guiText.text = potionCount.ToString();
	}

	// Gathers all the units.
	private void reScanUnits() {
		// Units are only instantiated from the combat state once. Later calls rebuild the arrays
		// from the tagged objects still in the scene. Units that were SetActive(false) are not
		// returned by FindGameObjectsWithTag, so dying units drop out at once even though Destroy
		// is delayed.
		if (firstTurn) {
			// Sets the arrays.
			allies = new GameObject[combatState.allies.Length];
			enemies = new GameObject[combatState.enemies.Length];

			// Creates the allies array.
			for (int i = 0; i < combatState.allies.Length; i++) {
				allies[i] = Instantiate(Resources.Load("Prefabs/Units/" + combatState.allies[i])) as GameObject;
				allies[i].tag = "Ally";
				applyUpgrades(allies[i]);
			}

			// Creates the enemies array.
			for (int j = 0; j < combatState.enemies.Length; j++) {
				enemies[j] = Instantiate(Resources.Load("Prefabs/Units/" + combatState.enemies[j])) as GameObject;
				enemies[j].tag = "Enemy";
				applyUpgrades(enemies[j]);
			}
		} else {
			// Gets the remaining units.
			allies = GameObject.FindGameObjectsWithTag("Ally");
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
		}

		// End the game if there's no more enemies or no more allies.
		if (enemies.Length == 0 || allies.Length == 0) {
			EndGame();
		}
	}

	// End the game and present score.
	private void EndGame() {
		// Show the game over menu.
		gameOverMenu.SetActive(true);

		// Checks if we won.
		int remainingHp = 0;
		// Only allies still in the scene decide the result. Any surviving ally counts as a win,
		// and their combined HP is added to the score.
		allies = GameObject.FindGameObjectsWithTag("Ally");
		if (allies.Length > 0) {
			foreach (GameObject ally in allies) {
				remainingHp += ally.GetComponent<Unit>().hp;
			}
			gameWon = true;
		} else {
			gameWon = false;
		}

		// Calculates the final score and any potentially unlocked characters or upgrades.
		int final_score = score_damage - score_turns + remainingHp;
		int result = 1;
		if (!gameWon) {
			result = 0;
		}
		// final_score / 700 is integer division, so it truncates before the floor. Example: 1450
		// gives 2 chests, and -100 gives 0.
		int chest = Mathf.FloorToInt(final_score / 700);

		// Gets the game over menu script.
		gameOverMenu.GetComponent<ScoreBoard>().EndGame(score_damage, score_turns, remainingHp, final_score, result, chest);
	}

	// Checks the charge point value.
	public void checkChargePoints(GameObject obj) {
		// Gets the charge stats.
		Unit unit_script = obj.GetComponent<Unit>();

		// Enables or disables the critical button.
		if (unit_script.isHero && (unit_script.chargePoints >= unit_script.chargePointMax)) {
			critButton.SetActive(true);
		} else {
			critButton.SetActive(false);
		}
	}

	// Position all units based on the game type.
	public void setUnitPositions(string type) {
		// Runs the established scenario.
		if (type == "surround") {
			// surround puts enemies on both edges with allies in the middle, and esurround is the
			// reverse. In faceoff allies start on the right and face left. An unknown type leaves
			// every unit where it was spawned.
			positionUnits(enemies, "sides");
			positionUnits(allies, "middle");
		} else if (type == "esurround") {
			positionUnits(allies, "sides");
			positionUnits(enemies, "middle");
		} else if (type == "faceoff") {
			positionUnits(allies, "right");
			positionUnits(enemies, "left");
		}
	}

	// Position all units based on the position given.
	public void positionUnits(GameObject[] units, string position) {
		// Sets the variables for the loop.
		int vertical = 13;
		int horizontal = 0;
		Node node = null;

		// Runs the position type.
		if (position == "sides") {
			// Sets the variables for the loop.
			bool swap = true;

			// Starts the positioning.
			vertical = 0;							// Starts the spread left.
			// The first half (floor) of the units goes on the left edge and the rest on the right.
			// With 5 units, 2 go left and 3 go right.
			int halfWay = Mathf.FloorToInt(units.Length / 2);
			for (int i = 0; i < halfWay; i++) {
				// Position the units.
				node = grid.NodeFromGrid(vertical, horizontal);

				// Sets the next available space.
				if (horizontal + 1 < grid.gridSizeY - 1) {
					horizontal += 2;
				} else {
					vertical++;

					// Swap the line to check.
					if (swap) {
						horizontal = 1;
					} else {
						horizontal = 0;
					}
					swap = !swap;
				}

				// Move the unit.
				node.moveCurrentUnitToThisNode(units[i]);
				changeUnitDirection(units[i], "right");
			}

			// Sets the variables for the loop.
			swap = true;

			// Starts the positioning.
			vertical = 13;							// Starts the spread right.
			// horizontal is not reset here, so the right half starts filling from the row where
			// the left half stopped.
			for (int j = halfWay; j < units.Length; j++) {
				// Position the units.
				node = grid.NodeFromGrid(vertical, horizontal);

				// Sets the next available space.
				if (horizontal + 1 < grid.gridSizeY - 1) {
					horizontal += 2;
				} else {
					vertical--;

					// Swap the line to check.
					if (swap) {
						horizontal = 1;
					} else {
						horizontal = 0;
					}
					swap = !swap;
				}

				// Move the unit.
				node.moveCurrentUnitToThisNode(units[j]);
				changeUnitDirection(units[j], "left");
			}
		} else if (position == "middle") {
			// Sets the variables for the loop.
			bool swap = true;

			// Starts the positioning.
			vertical = 6;							// Centers the spread
			for (int i = 0; i < units.Length; i++) {
				// Position the units.
				node = grid.NodeFromGrid(vertical, horizontal);

				// Sets the next available space.
				if (horizontal + 1 < grid.gridSizeY - 1) {
					horizontal += 2;
				} else {
					vertical--;

					// Swap the line to check.
					if (swap) {
						horizontal = 1;
					} else {
						horizontal = 0;
					}
					swap = !swap;
				}

				// Move the current unit to the node.
				if (node.unit == null) {
					node.moveCurrentUnitToThisNode(units[i]);
					changeUnitDirection(units[i], "right");
				}
			}
		} else if (position == "left") {
			// Sets the variables for the loop.
			bool swap = true;

			// Starts the positioning.
			vertical = 0;							// Starts the spread left.
			for (int i = 0; i < units.Length; i++) {
				// Position the units.
				node = grid.NodeFromGrid(vertical, horizontal);

				// Sets the next available space.
				if (horizontal + 1 < grid.gridSizeY - 1) {
					horizontal += 2;
				} else {
					vertical++;

					// Swap the line to check.
					if (swap) {
						horizontal = 1;
					} else {
						horizontal = 0;
					}
					swap = !swap;
				}

				// Move the unit.
				node.moveCurrentUnitToThisNode(units[i]);
				changeUnitDirection(units[i], "right");
			}
		} else if (position == "right") {
			// Sets the variables for the loop.
			bool swap = true;

			// Starts the positioning.
			vertical = 13;							// Starts the spread right.
			for (int i = 0; i < units.Length; i++) {
				// Position the units.
				node = grid.NodeFromGrid(vertical, horizontal);

				// Sets the next available space.
				if (horizontal + 1 < grid.gridSizeY - 1) {
					horizontal += 2;
				} else {
					vertical--;

					// Swap the line to check.
					if (swap) {
						horizontal = 1;
					} else {
						horizontal = 0;
					}
					swap = !swap;
				}

				// Move the current unit to the node.
				if (node.unit == null) {
					node.moveCurrentUnitToThisNode(units[i]);
					changeUnitDirection(units[i], "left");
				}
			}
		}
	}

	// Called when an end turn is requested (either by the player or AI)
	public void EndTurn() {
		// Returns if there's nothing to do...
		if (enemies.Length == 0 || allies.Length == 0) {
			return;
		}

		// Increase the turn count.
		score_turns++;

		// Put the last unit at the back.
		currentUnit.GetComponent<Unit>().resetSortingLayer();

		// Disable buttons.
		critButton.SetActive(false);
		attButton.SetActive(false);
		defButton.SetActive(false);
		potionButton.SetActive(false);

		// Chance to generate a random item.
		if (UnityEngine.Random.value <= 0.2f) {
			generator.GenerateRandomItem();
		}

		// If it's the first turn...
		if (firstTurn) {
			// Player starts their turn...
			StartCoroutine(playerAction());
			firstTurn = false;
		} else {
			// If it's currently the player's turn...
			if (playerTurn) {
				// If there is more allies to action...
				if (allyIndex < allies.Length - 1) {
					// Continue action with next ally...
					StartCoroutine(playerAction());
					allyIndex++;
				} else {
					// Give turn to the AI
					playerTurn = false;
					// allyIndex is reset right after starting the coroutine, before the delayed
					// getNextAlly reads it. enemyIndex works the same way below.
					StartCoroutine(enemyAction());
					allyIndex = 0;
				}
			} else {
				// If there is more enemies to action...
				if (enemyIndex < enemies.Length - 1) {
					// Continue action with next enemy...
					StartCoroutine(enemyAction());
					enemyIndex++;
				} else {
					// Give the turn back to the player...
					StartCoroutine(playerAction());
					enemyIndex = 0;
				}
			}
		}
	}

	// Gets the next enemy.
	private void getNextEnemy() {
		// Returns if there's nothing to do...
		if (enemies.Length == 0) {
			return;
		}

		// Gets the current enemy.
		currentUnit = enemies[enemyIndex];

		// Returns if the unit can't be found.
		if (!currentUnit) {
			return;
		}

		// Gets the portrait.
		GameObject portrait = GameObject.Find("Portrait");

		// Returns if the portrait can't be found.
		if (!portrait) {
			return;
		}

		// Gets the portrait control script.
		PortraitManager script = portrait.GetComponent<PortraitManager>();

		// Switches to the correct unit portrait.
		StartCoroutine(script.SwitchPortrait(currentUnit));
		// resetStatus is called when the turn is picked up so that charge or block state from the
		// previous turn does not carry into this one.
		StartCoroutine(script.StatusTextData(currentUnit));

		// Focuses the camera on the unit.
		Camera.main.GetComponent<CameraFollow>().target = currentUnit.transform;

		// Avoids setting charge points when we shouldn't.
		currentUnit.GetComponent<Unit>().resetStatus();
	}

	// Gets the next ally.
	private void getNextAlly() {
		// Returns if there's nothing to do...
		if (!currentUnit || allies.Length == 0) {
			return;
		}

		// Gets the portrait.
		GameObject portrait = GameObject.Find("Portrait");

		// Returns if the portrait can't be found.
		if (!portrait) {
			return;
		}

		// Gets the current ally.
		currentUnit = allies[allyIndex];

		// Shows the attack, defend, and other buttons.
		attButton.SetActive(true);
		defButton.SetActive(true);
		potionButton.SetActive(true);

		// Gets the portrait control script.
		PortraitManager script = portrait.GetComponent<PortraitManager>();

		// Switches to the correct unit portrait.
		StartCoroutine(script.SwitchPortrait(currentUnit));
		StartCoroutine(script.StatusTextData(currentUnit));

		// Focuses the camera on the unit.
		Camera.main.GetComponent<CameraFollow>().target = currentUnit.transform;

		// Avoids setting charge points when we shouldn't.
		currentUnit.GetComponent<Unit>().resetStatus();

		// Enables the playerTurn check.
		playerTurn = true;

		// Enable the critical button.
		checkChargePoints(currentUnit);
	}

	// Defines the player action.
	private IEnumerator playerAction() {
		// Runs the actions.
		yield return new WaitForSeconds(0.3f);
		getNextAlly();

		// Pauses the game and shows the attack zone for an ally.
		showUnitMoveArea();
	}

	// Defines the enemy AI.
	private IEnumerator enemyAction() {
		// Get the lay of the land.
		grid.disableAllNodes();
		// The grid is rescanned before pathfinding so that node occupancy reflects deaths and
		// moves from earlier turns.
		grid.reScan();

		// Runs the actions.
		yield return new WaitForSeconds(0.3f);
		getNextEnemy();

		// Firstly, is the enemy even around... (with no enemy left, currentUnit is still the last ally)
		if (!currentUnit || currentUnit.tag != "Enemy") {
			yield break;
		}

		// Next, find the closest player...
		GameObject closestAlly = FindClosestAlly();
		if (closestAlly == null) {
			yield break;
		}
		Vector3 targetPos = closestAlly.transform.position;

		// Next, position into correct attack range...
		Vector3 leftTargetPos = positionEnemyAttackRange(targetPos, "left");
		Vector3 rightTargetPos = positionEnemyAttackRange(targetPos, "right");
		Node left = grid.NodeFromWorldPoint(leftTargetPos);
		Node right = grid.NodeFromWorldPoint(rightTargetPos);

		// Check if player already next to the enemy.
		bool playerInRange = isNextToPlayer();

		// If the player is not in range then we need to set a path to find the player.
		if (!playerInRange) {
			// Find the closest point to the player...
			if (left.unit == null && right.unit == null) {
				// Both left and right are free spaces.
				if (calculateDistance(currentUnit, left.gameObject) < calculateDistance(currentUnit, right.gameObject)) {
					targetPos = leftTargetPos;
				} else {
					targetPos = rightTargetPos;
				}
			} else if (left.unit && right.unit == null) {
				// Right is a viable space.
				targetPos = rightTargetPos;
			} else if (right.unit && left.unit == null) {
				// Left is a viable space.
				targetPos = leftTargetPos;
			}

			// Positions the enemy.
			pathFinder.FindPath(currentUnit.transform.position, targetPos);
		}

		// Runs the move actions.
		yield return new WaitForSeconds(0.3f);
		// playerInRange was found before the wait, so a unit already in range attacks without
		// moving.
		if (!playerInRange) {
			moveTowardsPlayer();
		}
		yield return new WaitForSeconds(0.5f);
		performAction();
	}

	// Position the AI based on the attack range.
	private Vector3 positionEnemyAttackRange(Vector3 target, string direction) {
		// Get the current unit's attack type.
		Node newNode = grid.NodeFromWorldPoint(target);
		Unit enemy = currentUnit.GetComponent<Unit>();
		int range = 1;
		if (enemy.attackType == "range") {
			range = 3;
		} else if (enemy.attackType == "spear") {
			range = 2;
		}

		// Get the direction of the unit and returns the node coordinates set to an attack range.
		if ((direction == "left") && (newNode.gridX - range >= 0)) {
			return grid.NodeFromGrid(newNode.gridX - range, newNode.gridY).transform.position;
		} else if ((direction == "right") && (newNode.gridX + range <= grid.gridSizeX-1)) {
			return grid.NodeFromGrid(newNode.gridX + range, newNode.gridY).transform.position;
		}

		// If no direction then return the target.
		return target;
	}

	// Definer for if player is next to the enemy. Can attack directly.
	private bool isNextToPlayer() {
		// Gets the current node.
		Node curNode = grid.NodeFromWorldPoint(currentUnit.transform.position);
		Node leftNode = null;
		Node rightNode = null;

		// Gets the current enemy unit's attack type.
		Unit enemy = currentUnit.GetComponent<Unit>();

		// Sets the range left and right nodes for the current node.
		int range = 1;
		if (enemy.attackType == "range") {
			range = 3;
		} else if (enemy.attackType == "spear") {
			range = 2;
		}

		// Gets the left and right nodes to check for allies.
		if (curNode.gridX - range >= 0) {
			leftNode = grid.NodeFromGrid(curNode.gridX - range, curNode.gridY);
		}
		if (curNode.gridX + range <= grid.gridSizeX-1) {
			rightNode = grid.NodeFromGrid(curNode.gridX + range, curNode.gridY);
		}

		// If either is available, return true.
		if ((leftNode && leftNode.unit && leftNode.unit.tag == "Ally") || (rightNode && rightNode.unit && rightNode.unit.tag == "Ally")) {
			return true;
		}
		return false;
	}

	// Performs the enemy AI action of either an attack or guarding.
	private void performAction() {
		// Initializes value.
		GameObject targetEnemy = null;

		// Can the unit attack...
		Vector3 leftTargetPos = positionEnemyAttackRange(currentUnit.transform.position, "left");
		Vector3 rightTargetPos = positionEnemyAttackRange(currentUnit.transform.position, "right");
		Node left = grid.NodeFromWorldPoint(leftTargetPos);
		Node right = grid.NodeFromWorldPoint(rightTargetPos);
		// When allies are in range on both sides, one is picked with a 50/50 chance. Otherwise the
		// right side wins over the left because it is assigned last.
		if ((left != null) && (right != null) && left.unit && left.unit.tag == "Ally" && right.unit && right.unit.tag == "Ally") {
			// If can go on both sides, then go off the rand.
			if (UnityEngine.Random.value <= 0.5f) {
				targetEnemy = left.unit;
			} else {
				targetEnemy = right.unit;
			}
		} else {
			if ((left != null) && left.unit && left.unit.tag == "Ally") {
				targetEnemy = left.unit;
			}

			if ((right != null) && right.unit && right.unit.tag == "Ally") {
				targetEnemy = right.unit;
			}
		}

		// Understand the chance of if the enemy will attack or wait.
		if ((targetEnemy != null) && (targetEnemy.activeSelf) && (UnityEngine.Random.value <= 0.9f)) {
			// Initialize attack randomness.
			attackAlly(targetEnemy);
		} else {
			// Block.
			currentUnit.GetComponent<Unit>().Action_Block();
			EndTurn();
		}
	}
	
	// Follow the path found for the enemy AI movement.
	private void moveTowardsPlayer() {
		// Get the unit details.
		Unit enemy = currentUnit.GetComponent<Unit>();

		// Make sure that the path was updated, otherwise move randomly.
		if (!grid.pathUpdated) {
			moveRandomly();
			return;
		}

		// Determine how close the enemy is and then move the enemy towards the player.
		// Positions the unit.
		if (grid.path.Count > 1) {
			// Units with moveRange above 1 try to step two nodes along the path and fall back to
			// one. Every move is at most two steps, whatever the range value.
			if (enemy.moveRange > 1) {
				if (grid.path[1].unit == null) {
					grid.path[1].lerpCurrentUnitToThisNode(currentUnit);
				} else if (grid.path[0].unit == null) {
					grid.path[0].lerpCurrentUnitToThisNode(currentUnit);
				}
			} else {
				if (grid.path[0].unit == null) {
					grid.path[0].lerpCurrentUnitToThisNode(currentUnit);
				}
			}
		} else if (grid.path.Count == 1 && grid.path[0].unit == null) {
			grid.path[0].lerpCurrentUnitToThisNode(currentUnit);
		}
	}

	// Makes a move random if we did not find a path to the target.
	private void moveRandomly() {
		Node currentNode = grid.NodeFromWorldPoint(currentUnit.transform.position);
		List<Node> vacantNodes = new List<Node>();

		// Check all surrounding nodes.
		if (currentNode.gridY + 1 < grid.gridSizeY && grid.NodeFromGrid(currentNode.gridX, currentNode.gridY + 1).unit == null) {
			vacantNodes.Add(grid.NodeFromGrid(currentNode.gridX, currentNode.gridY + 1));
		}
		if (currentNode.gridY - 1 >= 0 && grid.NodeFromGrid(currentNode.gridX, currentNode.gridY - 1).unit == null) {
			vacantNodes.Add(grid.NodeFromGrid(currentNode.gridX, currentNode.gridY - 1));
		}
		if (currentNode.gridX - 1 >= 0 && grid.NodeFromGrid(currentNode.gridX - 1, currentNode.gridY).unit == null) {
			vacantNodes.Add(grid.NodeFromGrid(currentNode.gridX - 1, currentNode.gridY));
		}
		if (currentNode.gridX + 1 < grid.gridSizeX && grid.NodeFromGrid(currentNode.gridX + 1, currentNode.gridY).unit == null) {
			vacantNodes.Add(grid.NodeFromGrid(currentNode.gridX + 1, currentNode.gridY));
		}

		// If nothing to move then return.
		if (vacantNodes.Count == 0) {
			return;
		}

		// Chose a node randomly.
		Node node = vacantNodes[UnityEngine.Random.Range(0, vacantNodes.Count)];

		// Move the unit.
		node.lerpCurrentUnitToThisNode(currentUnit);
	}

	// Returns the closest ally instance to the current unit.
	public GameObject FindClosestAlly() {
		GameObject closest = GameObject.FindGameObjectWithTag("Ally");
		// The 50-unit starting distance works as a cap: allies farther away are never chosen.
		// Allies flanked on both sides at attack range are skipped. If all are skipped, the first
		// tagged ally found is returned.
		float distance = 50.0f;

		// Finds the ally that we are closest to!
		if (allies.Length > 0) {
			foreach (GameObject ally in allies) {
				// Get the current node and check if there's a unit to the left and right of the ally, skip if there is.
				Node allyNode = grid.NodeFromWorldPoint(ally.transform.position);
				string attType = currentUnit.GetComponent<Unit>().attackType;
				int range = 1;

				if (attType == "range") {
					range = 3;
				} else if (attType == "spear") {
					range = 2;
				}

				bool leftTaken = (allyNode.gridX - range > 0) && grid.NodeFromGrid(allyNode.gridX - range, allyNode.gridY).unit;
				bool rightTaken = (allyNode.gridX + range < grid.gridSizeX - 1) && grid.NodeFromGrid(allyNode.gridX + range, allyNode.gridY).unit;
				if (leftTaken && rightTaken) {
					continue;
				}

				if (calculateDistance(currentUnit, ally) <= distance) {
					closest = ally;
					distance = calculateDistance(currentUnit, ally);
				}
			}
		}

		return closest;
	}

	// Calculates the distance between two game objects.
	private float calculateDistance(GameObject origin, GameObject target) {
		if (origin && target) {
			return Vector2.Distance(origin.transform.position, target.transform.position);
		} else {
			return 0;
		}
	}

	// Calculates the damage of an attack.
	public int calculateDamage(GameObject attacker, GameObject defender) {
		// Gathers the variables of this function.
		if (!attacker || !defender) {
			return 0;
		}
		Unit attacker_script = attacker.GetComponent<Unit>();
		Unit defender_script = defender.GetComponent<Unit>();

		// Calculates the damage..
		float damage;
		// The random bonus is a float from 1 to 4, so damage is rounded only at the end.
		float randomDamage = UnityEngine.Random.Range(1.0f, 4.0f);					// Raw random damage.

		// Percentage bonus of attack damage.
		float attackDamagePercentage = Mathf.CeilToInt(attacker_script.attackStack*(attacker_script.attackDamage*0.05f));

		// Percentage block of armor.
		float blockPercentage = Mathf.CeilToInt(defender_script.blockStack*(defender_script.armor*0.1f));

		// Generates the unit damage.
		damage = attacker_script.attackDamage
				+ attackDamagePercentage						// Attacker's bonus attack increase.
				+ randomDamage											// RNG damage!
				- defender_script.armor															// Defender's damage deflection from armor.
				- (blockPercentage);											// Defender's bonus blocking from armor.

		// Calculate critical...
		if (UnityEngine.Random.value <= attacker_script.critChance) {
			// Critical damage multiplies the normal attack value by the crit multiplier, so we add the rest of it on top!
			damage += attacker_script.attackDamage * (attacker_script.critMultiplier - 1.0f);

			// Display the critical effect.
			StartCoroutine(VisualEffects.Instance.Damage(attacker.transform.position, "Critical!", new Color(1.0f, 1.0f, 0.0f)));

			// Does a slow down effect.
			StartCoroutine(criticalSlowDown());
		}

		// Always make sure that there's at least one damage done to the unit.
		if (damage <= 0) {
			damage = 1;
		}

		return Mathf.RoundToInt(damage);
	}

	// Attacks an enemy given the details.
	public void attackEnemy(GameObject enemy) {
		// Sets the variables of this function.
		bool evilSev = currentUnit.name.Substring(0, currentUnit.name.Length - 7) == "Sev" && enemy && enemy.tag == "Ally";
		bool normalAttack = enemy && enemy.tag != "Ally";

		// These two seperate so we can check for Evil Sev attacking allies or just standard enemies...
		if (evilSev) {
			// Makes sure the target is attackable before doing damage.
			Node targetNode = grid.NodeFromWorldPoint(enemy.transform.position);
			if (enemy && enemy.activeSelf && currentUnit && targetNode.attackable) {
				// Disable the player action...
				clickEnabled = false;

				// Play an attack animation if Critical...
				Unit unit_script = currentUnit.GetComponent<Unit>();
				if (unit_script.critical) {
					critButton.SetActive(false);
					unit_script.criticalAnimation(enemy);
				}
			}
		} else if (normalAttack) {
			// Makes sure the target is attackable before doing damage.
			Node targetNode = grid.NodeFromWorldPoint(enemy.transform.position);
			if (targetNode.attackable && enemy && enemy.activeSelf && currentUnit) {
				// Disable the player action...
				clickEnabled = false;

				// Play an attack animation...
				Unit attacker_script = currentUnit.GetComponent<Unit>();
				if (!attacker_script.critical) {
					StartCoroutine(attacker_script.attackAnimation(currentUnit, enemy));
				} else {
					critButton.SetActive(false);
					attacker_script.criticalAnimation(enemy);
				}
			}
		}
	}

	// Attacks an ally given the details.
	public void attackAlly(GameObject ally) {
		// Locates the positions of both units.
		Node curNode = grid.NodeFromWorldPoint(currentUnit.transform.position);
		Node targetNode = grid.NodeFromWorldPoint(ally.transform.position);

		// Change the direction to face the enemy.
		if (curNode.gridX > targetNode.gridX) {
			changeUnitDirection(currentUnit, "left");
		}
		if (curNode.gridX < targetNode.gridX) {
			changeUnitDirection(currentUnit, "right");
		}

		// Play attack animation.
		Unit unit_script = currentUnit.GetComponent<Unit>();
		// Enemy heroes with full charge always use their critical. Otherwise they do a normal
		// attack.
		if (unit_script.isHero && unit_script.chargePoints >= unit_script.chargePointMax) {
			// Critical move!
			currentUnit.GetComponent<Unit>().criticalAnimation(ally);
		} else {
			// Command attack animation of unit.
			StartCoroutine(currentUnit.GetComponent<Unit>().attackAnimation(currentUnit, ally));
		}
	}

	// CRITICAL HIT LOGIC

	// Creates a slow down effect when a critical has been reached.
	private IEnumerator criticalSlowDown() {
		// Slows down time and re-sizes the camera.
		Time.timeScale = 0.5f;
		Camera.main.orthographicSize = 3.0f;

		// Eases the camera out...
		while (Camera.main.orthographicSize <= 5.0f) {
			Camera.main.orthographicSize += Time.deltaTime * 3.0f;
			yield return null;
		}

		// Resets time...
		Time.timeScale = 1.0f;
	}

	// Heals a given unit.
	public void healUnit(GameObject target, int amount) {
		// Returns if there's nothing to do...
		if (!target) {
			return;
		}

		// Processes healing.
		Unit target_script = target.GetComponent<Unit>();
		Unit healer_script = currentUnit.GetComponent<Unit>();

		// Add a bit of random healing.
		int heal = UnityEngine.Random.Range(1, 4);

		// Play healing effect.
		sfx.playSound("healUnit");

		// Resets the attacker's charge points and destroys the state.
		healer_script.resetStatus();

		// Recolors the unit..
		grid.NodeFromWorldPoint(target.transform.position).paintHP();

		// Display the heal effect.
		StartCoroutine(VisualEffects.Instance.Damage(target.transform.position, "+ " + (amount + heal).ToString(), new Color(0.0f, 1.0f, 0.0f)));

		// Adds the healing to the target.
		target_script.hp += amount + heal;
	}

	// Deals damage to a defender and destroys the game state.
	public void dealDamage(GameObject defender, int damage) {
		// Returns if there's nothing to do...
		if (!defender) {
			return;
		}

		// Gathers all the variables of the function.
		Unit defender_script = defender.GetComponent<Unit>();
		Unit attacker_script = currentUnit.GetComponent<Unit>();
		bool backstab = false;

		// Backstab check...
		if (defender_script.facing == attacker_script.facing) {
			backstab = true;
		}

		// Shake the scene...
		Camera.main.GetComponent<PerlinShake>().PlayShake(0.5f, 5.0f, 0.2f);

		// Checks if the enemy can block.
		if (defender_script.blocking && UnityEngine.Random.value <= defender_script.blockChance) {
			// Play blocking effect.
			VisualEffects.Instance.ShieldEffect(defender.transform.position);
			VisualEffects.Instance.BloodEffect(defender.transform.position);
			sfx.playSound("knife_hit4");

			// Halves damage if no backstab.
			if (!backstab) {
				// Example: a blocked 7 becomes ceil(3.5) = 4. With a backstab it stays 7, then
				// becomes 7 + ceil(2.8) = 10.
				damage = Mathf.CeilToInt(damage / 2.0f);
			}
		} else if (defender_script.parrying && UnityEngine.Random.value <= defender_script.parryChance) {
			// Play parrying effect and block all damage.
			VisualEffects.Instance.ParryEffect(defender.transform.position);
			sfx.playSound("knife_whip2");
			// A parry sets damage to 0, but the later minimum is not applied, so a parried hit
			// deals nothing. A parried backstab also stays at 0.
			damage = 0;
		} else if (!attacker_script.critical) {
			// Play melee sound effect.
			string attackSoundEffect = string.Empty;
			if (attacker_script.attackType == "range") {
				attackSoundEffect = "bow_1";
			} else {
				attackSoundEffect = "knife_meat" + UnityEngine.Random.Range(1, 5).ToString();
			}

			VisualEffects.Instance.BloodEffect(defender.transform.position);
			sfx.playSound(attackSoundEffect);
		}

		// Resets the attacker's charge points and destroys the state.
		if (!attacker_script.critical) {
			attacker_script.resetStatus();
		}

		// Does damage down from backstab.
		if (backstab) {
			StartCoroutine(VisualEffects.Instance.Damage(defender.transform.position, "Backstab!", new Color(1.0f, 0.4f, 0.0f)));
			damage += Mathf.CeilToInt(damage * 0.40f);
		}

		// Recolors the unit..
		grid.NodeFromWorldPoint(defender.transform.position).paintHP();
		if (attacker_script.tag == "Ally") {
			// Only damage dealt by allies counts toward the score, including backstab damage after
			// it is added.
			score_damage += damage;
		}

		// Deals damage to the defender and checks if they've been killed.
		defender_script.hp -= damage;
		takeDamage(attacker_script, defender);

		// Display the attack value...
		StartCoroutine(VisualEffects.Instance.Damage(defender.transform.position, damage.ToString(), new Color(1.0f, 0.0f, 0.0f)));

		// If we've been destroyed, destroy the unit and take a turn.
		if (defender_script.hp <= 0) {
			StartCoroutine(destroyUnit(defender));
		}
	}

	// Applies bounce damage to both units.
	private void takeDamage(Unit attacker, GameObject defender) {
		// Returns if there's nothing to do...
		if (!defender) {
			return;
		}

		// Processes directional taking damage...
		if (attacker.facing == "left") {
			StartCoroutine(defender.GetComponent<Unit>().TakeDamage("right"));
		} else {
			StartCoroutine(defender.GetComponent<Unit>().TakeDamage("left"));
		}
	}

	// Called to destroy a unit after their death.
	private IEnumerator destroyUnit(GameObject unit) {
		// Removes the target after taking all the damage, but takes time to remove to deal with time spent on applying damage.
		Destroy(unit, 2.0f);
		unit.SetActive(false);
		yield return new WaitForSeconds(0.5f);

		// Re-Initializes all the unit variables...
		reScanUnits();

		// Frees the node on the tile map...
		Node node = grid.NodeFromWorldPoint(unit.transform.position);
		node.attackable = false;
		// The node is freed after the rescan, so the next pathfinding pass can go through the dead
		// unit's tile.
		node.walkable = true;       // If removed, make sure the other players can walk through...
	}

	// Cycles between the unit movement and attack measurement.
	public void showUnitMoveArea() {
		// Get the grid and current unit and traverse through the available lock area...
		grid.disableAllNodes();
		if (!currentUnit) {
			return;
		}
		Node currentNode = grid.NodeFromWorldPoint(currentUnit.transform.position);
		// This reads the unit from the node rather than from currentUnit, so it depends on the
		// node being tied to the current unit.
		Unit currentUnitStats = currentNode.unit.GetComponent<Unit>();
		grid.reScan();

		// Get the nodes and highlight them to show the move range...
		List<Node> nodes = grid.NodesInRange(currentNode, currentUnitStats.moveRange);
		foreach (Node node in nodes) {
			if (!node.unit) {
				node.walkable = true;
				node.paintGreen();
			}
		}

		// Show the attack range as well...
		showUnitTargetArea(currentUnitStats.attackType, false);

		// Set the HP for the base unit.
		currentNode.paintHP();

		// If it's the player's turn, then the game processing can continue past all this...
		if (playerTurn) {
			clickEnabled = true;
		}
	}

	// Cycles between the unit movement and attack measurement.
	public void showUnitTargetArea(string attackType, bool disable) {
		// Get the grid and current unit and traverse through the available lock area...
		if (disable) {
			grid.disableAllNodes();
		}
		Node curNode = grid.NodeFromWorldPoint(currentUnit.transform.position);

		// Get the nodes and highlight them to show the attack range...
		// Melee range is by default 1, so melee just does 1 node range.
		if (attackType == "melee") {
			// Left...
			if (curNode.gridX - 1 >= 0) {
				setAttackable(grid.NodeFromGrid(curNode.gridX - 1, curNode.gridY), disable);
			}

			// Right...
			if (curNode.gridX + 1 < grid.gridSizeX) {
				setAttackable(grid.NodeFromGrid(curNode.gridX + 1, curNode.gridY), disable);
			}
		} else if (attackType == "range") {
			// Left...
			if (curNode.gridX - 3 >= 0) {
				setAttackable(grid.NodeFromGrid(curNode.gridX - 3, curNode.gridY), disable);
			}

			// Right...
			if (curNode.gridX + 3 < grid.gridSizeX) {
				setAttackable(grid.NodeFromGrid(curNode.gridX + 3, curNode.gridY), disable);
			}
		} else if (attackType == "spear") {
			// Left...
			if (curNode.gridX - 1 >= 0) {
				setAttackable(grid.NodeFromGrid(curNode.gridX - 1, curNode.gridY), disable);
			}
			if (curNode.gridX - 2 >= 0) {
				setAttackable(grid.NodeFromGrid(curNode.gridX - 2, curNode.gridY), disable);
			}

			// Right...
			if (curNode.gridX + 1 < grid.gridSizeX) {
				setAttackable(grid.NodeFromGrid(curNode.gridX + 1, curNode.gridY), disable);
			}
			if (curNode.gridX + 2 < grid.gridSizeX) {
				setAttackable(grid.NodeFromGrid(curNode.gridX + 2, curNode.gridY), disable);
			}
		} else if (attackType == "diagonal") {
			// Top nodes...
			if (curNode.gridY + 1 < grid.gridSizeY) {
				// Right...
				if (curNode.gridX + 1 < grid.gridSizeX) {
					setAttackable(grid.NodeFromGrid(curNode.gridX + 1, curNode.gridY + 1), disable);
				}

				// Left...
				if (curNode.gridX - 1 >= 0) {
					setAttackable(grid.NodeFromGrid(curNode.gridX - 1, curNode.gridY + 1), disable);
				}
			}

			// Bottom nodes...
			if (curNode.gridY - 1 >= 0) {
				// Right...
				if (curNode.gridX + 1 < grid.gridSizeX) {
					setAttackable(grid.NodeFromGrid(curNode.gridX + 1, curNode.gridY - 1), disable);
				}

				// Left...
				if (curNode.gridX - 1 >= 0) {
					setAttackable(grid.NodeFromGrid(curNode.gridX - 1, curNode.gridY - 1), disable);
				}
			}
		}

		// If it's the player's turn, then the game processing can continue past all this...
		if (playerTurn) {
			clickEnabled = true;
		}
	}

	// Sets visualization of whether a node can be attackable.
	private void setAttackable(Node node, bool disable) {
		if (disable) {
			node.paintOrange();
		}

		// Only enemy-occupied nodes become attackable, even though every node in range is painted
		// when disable is true.
		if (node.unit && node.unit.tag == "Enemy") {
			node.paintOrange();
			node.attackable = true;
		}

		// Sev's critical is special, so we repaint color...
		if (currentUnit.GetComponent<Unit>().critical && currentUnit.name.Substring(0, currentUnit.name.Length - 7) == "Sev" && node && node.unit && node.unit.tag == "Ally") {
			node.paintPink();
			node.attackable = true;
		}
	}

	// Changes the look and design based on an object.
	public void changeUnitDirection(GameObject obj, string direction) {
		// Sets the variables of this function.
		float scale = 1.0f;
		obj.GetComponent<Unit>().facing = direction;

		// Changes direction...
		if (direction == "left") {
			// Sprites face left at positive x scale, and facing right mirrors them. facing is
			// stored for the backstab check.
			obj.transform.localScale = new Vector3(scale, scale, 1.0f);
		} else if (direction == "right") {
			obj.transform.localScale = new Vector3(-1.0f * scale, scale, 1.0f);
		}
	}
}
