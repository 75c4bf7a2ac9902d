using UnityEngine;

public class FontSize : MonoBehaviour {
    public int custom;
    // Use this for initialization
    void Start () {
        // Sets the text size as a fraction of screen width; custom must not be zero or the
        // division fails.
        guiText.fontSize = Screen.width / custom;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
