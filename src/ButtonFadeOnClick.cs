using UnityEngine;

/// <summary>
/// Fades its own GUITexture/GUIText back in every frame; on click, plays a sound, hides itself,
/// disables navigation clicks and has ButtonManager run the action after a delay.
/// </summary>
public class ButtonFadeOnClick : MonoBehaviour {
	public string action;
	public string sound;
	private GameObject navManager;

	// Start is called before the first frame update
	void Start () {
	}

	// Update is called once per frame
	void Update ()
	{
		fadeEffect ();
	}

	void OnMouseDown () {
		MainSoundEffectsHelper mainSoundEffectsHelper = GameObject.Find ("Sounds").GetComponent<MainSoundEffectsHelper> ();
		// Invoke calls the method named by sound on the helper, so sound must match a method name
		// there.
		mainSoundEffectsHelper.Invoke (sound, 0.0f);
		if (guiTexture) {
			guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0.0f);

		}
		if (guiText) {
			guiText.color = new Color (guiText.color.r, guiText.color.g, guiText.color.b, 0.0f);
		}

        float delay = 0.30f;
        // The backlog action runs immediately instead of after the 0.30 s delay.
        if (action == "Dialogue_Backlog") {
            delay = 0.0f;
        }

		navManager = GameObject.Find ("NavigationManager");

		if (navManager) {
			CloseAllWindows ();
			navManager.GetComponent<NavigationManager> ().clickEnabled = false;
		}

		//We need to see if this is one of the save buttons and then append the last letter of the name
		//to the action for call.  For example, Save5 will invoke the action with "5" appended on the ButtonManager
		if (this.gameObject.name.Substring (0, this.gameObject.name.Length - 1) == "Save") {
			// Only the last character is appended, so "Save5" calls action + "5".
			string appendLetter = this.gameObject.name.Substring (this.gameObject.name.Length - 1, 1);
			GameObject.Find ("ButtonManager").GetComponent<ButtonManager> ().Invoke (action + appendLetter, delay);
		} else {
			GameObject.Find ("ButtonManager").GetComponent<ButtonManager> ().Invoke (action, delay);
		}
	}

	void CloseAllWindows() {

	}


	//This is just a simple fade-in effect that brings a clicked navigation button back to full opacity
	void fadeEffect() {
		if (guiTexture) {
			// Alpha rises 2 per second, so a hidden button is fully visible again after about 0.5
			// s; the check lets it step just past 1.0 once, then stops.
			if (guiTexture.color.a <= 1.0f) {
				guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 
					guiTexture.color.a + (Time.deltaTime * 2.0f));
			}
		}
		if (guiText) {
			if (guiText.color.a <= 1.0f) {
				guiText.color = new Color (guiText.color.r, guiText.color.g, guiText.color.b, 
					guiText.color.a + (Time.deltaTime * 2.0f));
			}
		}
	}

}
