using UnityEngine;

// The "Main Menu" scene: the main story's reader ("Text" with Textarea on Scripts/main), the menu it opens on, the
// chapter and battle lists, the in-game, battle and route menus, the backlog, options and save slot labels.
// Objects carry the names the scripts look up (NameBox, NameLabel, Buttons, ButtonManager, Text).
public static class MainMenuScene
{
	public static void RegisterPrefabs()
	{
		// The mini scene shown by Scripts/main's "MS_campfire" line.
		Engine.MakePrefab("Mini_Scenes/MS_campfire", () => SceneKit.Sprite("MS_campfire", "Images/MiniScenes/campfire").gameObject);
	}

	public static void Build()
	{
		GameObject cam = SceneKit.Camera();
		cam.AddComponent<PerlinShake>();

		// The story's picture: background, big character (body and face) and the small portrait.
		SpriteRenderer background = SceneKit.Sprite("Background", "Images/Backgrounds/bg_forest");
		SpriteRenderer charBody = SceneKit.Sprite("CharBody", null);
		SpriteRenderer charFace = SceneKit.Sprite("CharFace", null);
		GUITexture charMini = SceneKit.Texture("CharMini", 0.1f, 0.25f, null, 128f, 128f);
		charMini.texture = null;

		GUITexture scriptBG = SceneKit.Texture("ScriptBG", 0.5f, 0.15f, null, 1100f, 160f);
		GUITexture nameBox = SceneKit.Texture("NameBox", 0.2f, 0.3f);
		SceneKit.Text("NameLabel", string.Empty, 0.2f, 0.3f, nameBox.gameObject);

		Textarea reader = SceneKit.Text("Text", string.Empty, 0.5f, 0.15f).gameObject.AddComponent<Textarea>();
		reader.main_script = Resources.Load<TextAsset>("Scripts/main");
		reader.background = background.gameObject;
		reader.scriptBG = scriptBG.gameObject;
		reader.char_body = charBody;
		reader.char_face = charFace;
		reader.char_mini = charMini;
		reader.screenBloodEffect = SceneKit.EffectPrefab<ScreenEffect>("ScreenBlood");
		reader.screenSparkEffect = SceneKit.EffectPrefab<ScreenEffect>("ScreenSpark");

		SceneKit.Obj("Buttons").AddComponent<MenuButtons>();
		SceneKit.Obj("ButtonManager").AddComponent<ButtonManager>();
		SceneKit.Obj("cbAdObject").AddComponent<cbAdObject>();

		// The menu: Continue, the chapter list and the battle list (each toggle hides the other list).
		GameObject menuMain = SceneKit.Obj("MainMenu");
		GUIText seqNum = SceneKit.Text("SeqNum", "Book One", 0.5f, 0.85f, menuMain);
		seqNum.gameObject.AddComponent<GUITextFadeIn>();
		reader.menu_main = menuMain;
		reader.SeqNum = seqNum.gameObject;
		reader.continueBtn = SceneKit.Button("Continue", "Continue", 0.5f, 0.7f, menuMain).gameObject;
		// The screen-fit and fade helpers: the title fades in red, Continue's font follows the screen width.
		SceneKit.Text("Title", "Main Menu", 0.5f, 0.95f, menuMain).gameObject.AddComponent<TitleFade>();
		reader.continueBtn.AddComponent<FontSize>().custom = 40;

		GameObject chapterList = SceneKit.Obj("ChapterList", menuMain);
		for (int i = 0; i < 7; i++)
		{
			// Above the menu's buttons, between Continue and the title, so that it covers none of them.
			GUITexture chapter = SceneKit.Texture("Chapter" + (i + 1), 0.3f + 0.07f * i, 0.76f, chapterList);
			chapter.gameObject.AddComponent<GUIText>().text = "Chapter " + (i + 1);
			chapter.gameObject.AddComponent<Button_ChapterSelect>().chapterReference = i;
		}
		chapterList.SetActive(false);
		reader.menuCh1 = chapterList;

		// Holds the fights started from the menu (a challenge, the mini-game).
		GameObject battleList = SceneKit.Obj("BattleList", menuMain);
		SceneKit.Button("Challenge", "Battle_Challenge", 0.4f, 0.3f, battleList);
		SceneKit.Button("MiniGame", "Mini_Game", 0.6f, 0.3f, battleList, "Archery");
		battleList.SetActive(false);

		ListToggle("Chapters", 0.4f, menuMain, chapterList, battleList);
		ListToggle("Battles", 0.6f, menuMain, battleList, chapterList);
		SceneKit.Button("Upgrades", "Menu_Upgrade", 0.5f, 0.45f, menuMain);

		// Options and the save slots' labels (a label's last digit is its slot).
		GameObject options = SceneKit.Obj("Options", menuMain);
		SceneKit.Text("CombatDialogue", string.Empty, 0.8f, 0.3f, options).gameObject.AddComponent<Battle_Dialogue_OnOff>();
		GameObject musicOn = SceneKit.Texture("MusicOn", 0.9f, 0.3f, options).gameObject;
		musicOn.AddComponent<DisableOnOptions>();
		musicOn.AddComponent<GuiRatioFixer>();
		SceneKit.Text("FullVersion", "Full version", 0.8f, 0.1f, options).gameObject.AddComponent<DisableFreeVersion>();
		// Each option button runs the ButtonManager action of its name, which also writes its label.
		string[] settings = { "Options_Music", "Options_SFX", "Options_Battle", "Options_Difficulty" };
		for (int i = 0; i < settings.Length; i++)
			SceneKit.Button(settings[i], settings[i], 0.8f, 0.25f - 0.04f * i, options);
		// A slot label is also its load button: named "Save" + slot, so ButtonFadeOnClick calls "Load" + slot.
		for (int slot = 1; slot <= 3; slot++)
			SceneKit.Button("Save" + slot, "Load", 0.15f, 0.6f - 0.08f * slot, menuMain, string.Empty).gameObject.AddComponent<SaveSlotLabel>();
		SceneKit.Button("MapStory", "Map_Story", 0.5f, 0.35f, menuMain, "Map Story");

		// While reading: back to the menu, the backlog and the chat button; the battle and route menus.
		GameObject menuInGame = SceneKit.InGameMenu();
		reader.BacklogButton = menuInGame.transform.Find("BacklogButton").gameObject;
		reader.ChatButton = menuInGame.transform.Find("ChatButton").gameObject;
		menuInGame.SetActive(false);
		reader.menu_inGame = menuInGame;
		reader.menu_battle = SceneKit.BattleMenu();
		reader.menu_routes = SceneKit.RouteMenu(reader);
		reader.choice1Text = reader.menu_routes.transform.Find("Choice1").gameObject;
		reader.choice2Text = reader.menu_routes.transform.Find("Choice2").gameObject;
		reader.choice3Text = reader.menu_routes.transform.Find("Choice3").gameObject;

		GameObject backlog = SceneKit.Backlog();
		GUITextureScale fit = backlog.AddComponent<GUITextureScale>();
		fit.widthSize = 1f;
		fit.heightSize = 1f;
		reader.BacklogBG = backlog;
		reader.BacklogName = SceneKit.BacklogLabel("BacklogName");
		reader.BacklogText = SceneKit.BacklogLabel("BacklogText");
	}

	// A Menu_Combat_List button that opens (or closes) one list and hides the other.
	static void ListToggle(string name, float x, GameObject parent, GameObject list, GameObject otherList)
	{
		Menu_Combat_List toggle = SceneKit.Text(name, name, x, 0.55f, parent).gameObject.AddComponent<Menu_Combat_List>();
		toggle.BattleList = list;
		toggle.ChapterList = otherList;
	}
}
