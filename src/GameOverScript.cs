/*
 * Game-over screen. Start hides every sprite under Player, freezes time with timeScale 0 and lays
 * out two textured buttons. Each button is a quarter of the screen wide and a tenth high, centred
 * at one third and two thirds of the height. Retry loads House and Menu loads StartMenu.
 */
using UnityEngine;

public class GameOverScript : MonoBehaviour {
    SpriteRenderer[] playerSprite;

    public Texture2D menuB;
    public Texture2D retryB;

    Rect Retry;
    Rect Menu;

	// Use this for initialization
	void Start () {

        playerSprite = GameObject.Find("Player").GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer spr in playerSprite)
        {
            spr.enabled = false;
        }


        Time.timeScale = 0;

        float buttonW = Screen.width / 4f;
        float buttonH = Screen.height / 10f;


        // On a 1280x720 screen, Retry is 320x72 with its top-left corner at (480, 204).
        Retry = new Rect(Screen.width / 2 - buttonW / 2, Screen.height/3 - buttonH / 2, buttonW, buttonH);
        Menu = new Rect(Screen.width / 2 - buttonW / 2, 2*Screen.height/3 - buttonH/2, buttonW, buttonH);
    }

    // Update is called once per frame
    void Update()
    {
	
	}

    void OnGUI()
    {
        if (GUI.Button(Retry, retryB))
        {
            Application.LoadLevel("House");
        }

        if (GUI.Button(Menu, menuB))
        {
            Application.LoadLevel("StartMenu");
        }
    }
}
