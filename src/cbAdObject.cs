/*
 * Counts confirm presses in PlayerPrefs and shows a Chartboost interstitial whenever the count
 * passes adLimit, except for paid players.
 */
using UnityEngine;

public class cbAdObject : MonoBehaviour {
	public int adLimit = 100;

	void Start () {
		if(PlayerPrefs.GetInt("paid")==1)
			gameObject.SetActive(false);
		
		if(!PlayerPrefs.HasKey("adCount"))
			PlayerPrefs.SetInt("adCount",1);
	}
	
	void Update () {
	
		if(Input.GetButtonUp("Fire1") || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			PlayerPrefs.SetInt("adCount",PlayerPrefs.GetInt("adCount") + 1);
			// With the default limit of 100, the count goes above it after 100 presses and then
			// resets to 0.
			if(PlayerPrefs.GetInt("adCount")> adLimit)
			{
				ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
				
				PlayerPrefs.SetInt("adCount",0);
			}
		}
	}
}
