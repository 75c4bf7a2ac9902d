using UnityEngine;

public class DisableOnOptions : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{

		// Only the exact string "Off" hides the object; a missing key reads as empty and leaves it
		// shown.
		if (PlayerPrefs.GetString ("Options_Music") == "Off") {
			gameObject.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
