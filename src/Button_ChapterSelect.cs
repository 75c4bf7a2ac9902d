/*
 * A chapter-select button. It is sized from the screen and fades in whenever it is enabled. On
 * click it beeps and, 0.15 seconds later, looks up its chapter's starting line in
 * MenuButtons.chapters. It then writes that line to PlayerPrefs and restarts the Textarea reader,
 * which picks up the new state.
 */
using UnityEngine;
using System.Collections;

public class Button_ChapterSelect : MonoBehaviour
{

	private int[] chapters;

	public int chapterReference;
	// Use this for initialization
	void Start ()
	{
		// Sizes scale with screen width using integer division; at 1920 pixels wide the font is 30
		// and the inset is 213 by 120.
		guiText.fontSize = (Screen.width / 62);
		guiTexture.pixelInset = new Rect (0, 0, (Screen.width / 9), (Screen.width / 16));
		
		float xVal = Screen.width / 19;
		float yVal = -(Screen.height / 38);
		guiText.pixelOffset = new Vector2 (xVal, yVal);
		
		guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0);
		guiText.color = new Color (guiText.color.r, guiText.color.g, guiText.color.b, 0);
	}

	void OnEnable ()
	{
		guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0);
		guiText.color = new Color (guiText.color.r, guiText.color.g, guiText.color.b, 0);
	}

	// Update is called once per frame
	void Update ()
	{
		fadeEffect ();
	
	}

	void fadeEffect ()
	{

		if (guiTexture.color.a <= 1.0f) {
			// Alpha rises by twice the frame time, so a full fade-in takes about half a second.
			// The check happens before the add, so alpha can end slightly above 1.
			guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, guiTexture.color.a + (Time.deltaTime * 2));
		}

		if (guiText.color.a <= 1.0f) {
			guiText.color = new Color (guiText.color.r, guiText.color.g, guiText.color.b, guiText.color.a + (Time.deltaTime * 2));
		}
	}

	void fadeTrigger ()
	{
		guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0);
		guiText.color = new Color (guiText.color.r, guiText.color.g, guiText.color.b, 0);
	}

	void OnMouseDown ()
	{

		MainSoundEffectsHelper mHelper = GameObject.Find ("Sounds").GetComponent<MainSoundEffectsHelper> ();
		mHelper.Invoke ("beep", 0.0f);

		StartCoroutine (action ());
	}

	IEnumerator action ()
	{
		yield return new WaitForSeconds (0.15f);
		
		MenuButtons selector = GameObject.Find ("Buttons").GetComponent<MenuButtons> ();
		// Re-picks the chapter array from the current "book" value before indexing, so a changed
		// book takes effect here.
		selector.resetCh ();
		chapters = selector.chapters;
		
		// chapterReference indexes the array, so it must be below its length; the value read is a
		// script line number.
		int chapterNum = chapters [chapterReference];

		// Clears the saved background, music, character, script and mini scene so the chapter
		// starts from its own setup rather than a saved one.
		PlayerPrefs.SetInt ("RedScreen", 0);
		PlayerPrefs.SetInt ("currentBook", PlayerPrefs.GetInt("book"));
		PlayerPrefs.DeleteKey("currentBG");
		PlayerPrefs.DeleteKey("currentBGM");
		PlayerPrefs.DeleteKey("currentChar");
		PlayerPrefs.DeleteKey("currentScript");
		PlayerPrefs.DeleteKey("MiniScene");
		PlayerPrefs.SetInt ("lineNumber", chapterNum);

		// Runs after the PlayerPrefs writes so Initialize sees the new line number and the cleared
		// keys.
		GameObject.Find ("Text").GetComponent<Textarea> ().Initialize ();
	}
}
