/*
 * Runs a visual-novel scene. A script text file is split into lines. On each click or Enter,
 * Update advances currentLine and calls readNextLine. readNextLine treats the line either as a
 * command (sound, music, background, character sprite, route menu, combat, tutorial, navigation)
 * or as text, with an optional speaker key before a colon. Many commands call readNextLine again,
 * so a run of commands plays in one step; others stop and wait for input or for a menu. The
 * current line, sprites, background and music are written to PlayerPrefs as the script runs, and
 * Start and Initialize read them back to resume. fadeEffect runs every frame and moves the alpha
 * fields that the handlers reset.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Dialogue : MonoBehaviour {

	//for visual novel
	public int currentLine;
	/// <summary>
	/// Number of entries produced by splitting the script on newlines; a trailing newline adds one
	/// empty entry to the count.
	/// </summary>
	public int totalLines;
	/// <summary>
	/// Alpha units per second: a fade-in from 0 to 1 takes about 1 / 3.5 ≈ 0.29 s, and a fade-out,
	/// which runs at double rate, about 0.14 s.
	/// </summary>
	public float fadeSpeed = 3.5f;
	/// <summary>
	/// While false, Update ignores clicks and Enter, so the script cannot advance (backlog open,
	/// fast fight running).
	/// </summary>
	public bool canRead = true;


	public GameObject background;
	private GameObject sounds;
	public TextAsset main_script;

	public GameObject scriptBG; //script background. this gets activated when theres text

	DialogueManager dialogueManager;

	public GameObject screenBloodEffect;
	public GameObject screenSparkEffect;

	public GameObject menu_battle; //fight button
	public GameObject menu_inGame; //pause button
	public GameObject menu_routes; //routes

	public GameObject choice1Text;
	public GameObject choice2Text;
	public GameObject choice3Text;

	public Transform[] tutorialIcons;

	public bool gameStart = false;

	//time to fade expressions
	public float bgAlpha; //background
	/// <summary>
	/// Each alpha field keeps rising in fadeEffect until it passes 1; setting one back to 0
	/// restarts that fade-in.
	/// </summary>
	public float imgAlpha; //character large body parts
	public float imgSmAlpha; //character sprite
	public float txtAlpha; //menu text

	/// <summary>
	/// Character fade-out level: Text_None sets it to 1, fadeEffect lowers it, and a negative value
	/// means no fade-out is running.
	/// </summary>
	public float fadeOut;
	public bool faded = false; //scene fadout variable


	public float battleReadTimer;
	public bool isBattleScene = false;

	//sound
	MainSoundEffectsHelper sfx;
	
	//all lines of text
	string[] all_lines;

	//determine where characters are
	string[] chars;
	/// <summary>
	/// Same entries as chars with "-sm" appended; a script line matching one of these selects the
	/// large face-and-body display instead of the small sprite.
	/// </summary>
	string[] charsLg;

	//get mid-string command
	string[] bgs;
	string[] sfxs;
	string[] musics;

	/// <summary>
	/// Toggled by the redScreen command and only applied to the background while it fades in.
	/// </summary>
	bool redScreen = false;
	
	//determine if actor chars exist
	SpriteRenderer bg;
	public SpriteRenderer char_face;
	public SpriteRenderer char_body;
	public SpriteRenderer char_mini;

	public bool keepReading;

	GUITexture nameBox;
	GUIText nameLabel;

	//backlog variables!
	public GUIText BacklogName;
	public GUIText BacklogText;
	public GameObject BacklogBG;
	public GameObject BacklogButton;
	public GameObject ChatButton;
	private bool BacklogOn = false;
	
	void Start () {
		dialogueManager = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();

		//check if we are not at battle
		if(Application.loadedLevelName == "Battle") {
			isBattleScene = true;
		}
		else {
			isBattleScene = false;

			// The script is chosen by the DialogueManager's scriptName; if no such resource exists
			// the scene switches to Navigation instead.
			TextAsset script = Resources.Load<TextAsset>("Scripts/" + dialogueManager.scriptName);
			if(script) {
				readText(script);
			}
			else {
				Application.LoadLevel("Navigation");
			}
		}

		// Set in battle scenes too, because fadeEffect only fades the background while gameStart
		// is true.
		gameStart = true;

		bg = background.GetComponent<SpriteRenderer>();

		TextAsset characterInfo = Resources.Load<TextAsset>("Images/Characters/CharacterList");
		TextAsset backgroundInfo = Resources.Load<TextAsset>("Images/Backgrounds/BackgroundList");
		TextAsset soundInfo = Resources.Load<TextAsset>("Sounds/SoundList");
		TextAsset musicInfo = Resources.Load<TextAsset>("Music/BGMList");

		nameBox = GameObject.Find("NameBox").GetComponent<GUITexture>();
		nameLabel = GameObject.Find("NameLabel").GetComponent<GUIText>();

		// Each list file becomes one entry per line; trim trims every entry except the last slot,
		// which stays null.
		sfxs = trim(soundInfo.text.Split('\n'));
		musics = trim(musicInfo.text.Split('\n'));

		//this information comes from the character text file
		chars = trim(characterInfo.text.Split('\n'));
		bgs = trim(backgroundInfo.text.Split('\n'));

		charsLg = map(chars);
		
		scriptBG.SetActive(false);

		nameBox.gameObject.SetActive(false);
		

		//setup battling stuff
		tutorialIcons = GameObject.Find("Tutorial").GetComponentsInChildren<Transform>();

		hideAllTutorialIcons();

		if(!isBattleScene) {
			//get the game object for our sound
			sounds = GameObject.Find("Sounds");
			sfx = sounds.GetComponent<MainSoundEffectsHelper>();

			//check if we are alrdy at the game
			if(PlayerPrefs.GetInt("from_menu") == 1) {
				returnMenu();
			}
			else if(PlayerPrefs.GetInt("from_upgrade") == 1) {
				// Initialize checks from_upgrade before the flags are cleared below, so the order
				// of these calls matters.
				Initialize();
				currentLine++;

				readNextLine();
			}
			else if(PlayerPrefs.GetInt("continue") == 1) {
				Initialize();
				PlayerPrefs.SetInt("continue", 0);

				currentLine++;
				readNextLine();
			}

			//save whatever data we need
			PlayerPrefs.SetInt("from_menu", 0);
			PlayerPrefs.SetInt("from_upgrade", 0);
			PlayerPrefs.SetInt("continue", 0);
		}
	}
	
	private void hideAllTutorialIcons() {
		foreach(Transform t in tutorialIcons) {
			t.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Handles lines like "tutorial_3": the text after the underscore picks icon index 3, while
	/// "tutorial_off" leaves only the root active. The root is re-enabled first because
	/// hideAllTutorialIcons disabled it, and a child under an inactive parent would not show.
	/// </summary>
	private void Handle_Tutorial(string line) {
		hideAllTutorialIcons();

		//show tutorial
		tutorialIcons[0].gameObject.SetActive(true);

		string tut = line.Split('_')[1];

		if(tut != "off") {
			int tutType = int.Parse(tut);

			tutorialIcons[tutType].gameObject.SetActive(true);
		}
	}

	void Update () {
		if(!isBattleScene) {
			if(gameStart && canRead) {
				// Fire1 counts on release and the Enter keys on press, so each action advances
				// exactly one step.
				if(Input.GetButtonUp("Fire1") || Input.GetKeyDown (KeyCode.Return) || 
				   	Input.GetKeyDown (KeyCode.KeypadEnter)) {

					currentLine++;
					// Saved before reading, so "lineNumber" always holds the index of the line
					// currently in effect.
					PlayerPrefs.SetInt("lineNumber", currentLine);
					readNextLine();
				}
			}
		}

		//apply fadeout effects
		fadeEffect();
	}
	
	//setups levels
	public void Initialize() {
		// After an upgrade screen, only the battle and pause menus are shown and the backlog and
		// chat buttons are hidden. In every other case, reading is re-enabled and the last
		// character sprites are restored from PlayerPrefs.
		if(PlayerPrefs.GetInt("from_upgrade") == 1) {
			menu_battle.SetActive(true);
			menu_inGame.SetActive(true);

			BacklogButton.SetActive(false);
			ChatButton.SetActive(false);

			PlayerPrefs.SetInt("from_upgrade", 0);
		}
		else {
			gameStart = true;
			canRead = true;

			menu_inGame.SetActive(true);
			BacklogButton.SetActive(true);
			ChatButton.SetActive(true);

			//setup the character from the last image
			if(PlayerPrefs.HasKey("LoadChar")) {
				Sprite image = Resources.Load("Images/Characters/" + PlayerPrefs.GetString("LoadChar"), typeof(Sprite)) as Sprite;
				char_mini.sprite = image;
			}
			
			if(PlayerPrefs.HasKey("LoadCharLg")) {
				Sprite image = Resources.Load("Images/Characters/" + PlayerPrefs.GetString("LoadCharLg"), typeof(Sprite)) as Sprite;
				// The body sprite name is the first character of the saved face name followed by
				// "body".
				Sprite body = Resources.Load("Images/Characters/" + PlayerPrefs.GetString("LoadCharLg")[0] + "body", typeof(Sprite)) as Sprite;
				char_body.sprite = body;
				char_face.sprite = image;
			}
		}

		//actual text
		TextAsset script = Resources.Load<TextAsset>("Scripts/" + dialogueManager.scriptName);
		readText(script);

		//check the current point in the visual novel
		if(PlayerPrefs.HasKey("lineNumber")) {
			currentLine = PlayerPrefs.GetInt("lineNumber");
		}
		else {
			currentLine = -1;
		}

		//load the current music
		if(PlayerPrefs.HasKey("currentBGM")) {
			// Invoke calls the method on the sound helper whose name is the saved track, and only
			// does so when nothing is playing, so a running track is not restarted.
			if(!sfx.audio.isPlaying) {
				sfx.Invoke(PlayerPrefs.GetString("currentBGM"), 0);
			}
		}
		
		if(PlayerPrefs.HasKey("currentBG")) {
			//just incase we need to refresh a bg from outside the battle
			Sprite image = Resources.Load("Images/Backgrounds/" + PlayerPrefs.GetString("currentBG"), typeof(Sprite)) as Sprite;
			bg.sprite = image;
		}


		//recall with new button designs
		if(PlayerPrefs.GetString("LineText") != string.Empty) {

			string line = PlayerPrefs.GetString("LineText");
			
			scriptBG.SetActive(true);

			if(line.IndexOf(":") != -1) {
				string[] lines = line.Split(':');
				Handle_Name(lines[0]);
				line = lines[1];
			}

			guiText.text = line;
		}
		else {
			guiText.text = string.Empty;
		}

		// Integer division scales text with screen width, e.g. 1280 / 50 = 25 and 800 / 50 = 16.
		guiText.fontSize = Screen.width / 50;


		if(currentLine == 0) {
			currentLine++;
			readNextLine();

			PlayerPrefs.SetInt("lineNumber", currentLine);
		}
	}

	//fast forward to handle and prepare everything for the home and battle area
	public void Skip_Battle() {
		//go to the menu after the battle!
		gameStart = true;
		// Resumes reading after a battle: the reading menus come back, the index moves four lines
		// past currentLine, and that line is saved and shown.
		canRead = true;

		menu_inGame.SetActive(true);
		menu_battle.SetActive(false);

		BacklogButton.SetActive(true);
		ChatButton.SetActive(true);

		currentLine = currentLine + 4;
		PlayerPrefs.SetInt("lineNumber", currentLine);

		readNextLine();
	}

	public void returnMenu() {
		Application.LoadLevel("Main Menu");
	}

	/// <summary>
	/// Decides whether a line is hidden from the text box and from the backlog. Substring checks
	/// mean any text containing "score" or "fastFight" also counts as a command, while list entries
	/// must match the whole trimmed line.
	/// </summary>
	private bool IsCommand(string line) {

		line = line.Trim();

		if(line.Contains("redScreen") ||
		   line.Contains("score") ||
		   line.Contains("combat;") ||
		   line.Contains("route;") ||
		   line.Contains("routeEnd") ||
		   line.Contains("smnone") ||
		   line.Contains("go_navigation") ||
		   line.Contains("unlock;") ||
		   line.Contains("currentParty;") ||
		   line.Contains("fastFight") ||
		   line.Contains("tutorial_") ||
		   Array.IndexOf(musics, line) != -1 ||
		   Array.IndexOf(sfxs, line)  != -1 ||
		   Array.IndexOf(bgs, line)  != -1 ||
		   Array.IndexOf(chars, line) != -1 ||
		   Array.IndexOf(charsLg, line) != -1 ||
		   line == "none" || line == "exit") {
			return true;
		}

		return false;
	}
	
	//reads the next line of text
	public void readNextLine() {
		// Hides the text box and name box before deciding what the line is, so a command line
		// leaves the screen without text unless a later step shows some.
		string line = all_lines[currentLine].Trim();

		scriptBG.SetActive(false);

		nameBox.gameObject.SetActive(false);
		nameLabel.text = string.Empty;

		//check if its empty
		if(line == string.Empty) {
			Text_None();
			return;
		}

		if(line == "none") {
			Text_None();
			currentLine++;
			readNextLine();
		}
		else if(line == "smnone") {
			Sm_None();
			currentLine++;
			readNextLine();
		}
		else if(line == "go_navigation") {
			Text_None();

			// The intro script never sets finished, so it does not count as a completed script.
			if(dialogueManager.scriptName != "intro") {
				dialogueManager.finished = true;
			}

			//subtract 3
			PlayerPrefs.SetInt("Upgrade_SP", PlayerPrefs.GetInt("Upgrade_SP") - 3);
			GameObject.Find("SaveManager").GetComponent<SaveManager>().SaveUpgradeState();

			Application.LoadLevel("Navigation");
		}
		else if(line.Contains("unlock;")) {
			// Format is "unlock;A;2": the second field is the location and the third is parsed as
			// an int, so it must be numeric.
			dialogueManager.unlockNext = true;
			dialogueManager.unlockLocation = line.Split(';')[1];
			dialogueManager.unlockNumber = int.Parse(line.Split(';')[2]);

			//keep going
			currentLine++;
			readNextLine();
		}
		else if(line.Contains("currentParty;")) {
			dialogueManager.currentParty = line.Split(';')[1];

			//keep going
			currentLine++;
			readNextLine();
		}
		else if(line.Contains("fastFight")) {
			// Does not advance: Fast_Fight blocks input while it plays, and afterwards the player
			// moves past this line.
			StartCoroutine(Fast_Fight());
		}
		else if(line.Contains("tutorial_")) {
			Handle_Tutorial(line);

			currentLine++;
			readNextLine();
		}
		else if(line == "exit") {
			// Hides the small sprite and returns without advancing.
			Text_None();
			char_mini.gameObject.SetActive(false);
			keepReading = false;
			return;
		}
		else if(line.Contains("redScreen")) {
			// The tint is applied only during a background fade-in, so it shows from the next
			// background change.
			redScreen = !redScreen;
			if(redScreen) {
				PlayerPrefs.SetInt("RedScreen", 1);
			}
			else {
				PlayerPrefs.SetInt("RedScreen", 0);
			}

			currentLine++;
			readNextLine();
		}
		else if(line.Contains("combat;")) {
			Handle_Combat(line);
			return;
		}
		else if(line.Contains("route;")) {
			// Decrementing means the player's next input makes Update land back on this route
			// line.
			Handle_Route(line);
			//hes here cause we need him to wait for the menu
			currentLine--;
			return;
		}
		else if(line.Contains("routeEnd")) {
			Handle_RouteEnd();
			return;
		}
		else if(Array.IndexOf(sfxs, line) != -1) {
			// A sound line clears the text and waits for input rather than continuing.
			Handle_SFX(line);
			//place to do all sound effects needed
			Text_None();
			return;
		}
		else if(Array.IndexOf(bgs, line) != -1) {
			Handle_Background(line);
			Text_None();
			currentLine++;
			readNextLine();
		}
		else if(Array.IndexOf(musics, line) != -1) {
			Handle_Music(line);
			currentLine++;
			readNextLine();
		}
		else if(Array.IndexOf(chars, line) != -1) {
			//active the character sprites
			//do we want to activate a new character while there is still one fading out?
			if(fadeOut >= 0) {
				char_face.sprite = null;
				char_body.sprite = null;
				char_mini.sprite = null;
				fadeOut = -1;
			}

			Handle_Character(line);

			// No recursive call here: the index moves one line on, and the code below displays
			// that following line in the same step as the sprite change.
			currentLine++;
		}
		else if(Array.IndexOf(charsLg, line) != -1) {
			//active the character sprites
			//do we want to activate a new character while there is still one fading out?
			if(fadeOut >= 0) {
				char_face.sprite = null;
				char_body.sprite = null;
				char_mini.sprite = null;
				fadeOut = -1;
			}

			Handle_BigCharacter(line);

			currentLine++;
		}

		//check the text for special commands
		line = all_lines[currentLine].Trim();

		//handle the character name!
		bool hasName = false;
		// A line like "K:Hi" shows "Hi" with the name and colour GetCharacterName and
		// GetCharacterColor give for "K"; only text up to a second colon is kept.
		if (line.IndexOf(":") != -1) {
			if(!isBattleScene) {
				// The full line, prefix included, is saved so Initialize can restore the speaker
				// as well.
				PlayerPrefs.SetString("LineText", line);
			}

			string[] lines = line.Split(':');
			Handle_Name(lines[0]);
			line = lines[1];

			hasName = true;
		}
		else {
			guiText.color = Color.white;
		}
		
		// Setting txtAlpha to 0 starts a fade-in of the text, skipped while the backlog is open.
		if(!IsCommand(line)) {
			if(!BacklogOn) {
				txtAlpha = 0f;
			}

			scriptBG.SetActive(true);
			guiText.text = line;

			if(!hasName && !isBattleScene) {
				PlayerPrefs.SetString("LineText", line);
			}
		}

	}

	private void Handle_SFX(string line) {
		//pause the music and play sound
		sfx.playSound(line);

		// These sounds play with no screen shake or effect.
		if(line == "door" ||
		   line == "warning" ||
		   line == "walking2" ||
		   line == "running1") {
			return;
		}

		if(line.IndexOf("knife_kill") != -1) {
			//effect for screen shaking
			Camera.main.GetComponent<PerlinShake>().PlayShake(3.5f, 7, 0.3f);
		}
		else if(line.IndexOf("knife_meat") != -1) {
			//get random tex
			int i = UnityEngine.Random.Range(1, 3);
			Sprite image = Resources.Load("Images/Backgrounds/cg_blood" + i, typeof(Sprite)) as Sprite;
			GameObject spr = Instantiate(screenBloodEffect, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
			spr.GetComponent<SpriteRenderer>().sprite = image;
		}
		else if(line.IndexOf("knife_hit") != -1) {
			// Spark image 1 to 5, tilted a random amount between -56 and 0 degrees around x.
			int i = UnityEngine.Random.Range(1, 6);
			Sprite image = Resources.Load("Images/Backgrounds/cg_spark" + i, typeof(Sprite)) as Sprite;
			Quaternion rotation = Quaternion.Euler(new Vector3(UnityEngine.Random.Range(-56f, 0f), 0, 0));
			GameObject spr = Instantiate(screenSparkEffect, new Vector3(0, 0, 0), rotation) as GameObject;
			spr.GetComponent<SpriteRenderer>().sprite = image;
		}

		// Every sound that reaches this point, other than knife_kill, gets the light shake.
		if(line.IndexOf("knife_kill") == -1) {
			Camera.main.GetComponent<PerlinShake>().PlayShake(0.5f, 5, 0.2f);
		}
	}

	/// <summary>
	/// Resetting bgAlpha to 0 makes the new background fade in; the name is saved so Initialize can
	/// restore it.
	/// </summary>
	private void Handle_Background(string line) {
		//this may contain fade effects
		Sprite image = Resources.Load("Images/Backgrounds/" + line, typeof(Sprite)) as Sprite;
		bg.sprite = image;

		bgAlpha = 0f;

		PlayerPrefs.SetString("currentBG", line);
	}

	/// <summary>
	/// Only "Lnorm-sm" places the body lower (y -5); every other large character uses y -3.1.
	/// </summary>
	private void checkIfChildCharacter(string line) {

		if(line == "Lnorm-sm") {
			char_body.transform.position = new Vector3(0, -5f, 0);
		}
		else {
			char_body.transform.position = new Vector3(0, -3.1f, 0);
		}

	}

	/// <summary>
	/// Fades in only when the first letter differs from the saved one, so two lines whose names
	/// share a first letter swap sprites without fading.
	/// </summary>
	private void Handle_Character(string line) {
		Sprite image = Resources.Load("Images/Characters/" + line.Trim(), typeof(Sprite)) as Sprite;
		char_mini.sprite = image;

		if(PlayerPrefs.GetString("FadeChar") != line[0].ToString())
			imgSmAlpha = 0f;

		PlayerPrefs.SetString("FadeChar", string.Empty + line[0]);

		if(!isBattleScene) {
			PlayerPrefs.SetString("LoadChar", line.Trim());
		}
	}

	private void Handle_BigCharacter(string line) {
		// Drops the three-character "-sm" suffix to get the face sprite name; the body is the
		// first letter plus "body".
		Sprite image = Resources.Load("Images/Characters/" + line.Substring(0, line.Length - 3), typeof(Sprite)) as Sprite;
		Sprite body = Resources.Load("Images/Characters/" + line[0] + "body", typeof(Sprite)) as Sprite;
		
		//assign a new image
		char_body.sprite = body;
		char_face.sprite = image;

		if(PlayerPrefs.GetString("FadeCharLg") != line[0].ToString())
			imgAlpha = 0f;

		PlayerPrefs.SetString("FadeCharLg", string.Empty + line[0]);

		// Saved even in battle scenes, unlike LoadChar.
		PlayerPrefs.SetString("LoadCharLg", line.Substring(0, line.Length - 3));

		//move the character if its a child or adult
		checkIfChildCharacter(line);
	}


	private void Handle_Music(string line) {
		//stop the current music (requires a delete to work and this will stop our ambient track)
		Destroy(GameObject.Find("One shot audio"));

		//play new music
		sfx.Invoke(line, 0);

		//save current song to player prefs
		if(line != "fadein") {
			PlayerPrefs.SetString("currentBGM", line);
		}
	}

	private void Handle_Name(string line) {
		nameBox.gameObject.SetActive(true);
		nameLabel.text = GetCharacterName(line);
		nameLabel.color = GetCharacterColor(line);
		// The text takes the speaker's colour too; fadeEffect keeps this colour and changes only
		// alpha.
		guiText.color = GetCharacterColor(line);
	}

	private void Text_None() {
		// Starts the character fade-out and deletes the saved sprite keys, so Initialize will not
		// restore characters that were dismissed.
		fadeOut = 1f;
		PlayerPrefs.DeleteKey("FadeChar");
		PlayerPrefs.DeleteKey("LoadChar");
		PlayerPrefs.DeleteKey("FadeCharLg");
		PlayerPrefs.DeleteKey("LoadCharLg");

		guiText.text = string.Empty;

		scriptBG.SetActive(false);
	}

	private void Sm_None() {
		// Removes only the small sprite, immediately and without fading.
		PlayerPrefs.DeleteKey("FadeChar");
		PlayerPrefs.DeleteKey("LoadChar");
		char_mini.sprite = null;
	}

	/// <summary>
	/// Appends "-sm" to every entry except the last, matching the null last slot left by trim.
	/// </summary>
	private string[] map(string[] collection) {
		string[] result = new string[collection.Length - 1];
		for(int i = 0; i < collection.Length - 1; i++) {
			result[i] = collection[i] + "-sm";
		}

		return result;

	}

	/// <summary>
	/// The result keeps the input length, but the loop stops before the final entry, so that slot
	/// stays null.
	/// </summary>
	private string[] trim(string[] collection) {
		string[] result = new string[collection.Length];
		for(int i = 0; i < collection.Length - 1; i++) {
			result[i] = collection[i].Trim();
		}

		return result;
	}

	//read the entire script from a file
	public void readText(TextAsset file)
	{
		// Splitting only on '\n' leaves '\r' from Windows line endings in each entry; readNextLine
		// trims it off.
		all_lines = file.text.Split('\n');

		totalLines = all_lines.Length;
	}

	/// <summary>
	/// The fade-out block runs after the fade-ins, so in a frame where both apply, the fading-out
	/// alpha is what the sprites keep.
	/// </summary>
	private void fadeEffect() {
		//standard
		if(imgAlpha <= 1) {
			imgAlpha += Time.deltaTime * fadeSpeed;

			char_face.color = new Color(1f, 1f, 1f, imgAlpha);
			char_body.color = new Color(1f, 1f, 1f, imgAlpha);
		}

		//mini
		if(imgSmAlpha <= 1) {
			imgSmAlpha += Time.deltaTime * fadeSpeed;
			
			char_mini.color = new Color(char_mini.color.r, char_mini.color.g, char_mini.color.b, imgSmAlpha);
		}

		// Only the background fade waits for gameStart.
		if(bgAlpha <= 1 && gameStart) {

			bgAlpha += Time.deltaTime * fadeSpeed;

			if(redScreen)
				bg.color = new Color(1f, 0.4f, 0.4f, bgAlpha);
			else
				bg.color = new Color(1f, 1f, 1f, bgAlpha);
		}

		//text
		if(txtAlpha <= 1) {
			txtAlpha += Time.deltaTime * fadeSpeed;

			guiText.color = new Color(guiText.color.r, guiText.color.g, guiText.color.b, txtAlpha);
		}

		//fade out the character
		if(fadeOut >= 0) {
			fadeOut -= Time.deltaTime * fadeSpeed * 2f;
			
			char_face.color = new Color(1f, 1f, 1f, fadeOut);
			char_body.color = new Color(1f, 1f, 1f, fadeOut);

			//mini
			char_mini.color = new Color(char_mini.color.r, char_mini.color.g, char_mini.color.b, fadeOut);

			//reset
			if(fadeOut <= 0) {
				char_face.sprite = null;
				char_body.sprite = null;
				char_mini.sprite = null;
			}
		}
	}

	/// <summary>
	/// Unknown keys return the key itself, so "Guard:text" shows "Guard" as the name.
	/// </summary>
	string GetCharacterName(string line) {
		if(line == "N") {
			return "Niv";
		}
		else if(line == "K") {
			return "Kes";
		}
		else if(line == "P") {
			return "Pu";
		}
		else if(line == "A") {
			return "Aen";
		}
		else if(line == "P") {
			return "Prim";
		}
		else if(line == "Y") {
			return "Yno";
		}
		else if(line == "L") {
			return "Liru";
		}
		else if(line == "E") {
			return "Eno";
		}
		else if(line == "M") {
			return "M.";			
		}
		else if(line == "I") {
			return "Iva";
		}
		else if(line == "X") {
			return "X.";
		}
		else if(line == "C") {
			return "C.";
		}
		else if(line == "R") {
			return "Ren";
		}
		else if(line == "S") {
			return "Sina";
		}
		else if(line == "D") {
			return "Del";
		}
		else if(line == "B") {
			return "B.";
		}
		else if(line == "?") {
			return "Unknown";
		}
		else if(line == "T") {
			return "T.";
		}
		else if(line == "W1") {
			return "Wys";
		}
		else if(line == "2") {
			return "Antarian Guard";
		}
		else if(line == "3") {
			return "Barian Soldier";
		}

		return line;
	}

	/// <summary>
	/// Any key not listed gets white, which also becomes the colour of the line's text.
	/// </summary>
	Color GetCharacterColor(string line) {

		//handle border color
		if(line == "N") {
			return new Color(0f, 1f, 0.6f);
		}
		else if(line == "K") {
			return new Color(0.7f, 1f, 1f);
		}
		else if(line == "P") {
			return new Color(1f, 0.6f, 1f);
		}
		else if(line == "Y") {
			return new Color(0.8f, 0.8f, 0.8f);
		}
		else if(line == "E") {
			return new Color(0f, 1f, 1f);
		}
		else if(line == "I") {
			return new Color(0f, 0.8f, 0.2f);
		}
		else if(line == "J") {
			return new Color(0f, 1f, 0.6f);
		}
		else if(line == "L") {
			return new Color(1f, 0.7f, 0.7f);
		}
		else if(line == "M") {
			return Color.white;
		}
		else if(line == "X") {
			return new Color(1f, 0.8f, 0.6f);
		}
		else if(line == "C") {
			return new Color(0.6f, 1f, 1f);
		}
		else if(line == "R") {
			return new Color(1f, 0.5f, 0.5f);
		}
		else if(line == "S") {
			return new Color(1f, 0.5f, 0.5f);
		}
		else if(line == "D") {
			return new Color(0.85f, 0.85f, 0f);
		}
		else if(line == "B") {
			return new Color(1f, 0.7f, 1f);
		}
		else if(line == "?") {
			return new Color(1f, 0.8f, 0.6f);
		}
		else if(line == "T") {
			return new Color(1f, 0.6f, 0.6f);
		}

		return Color.white;
	}

	//used to destroy backlog objects
	public void DestroyBacklog() {
		//hide bg
		BacklogBG.SetActive(false);
		// Re-enables input and steps back one line, so the next advance in Update lands on the
		// current line again and redisplays it.
		canRead = true;
		currentLine--;

		//delete all tagged objects
		GameObject[] thingsToDestroy = GameObject.FindGameObjectsWithTag("Backlog");
		foreach(GameObject go in thingsToDestroy) {
			Destroy(go);
		}

		//this delay gives the object a sec on opening the item back up so it doesnt spam the screen
		StartCoroutine(DestroyBL());
	}

	/// <summary>
	/// BacklogOn stays true for another 0.1 s, and during that time readNextLine does not restart
	/// the text fade.
	/// </summary>
	IEnumerator DestroyBL() {
		yield return new WaitForSeconds(0.1f);
		BacklogOn = false;
	}

	//used to display the backlog
	public void DisplayBacklog() {
		// GUIText positions are viewport fractions: rows start at 0.86 and drop 0.05 each, so a
		// full 15 rows end at 0.16.
		BacklogBG.SetActive(true);
		canRead = false;
		BacklogOn = true;

		float x_name = 0.11f;
		float y_name = 0.86f;
		float x_text = 0.30f; //needs to be x/2 of our text width while the first is pretty consistent
		float y_text = 0.86f;

		// Shows up to the 15 lines before the current one. Negative indices are skipped, and
		// command lines are skipped without taking a row.
		for(int i = currentLine - 15; i < currentLine; i++) {
			if(i >= 0) {
			// IsCommand trims the line itself, so the untrimmed entry is fine here.
			if(!IsCommand(all_lines[i])) {

				string line = all_lines[i].Trim();
				string name = string.Empty;
				string lineText = string.Empty;
				Color charColor = Color.white;

				//get name colors
				if (line.IndexOf(":") != -1) {
					string[] lines = line.Split(':');
					name = GetCharacterName(lines[0]);
					charColor = GetCharacterColor(lines[0]);
					lineText = lines[1];
				}
				else {
					lineText = line;
				}

				GUIText nameStr = Instantiate(BacklogName, new Vector3(x_name, y_name, 6), Quaternion.identity) as GUIText;
				GUIText text = Instantiate(BacklogText, new Vector3(x_text, y_text, 6), Quaternion.identity) as GUIText;
				text.text = lineText;
				text.color = charColor;
				nameStr.text = name;
				nameStr.color = charColor;

				//setup locations
				y_name -= 0.05f;
				y_text -= 0.05f;
				}
			}
		}
	}
	/// <summary>
	/// With battles turned off in options, the combat line is skipped and reading continues.
	/// </summary>
	private void Handle_Combat(string combat) {
		//check for battle options
		if(PlayerPrefs.GetString("Options_Battle") == "Off") {
			currentLine++;
			readNextLine();
		}
		else {
			Text_None();

			PlayerPrefs.SetInt("lineNumber", currentLine);

			CombatStateManager cm = GameObject.Find("CombatStateManager").GetComponent<CombatStateManager>();
			// "combat;a;b;c;d" calls StartCombat(c, d, b, a), so the line needs at least five
			// fields.
			cm.StartCombat(combat.Split(';')[3], combat.Split(';')[4], combat.Split(';')[2], combat.Split(';')[1]);

			// The saved index is the combat line itself; the decrement leaves the next increment
			// landing on it again.
			currentLine--;
		}
	}

	/// <summary>
	/// Line format is "route;N;choice1;choice2" with an optional fifth field for a third choice.
	/// The current index is saved as lineNumberMain so Handle_RouteEnd can return here.
	/// </summary>
	private void Handle_Route(string route) {
		PlayerPrefs.SetInt("lineNumberMain", currentLine);

		//create the new menu with all necessary components and stuff
		string[] routeData = route.Split(';');

		//activate the site
		menu_routes.SetActive(true);
		
		//setup buttons
		Menu_Route_Btn btn1 = choice1Text.GetComponent<Menu_Route_Btn>();
		Menu_Route_Btn btn2 = choice2Text.GetComponent<Menu_Route_Btn>();
		Menu_Route_Btn btn3 = choice3Text.GetComponent<Menu_Route_Btn>();

		choice1Text.GetComponent<GUIText>().text = routeData[2];
		choice2Text.GetComponent<GUIText>().text = routeData[3];

		// Every button and its GUIValue get the same route number from field 1; the choice itself
		// is told apart by which button is pressed.
		btn1.routeNumber = int.Parse(routeData[1]);
		btn2.routeNumber = int.Parse(routeData[1]);
		btn1.GUIValue.GetComponent<Menu_Route_Btn>().routeNumber = int.Parse(routeData[1]);
		btn2.GUIValue.GetComponent<Menu_Route_Btn>().routeNumber = int.Parse(routeData[1]);

		//make sure they are both ok for the user to select
		btn1.enableBtn();
		btn2.enableBtn();
		btn3.enableBtn();
		
		// With three choices: when both routea and routeb exceed 5, all are enabled; otherwise the
		// larger score keeps its button and the third is disabled. For example, routea 7 and
		// routeb 3 leave only button 1; equal scores leave buttons 1 and 2.
		if(routeData.Length > 4) {
			btn3.GUIValue.gameObject.SetActive(true);
			choice3Text.SetActive(true);
			choice3Text.GetComponent<GUIText>().text = routeData[4];
			btn3.routeNumber = int.Parse(routeData[1]);
			btn3.GUIValue.GetComponent<Menu_Route_Btn>().routeNumber = int.Parse(routeData[1]);

			int required = 5;

			//setup the routes if they qualify
			//there are 3!
			if(PlayerPrefs.GetInt("routea") > required && PlayerPrefs.GetInt("routeb") > required) {
				btn1.enableBtn();
				btn2.enableBtn();
				btn3.enableBtn();
			}
			//there are 2
			else {
				//only one is enabled, then that is the true one
				if(PlayerPrefs.GetInt("routea") > PlayerPrefs.GetInt("routeb")) {
					//disable the b route
					btn2.disableBtn();
					btn1.enableBtn();
				}
				else if(PlayerPrefs.GetInt("routeb") > PlayerPrefs.GetInt("routea")) {
					//disable the a route
					btn1.disableBtn();
					btn2.enableBtn();
				}

				//the other must not
				btn3.disableBtn();
			}
		}
		else {
			// With only two choices, the third button and its text are hidden.
			btn3.GUIValue.gameObject.SetActive(false);
			choice3Text.SetActive(false);
		}
	}

	/// <summary>
	/// Switches back to the main script at the saved route line, so the player's next input
	/// continues from the line after it.
	/// </summary>
	private void Handle_RouteEnd() {
		//at end of route, reset the readthrough array
		//new main text
		TextAsset script = Resources.Load<TextAsset>("Scripts/main");
		readText(script);
		currentLine = PlayerPrefs.GetInt("lineNumberMain");

		PlayerPrefs.SetString("currentScript", "Scripts/main");
	}
	
	/// <summary>
	/// Blocks input while seven sound effects play, each followed by a 0.15 to 0.25 s pause, about
	/// 1.05 to 1.75 s in all. Hit names use suffixes 1 to 5 and meat names 1 to 3, since the int
	/// Range excludes its maximum.
	/// </summary>
	IEnumerator Fast_Fight() {
		canRead = false;

		int hit = 6;
		int meat = 4;

		float waitMin = 0.15f;
		float waitMax = 0.25f;

		Handle_SFX("knife_hit" + UnityEngine.Random.Range(1, hit));
		yield return new WaitForSeconds(UnityEngine.Random.Range(waitMin, waitMax));

		Handle_SFX("kick");
		yield return new WaitForSeconds(UnityEngine.Random.Range(waitMin, waitMax));

		Handle_SFX("knife_meat" + UnityEngine.Random.Range(1, meat));
		yield return new WaitForSeconds(UnityEngine.Random.Range(waitMin, waitMax));

		Handle_SFX("knife_hit" + UnityEngine.Random.Range(1, hit));
		yield return new WaitForSeconds(UnityEngine.Random.Range(waitMin, waitMax));

		Handle_SFX("knife_meat" + UnityEngine.Random.Range(1, meat));
		yield return new WaitForSeconds(UnityEngine.Random.Range(waitMin, waitMax));

		Handle_SFX("kick2");
		yield return new WaitForSeconds(UnityEngine.Random.Range(waitMin, waitMax));

		Handle_SFX("knife_meat" + UnityEngine.Random.Range(1, meat));
		yield return new WaitForSeconds(UnityEngine.Random.Range(waitMin, waitMax));

		canRead = true;
	}
}
