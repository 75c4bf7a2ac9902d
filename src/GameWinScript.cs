/*
 * Win screen. Start hides the Player's sprites, sets this object's light intensity to 0 and
 * freezes time. OnGUI rebuilds both button rects every frame, so they follow the current screen
 * size, and its Retry and Menu buttons load House and StartMenu.
 */
using UnityEngine;

public class GameWinScript : MonoBehaviour {
    SpriteRenderer[] playerSprite;
	// Use this for initialization
	void Start () {
        playerSprite = GameObject.Find("Player").GetComponentsInChildren<SpriteRenderer>();
        light.intensity = 0.0f;

        foreach (SpriteRenderer spr in playerSprite)
        {
            spr.enabled = false;
        }

        Time.timeScale = 0;
	}
    void Update()
    {
        
    }
    void OnGUI()
    {

        float buttonW = Screen.width / 4f;
        float buttonH = Screen.height / 10f;

        Rect retry = new Rect(Screen.width / 2 - buttonW / 2, Screen.height / 3 - buttonH / 2, buttonW, buttonH);
        Rect Menu = new Rect(Screen.width / 2 - buttonW / 2, 2 * Screen.height / 3 - buttonH / 2, buttonW, buttonH);


        if (GUI.Button(retry, "Retry"))
        {
            Application.LoadLevel("House");
        }

        if (GUI.Button(Menu, "Menu"))
        {
            Application.LoadLevel("StartMenu");
        }
    }
}
