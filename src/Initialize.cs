/*
 * Seeds difficulty 1 when unset, writes paid as 1 or 0 from proVersion, targets 60 fps and loads
 * Main Menu.
 */
using UnityEngine;

public class Initialize : MonoBehaviour {
	public bool proVersion;
	void Start () {
		if(!PlayerPrefs.HasKey("Options_Difficulty")){
			PlayerPrefs.SetInt("Options_Difficulty", 1);
		}
		if (proVersion) {
			PlayerPrefs.SetInt("paid", 1);
		}else {
			PlayerPrefs.SetInt ("paid", 0);
		}
		Application.targetFrameRate = 60;
		Application.LoadLevel ("Main Menu");
	}
	
	void Update () {
		
	}
}
