/*
 * Scene-wide effect spawner reached through the static Instance, which the last VisualEffects to
 * run Awake overwrites. Most methods instantiate one prefab field at a world position. Damage is a
 * coroutine for StartCoroutine that shows a fading, rising, shrinking GUIText label.
 */
using UnityEngine;
using System.Collections;

public class VisualEffects : MonoBehaviour {

    public GameObject explosion;
    public GameObject spark;
    public GameObject damage;
    public GameObject shield;
    public GameObject parry;
    public GameObject blood;
    public GameObject slash;
    public GameObject redSlash;


    public static VisualEffects Instance;

    void Awake()
    {
        Instance = this;
    }

    public void DeathEffect(Vector3 position)
    {
        // Scales the prefab asset itself up to spawn a 6x clone. Afterwards it is left at 3x
        // whatever its original scale was.
        explosion.transform.localScale = new Vector3(6, 6, 1);
        Instantiate(explosion, position, Quaternion.identity);
        explosion.transform.localScale = new Vector3(3, 3, 1);
    }

    public void SparkEffect(Vector3 position)
    {
        Instantiate(spark, position, Quaternion.identity);
    }

    public void ShieldEffect(Vector3 position)
    {
        Instantiate(shield, position, Quaternion.identity);
    }

    public void ParryEffect(Vector3 position)
    {
        Instantiate(parry, position, Quaternion.identity);
    }

    public void BloodEffect(Vector3 position)
    {
        float random_x = Random.Range(-0.5f, 0.5f);
        float random_y = Random.Range(-0.5f, 0.5f);
        Instantiate(blood, new Vector3(position.x + random_x, position.y + random_y, position.z), Quaternion.identity);
    }

    public void SlashEffect(Vector3 position)
    {
        Instantiate(slash, position, Quaternion.identity);
    }

    public void redSlashEffect(Vector3 position)
    {
        Instantiate(redSlash, position, Quaternion.identity);
    }

    public IEnumerator Damage(Vector3 target, string dmg, Color color)
    {
        if (dmg == "Backstab!")
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (dmg == "Critical!")
        {
            yield return new WaitForSeconds(0.05f);
        }

        // A GUIText is positioned in 0..1 screen fractions, so pixels are divided by screen size;
        // for example, (640, 360) on 1280x720 becomes (0.5, 0.5).
        Vector3 pos = Camera.main.WorldToScreenPoint(target);
        pos.x = pos.x / Screen.width;
        pos.y = pos.y / Screen.height;
        GameObject damageInstance = Instantiate(damage, pos, Quaternion.identity) as GameObject;
        damageInstance.GetComponent<GUIText>().color = new Color(color.r, color.g, color.b, 1);
        // fontSize is an int, so shrinking runs on a float copy at 50 points per second. At 1280
        // wide the font goes from 128 to about 78.
        damageInstance.GetComponent<GUIText>().fontSize = Screen.width / 10;
        float size = damageInstance.GetComponent<GUIText>().fontSize;

        damageInstance.GetComponent<GUIText>().text = dmg;
        float i = 1.0f;

        while (i >= 0.0f)
        {
            // Alpha falls 1 per second, so the loop lasts about one second. The 0.005 rise is
            // applied per frame.
            i -= Time.deltaTime * 1;
            damageInstance.GetComponent<GUIText>().color = new Color(color.r, color.g, color.b, i);
            damageInstance.transform.position = new Vector3(damageInstance.transform.position.x, damageInstance.transform.position.y + 0.005f,
                damageInstance.transform.position.z);

            size -= Time.deltaTime * 50;
            damageInstance.GetComponent<GUIText>().fontSize = Mathf.FloorToInt(size);
            yield return null;
        }

        Destroy(damageInstance, 0);
        // This wait only delays the end of the coroutine for a caller that yields on it.
        yield return new WaitForSeconds(0.3f);
    }
}
