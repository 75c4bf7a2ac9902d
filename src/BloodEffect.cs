/*
 * Blood splatter that moves to sorting layer NodeGrid at order 1 three seconds after spawning. It
 * is destroyed ten seconds after that change.
 */
using UnityEngine;
using System.Collections;

public class BloodEffect : MonoBehaviour {

    void Start()
    {
        StartCoroutine(effectFade());
    }

	// Update is called once per frame
	void Update () {
	
	}

    IEnumerator effectFade()
    {
        yield return new WaitForSeconds(3.0f);
        this.GetComponent<SpriteRenderer>().sortingLayerName = "NodeGrid";
        this.GetComponent<SpriteRenderer>().sortingOrder = 1;
        Destroy(gameObject, 10.0f);
    }
}
