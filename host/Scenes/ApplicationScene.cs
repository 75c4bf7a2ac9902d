using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

// The first scene: Initialize (this build is the free version, so proVersion stays false) and the objects kept
// across scenes.
public static class ApplicationScene
{
	public static void Build()
	{
		SceneKit.Obj("Initialize").AddComponent<Initialize>().proVersion = false;

		GameObject sounds = SceneKit.Obj("Sounds");
		sounds.AddComponent<AudioSource>();
		MainSoundEffectsHelper helper = sounds.AddComponent<MainSoundEffectsHelper>();
		// Each music field holds the clip named after it: bgm_mellow_s plays "bgm_mellow".
		foreach (FieldInfo field in typeof(MainSoundEffectsHelper).GetFields())
			if (field.FieldType == typeof(AudioClip))
				field.SetValue(helper, Resources.Load<AudioClip>("Music/" + Regex.Replace(field.Name, "(_s|Sound)$", string.Empty)));

		SceneKit.Obj("CombatStateManager").AddComponent<CombatStateManager>();
		SceneKit.Obj("DialogueManager").AddComponent<DialogueManager>();
		SceneKit.Obj("SaveManager").AddComponent<SaveManager>();
	}
}
