/*
 * Forwards a click on the label to the linked UpgradeButton, so the text buys just like the
 * button.
 */
using UnityEngine;

public class UpgradeButtonText : MonoBehaviour
{

	public UpgradeButton template;

	public void OnMouseDown ()
	{
		template.PurchaseAction ();
	}
}
