/*
 * Plays an item's pickup effect as a coroutine. It hides the sprite and shows floating text via
 * VisualEffects: a green value for hp, a yellow value for attack in Mini_1, and red "Attack + n"
 * for attack elsewhere. The object is destroyed one second later.
 */
using UnityEngine;
using System.Collections;

public class ItemPickupEffect : MonoBehaviour
{
	public string itemType;
	
	void Start ()
	{
		
	}

	void Update ()
	{
		
	}

	public IEnumerator itemPickup (int effectValue)
	{
		GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, 0);
		if (itemType == "hp") {
			StartCoroutine (VisualEffects.Instance.Damage (transform.position, effectValue.ToString (), new Color (0, 1, 0)));
		} else if (itemType == "attack") {
			if (Application.loadedLevelName == "Mini_1") {
				StartCoroutine (VisualEffects.Instance.Damage (transform.position, effectValue.ToString (), new Color (1, 1, 0)));
			} else {
				StartCoroutine (VisualEffects.Instance.Damage (transform.position, "Attack + " + effectValue, new Color (1, 0, 0)));
			}
		}


		yield return new WaitForSeconds (1);
		Destroy (gameObject);
	}
}
