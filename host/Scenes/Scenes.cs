using System;
using System.Reflection;

// Maps a level name to the class that builds it: "Main Menu" is built by MainMenuScene.Build, "Mini_1" by
// Mini1Scene.Build. A level with no such class has no scene here.
public static class Scenes
{
	public static readonly string[] Levels = { "Application", "Main Menu", "Dialogue", "Navigation", "Battle", "Mini_1", "Upgrade" };

	static MethodInfo Method(string level, string name)
	{
		Type type = typeof(Scenes).Assembly.GetType(level.Replace(" ", string.Empty).Replace("_", string.Empty) + "Scene");
		return type == null ? null : type.GetMethod(name, BindingFlags.Public | BindingFlags.Static);
	}

	public static bool Build(string level)
	{
		MethodInfo build = Method(level, "Build");
		if (build == null) return false;
		build.Invoke(null, null);
		return true;
	}

	public static void RegisterPrefabs()
	{
		foreach (string level in Levels)
		{
			MethodInfo register = Method(level, "RegisterPrefabs");
			if (register != null) register.Invoke(null, null);
		}
	}
}
