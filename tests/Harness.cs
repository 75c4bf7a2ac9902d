using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh host for each test: prefs in memory, a fixed random seed, the game started on the Main Menu.
public static class Harness
{
	public static GameHost Start(int seed = 1)
	{
		UnityEngine.Random.seed = seed;
		GameHost host = new GameHost(null);
		host.Start();
		return host;
	}
}
