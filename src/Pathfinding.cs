using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A* over the grid for the enemy's move: steps go to the edge-sharing tiles and only through tiles with no live
/// unit on them. The tile of the target may be held, so a path can lead up to a unit.
/// </summary>
public class Pathfinding : MonoBehaviour {
	private Grid grid;

	void Awake() {
		grid = GetComponent<Grid>();
	}

	// Sets grid.path to the tiles from the first step to the target, or pathUpdated to false when there is no way.
	public void FindPath(Vector3 startPos, Vector3 targetPos) {
		Node startNode = grid.NodeFromWorldPoint(startPos);
		Node targetNode = grid.NodeFromWorldPoint(targetPos);

		List<Node> openSet = new List<Node>();
		HashSet<Node> closedSet = new HashSet<Node>();
		Dictionary<Node, int> gCost = new Dictionary<Node, int>();
		Dictionary<Node, Node> parent = new Dictionary<Node, Node>();
		openSet.Add(startNode);
		gCost[startNode] = 0;

		while (openSet.Count > 0) {
			// Takes the open tile with the lowest cost plus distance left, the nearer one on a tie.
			Node currentNode = openSet[0];
			for (int i = 1; i < openSet.Count; i++) {
				int fCost = gCost[openSet[i]] + GetDistance(openSet[i], targetNode);
				int bestCost = gCost[currentNode] + GetDistance(currentNode, targetNode);
				if (fCost < bestCost || (fCost == bestCost && GetDistance(openSet[i], targetNode) < GetDistance(currentNode, targetNode))) {
					currentNode = openSet[i];
				}
			}
			openSet.Remove(currentNode);
			closedSet.Add(currentNode);

			if (currentNode == targetNode) {
				RetracePath(startNode, targetNode, parent);
				return;
			}

			foreach (Node neighbor in grid.GetNeighbors(currentNode)) {
				// Live units block the way; dying units are already inactive.
				bool blocked = neighbor.unit && neighbor.unit.activeSelf && neighbor != targetNode;
				if (blocked || closedSet.Contains(neighbor)) {
					continue;
				}

				int newCost = gCost[currentNode] + 1;
				if (!gCost.ContainsKey(neighbor) || newCost < gCost[neighbor]) {
					gCost[neighbor] = newCost;
					parent[neighbor] = currentNode;
					if (!openSet.Contains(neighbor)) {
						openSet.Add(neighbor);
					}
				}
			}
		}

		// No way through.
		grid.pathUpdated = false;
	}

	// Walks back from the target to the start and stores the steps in order.
	void RetracePath(Node startNode, Node endNode, Dictionary<Node, Node> parent) {
		List<Node> path = new List<Node>();
		Node currentNode = endNode;

		while (currentNode != startNode) {
			path.Add(currentNode);
			currentNode = parent[currentNode];
		}
		path.Reverse();

		grid.path = path;
		grid.pathUpdated = true;
	}

	// Steps between two tiles, moving only along rows and columns.
	int GetDistance(Node nodeA, Node nodeB) {
		return Mathf.Abs(nodeA.gridX - nodeB.gridX) + Mathf.Abs(nodeA.gridY - nodeB.gridY);
	}
}
