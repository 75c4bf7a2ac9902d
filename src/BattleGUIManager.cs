/*
 * Base behaviour for battle buttons drawn as GUI textures. AlphaIncrease flashes the texture fully
 * opaque on a press, Update fades alpha back toward the value saved in Awake, and resetClick
 * reopens input on this button and the BattleManager 0.3 s later.
 */
using UnityEngine;
using System.Collections;

public class BattleGUIManager : MonoBehaviour {
    private Color rest_color;
    public BattleManager battleManager;
    public bool clickable;



	// Use this for initialization
	void Awake () {
        clickable = true;
        rest_color = guiTexture.color;

        battleManager = GameObject.Find("BattleManager").GetComponent<BattleManager>();
	}

    void OnEnable()
    {
        clickable = true;
    }
	
	// Update is called once per frame
	void Update () {
        // Alpha drops 2 per second, so fading from 1 to a resting alpha of 0.5 takes about 0.25 s.
        if (guiTexture.color.a > rest_color.a)
        {
            guiTexture.color = new Color(guiTexture.color.r, guiTexture.color.g, guiTexture.color.b,
               guiTexture.color.a - Time.deltaTime * 2);
        }

	}

    public IEnumerator resetClick()
    {
        yield return new WaitForSeconds(0.3f);
        battleManager.clickEnabled = true;
        clickable = true;
    }

    public void  AlphaIncrease()
    {
        guiTexture.color = new Color(guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 1);
    }

}
