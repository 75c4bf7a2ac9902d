/*
 * A back button: on click it beeps and hides its texture. After 0.15 seconds it sets the upgrade
 * return flags in PlayerPrefs and loads the scene named in loadLevel.
 */
using UnityEngine;
using System.Collections;

public class BackButton : Buttonable
{

	public string loadLevel;
	
	public override void OnMouseDown ()
	{
		UpgradeSoundHelper.Instance.Beep ();
		
		if (guiTexture) {
			guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0);
		}
		
		
		StartCoroutine ("fadeThenLoad");
	}

	IEnumerator fadeThenLoad ()
	{
		yield return new WaitForSeconds (.15f);

		// Coming from the menu clears both from_upgrade and continue; any other entry marks the
		// return as coming from the upgrade screen.
		if (PlayerPrefs.GetInt ("from_menu") == 1) {
			PlayerPrefs.SetInt ("from_upgrade", 0);
			PlayerPrefs.SetInt ("continue", 0);
		} else {
			PlayerPrefs.SetInt ("from_upgrade", 1);
		} 
		Application.LoadLevel (loadLevel);
	}
}
