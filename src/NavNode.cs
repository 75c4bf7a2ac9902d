/*
 * Per-node data: map sort order, story progress and background name.
 */
using UnityEngine;

public class NavNode : MonoBehaviour {

	public int navOrder;
	public int storyProg = 0;
	public string background;
	
	void Start () {
	
	}
	
	
	void Update () {
	
	}
}
