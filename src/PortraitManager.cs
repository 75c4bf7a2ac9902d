using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows the portrait of the unit whose turn it is and its stats as lines of text beside it, with an HP bar.
/// </summary>
public class PortraitManager : MonoBehaviour {
	private List<GameObject> statusLines = new List<GameObject>();
	private List<GameObject> hpLines = new List<GameObject>();

	// Swaps in the unit's portrait and fades it in.
	public IEnumerator SwitchPortrait(GameObject unit) {
		SpriteRenderer portrait = GetComponent<SpriteRenderer>();
		portrait.sprite = Resources.Load("Images/Portraits/" + unit.GetComponent<Unit>().portrait, typeof(Sprite)) as Sprite;

		float alpha = 0.0f;
		while (alpha < 1.0f) {
			alpha = Mathf.Min(alpha + Time.deltaTime * 4.0f, 1.0f);
			portrait.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			yield return null;
		}
	}

	// Shows the unit's HP, armor, attack and, for heroes, charge points.
	public IEnumerator StatusTextData(GameObject unit) {
		// Waits a frame, so a unit made this frame has its max HP set.
		yield return null;

		DestroyPreviousStatus();
		Unit unit_script = unit.GetComponent<Unit>();
		showHP(unit_script);
		statusLines.Add(makeLine("Armor", "Armor: " + unit_script.armor, 2));
		statusLines.Add(makeLine("Attack", "Attack: " + unit_script.attackDamage, 3));
		if (unit_script.isHero) {
			statusLines.Add(makeLine("Charge", "SP: " + unit_script.chargePoints + "/" + unit_script.chargePointMax, 4));
		}
	}

	// Shows the unit's HP again, leaving the other lines.
	public IEnumerator StatusTextDataHPOnly(GameObject unit) {
		yield return null;
		// The unit runs this, so it goes on after the score sheet has hidden the portrait: draw nothing then.
		if (!gameObject.activeInHierarchy) {
			yield break;
		}

		foreach (GameObject line in hpLines) {
			Destroy(line);
		}
		hpLines.Clear();
		showHP(unit.GetComponent<Unit>());
	}

	// Removes every status line.
	public void DestroyPreviousStatus() {
		foreach (GameObject line in statusLines) {
			Destroy(line);
		}
		foreach (GameObject line in hpLines) {
			Destroy(line);
		}
		statusLines.Clear();
		hpLines.Clear();
	}

	// The HP as numbers and as a bar of ten steps.
	private void showHP(Unit unit_script) {
		hpLines.Add(makeLine("HP", "HP: " + unit_script.hp + "/" + unit_script.max_hp, 0));

		GameObject bar = makeLine("HPBar", string.Empty, 1);
		bar.AddComponent<PlayerHPGUI>().UpdateStat(Mathf.CeilToInt(unit_script.hp * 10.0f / unit_script.max_hp));
		hpLines.Add(bar);
	}

	// A line of text beside the portrait; row 0 is the top one.
	private GameObject makeLine(string lineName, string text, int row) {
		GameObject line = new GameObject(lineName);
		line.transform.position = new Vector3(0.14f, 0.24f - row * 0.04f, 1.0f);

		GUIText label = line.AddComponent<GUIText>();
		label.text = text;
		label.fontSize = Screen.width / 50;
		return line;
	}
}
