/*
 * A menu button that toggles the battle list. On click it beeps, dims every texture in BattleList,
 * hides itself, and 0.1 seconds later toggles BattleList against the Textarea's SeqNum object.
 * Each frame it fades itself back in at twice the frame time.
 */
using UnityEngine;
using System.Collections;

public class Menu_Combat_List : MonoBehaviour
{
	public GameObject BattleList;
	public GameObject title;
	public GameObject ChapterList;
	private GameObject SeqNum;

	// Use this for initialization
	void Start ()
	{
		// SeqNum comes from the Textarea on the "Text" object, so that object must exist when
		// Start runs.
		SeqNum = GameObject.Find ("Text").GetComponent<Textarea> ().SeqNum;
	}
	
	// Update is called once per frame
	void Update ()
	{
		fadeEffect ();	
	}

	void OnMouseDown ()
	{
		MainSoundEffectsHelper mHelper = GameObject.Find ("Sounds").GetComponent<MainSoundEffectsHelper> ();
		mHelper.Invoke ("beep", 0.0f);


		GUITexture[] guiTextures = BattleList.GetComponentsInChildren<GUITexture> ();

		foreach (GUITexture t in guiTextures) {
			// Sets every child texture of BattleList to half-transparent mid grey.
			t.color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
		}

		if (guiTexture) {
			guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0);
		}

		if (guiText) {
			guiText.color = new Color (guiText.color.r, guiText.color.g, guiText.color.b, 0);
		}

		StartCoroutine ("action");
	
	}

	void fadeEffect ()
	{		
		if (guiTexture) {
			if (guiTexture.color.a <= 1) {
				guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, guiTexture.color.a + (Time.deltaTime * 2));
			}
		}
		if (guiText) {
			if (guiText.color.a <= 1) {
				guiText.color = new Color (guiText.color.r, guiText.color.g, guiText.color.b, guiText.color.a + (Time.deltaTime * 2));
			}
		}
	}

	IEnumerator action ()
	{
		yield return new WaitForSeconds (0.1f);
		// If the battle list is open, close it and show SeqNum. Otherwise hide SeqNum and the
		// chapter list, make SeqNum's text fully transparent, and open the battle list.
		if (BattleList.activeSelf) {
			SeqNum.SetActive (true);
			BattleList.SetActive (false);
		} else {
			SeqNum.SetActive (false);
			ChapterList.SetActive (false);
			SeqNum.GetComponent<GUIText> ().color = new Color (1, 1, 1, 0);
			BattleList.SetActive (true);
		}

	}
}
