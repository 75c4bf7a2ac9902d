/*
 * Plays the upgrade screen's sounds through a static Instance set in Awake. If another instance
 * already exists, it logs an error, but the newest one still takes over. Each clip plays at this
 * object's position at full volume.
 */
using UnityEngine;

public class UpgradeSoundHelper : MonoBehaviour {
	public static UpgradeSoundHelper Instance;
	
	public AudioClip purchase;
	public AudioClip error;
	public AudioClip beep;
	
	void Awake() {
		// Register the singleton
		if (Instance != null) 
		{
			Debug.LogError("Multiple instances of SoundEffectsHelper!");
		}
		
		Instance = this;
	}


	
	public void Purchase() {
		AudioSource.PlayClipAtPoint(purchase, transform.position, 1f);
	}
	
	public void Error() {
		AudioSource.PlayClipAtPoint(error, transform.position, 1f);

	}
	
	public void Beep() {
		AudioSource.PlayClipAtPoint(beep, transform.position, 1f);
	}
	
	private void MakeSound(AudioClip originalClip) {
		
		// Uses the default volume, unlike the three public methods above.
		AudioSource.PlayClipAtPoint(originalClip, transform.position);
	}
}
