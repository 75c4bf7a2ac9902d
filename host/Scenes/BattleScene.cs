using UnityEngine;

// The "Battle" scene: "BattleManager" (BattleManager, a 14 x 5 Grid centred on the origin, Pathfinding, Generator
// with the items), the action buttons, "Portrait" and "PortraitBack", the inactive score board, the visual effects,
// spinner, background and main camera. Its prefabs: the grid tile "Prefabs/Node" (the mini-game's board too) and the
// units "Prefabs/Units/<name>" (heroes, the default party's guards and the enemies of Prefabs/Units/EnemyList).
public static class BattleScene
{
	// Half a tile: 14 columns 1.2 wide and 5 rows 1 high.
	const float TileXRadius = 0.6f, TileYRadius = 0.5f;

	public static void RegisterPrefabs()
	{
		Engine.MakePrefab("Prefabs/Node", () =>
		{
			GameObject tile = SceneKit.Sprite("Node", "Images/Battle/tile").gameObject;
			tile.AddComponent<Node>();
			return tile;
		});

		// name, hp, armor, attack, crit chance, crit multiplier, block chance, parry chance, move range, attack type.
		MakeUnit("Kes", 60, 3, 12, 0.15f, 2f, 0.4f, 0.3f, 3, "melee", true);
		MakeUnit("Aen", 70, 4, 11, 0.1f, 2f, 0.5f, 0.2f, 2, "melee", true);
		MakeUnit("Ren", 55, 2, 10, 0.15f, 2f, 0.3f, 0.3f, 2, "range", true);
		MakeUnit("Niv", 50, 2, 12, 0.2f, 2f, 0.3f, 0.4f, 3, "spear", true);
		MakeUnit("Sev", 50, 2, 9, 0.1f, 1.5f, 0.3f, 0.3f, 2, "range", true);
		MakeUnit("Del", 65, 4, 11, 0.1f, 2f, 0.5f, 0.2f, 2, "spear", true);
		MakeUnit("Sina", 55, 3, 12, 0.2f, 2f, 0.3f, 0.4f, 3, "melee", true);
		MakeUnit("Guard", 50, 3, 9, 0.05f, 1.5f, 0.4f, 0.2f, 2, "melee", false);
		MakeUnit("Guard(Archer)", 40, 1, 9, 0.05f, 1.5f, 0.2f, 0.1f, 2, "range", false);
		MakeUnit("Bandit", 60, 2, 9, 0.05f, 1.5f, 0.3f, 0.2f, 2, "melee", false);
		MakeUnit("Bandit(Spear)", 55, 2, 9, 0.05f, 1.5f, 0.3f, 0.2f, 2, "spear", false);
		MakeUnit("Bandit(Archer)", 45, 1, 8, 0.05f, 1.5f, 0.2f, 0.1f, 2, "range", false);
	}

	// A unit: Unit and Animator on the root, its sprites on children (body and shadow), facing left.
	public static Unit UnitObject(string name)
	{
		GameObject go = SceneKit.Obj(name);
		go.AddComponent<Animator>();
		Unit unit = go.AddComponent<Unit>();
		unit.portrait = name;
		unit.facing = "left";
		SceneKit.Sprite("Body", "Images/Units/" + name, go);
		SceneKit.Sprite("Shadow", "Images/Units/shadow", go);
		return unit;
	}

	// A unit prefab with its stats.
	static void MakeUnit(string name, int hp, int armor, int attack, float crit, float critMultiplier, float block, float parry, int move, string attackType, bool hero)
	{
		Engine.MakePrefab("Prefabs/Units/" + name, () =>
		{
			Unit unit = UnitObject(name);
			unit.hp = hp;
			unit.armor = armor;
			unit.attackDamage = attack;
			unit.critChance = crit;
			unit.critMultiplier = critMultiplier;
			unit.blockChance = block;
			unit.parryChance = parry;
			unit.moveRange = move;
			unit.attackType = attackType;
			unit.isHero = hero;
			return unit.gameObject;
		});
	}

	public static void Build()
	{
		GameObject cam = SceneKit.Camera();
		CameraFollow follow = cam.AddComponent<CameraFollow>();
		follow.min_x = -3f;
		follow.max_x = 3f;
		follow.min_y = -1f;
		follow.max_y = 1f;
		cam.AddComponent<PerlinShake>();

		SpriteRenderer background = SceneKit.Sprite("Background", null, null, 0f, 0f);
		Transform spinner = SceneKit.Sprite("Spinner", "Images/Battle/spinner").transform;

		GameObject managerObject = SceneKit.Obj("BattleManager");
		BattleManager manager = managerObject.AddComponent<BattleManager>();
		Grid grid = managerObject.AddComponent<Grid>();
		grid.nodeXRadius = TileXRadius;
		grid.nodeRadius = TileYRadius;
		grid.gridWorldSize = new Vector2(14 * 2 * TileXRadius, 5 * 2 * TileYRadius);
		managerObject.AddComponent<Pathfinding>();
		Generator generator = managerObject.AddComponent<Generator>();
		generator.item_hp = Item("ItemHP", "hp");
		generator.item_attack = Item("ItemAttack", "attack");
		manager.background = background;
		manager.spinner = spinner;

		// The portrait of the unit whose turn it is, on the camera so it stays in view.
		SceneKit.Sprite("PortraitBack", "Images/Battle/portrait_back", cam, -7f, -3.5f);
		SceneKit.Sprite("Portrait", null, cam, -7f, -3.5f).gameObject.AddComponent<PortraitManager>();

		// The action buttons: attack up; defense up, block and parry; the potion with its count; the critical.
		manager.attButton = SceneKit.Obj("AttackButtons");
		ActionButton("AttackUp", "Action_AttackStack", 0.6f, manager.attButton);
		manager.defButton = SceneKit.Obj("DefenseButtons");
		ActionButton("DefenseUp", "Action_BlockStack", 0.7f, manager.defButton);
		ActionButton("Block", "Action_Block", 0.8f, manager.defButton);
		ActionButton("Parry", "Action_Parry", 0.9f, manager.defButton);
		manager.potionButton = ActionButton("Potion", "Action_Potion", 0.5f, null);
		SceneKit.Text("Label", string.Empty, 0.52f, 0.12f, manager.potionButton);
		manager.critButton = ActionButton("Critical", "Action_Critical", 0.4f, null);

		// The score board, shown when the fight ends.
		manager.gameOverMenu = ScoreSheet("Battle Over");

		VisualEffects effects = SceneKit.Obj("VisualEffects").AddComponent<VisualEffects>();
		effects.explosion = SceneKit.EffectPrefab<DamageEffect>("Explosion");
		effects.spark = SceneKit.EffectPrefab<DamageEffect>("SparkEffect");
		effects.shield = SceneKit.EffectPrefab<DamageEffect>("ShieldEffect");
		effects.parry = SceneKit.EffectPrefab<DamageEffect>("ParryEffect");
		effects.blood = SceneKit.EffectPrefab<BloodEffect>("BloodEffect");
		effects.slash = SceneKit.EffectPrefab<SlashEffect>("SlashEffect");
		effects.redSlash = SceneKit.EffectPrefab<SlashEffect>("RedSlashEffect");
		effects.damage = Engine.MakePrefab(null, () => SceneKit.Text("Damage", string.Empty, 0f, 0f).gameObject);
	}

	// The inactive score sheet: ScoreBoard with its labels, values and points, and Continue, Quit and Retry.
	public static GameObject ScoreSheet(string title)
	{
		GameObject board = SceneKit.Obj("ScoreBoard");
		ScoreBoard score = board.AddComponent<ScoreBoard>();
		score.title = SceneKit.Text("Title", title, 0.5f, 0.85f, board);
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
		return board;
	}

	// A Button_Action: a texture with its label, calling the current unit's method named by buttonType.
	static GameObject ActionButton(string name, string buttonType, float x, GameObject parent)
	{
		GUITexture texture = SceneKit.Texture(name, x, 0.1f, parent, 80f, 80f);
		texture.gameObject.AddComponent<GUIText>().text = name;
		texture.gameObject.AddComponent<Button_Action>().buttonType = buttonType;
		return texture.gameObject;
	}

	// An item lying on a tile, picked up by the unit that steps there.
	static GameObject Item(string name, string type)
	{
		return Engine.MakePrefab(null, () =>
		{
			GameObject item = SceneKit.Sprite(name, "Images/Items/" + type).gameObject;
			item.AddComponent<ItemPickupEffect>().itemType = type;
			return item;
		});
	}
}
