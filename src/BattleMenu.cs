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

            // Forwarding happens only on the Canceled phase; the inner check repeats the outer
            // one.
            if (Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Canceled)
                {
                    GUIElement n = gLayer.HitTest(Input.GetTouch(0).position);
                    if (n)
                        n.SendMessage("OnMouseDown");
                }
            }


        }
	}
}
