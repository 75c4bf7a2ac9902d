using UnityEngine;

public class DisableFreeVersion : MonoBehaviour
{


	// Use this for initialization
	void Start ()
	{
		// An unset "paid" key reads as 0, so this object stays hidden until "paid" holds a
		// non-zero value.
		if (PlayerPrefs.GetInt ("paid") == 0) {
			gameObject.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
