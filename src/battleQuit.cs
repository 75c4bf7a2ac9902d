/*
 * Quit button with its font set to 1/38 of screen width. A click sets continue and advances
 * lineNumber unless from_menu is 1. It also restores normal time, shows a Chartboost interstitial
 * to non-paid players and loads Navigation.
 */
using UnityEngine;
using ChartboostSDK;

public class battleQuit : MonoBehaviour {

	// Use this for initialization
	void Start () {
        guiText.fontSize = Screen.width / 38;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseDown()
    {
        PlayerPrefs.SetInt("continue", 1);

        if (PlayerPrefs.GetInt("from_menu") != 1)
        {
            PlayerPrefs.SetInt("lineNumber", PlayerPrefs.GetInt("lineNumber") + 1);
        }
        
        Time.timeScale = 1;

        if (PlayerPrefs.GetInt("paid") != 1)
            Chartboost.showInterstitial(CBLocation.Default);
        Application.LoadLevel("Navigation");
    }
}
