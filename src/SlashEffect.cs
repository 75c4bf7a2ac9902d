using UnityEngine;
using System.Collections;

public class SlashEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Raises the slash half a unit and sets z to zero so it renders on the sprite plane.
        transform.position = new Vector3(transform.position.x, transform.position.y+0.5f, 0.0f);
        StartCoroutine(effectFade());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator effectFade()
    {
        yield return new WaitForSeconds(3.0f);
        Destroy(gameObject, 0);
    }
}
