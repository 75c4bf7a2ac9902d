/*
 * Turns the end of the first touch into an OnMouseDown on the GUI element under it. The main
 * camera's GUILayer, cached in Start, does the hit test.
 */
using UnityEngine;

public class UpgradeBtnManager : MonoBehaviour
{
	
	GUILayer gLayer;

	void Start ()
	{
		gLayer = Camera.main.GetComponent<GUILayer> ();
	}

	// Update is called once per frame
	void Update ()
	{
		GUITouchReader ();
	}

	void GUITouchReader ()
	{
		if (Input.touchCount > 0) {
			if( Input.GetTouch(0).phase == TouchPhase.Ended )
			{
				if( Input.GetTouch(0).phase == TouchPhase.Ended ){
					GUIElement element = gLayer.HitTest( Input.GetTouch(0).position );
					if (element){
						element.gameObject.SendMessage("OnMouseDown"); 
					}
				}
			}
		} 	
	}
}
