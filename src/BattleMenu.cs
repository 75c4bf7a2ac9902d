using UnityEngine;

/// <summary>
/// On touch devices this forwards a touch to the GUI element under the finger by sending it
/// OnMouseDown.
/// </summary>
public class BattleMenu : MonoBehaviour {

	// Use this for initialization

    private GUILayer gLayer;
	void Start () {
        gLayer = Camera.main.GetComponent<GUILayer>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.touchCount > 0)
        {

            // Forwarding happens when the finger lifts; the inner check repeats the outer one.
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    GUIElement n = gLayer.HitTest(Input.GetTouch(0).position);
                    if (n)
                        n.SendMessage("OnMouseDown");
                }
            }


        }
	}
}
