using UnityEngine;

// The archery mini-game ("Mini_1"): the player (a Unit) on a 10 x 6 board centred on the origin, "BattleManager"
// (Grid, Generator with the arrow prefab, MiniGameManager), "Portrait" and "PortraitBack", the inactive score sheet
// and the main camera. Its prefab: the arrow "Prefabs/Mini/Arrow" (ProjectForward).
public static class Mini1Scene
{
	public static void RegisterPrefabs()
	{
		Engine.MakePrefab("Prefabs/Mini/Arrow", () =>
		{
			GameObject arrow = SceneKit.Sprite("Arrow", "Images/Mini/arrow").gameObject;
			arrow.AddComponent<ProjectForward>();
			return arrow;
		});
	}

	public static void Build()
	{
		GameObject cam = SceneKit.Camera();
		cam.AddComponent<PerlinShake>();
		SceneKit.Sprite("Background", "Images/Backgrounds/bg_forest");

		// The player first, so its Start sets max_hp before the manager shows its hp.
		GameObject player = SceneKit.Obj("Kes");
		player.AddComponent<Animator>();
		Unit unit = player.AddComponent<Unit>();
		unit.hp = 5;
		unit.portrait = "Kes";
		unit.facing = "left";
		SceneKit.Sprite("Body", "Images/Units/Kes", player);
		SceneKit.Sprite("Shadow", "Images/Units/shadow", player);

		GameObject managerObject = SceneKit.Obj("BattleManager");
		Grid grid = managerObject.AddComponent<Grid>();
		grid.nodeXRadius = 0.5f;
		grid.nodeRadius = 0.5f;
		grid.gridWorldSize = new Vector2(10f, 6f);
		managerObject.AddComponent<Generator>().mini_arrow = (GameObject)Resources.Load("Prefabs/Mini/Arrow");
		MiniGameManager mini = managerObject.AddComponent<MiniGameManager>();
		mini.player = player;

		SceneKit.Sprite("PortraitBack", "Images/Battle/portrait_back", cam, -7f, -3.5f);
		SceneKit.Sprite("Portrait", null, cam, -7f, -3.5f).gameObject.AddComponent<PortraitManager>();

		// The score sheet; the game ends only at 0 hp, so it is the win menu too.
		GameObject board = SceneKit.Obj("ScoreBoard");
		ScoreBoard score = board.AddComponent<ScoreBoard>();
		score.title = SceneKit.Text("Title", "Game Over", 0.5f, 0.85f, board);
		GUIText[] texts = new GUIText[8];
		for (int i = 0; i < 8; i++)
			texts[i] = SceneKit.Text((i < 4 ? "Label" : "Value") + (i % 4 + 1), string.Empty, i < 4 ? 0.4f : 0.6f, 0.7f - 0.08f * (i % 4), board);
		score.label_1 = texts[0]; score.label_2 = texts[1]; score.label_3 = texts[2]; score.label_4 = texts[3];
		score.value_1 = texts[4]; score.value_2 = texts[5]; score.value_3 = texts[6]; score.value_4 = texts[7];
		score.sp_1 = SceneKit.Text("StoryPoints", string.Empty, 0.4f, 0.36f, board);
		score.sp_2 = SceneKit.Text("UpgradePoints", string.Empty, 0.6f, 0.36f, board);
		score.contButton = SceneKit.Text("Continue", "Continue", 0.3f, 0.2f, board).gameObject;
		score.contButton.AddComponent<battleCont>();
		SceneKit.Text("Quit", "Quit", 0.5f, 0.2f, board).gameObject.AddComponent<battleQuit>();
		SceneKit.Text("Retry", "Retry", 0.7f, 0.2f, board).gameObject.AddComponent<battleRetry>();
		board.SetActive(false);
		mini.gameOverMenu = board;
		mini.winMenu = board;
	}
}
