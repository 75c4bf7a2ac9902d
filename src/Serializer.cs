using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the map's progress into the "Progression" string and back: one name:storyProg pair per
/// map location, comma separated, e.g. "Forest:2,Village:1,Castle:0".
/// </summary>
[System.Serializable]
public class Serializer {

	public string SerializeProgression(GameObject[] nodes){
		string progression = string.Empty;
		for (int i = 0; i < nodes.Length; i++) {
			if (i > 0)
				progression += ",";
			progression += nodes[i].name + ":" + nodes[i].GetComponent<NavNode>().storyProg;
		}
		return progression;
	}

	public Dictionary<string, int> DeserializeProgression(string progression){
		Dictionary<string, int> storyProgs = new Dictionary<string, int> ();
		// An empty string gives one empty pair, which is skipped.
		foreach (string pair in progression.Split(',')) {
			string[] parts = pair.Split(':');
			if (parts.Length == 2) {
				storyProgs[parts[0]] = int.Parse (parts[1]);
			}
		}
		return storyProgs;
	}
}
