/*
 * Builds a rectangular board of Node prefab instances centred on this object and answers queries
 * about it: world point to node, indices to node, orthogonal neighbours and the cells reachable
 * within a move range. Awake derives the column and row counts from the world size and the two
 * radii. Start then instantiates the nodes, so queries only work after Start has run. The enable,
 * disable and reScan passes walk every node, resetting its walkable and attackable flags and
 * repainting it. Cells are stored as GameObjects, and each access fetches the Node component
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Grid : MonoBehaviour
{

    public LayerMask unwalkableMask;
    public Vector2 gridWorldSize;
    public float nodeRadius;
	/// <summary>
	/// Horizontal half-width, kept separate from nodeRadius so cells can be wider than they are
	/// tall.
	/// </summary>
	public float nodeXRadius;
	public GameObject[,] grid;
	public List<Node> path;
    public bool pathUpdated;

    float nodeDiameter;
	float nodeXDiameter;
	public int gridSizeX, gridSizeY;

    void Awake()
    {
		nodeDiameter = nodeRadius*2;
		nodeXDiameter = nodeXRadius * 2;
		// Example: gridWorldSize.x 14 with nodeXRadius 1 gives 14 / 2 = 7 columns; the rounding
		// can leave the cells slightly over- or under-filling the world size.
		gridSizeX = Mathf.RoundToInt(gridWorldSize.x / nodeXDiameter);
		gridSizeY = Mathf.RoundToInt(gridWorldSize.y / nodeDiameter);
    }

	void Start()
	{
		CreateGrid ();
  
	}

	void CreateGrid() {
		grid = new GameObject[gridSizeX,gridSizeY];
		Vector3 worldBottomLeft = transform.position - Vector3.right * gridWorldSize.x/2 - Vector3.up * gridWorldSize.y/2;

		for (int x = 0; x < gridSizeX; x++) {
			for (int y = 0; y < gridSizeY; y++) {
				// Centres sit half a cell in from the bottom-left corner; with nodeXRadius 1,
				// column 2 sits 2*2+1 = 5 units right of the corner.
				Vector3 worldPoint = worldBottomLeft + Vector3.right * (x * nodeXDiameter + nodeXRadius) + Vector3.up * (y * nodeDiameter + nodeRadius);
				Quaternion tileRotation = Quaternion.identity;
				tileRotation.eulerAngles = new Vector3(50, 40, 0);

				GameObject nodeObject = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Node"), worldPoint, tileRotation);
				nodeObject.transform.localScale = new Vector3(1.75f, 1, 1);
				
				Node nodeInfo = nodeObject.GetComponent<Node>();
				// Every node starts non-walkable until enableAllNodes or other code sets walkable.
				nodeInfo.walkable = false;
				nodeInfo.worldPosition = worldPoint;
				nodeInfo.gridX = x;
				nodeInfo.gridY = y;
				grid[x,y] = nodeObject;
				
			}
		}
	}
 
	public List<Node> GetNeighbors(Node node) {
		List<Node> neighbors = new List<Node>();

        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                // Skipping every offset with |x| == |y| drops the centre and the diagonals,
                // leaving at most four orthogonal neighbours; edge cells get fewer.
                if (x == 0 && y == 0 || Mathf.Abs(x) == Mathf.Abs(y))
                    continue;

                int checkX = node.gridX + x;
                int checkY = node.gridY + y;
                if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY)
                {
                    neighbors.Add(grid[checkX, checkY].GetComponent<Node>());
                }
            }
        }
		return neighbors;
	}
	
	public Node NodeFromWorldPoint(Vector3 worldPosition) {
		// The fraction is measured across a span centred on the world origin; after clamping,
		// points beyond the edge map to the border cell.
		float percentX = (worldPosition.x + gridWorldSize.x/2) / gridWorldSize.x;
		float percentY = (worldPosition.y + gridWorldSize.y/2) / gridWorldSize.y;
		percentX = Mathf.Clamp01(percentX);
		percentY = Mathf.Clamp01(percentY);
		
		// Example: 10 columns at fraction 0.5 gives RoundToInt(4.5), which is 4 because
		// Mathf.RoundToInt rounds halves to even.
		int x = Mathf.RoundToInt((gridSizeX-1) * percentX);
		int y = Mathf.RoundToInt((gridSizeY-1) * percentY);
		return grid[x,y].GetComponent<Node>();
	}

	/// <summary>
	/// No bounds check: indices outside the array throw IndexOutOfRangeException.
	/// </summary>
	public Node NodeFromGrid(int x, int y) {
		return grid[x,y].GetComponent<Node>();
	}
 
	/// <summary>
	/// Collects move targets in a diamond: rows above and below narrow by one cell on each side per
	/// step away, and the unit's own row extends range cells each way. The origin cell itself is
	/// never added.
	/// </summary>
	public List<Node> NodesInRange(Node node, int range) {
		List<Node> validMoveNodes = new List<Node>();
        int rowInset = 1;
		for (int y = node.gridY + 1; y <= node.gridY + range; y++)
		{
			// An Enemy directly in the unit's column blocks the column from that row on.
			if (y >= 0 && y < gridSizeY && NodeFromGrid(node.gridX, y).unit && NodeFromGrid(node.gridX, y).unit.tag == "Enemy")
			{
				bool sideAdded = false;
				// If the blocker is on the farthest row, nothing from that row is added.
				if (node.gridY + range == y)
				{
					break;
				}

				if (node.gridX - 1 >= 0)
				{
					// A diagonal cell in the blocked row is offered only if the unit's own-row
					// neighbour on that side is empty or holds an Ally; the break then ends the
					// upward scan.
					if (NodeFromGrid(node.gridX - 1, node.gridY).unit == null || NodeFromGrid(node.gridX - 1, node.gridY).unit.tag == "Ally")
					{
						validMoveNodes.Add(NodeFromGrid(node.gridX - 1, y));
						sideAdded = true;
					}
				}
				if (node.gridX + 1 < gridSizeX)
				{
					if (NodeFromGrid(node.gridX + 1, node.gridY).unit == null || NodeFromGrid(node.gridX + 1, node.gridY).unit.tag == "Ally")
					{
						validMoveNodes.Add(NodeFromGrid(node.gridX + 1, y));
						sideAdded = true;
					}
				}

				if (sideAdded) rowInset++;
                break;
            }

            // Row width shrinks with distance: range 3, one row up, rowInset 1 covers
            // gridX-2..gridX+2; two rows up covers gridX-1..gridX+1.
            for (int x = node.gridX - range + rowInset; x <= node.gridX + range - rowInset; x++)
            {
                if (x >= 0 && x < gridSizeX && y >= 0 && y < gridSizeY)
                {
                    validMoveNodes.Add(NodeFromGrid(x, y));
                }

            }
            rowInset++;
            
        }
        rowInset = 1;
        // Mirrors the upward scan for rows below, restarting the inset at 1.
        for (int y = node.gridY - 1; y >= node.gridY - range; y--)
		{
			if (y >= 0 && y < gridSizeY && NodeFromGrid(node.gridX, y).unit && NodeFromGrid(node.gridX, y).unit.tag == "Enemy")
			{
				bool sideAdded = false;
				if (node.gridY - range == y)
				{
					break;
				}
				if (range <= 1)
				{
					break;
				}

				if (node.gridX - 1 >= 0)
				{
					if (NodeFromGrid(node.gridX - 1, node.gridY).unit == null || NodeFromGrid(node.gridX - 1, node.gridY).unit.tag == "Ally") {
						validMoveNodes.Add(NodeFromGrid(node.gridX - 1, y));
						sideAdded = true;
					}
				}
				if (node.gridX + 1 < gridSizeX)
				{
					if (NodeFromGrid(node.gridX +1, node.gridY).unit == null || NodeFromGrid(node.gridX + 1, node.gridY).unit.tag == "Ally") {
						validMoveNodes.Add(NodeFromGrid(node.gridX + 1, y));
						sideAdded = true;
					}
				}

				if (sideAdded) rowInset++;
                break;
            }

            // Example: range 3 gives gridX-2..gridX+2 one row below and gridX-1..gridX+1 two rows
            // below.
            for (int x = node.gridX - range + rowInset; x <= node.gridX + range - rowInset; x++)
            {
                if (x >= 0 && x < gridSizeX && y >= 0 && y < gridSizeY)
                {
                    validMoveNodes.Add(NodeFromGrid(x, y));
                }
            }
            rowInset++;

        }

       

        // Each horizontal ray stops before the first Enemy cell, so the cell holding the enemy is
        // not added.
        for (int x = node.gridX - 1; x >= node.gridX - range; x--)
        {
            if (x >= 0 && x < gridSizeX && NodeFromGrid(x, node.gridY).unit && NodeFromGrid(x, node.gridY).unit.tag == "Enemy")
            {
                break;
            }
            if (x >= 0 && x < gridSizeX) validMoveNodes.Add(NodeFromGrid(x, node.gridY));
        }
        for (int x = node.gridX + 1; x <= node.gridX + range; x++)
        {
            if (x >= 0 && x < gridSizeX && NodeFromGrid(x, node.gridY).unit && NodeFromGrid(x, node.gridY).unit.tag == "Enemy")
            {
                break;
            }
            if (x >= 0 && x < gridSizeX) validMoveNodes.Add(NodeFromGrid(x, node.gridY));

        }
        return validMoveNodes;
	}

    /// <summary>
    /// Only nodes that are currently non-walkable are changed; nodes already walkable keep their
    /// attackable flag and colour.
    /// </summary>
    public void enableAllNodes()
    {
        for (int x = 0; x < gridSizeX; x++)
        {
            for (int y = 0; y < gridSizeY; y++)
            {
                Node n = grid[x,y].GetComponent<Node>();
                if (!n.walkable)
                {
                    n.walkable = true;
                    n.attackable = false;
                    n.paintGreen();
                }
            }
        }
    }

    public void disableAllNodes()
    {
        for (int x = 0; x < gridSizeX; x++)
        {
            for (int y = 0; y < gridSizeY; y++)
            {
                Node n = grid[x,y].GetComponent<Node>();
                if (n.walkable)
                {
                    n.walkable = false;
                    n.attackable = false;
                    // Paints white only when the node has neither an "hp" status nor a unit;
                    // otherwise it uses paintHP.
                    if (n.nodeStatus != "hp" && n.unit == null)
                    {
                        n.paintWhite();
					}
					else
					{
						n.paintHP();
					}
				}
			}
		}
	}

	public void reScan()
	{
		for (int x = 0; x < gridSizeX; x++)
		{
			for (int y = 0; y < gridSizeY; y++)
			{
				Node n = grid[x,y].GetComponent<Node>();

				// Clears attackable everywhere but keeps walkable, repainting from the current
				// state.
				n.attackable = false;
				// A node whose unit is inactive is painted white, like an empty node.
				if (n.walkable)
				{
					n.paintGreen();
				} else if ((n.unit && !n.unit.activeSelf) || (n.nodeStatus != "hp" && n.unit == null))
				{
					n.paintWhite();
				}
				else
				{
					n.paintHP();
				}
			}
		}
	}
}
