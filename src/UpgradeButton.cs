using UnityEngine;

public class UpgradeButton : Buttonable
{ 
	public override void performPurchase ()
	{	
		int ap = 0;
		int limit = FindLimit (upgradeType);

		ap = PlayerPrefs.GetInt (upgradeType);
		
		// The level rises only below the limit; credits are taken only when the level rises.
		if (ap < limit) {
			
			PlayerPrefs.SetInt (upgradeType, ap + 1);
			UpgradeSoundHelper.Instance.Purchase ();
			
			availableCredits = PlayerPrefs.GetInt ("credits");
			availableCredits -= cost;
			PlayerPrefs.SetInt ("credits", availableCredits);
		} else {
			UpgradeSoundHelper.Instance.Error ();
		}
		
		// Passes the level from before this purchase.
		CheckMax (ap, limit);
	}
}
