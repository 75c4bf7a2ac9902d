/*
 * A title that starts fully transparent in dark red. Its alpha rises by 0.012 per fixed step,
 * reaching full in about 84 steps.
 */
using UnityEngine;

public class TitleFade : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		guiText.color = new Color (0.7f, 0, 0, 0);
	}

	void FixedUpdate ()
	{
		fadeEffect ();
	}

	void fadeEffect ()
	{		
		if (guiText.color.a <= 1) {
			guiText.color = new Color (0.7f, 0, 0, guiText.color.a + .012f);
		}
		
	}
}
