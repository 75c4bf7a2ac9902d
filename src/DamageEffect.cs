/*
 * Pop-up for damage or shield hits. For about one second it rises 3 units per second, shrinks from
 * half scale to zero, spins about the y axis and fades out; the Destroy in Start removes it at the
 * 1 s mark.
 */
using UnityEngine;
using System.Collections;

public class DamageEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Destroy(gameObject, 1.0f);
        StartCoroutine(doEffect());
	}

    IEnumerator doEffect()
    {
        float fade = 1.0f;
        float rotation = 0.0f;
        while(fade >= 0.0f)
        {
            // With only two arguments, the Vector3 sets z to 0 on every frame.
            transform.position = new Vector3(transform.position.x, transform.position.y + 3.0f * Time.deltaTime);
            transform.localScale = new Vector3(fade/2, fade/2, 1);
            transform.rotation = Quaternion.Euler(new Vector3(0,rotation,0));

            // Clones of the ShieldEffect prefab get the greener tint; every other clone gets the
            // bluer one.
            if (gameObject.name == "ShieldEffect(Clone)")
            {
                GetComponent<SpriteRenderer>().color = new Color(0.0f, 1.0f, 0.6f, fade);
            }
            else
            {
                GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.8f, 1.0f, fade);
            }

            fade -= Time.deltaTime;
            rotation += Time.deltaTime * 360;
            yield return null;
        }
    }
}
