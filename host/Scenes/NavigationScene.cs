using UnityEngine;

// The "Navigation" scene: the world map. Its locations (tagged "Node": Node, NavNode and a sprite, named after the
// location; a new game starts at Forest), "NavPlayer", the city title and story points, the story and encounter
// labels, the story points warning and the save slot buttons ("Save" + slot, so the slot digit joins the action).
public static class NavigationScene
{
	public static void Build()
	{
		SceneKit.Camera();
		SceneKit.Obj("ButtonManager").AddComponent<ButtonManager>();

		Location("Forest", 0, "bg_forest", -1.5f, 0f);
		Location("Village", 1, "bg_village", 0f, 1f);
		Location("Camp", 2, "bg_camp", 1.5f, 0f);

		// Kes walks the map as a unit, drawn at 0.6 scale.
		GameObject player = SceneKit.Obj("NavPlayer");
		player.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		player.AddComponent<Animator>();
		player.AddComponent<Unit>();
		SceneKit.Sprite("NavPlayerBody", "Images/Units/Kes", player);

		NavigationManager nav = SceneKit.Obj("NavigationManager").AddComponent<NavigationManager>();
		// The inspector's empty strings.
		nav.currentLevel = nav.currentParty = nav.currentMap = string.Empty;
		nav.cityTitle = SceneKit.Text("CityTitle", string.Empty, 0.5f, 0.9f);
		nav.storyPoints = SceneKit.Text("StoryPoints", "0", 0.9f, 0.9f);
		nav.SPWarning = SceneKit.Text("SPWarning", "Not enough story points", 0.5f, 0.5f).gameObject;
		nav.storyLabel = SceneKit.Button("Story", "LoadStory", 0.4f, 0.1f).gameObject;
		nav.encounterLabel = SceneKit.Button("Encounter", "Random_Encounter", 0.6f, 0.1f).gameObject;
		nav.encounterLabel.SetActive(false);

		for (int slot = 1; slot <= 3; slot++)
			SceneKit.Button("Save" + slot, "Save", 0.1f, 0.9f - 0.08f * slot, null, "Save " + slot);
	}

	// A location, grey and not walkable until the story unlocks it.
	static void Location(string name, int navOrder, string background, float x, float y)
	{
		SpriteRenderer sprite = SceneKit.Sprite(name, "Images/Navigation/location", null, x, y);
		sprite.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		sprite.gameObject.tag = "Node";
		sprite.gameObject.AddComponent<Node>();
		NavNode navNode = sprite.gameObject.AddComponent<NavNode>();
		navNode.navOrder = navOrder;
		navNode.background = background;
	}
}
