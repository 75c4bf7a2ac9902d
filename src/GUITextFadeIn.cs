/*
 * Fades a GUIText in each time it is enabled: OnEnable zeroes its alpha, then each frame adds
 * twice the frame time until alpha passes 1.
 */
using UnityEngine;

public class GUITextFadeIn : MonoBehaviour
{
	

	void Start ()
	{

	}

	void Update ()
	{

		fadeEffect ();

	}

	void OnEnable ()
	{
		guiText.color = new Color (guiText.color.r, guiText.color.g, guiText.color.b, 0);
	}

	void fadeEffect ()
	{		
		if (guiText.color.a <= 1) {
			guiText.color = new Color (guiText.color.r, guiText.color.g, guiText.color.b, guiText.color.a + (Time.deltaTime * 2));
		}
		
	}
}
