/*
 * Holds each book's chapter start lines and picks the array matching the "book" value in
 * PlayerPrefs. It also turns the end of the first touch into an OnMouseDown on whatever GUI
 * element lies under it.
 */
using UnityEngine;

public class MenuButtons : MonoBehaviour
{

	private int[] part1;
	private int[] part2;
	private int[] part3;
	public int[] chapters;

	GUILayer gLayer;
	
	void Start ()
	{
		gLayer = Camera.main.GetComponent<GUILayer> ();

		part1 = new int[]{221, 2014, 3574, 4925, 6937, 8260, 9574};
		part2 = new int[]{167, 1032, 1576, 2257, 2786, 3404, 3950, 4482, 5039};
		part3 = new int[]{81, 1074, 1698, 2397, 3081, 3864, 4335, 5426};

		// Start forces book 1, so the checks below always choose part1 here; resetCh re-reads the
		// value later.
		PlayerPrefs.SetInt ("book", 1);
		
		if (PlayerPrefs.GetInt ("book") == 1) {
			chapters = part1;
		} else if (PlayerPrefs.GetInt ("book") == 2) {
			chapters = part2;
		} else if (PlayerPrefs.GetInt ("book") == 3) {
			chapters = part3;
		}
	}
	

	void Update ()
	{
		if (Input.touchCount > 0) {
			if( Input.GetTouch(0).phase == TouchPhase.Ended )
			{
				if( Input.GetTouch(0).phase == TouchPhase.Ended ){
					// HitTest returns the GUI element under the touch point, and SendMessage makes
					// a tap behave like a mouse click on it.
					GUIElement element = gLayer.HitTest( Input.GetTouch(0).position );
					if (element){
						element.gameObject.SendMessage("OnMouseDown"); 
					}
				}
			}
		} 	
	}

	public void resetCh () {
		if (PlayerPrefs.GetInt ("book") == 1) {
			chapters = part1;
		} else if (PlayerPrefs.GetInt ("book") == 2) {
			chapters = part2;
		} else if (PlayerPrefs.GetInt ("book") == 3) {
			chapters = part3;
		}
	}
		
}
