/*
 * Waits 1.3 s, or 2 s when tagged EnemyAttack. It then moves the slashEffect object to its own x
 * and y and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class TouchEffect : MonoBehaviour {

    public GameObject slashEffect;
    private float waitTimer = 1.3f;

	// Use this for initialization
	void Start () {
        if (gameObject.tag == "EnemyAttack")
        {
            waitTimer = 2.0f;
        }
        StartCoroutine(endEffect());
	}
	
	// Update is called once per frame
	void Update () {



	}

    IEnumerator endEffect()
    {
        yield return new WaitForSeconds(waitTimer);

        // Assigning a Vector2 to the position sets z to 0.
        slashEffect.transform.position = new Vector2(transform.position.x, transform.position.y);

        Destroy(gameObject);
    }

}
