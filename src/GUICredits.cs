/*
 * Counts a GUIText up from 1 to creds, one step every 0.1 seconds, with group separators and a
 * trailing "c".
 */
using UnityEngine;
using System.Collections;

public class GUICredits : MonoBehaviour
{


	public IEnumerator UpdateCredits (int creds)
	{
		int i = 0;
		while (i < creds) {
			yield return new WaitForSeconds(.1f);
			guiText.text = (i + 1).ToString ("n0") + "c";
			i ++;
		}
	}

}
