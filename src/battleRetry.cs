using UnityEngine;
using ChartboostSDK;

public class battleRetry : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnMouseDown()
    {
        Time.timeScale = 1;

        if (PlayerPrefs.GetInt("paid") != 1)
            Chartboost.showInterstitial(CBLocation.Default);

        // Switches combat dialogue off before the scene reloads, so the retried battle runs
        // without it.
        PlayerPrefs.SetInt("CombatDialogue", 0);
        Application.LoadLevel(Application.loadedLevel);

    }
}
