using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

// Does the engine's part for the game: starts the first scene, runs frames at a fixed step, feeds the player's typed
// input to the engine stand-in and prints what is on screen.
public class GameHost
{
	// Frames run after each input command, so that its effect has played out when the next command comes.
	public const float SettleSeconds = 0.5f;

	public GameHost(string prefsPath)
	{
		Engine.Reset();
		PlayerPrefs.UseFile(prefsPath);
		Engine.LevelNames = Scenes.Levels;
		Engine.SceneBuilder = Scenes.Build;
		Scenes.RegisterPrefabs();
	}

	// Loads "Application", which sets the defaults and loads the "Main Menu".
	public void Start()
	{
		Application.LoadLevel("Application");
		Engine.Frame();
		for (int i = 0; i < 500 && Engine.LevelName == "Application"; i++) Engine.Frame();
		Wait(SettleSeconds);
	}

	public void Wait(float seconds)
	{
		int frames = (int)Math.Ceiling(seconds / Engine.FrameStep - 1e-6);
		for (int i = 0; i < frames; i++) Engine.Frame();
	}

	// The n-th (from 1) active object of that name, in the order the scene made them.
	public GameObject Find(string name, int n = 1)
	{
		return Engine.ActiveObjects().Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
	}

	// Runs one typed command and returns what it prints.
	public string Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return string.Empty;
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0].ToLowerInvariant())
		{
			case "click":
				{
					if (rest == string.Empty) { Engine.QueueFire1(); break; }
					int n = 1;
					string name = rest;
					int last = rest.LastIndexOf(' ');
					if (last > 0 && int.TryParse(rest.Substring(last + 1), out n) && Find(rest) == null) name = rest.Substring(0, last);
					else n = 1;
					GameObject target = Find(name, n);
					if (target == null) return "no active object named " + rest;
					Engine.Click(target);
					break;
				}
			case "cell":
				{
					int x, y;
					if (words.Length < 3 || !int.TryParse(words[1], out x) || !int.TryParse(words[2], out y)) return "usage: cell X Y";
					Grid grid = BoardGrid();
					if (grid == null) return "no board in this level";
					if (x < 0 || y < 0 || x >= grid.gridSizeX || y >= grid.gridSizeY) return "no cell " + x + " " + y;
					Engine.Click(grid.grid[x, y]);
					break;
				}
			case "key":
				{
					KeyCode key;
					string name = rest.ToLowerInvariant() == "enter" ? "Return" : rest;
					if (!Enum.TryParse(name, true, out key)) return "no key " + rest;
					Engine.QueueKey(key);
					break;
				}
			case "touch":
				{
					float x, y;
					if (words.Length < 3 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) return "usage: touch X Y";
					Engine.QueueTouch(new Vector2(x, y), words.Length > 3 && words[3] == "canceled" ? TouchPhase.Canceled : TouchPhase.Ended);
					break;
				}
			case "gui":
				Engine.QueueGui(rest);
				break;
			case "wait":
				{
					float seconds;
					if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "usage: wait SECONDS";
					Wait(seconds);
					return string.Empty;
				}
			case "show":
				return Show();
			default:
				return "unknown command: " + words[0];
		}
		Engine.Frame();
		Wait(SettleSeconds - Engine.FrameStep);
		return string.Empty;
	}

	// The grid of "Battle" and "Mini_1" once it is built; null elsewhere.
	static Grid BoardGrid()
	{
		if (Engine.LevelName != "Battle" && Engine.LevelName != "Mini_1") return null;
		GameObject manager = GameObject.Find("BattleManager");
		Grid grid = manager ? manager.GetComponent<Grid>() : null;
		return grid != null && grid.grid != null ? grid : null;
	}

	public string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("level: " + Engine.LevelName);
		GameObject[] active = Engine.ActiveObjects().ToArray();
		Grid board = BoardGrid();
		foreach (GameObject g in active)
			foreach (GUIText t in g.GetComponents<GUIText>())
				if (t.enabled && t.color.a > 0f && !string.IsNullOrEmpty(t.text)) sb.AppendLine("text " + g.name + ": " + t.text.Replace("\n", " | "));
		foreach (GameObject g in active)
		{
			// Tiles and, on a board, units show in the board's rows instead.
			if (g.GetComponent<Node>() || (board != null && g.transform.root.gameObject.GetComponent<Unit>())) continue;
			foreach (SpriteRenderer sr in g.GetComponents<SpriteRenderer>())
				if (sr.enabled && sr.sprite) sb.AppendLine("sprite " + g.name + ": " + sr.sprite.name);
			// A button's own blank texture is named after it; other art shows.
			foreach (GUITexture gt in g.GetComponents<GUITexture>())
				if (gt.enabled && gt.texture && gt.texture.name != g.name) sb.AppendLine("texture " + g.name + ": " + gt.texture.name);
		}
		if (board != null) Board(sb, board, active);
		foreach (string label in Engine.GuiButtons) sb.AppendLine("gui: " + label);
		foreach (string played in Engine.Played) sb.AppendLine(played);
		foreach (string ad in Engine.Ads) sb.AppendLine("ad: " + ad);
		foreach (string error in Engine.Errors) sb.AppendLine("error: " + error);
		Engine.Played.Clear();
		Engine.Ads.Clear();
		Engine.Errors.Clear();
		return sb.ToString().TrimEnd('\n');
	}

	// The board of "Battle" and "Mini_1", top row first: a unit with its hp, a mini-game arrow flying over the field,
	// an item, or the tile's colour (w white, g green move range, o orange attack range, p pink heal target, h another
	// colour such as hp).
	static void Board(StringBuilder sb, Grid grid, GameObject[] active)
	{
		HashSet<Node> arrows = new HashSet<Node>(active.Where(g => g.GetComponent<ProjectForward>()
			&& Mathf.Abs(g.transform.position.x) <= grid.gridWorldSize.x / 2 && Mathf.Abs(g.transform.position.y) <= grid.gridWorldSize.y / 2)
			.Select(g => grid.NodeFromWorldPoint(g.transform.position)));
		for (int y = grid.gridSizeY - 1; y >= 0; y--)
		{
			List<string> cells = new List<string>();
			for (int x = 0; x < grid.gridSizeX; x++)
			{
				Node node = grid.grid[x, y].GetComponent<Node>();
				string tile = Colour(grid.grid[x, y].GetComponent<SpriteRenderer>());
				if (node.unit && node.unit.activeSelf)
				{
					Unit unit = node.unit.GetComponent<Unit>();
					cells.Add(node.unit.name.Replace("(Clone)", string.Empty) + (unit ? ":" + unit.hp : string.Empty) + "/" + tile);
				}
				else if (arrows.Contains(node)) cells.Add("Arrow");
				else if (node.item) cells.Add("*" + node.item.name.Replace("(Clone)", string.Empty));
				else cells.Add(tile);
			}
			sb.AppendLine("row " + y + ": " + string.Join(" ", cells));
		}
	}

	static string Colour(SpriteRenderer sr)
	{
		if (sr == null) return "-";
		Color c = sr.color;
		if (c.r > 0.9f && c.g > 0.9f && c.b > 0.9f) return "w";
		if (c.g > 0.6f && c.r < 0.6f && c.b < 0.6f) return "g";
		if (c.r > 0.9f && c.g > 0.3f && c.g < 0.8f && c.b < 0.3f) return "o";
		if (c.r > 0.9f && c.b > 0.5f && c.g < 0.8f) return "p";
		return "h";
	}
}
