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
		reader.screenBloodEffect = SceneKit.ScreenEffectPrefab("ScreenBlood");
		reader.screenSparkEffect = SceneKit.ScreenEffectPrefab("ScreenSpark");

		// "tutorial_N" shows the container and its N-th icon.
		GameObject tutorial = SceneKit.Obj("Tutorial");
		for (int i = 1; i <= 3; i++)
			SceneKit.Sprite("Tutorial" + i, "Images/Tutorial/tutorial" + i, tutorial);

		// While reading: back to the menu, the backlog, and the chat button (a click anywhere reads on).
		GameObject menuInGame = SceneKit.Obj("InGameMenu");
		SceneKit.Button("MenuButton", "Return_Menu", 0.95f, 0.95f, menuInGame, "Menu");
		reader.BacklogButton = SceneKit.Button("BacklogButton", "Dialogue_Backlog", 0.85f, 0.95f, menuInGame, "Log").gameObject;
		reader.ChatButton = SceneKit.Texture("ChatButton", 0.9f, 0.1f, menuInGame).gameObject;
		reader.menu_inGame = menuInGame;

		// Shown on the way back from the shop.
		GameObject menuBattle = SceneKit.Obj("BattleMenu");
		menuBattle.AddComponent<BattleMenu>();
		SceneKit.Button("Fight", "Battle_Fight", 0.5f, 0.6f, menuBattle);
		SceneKit.Button("Skip", "Skip_Battle", 0.5f, 0.5f, menuBattle);
		SceneKit.Button("Upgrade", "Battle_Upgrade", 0.5f, 0.4f, menuBattle);
		menuBattle.SetActive(false);
		reader.menu_battle = menuBattle;

		// Opened by a route line: each choice is a label and its button texture.
		GameObject menuRoutes = SceneKit.Obj("RouteMenu");
		reader.choice1Text = SceneKit.RouteChoice(1, "a", menuRoutes, null);
		reader.choice2Text = SceneKit.RouteChoice(2, "b", menuRoutes, null);
		reader.choice3Text = SceneKit.RouteChoice(3, "c", menuRoutes, null);
		menuRoutes.SetActive(false);
		reader.menu_routes = menuRoutes;

		// The backlog: its lines are copies of these two labels, tagged "Backlog" so closing removes them.
		GameObject backlog = SceneKit.Texture("BacklogBG", 0.5f, 0.5f, null, 1200f, 700f).gameObject;
		SceneKit.Button("BacklogClose", "Close_Backlog", 0.95f, 0.95f, backlog, "Close");
		backlog.SetActive(false);
		reader.BacklogBG = backlog;
		reader.BacklogName = SceneKit.BacklogLabel("BacklogName");
		reader.BacklogText = SceneKit.BacklogLabel("BacklogText");
	}
}
