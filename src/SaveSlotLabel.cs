/*
 * Whenever this object is enabled, shows a save slot's location and percent complete in its
 * GUIText, or blanks it for a slot marked New.
 */
using UnityEngine;

public class SaveSlotLabel : MonoBehaviour {

	SaveManager saveManager;

	// Use this for initialization
	void OnEnable () {
		
		saveManager =  GameObject.Find("SaveManager").GetComponent<SaveManager>();
		// The slot index is the name's last character, so the name must end in one digit, e.g.
		// Slot3 reads slot 3.
		int index = int.Parse(gameObject.name[ gameObject.name.Length-1].ToString());
		float maxProgression = 43f;
		string location = saveManager.GetSlotLocation(index);
		float progress =  Mathf.FloorToInt(saveManager.GetSlotProgression(index)/maxProgression*100);
	
		if(location=="New")
			guiText.text = string.Empty;
		else
			guiText.text = location + "    "+ progress + "%";

	}

	void Start () {
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
