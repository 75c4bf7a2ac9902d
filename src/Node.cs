using UnityEngine;
using System.Collections;

/// <summary>
/// One tile of the battle and mini-game grid, or one location of the map: holds the unit standing on it and the
/// item lying on it, paints itself for move, attack and heal ranges and HP, and places or walks units onto itself.
/// </summary>
public class Node : MonoBehaviour {
	public bool walkable;
	public bool attackable;
	public Vector3 worldPosition;
	public int gridX;
	public int gridY;
	public GameObject unit;
	public GameObject item;
	public string nodeStatus;

	// Walking speed of a unit moving onto this tile, in world units per second.
	private float walkSpeed = 8.0f;

	// Paints the tile white.
	public void paintWhite() {
		paint(new Color(1.0f, 1.0f, 1.0f), string.Empty);
	}

	// Paints the tile green (move range).
	public void paintGreen() {
		paint(new Color(0.4f, 1.0f, 0.4f), string.Empty);
	}

	// Paints the tile orange (attack range).
	public void paintOrange() {
		paint(new Color(1.0f, 0.5f, 0.0f), string.Empty);
	}

	// Paints the tile pink (an ally Sev's critical can heal).
	public void paintPink() {
		paint(new Color(1.0f, 0.5f, 0.8f), string.Empty);
	}

	// Paints the tile from its unit's health: blue at full HP, turning red as the HP runs out.
	public void paintHP() {
		// A tile whose unit has gone or is dying goes back to white.
		if (!unit || !unit.activeSelf) {
			paintWhite();
			return;
		}

		Unit unit_script = unit.GetComponent<Unit>();
		float health = Mathf.Clamp01((float)unit_script.hp / unit_script.max_hp);
		paint(new Color(Mathf.Lerp(1.0f, 0.4f, health), Mathf.Lerp(0.2f, 0.8f, health), Mathf.Lerp(0.2f, 1.0f, health)), "hp");
	}

	private void paint(Color color, string status) {
		GetComponent<SpriteRenderer>().color = color;
		nodeStatus = status;
	}

	// Places a unit on this tile at once.
	public void moveCurrentUnitToThisNode(GameObject u) {
		leavePreviousNode(u);
		u.transform.position = transform.position;
		placeUnit(u);
	}

	// Walks a unit onto this tile over time.
	public void lerpCurrentUnitToThisNode(GameObject u) {
		leavePreviousNode(u);
		StartCoroutine(walkUnit(u, false));
	}

	// Called when the tile is clicked.
	void OnMouseDown() {
		if (Application.loadedLevelName == "Battle") {
			BattleManager battleManager = GameObject.Find("BattleManager").GetComponent<BattleManager>();

			// Only the player's turn takes clicks, and not while a unit is busy.
			if (!battleManager.playerTurn || !battleManager.clickEnabled) {
				return;
			}

			if (walkable) {
				// Walks the current unit here, then shows what it can attack from here.
				battleManager.clickEnabled = false;
				leavePreviousNode(battleManager.currentUnit);
				StartCoroutine(walkUnit(battleManager.currentUnit, true));
			} else if (attackable) {
				battleManager.attackEnemy(unit);
			}
		} else if (Application.loadedLevelName == "Mini_1") {
			MiniGameManager miniGame = GameObject.Find("BattleManager").GetComponent<MiniGameManager>();

			// Moves the player here, one move at a time.
			if (miniGame.clickEnabled && !unit) {
				miniGame.clickEnabled = false;
				leavePreviousNode(miniGame.player);
				StartCoroutine(walkUnit(miniGame.player, true));
			}
		} else if (Application.loadedLevelName == "Navigation") {
			NavigationManager navigationManager = GameObject.Find("NavigationManager").GetComponent<NavigationManager>();

			// Only unlocked locations can be reached; UpdateCurrentNav enables clicks again on arrival.
			if (navigationManager.clickEnabled && walkable && !unit) {
				navigationManager.clickEnabled = false;
				lerpCurrentUnitToThisNode(GameObject.Find("NavPlayer"));
			}
		}
	}

	// Walks a unit here, running and facing the way it goes.
	private IEnumerator walkUnit(GameObject u, bool clicked) {
		Unit unit_script = u.GetComponent<Unit>();

		// The tile is taken at once, so no other unit walks here meanwhile.
		unit = u;

		if (transform.position.x < u.transform.position.x) {
			unit_script.changeUnitDirection("left");
		} else if (transform.position.x > u.transform.position.x) {
			unit_script.changeUnitDirection("right");
		}
		unit_script.runningAnimation();

		while (u.transform.position != transform.position) {
			u.transform.position = Vector3.MoveTowards(u.transform.position, transform.position, walkSpeed * Time.deltaTime);
			yield return null;
		}

		unit_script.stopRunningAnimation();
		placeUnit(u);

		// A move the player clicked goes on from here.
		if (clicked) {
			if (Application.loadedLevelName == "Battle") {
				GameObject.Find("BattleManager").GetComponent<BattleManager>().showUnitTargetArea(unit_script.attackType, true);
			} else if (Application.loadedLevelName == "Mini_1") {
				GameObject.Find("BattleManager").GetComponent<MiniGameManager>().clickEnabled = true;
			}
		}
	}

	// Takes a unit off the tile it stood on.
	private void leavePreviousNode(GameObject u) {
		GameObject battleManager = GameObject.Find("BattleManager");

		if (battleManager) {
			// The battle and the mini-game: the tiles of the grid.
			foreach (GameObject tile in battleManager.GetComponent<Grid>().grid) {
				Node node = tile.GetComponent<Node>();
				if (node.unit == u) {
					node.unit = null;
					node.paintWhite();
				}
			}
		} else {
			// The map: every location.
			foreach (GameObject location in GameObject.FindGameObjectsWithTag("Node")) {
				Node node = location.GetComponent<Node>();
				if (node.unit == u) {
					node.unit = null;
				}
			}
		}
	}

	// Sets a unit that has reached this tile.
	private void placeUnit(GameObject u) {
		Unit unit_script = u.GetComponent<Unit>();
		unit = u;

		// Units on lower rows draw in front.
		unit_script.currentSortingLayer = gridY;
		unit_script.resetSortingLayer();

		// Picks up the item lying here.
		if (item) {
			pickUpItem(unit_script);
		}

		// On the map, the player has arrived at this location.
		if (Application.loadedLevelName == "Navigation") {
			NavNode navNode = GetComponent<NavNode>();
			GameObject.Find("NavigationManager").GetComponent<NavigationManager>().UpdateCurrentNav(name, navNode.background, navNode.navOrder);
		}
	}

	// Gives the unit the item's effect and plays the pickup.
	private void pickUpItem(Unit unit_script) {
		ItemPickupEffect pickup = item.GetComponent<ItemPickupEffect>();
		int effectValue = 0;

		if (pickup.itemType == "hp") {
			// Heals a fifth of max HP, rounded up, never past max HP.
			effectValue = Mathf.CeilToInt(unit_script.max_hp * 0.2f);
			unit_script.hp = Mathf.Min(unit_script.hp + effectValue, unit_script.max_hp);
		} else if (pickup.itemType == "attack") {
			// Adds a tenth of the attack, rounded up.
			effectValue = Mathf.CeilToInt(unit_script.attackDamage * 0.1f);
			unit_script.attackDamage += effectValue;
		}

		pickup.StartCoroutine(pickup.itemPickup(effectValue));
		item = null;
	}
}
