/*
 * Fades this sprite's alpha from 1 to 0 over about one second and destroys the object after one
 * second.
 */
using UnityEngine;
using System.Collections;

public class ScreenEffect : MonoBehaviour {

	void Start () {
		Destroy(gameObject, 1);
		StartCoroutine(doEffect());
	}

	IEnumerator doEffect() {
		float fade = 1;

		while(fade >= 0) {
	
			GetComponent<SpriteRenderer>().color = new Color(1,1,1,fade);
			fade -= Time.deltaTime;
			yield return null;
		}
	}
}
