/*
 * Keeps one audio object alive across scene loads and plays two kinds of sound. Short effects load
 * by name from Resources/Sounds and play as one-shot clips at this object's position unless
 * Options_SFX is "Off". Music and ambient loops come from inspector fields and go to this object's
 * own AudioSource unless Options_Music is "Off"; the fade coroutines ramp that same source over
 * about a second.
 */
using UnityEngine;
using System.Collections;

public class MainSoundEffectsHelper : MonoBehaviour {

	public static MainSoundEffectsHelper Instance;

	//music
	public AudioClip bgm_mellow_s;
	public AudioClip bgm_mellow2_s;
	public AudioClip bgm_battle1_s;
	public AudioClip bgm_battle2_s;
	public AudioClip bgm_battle3_s;
	public AudioClip bgm_peace1_s;
	public AudioClip bgm_peace2_s;
	public AudioClip bgm_dark_s;
	public AudioClip bgm_sad_s;

	//env sounds
	public AudioClip env_forest_s;
	public AudioClip env_night_s;
	public AudioClip env_rain_s;
	public AudioClip env_water_s;
	public AudioClip env_cave_s;
	public AudioClip env_fire_s;
	public AudioClip env_morning_s;


	//Songs Released in Pixel Folk-Folk RPG:
	public AudioClip p3music4Sound;

	/// <summary>
	/// DontDestroyOnLoad runs first, but a later duplicate destroys itself before claiming
	/// Instance, so the first survivor stays the singleton.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad (transform.gameObject);
		if (Instance != null) {
			Debug.Log("multiple instances of soundEffects");
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	



	//GENERAL METHODS ///

	public void playSound(string soundFile){
		if (PlayerPrefs.GetString ("Options_SFX") == "Off") {
			return;
		}
		// The clip is loaded by path on each call, e.g. "beep-glitchy" resolves to
		// Sounds/beep-glitchy.
		AudioClip soundEffect = Resources.Load("Sounds/" + soundFile, typeof(AudioClip)) as AudioClip;
		MakeSound(soundEffect);
	}

	public void playSoundWithPitch(string soundFile){
		AudioClip soundEffect = Resources.Load("Sounds/" + soundFile, typeof(AudioClip)) as AudioClip;
		// Pitch is set on the shared music source and MakeMusic never resets it, so it stays 0.3
		// for whatever this source plays next.
		audio.pitch = 0.3f;
		audio.PlayOneShot(soundEffect);
	}

	// SOUNDS /////
	private void beep() {
		playSound ("beep-glitchy");
	}

	private void beep2() {
		playSound ("knife_sheath5");
	}

	//ENVIRENMENT SOUNDS //////
	void env_rain(){
		MakeMusic(env_rain_s);
	}

	void env_cave(){
		MakeMusic(env_cave_s);
	}

	void env_fire(){
		MakeMusic(env_fire_s);
	}
	
	void env_night()	{
		MakeMusic(env_night_s);
	}
	
	void env_morning()	{
		MakeMusic(env_morning_s);
	}
	
	void env_forest()	{
		MakeMusic(env_forest_s);
	}
	
	void env_water()	{
		MakeMusic(env_water_s);
	}
	
	//BGM ////
	void bgm_sad() {
		MakeMusic (bgm_sad_s);
	}
	
	void bgm_mellow() {
		MakeMusic (bgm_mellow_s);
	}

	void bgm_mellow2() {
		MakeMusic (bgm_mellow2_s);
	}
	
	void bgm_battle1() {
		MakeMusic (bgm_battle1_s);
	}
	
	void bgm_battle2() {
		MakeMusic (bgm_battle2_s);
	}
	
	void bgm_battle3() {
		MakeMusic (bgm_battle3_s);
	}
	
	void bgm_peace1() {
		MakeMusic (bgm_peace1_s);
	}
	
	void bgm_peace2() {
		MakeMusic (bgm_peace2_s);
	}
	
	void bgm_dark() {
		MakeMusic (bgm_dark_s);
	}

	void p3music4(){
		MakeMusic (p3music4Sound);
	}

	public void nomusic() {
		audio.Stop ();
	}

	public void nosounds() {
		// PlayClipAtPoint spawns a temporary object named "One shot audio"; Find returns a single
		// match, so one such clip is removed per call.
		Destroy (GameObject.Find ("One shot audio"));
	}
	
	private void fadeout() {
		StartCoroutine ("fadeOut");
	}

	private void fadein() {
		StartCoroutine ("fadeIn");
	}

	private void MakeSound(AudioClip audioclip){
		AudioSource.PlayClipAtPoint(audioclip, this.transform.position);
	}

	private void MakeMusic(AudioClip audioclip){
		if (PlayerPrefs.GetString ("Options_Music") == "Off") {
			return;
		}

		// Stopping first and forcing volume to 1 restarts cleanly even after fadeOut left the
		// source near silent.
		audio.Stop ();
		audio.volume = 1;
		audio.clip = audioclip;
		audio.Play ();
	}


	//FADE ///
	IEnumerator fadeOut(){
		float volume = 1;
		// Volume falls by frame time; at 60 fps each step is about 0.017, so roughly 60 frames.
		while (volume >= 0) {
			volume -= Time.deltaTime;
			audio.volume = volume;
			yield return null;
		}
	}

	IEnumerator fadeIn(){
		audio.Play ();
		float volume = 0;
		while (volume <= 1) {
			volume += Time.deltaTime;
			audio.volume = volume;
			yield return null;
		}
	}
}
