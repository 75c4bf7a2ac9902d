using UnityEngine;

/// <summary>
/// Mini-game arrow: flies left, right or down by speed each frame, hurts the player when it
/// crosses the player's tile and goes once it has left the screen on the far side.
/// </summary>
public class ProjectForward : MonoBehaviour {

	public string direction;
	public float speed;

	private Grid grid;
	private MiniGameManager miniGame;

	// Use this for initialization
	void Start () {
		GameObject manager = GameObject.Find ("BattleManager");
		grid = manager.GetComponent<Grid> ();
		miniGame = manager.GetComponent<MiniGameManager> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Speed is a distance per frame, like the generator's arrowSpeed.
		if (direction == "left") {
			transform.position = transform.position + Vector3.left * speed;
		} else if (direction == "right") {
			transform.position = transform.position + Vector3.right * speed;
		} else if (direction == "down") {
			transform.position = transform.position + Vector3.down * speed;
		}

		// Arrows start outside the view, so only the far side counts as leaving it.
		Vector3 screenPos = Camera.main.WorldToScreenPoint (transform.position);
		if ((direction == "left" && screenPos.x < 0) || (direction == "right" && screenPos.x > Screen.width) || (direction == "down" && screenPos.y < 0)) {
			Destroy (gameObject);
			return;
		}

		// The board is centred on the origin; outside it there is no tile to hit.
		if (Mathf.Abs (transform.position.x) > grid.gridWorldSize.x / 2 || Mathf.Abs (transform.position.y) > grid.gridWorldSize.y / 2) {
			return;
		}

		Node node = grid.NodeFromWorldPoint (transform.position);
		Unit player = miniGame.player.GetComponent<Unit> ();

		// A player already at 0 hp is not hit again, so the game ends only once.
		if (node.unit == miniGame.player && player.hp > 0) {
			player.hp--;
			miniGame.damaged_value++;
			player.StartCoroutine (player.TakeDamage (direction));
			player.UpdateStatHP ();
			Destroy (gameObject);
		}
	}
}
