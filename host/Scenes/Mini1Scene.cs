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
		Unit unit = BattleScene.UnitObject("Kes");
		unit.hp = 5;
		GameObject player = unit.gameObject;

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
		GameObject board = BattleScene.ScoreSheet("Game Over");
		mini.gameOverMenu = board;
		mini.winMenu = board;
	}
}
