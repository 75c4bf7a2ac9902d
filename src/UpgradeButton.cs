/*
 * Completes a purchase: while the stored level is below its limit, it adds one level and deducts
 * the cost. Otherwise it plays the error sound. Either way, it passes the level before the
 * purchase to CheckMax.
 */
using UnityEngine;

public class UpgradeButton : Buttonable
{ 
	public override void performPurchase ()
	{	
		int level = 0;
		int limit = FindLimit (upgradeType);

		level = PlayerPrefs.GetInt (upgradeType);
		
		if (level < limit) {
			
			PlayerPrefs.SetInt (upgradeType, level + 1);
			UpgradeSoundHelper.Instance.Purchase ();
			
			// Re-reads the balance, since the stored value is the one deducted from and saved.
			availableCredits = PlayerPrefs.GetInt ("credits");
			availableCredits -= cost;
			PlayerPrefs.SetInt ("credits", availableCredits);
		} else {
			UpgradeSoundHelper.Instance.Error ();
		}
		
		CheckMax (level, limit);
	}
}
