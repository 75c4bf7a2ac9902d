using UnityEngine;

// Small helpers for building scene objects in code, as the editor would have placed them.
public static class SceneKit
{
	public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// A GUIText at a viewport position (0..1).
	public static GUIText Text(string name, string text, float x, float y, GameObject parent = null)
	{
		GUIText gt = Obj(name, parent, x, y).AddComponent<GUIText>();
		gt.text = text;
		gt.fontSize = 20;
		return gt;
	}

	// A GUITexture at a viewport position, with a blank texture named after the object.
	public static GUITexture Texture(string name, float x, float y, GameObject parent = null, float width = 120f, float height = 40f)
	{
		GUITexture tex = Obj(name, parent, x, y).AddComponent<GUITexture>();
		tex.texture = Resources.Load<Texture2D>("GUI/" + name);
		tex.pixelInset = new Rect(-width / 2, -height / 2, width, height);
		return tex;
	}

	// A ButtonFadeOnClick button: a GUIText whose label is shown, running a ButtonManager action.
	public static ButtonFadeOnClick Button(string name, string action, float x, float y, GameObject parent = null, string label = null)
	{
		GUIText gt = Text(name, label ?? name, x, y, parent);
		ButtonFadeOnClick button = gt.gameObject.AddComponent<ButtonFadeOnClick>();
		button.action = action;
		button.sound = "beep";
		return button;
	}

	public static SpriteRenderer Sprite(string name, string spritePath, GameObject parent = null, float x = 0f, float y = 0f)
	{
		SpriteRenderer sr = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
		if (spritePath != null) sr.sprite = Resources.Load<Sprite>(spritePath);
		return sr;
	}

	// The main camera, with the GUILayer that touch forwarding hit-tests against.
	public static GameObject Camera()
	{
		GameObject cam = Obj("Main Camera", null, 0f, 0f, -10f);
		cam.tag = "MainCamera";
		cam.AddComponent<UnityEngine.Camera>();
		cam.AddComponent<GUILayer>();
		return cam;
	}

	// The readers' menus. In-game: back to the menu, the backlog and the chat button (a click anywhere reads on).
	public static GameObject InGameMenu()
	{
		GameObject menu = Obj("InGameMenu");
		Button("MenuButton", "Return_Menu", 0.95f, 0.95f, menu, "Menu");
		Button("BacklogButton", "Dialogue_Backlog", 0.85f, 0.95f, menu, "Log");
		Texture("ChatButton", 0.9f, 0.1f, menu);
		return menu;
	}

	// Opened by a combat line, inactive until then.
	public static GameObject BattleMenu()
	{
		GameObject menu = Obj("BattleMenu");
		Button("Fight", "Battle_Fight", 0.5f, 0.6f, menu);
		Button("Skip", "Skip_Battle", 0.5f, 0.5f, menu);
		Button("Upgrade", "Battle_Upgrade", 0.5f, 0.4f, menu);
		menu.SetActive(false);
		return menu;
	}

	// Opened by a route line, inactive until then: three choices, "Choice1" to "Choice3".
	public static GameObject RouteMenu(Textarea reader)
	{
		GameObject menu = Obj("RouteMenu");
		RouteChoice(1, "a", menu, reader);
		RouteChoice(2, "b", menu, reader);
		RouteChoice(3, "c", menu, reader);
		menu.SetActive(false);
		return menu;
	}

	// The backlog's background with its Close button, inactive until the backlog opens.
	public static GameObject Backlog()
	{
		GameObject backlog = Texture("BacklogBG", 0.5f, 0.5f, null, 1200f, 700f).gameObject;
		// In front of the backlog and of the in-game menu's MenuButton, which it covers.
		Button("BacklogClose", "Close_Backlog", 0.95f, 0.95f, backlog, "Close").transform.position += Vector3.forward;
		backlog.SetActive(false);
		return backlog;
	}

	// A route choice of the route menu: its label and its button texture, both clickable.
	public static void RouteChoice(int number, string type, GameObject parent, Textarea reader)
	{
		float y = 0.7f - 0.15f * number;
		GUITexture button = Texture("Choice" + number + "BG", 0.5f, y, parent, 600f, 60f);
		GUIText label = Text("Choice" + number, string.Empty, 0.5f, y, parent);
		foreach (GameObject go in new[] { label.gameObject, button.gameObject })
		{
			Menu_Route_Btn btn = go.AddComponent<Menu_Route_Btn>();
			btn.textValue = label;
			btn.GUIValue = button;
			btn.reader = reader;
			btn.type = type;
		}
	}

	// An effect prefab: a sprite with the script that animates and removes it (no art, so show does not list it).
	public static GameObject EffectPrefab<T>(string name) where T : Component
	{
		return Engine.MakePrefab(null, () =>
		{
			GameObject effect = Sprite(name, null).gameObject;
			effect.AddComponent<T>();
			return effect;
		});
	}

	// A backlog line's label prefab, tagged "Backlog" so closing the backlog removes its copies.
	public static GUIText BacklogLabel(string name)
	{
		return Engine.MakePrefab(null, () =>
		{
			GUIText label = Text(name, string.Empty, 0f, 0f);
			label.tag = "Backlog";
			return label.gameObject;
		}).GetComponent<GUIText>();
	}
}
