using UnityEngine;

// The "Dialogue" scene: the location stories' reader ("Text" with Dialogue, reading Scripts/<DialogueManager.scriptName>),
// its picture, name box, tutorial icons, in-game, battle and route menus, and the backlog.
public static class DialogueScene
{
	public static void Build()
	{
		SceneKit.Camera().AddComponent<PerlinShake>();
		SceneKit.Obj("ButtonManager").AddComponent<ButtonManager>();

		// The picture: background, big character (body and face) and the small portrait.
		Dialogue reader = SceneKit.Text("Text", string.Empty, 0.5f, 0.15f).gameObject.AddComponent<Dialogue>();
		reader.background = SceneKit.Sprite("Background", null).gameObject;
		reader.char_body = SceneKit.Sprite("CharBody", null);
		reader.char_face = SceneKit.Sprite("CharFace", null);
		reader.char_mini = SceneKit.Sprite("CharMini", null, null, -5f, -3f);
		reader.scriptBG = SceneKit.Texture("ScriptBG", 0.5f, 0.15f, null, 1100f, 160f).gameObject;
		SceneKit.Text("NameLabel", string.Empty, 0.2f, 0.3f, SceneKit.Texture("NameBox", 0.2f, 0.3f).gameObject);
		reader.screenBloodEffect = SceneKit.EffectPrefab<ScreenEffect>("ScreenBlood");
		reader.screenSparkEffect = SceneKit.EffectPrefab<ScreenEffect>("ScreenSpark");

		// "tutorial_N" shows the container and its N-th icon.
		GameObject tutorial = SceneKit.Obj("Tutorial");
		for (int i = 1; i <= 3; i++)
			SceneKit.Sprite("Tutorial" + i, "Images/Tutorial/tutorial" + i, tutorial);

		// While reading: back to the menu, the backlog and the chat button; the battle menu (shown on the way back
		// from the shop) and the route menu.
		GameObject menuInGame = SceneKit.InGameMenu();
		reader.BacklogButton = menuInGame.transform.Find("BacklogButton").gameObject;
		reader.ChatButton = menuInGame.transform.Find("ChatButton").gameObject;
		reader.menu_inGame = menuInGame;
		reader.menu_battle = SceneKit.BattleMenu();
		// BattleMenu forwards touches to its buttons; on the Main Menu, MenuButtons already does.
		reader.menu_battle.AddComponent<BattleMenu>();
		reader.menu_routes = SceneKit.RouteMenu(null);
		reader.choice1Text = reader.menu_routes.transform.Find("Choice1").gameObject;
		reader.choice2Text = reader.menu_routes.transform.Find("Choice2").gameObject;
		reader.choice3Text = reader.menu_routes.transform.Find("Choice3").gameObject;
		reader.BacklogBG = SceneKit.Backlog();
		reader.BacklogName = SceneKit.BacklogLabel("BacklogName");
		reader.BacklogText = SceneKit.BacklogLabel("BacklogText");
	}
}
