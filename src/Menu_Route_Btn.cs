using UnityEngine;
using System.Collections;

public class Menu_Route_Btn : MonoBehaviour
{
	public GUIText textValue;
	public GUIText textValue2;
	public GUITexture GUIValue;
	public Textarea reader;
	public string type;
	public bool isMenuBtn;
	public int routeNumber;
	public bool locked;
	
	private void Initialize ()
	{

		if (textValue && textValue2) {
			if (!isMenuBtn && type == "battle") {
				// The integer overload's upper bound is exclusive, so the image number is 1 to 6.
				int randBG = Random.Range (1, 7);
				Texture tex = Resources.Load ("Images/BattleMenu/battle" + randBG) as Texture;
				
				GUIValue.texture = tex;
			}
		}
	}

	void OnEnable () {
		Initialize ();
	}

	// Update is called once per frame
	void Update ()
	{
		if (!locked) {
			fadeEffect ();
		}
	}
	
	void OnMouseDown ()
	{
		if (!locked) {
			MainSoundEffectsHelper mHelper = GameObject.Find ("Sounds").GetComponent<MainSoundEffectsHelper> ();
			mHelper.Invoke ("beep", 0.0f);
			reader.currentLine --;
	

				GUIValue.color = new Color (GUIValue.color.r, GUIValue.color.g, GUIValue.color.b, 0);
				textValue.color = new Color (textValue.color.r, textValue.color.g, textValue.color.b, 0);

			if (textValue2) {
				textValue2.color = new Color (textValue2.color.r, textValue2.color.g, textValue2.color.b, 0);
			}
		
			StartCoroutine ("action");
		}
	}
	
	void fadeEffect ()
	{
		if (GUIValue) {
			if (GUIValue.color.a <= 1) {
				// These parts fade in at the frame time itself, taking about one second rather
				// than half a second.
				GUIValue.color = new Color (GUIValue.color.r, GUIValue.color.g, GUIValue.color.b, GUIValue.color.a + (Time.deltaTime));
			}
		}
		if (textValue) {
			if (textValue.color.a <= 1.0f) {
				textValue.color = new Color (textValue.color.r, textValue.color.g, textValue.color.b, textValue.color.a + Time.deltaTime);
			}
		}
		if (textValue2) {
			if (textValue2.color.a <= 1.0f) {
				textValue2.color = new Color (textValue2.color.r, textValue2.color.g, textValue2.color.b, textValue2.color.a + Time.deltaTime);
			}
		}
	}

	public void disableBtn () {
		GUIValue.color = new Color (GUIValue.color.r, GUIValue.color.g, GUIValue.color.b, 0.4f);
		textValue.color = new Color (textValue.color.r, textValue.color.g, textValue.color.b,  0.4f);
		locked = true;
		// Sets the same flag on the Menu_Route_Btn holding GUIValue, which may be a different
		// object, so both stop fading and clicking.
		GUIValue.gameObject.GetComponent<Menu_Route_Btn> ().locked = true;
	}

	public void enableBtn () {
		GUIValue.color = new Color (GUIValue.color.r, GUIValue.color.g, GUIValue.color.b,  1);
		textValue.color = new Color (textValue.color.r, textValue.color.g, textValue.color.b,  1);
		locked = false;
		GUIValue.gameObject.GetComponent<Menu_Route_Btn> ().locked = false;
	}


	IEnumerator action ()
	{
		yield return new WaitForSeconds (0.3f);

		// For routeNumber 3 and type "battle" the path is "Scripts/Decisions/3_battle"; it is also
		// saved as currentScript.
		reader.readText (Resources.Load<TextAsset> ("Scripts/Decisions/" + routeNumber + "_" + type));
		PlayerPrefs.SetString ("currentScript", "Scripts/Decisions/" + routeNumber + "_" + type);
		
		if (!PlayerPrefs.HasKey ("route" + type)) {
			PlayerPrefs.SetInt ("route" + type, 0);
		}

		// Counts choices per type under "route" plus the type, for example "routebattle".
		PlayerPrefs.SetInt ("route" + type, PlayerPrefs.GetInt ("route" + type) + 1);

		Debug.Log (PlayerPrefs.GetInt ("route" + type));

		// Set after readText so the reader starts the loaded script at its first line.
		reader.currentLine = 0;
		reader.menu_routes.SetActive (false);

	}
}
