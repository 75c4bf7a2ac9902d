using UnityEngine;

// The upgrade shop ("Upgrade"): a button per Upgrade_* key (texture with UpgradeButton, its label with
// UpgradeButtonText, its stat bar), the board of levels and points, "Credits", Back, the shop's sounds and the
// touch reader. Opened from the story's battle menu and the menu; Back returns to the level it came from.
public static class UpgradeScene
{
	public static void Build()
	{
		SceneKit.Camera().AddComponent<UpgradeBtnManager>();

		SceneKit.Text("Credits", string.Empty, 0.5f, 0.92f).gameObject.AddComponent<GUICredits>();

		Button("Attack", 300, "left", 0.25f, 0.75f);
		Button("Crit", 200, "left", 0.25f, 0.6f);
		Button("Block", 200, "left", 0.25f, 0.45f);
		Button("CritDmg", 250, "right", 0.75f, 0.75f);
		Button("Potion", 100, "right", 0.75f, 0.6f);

		UpgradeBoard board = SceneKit.Obj("Board").AddComponent<UpgradeBoard>();
		board.value_1 = BoardLabel("BoardAttack", 0.3f, board.gameObject);
		board.value_2 = BoardLabel("BoardCrit", 0.4f, board.gameObject);
		board.value_3 = BoardLabel("BoardBlock", 0.5f, board.gameObject);
		board.value_4 = BoardLabel("BoardCritDmg", 0.6f, board.gameObject);
		board.value_5 = BoardLabel("BoardPotion", 0.7f, board.gameObject);
		board.sp_1 = BoardLabel("BoardUP", 0.8f, board.gameObject);
		board.sp_2 = BoardLabel("BoardSP", 0.9f, board.gameObject);

		SceneKit.Texture("Back", 0.08f, 0.92f).gameObject.AddComponent<BackButton>().loadLevel = Engine.PreviousLevel;

		UpgradeSoundHelper sounds = SceneKit.Obj("UpgradeSounds").AddComponent<UpgradeSoundHelper>();
		sounds.purchase = Resources.Load<AudioClip>("Sounds/purchase");
		sounds.error = Resources.Load<AudioClip>("Sounds/error");
		sounds.beep = Resources.Load<AudioClip>("Sounds/beep");
	}

	// The button on "Upgrade_" + name: its texture, its label (in front, clickable too) and its stat bar.
	static void Button(string name, int cost, string position, float x, float y)
	{
		UpgradeButton button = SceneKit.Texture(name, x, y, null, 360f, 50f).gameObject.AddComponent<UpgradeButton>();
		button.upgradeType = "Upgrade_" + name;
		button.cost = cost;
		button.position = position;
		button.textValue = SceneKit.Text(name + "Label", name, x - 0.13f, y + 0.02f);
		button.textValue.transform.position += Vector3.forward;
		button.textValue.gameObject.AddComponent<UpgradeButtonText>().template = button;
		button.statbar = SceneKit.Text(name + "Bar", string.Empty, x - 0.13f, y - 0.05f);
	}

	static GUIText BoardLabel(string name, float x, GameObject board)
	{
		return SceneKit.Text(name, string.Empty, x, 0.2f, board);
	}
}
