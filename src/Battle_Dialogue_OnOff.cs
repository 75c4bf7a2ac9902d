/*
 * Toggle label for combat dialogue, stored in the PlayerPrefs key CombatDialogue as 1 (on) or 0
 * (off). Start writes 1 when the key is missing and then shows the stored state. Each click flips
 * the stored value, the field and the label together.
 */
using UnityEngine;

public class Battle_Dialogue_OnOff : MonoBehaviour {
    private int isOn = 1;

	// Use this for initialization
	void Start () {

        if (!PlayerPrefs.HasKey("CombatDialogue"))
        {
            PlayerPrefs.SetInt("CombatDialogue", 1);
        }

        isOn = PlayerPrefs.GetInt("CombatDialogue");

        if (isOn == 1)
        {
            guiText.text = "Combat Dialogue: On";
        }
        else
        {
            guiText.text = "Combat Dialogue: Off";
        }
	}
	
	void OnMouseDown () {

        if (isOn == 1)
        {
            PlayerPrefs.SetInt("CombatDialogue", 0);
            isOn = 0;
            guiText.text = "Combat Dialogue: Off";
        }
        else
        {
            PlayerPrefs.SetInt("CombatDialogue", 1);
            isOn = 1;
            guiText.text = "Combat Dialogue: On";
        }
	}
}
