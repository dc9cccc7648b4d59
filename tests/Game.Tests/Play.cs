using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host from a known state and drives it with the host's commands.
/// </summary>
static class Play
{
	public static StringWriter Log;

	/// <summary>A fresh start of the game; a saved level (with a save date) makes a saved game to continue.</summary>
	public static void Start(string facebookAccount = null, string savedLevel = null)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt"));
		Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", facebookAccount);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		if(savedLevel != null)
		{
			PlayerPrefs.SetString("level", savedLevel);
			PlayerPrefs.SetString("savedAt", "2026-12-01 10:00");
		}
		FB.Reset();
		PlayFab.Internal.Title.Reset();
		PlayFabDataStore.isLoggedInToPlayFab = false;
		PlayFabDataStore.Catalog = null;
		PlayFabDataStore.Store = null;
		FacebookHandler.isConnectedToFacebook = false;
		FacebookHandler.fullName = FacebookHandler.email = FacebookHandler.currAccessToken = string.Empty;
		FacebookHandler.profilePic = null;
		UnityEngine.Random.InitState(7);
		Console.SetOut(Log = new StringWriter());
		Program.Start();
	}

	public static void Do(params string[] commands)
	{
		foreach(string c in commands) Program.Execute(c);
	}

	/// <summary>What the show command prints now.</summary>
	public static string Screen()
	{
		int from = Log.GetStringBuilder().Length;
		Do("show");
		return Log.ToString().Substring(from);
	}

	/// <summary>The component on the object of that name, an active one first.</summary>
	public static T Find<T>(string name) where T : Component =>
		Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>().Where(c => c.name == name).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).First();

	public static bool Shown(string name) => GameObject.Find(name) != null;

	public static int Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

	public static Enemy[] Enemies() =>
		Resources.FindObjectsOfTypeAll(typeof(Enemy)).Cast<Enemy>().Where(e => e.gameObject.activeInHierarchy).ToArray();

	/// <summary>Kills every living enemy of the current wave, as enough damage does.</summary>
	public static void KillWave()
	{
		foreach(Enemy e in Enemies()) e.GetHit(100);
		Do("wait 0.05");
	}

	/// <summary>Takes an instance of the prefab from the pool and sets it at a place, as the game does.</summary>
	public static GameObject Spawn(GameObject prefab, float x, float y)
	{
		GameObject g = ObjectPool.current.GetObject(prefab);
		g.transform.position = new Vector3(x, y, 0);
		g.SetActive(true);
		return g;
	}

	public static GameObject Pickup(string name) =>
		PickupsManager.current.pickups.SelectMany(p => p.pickup).Concat(PickupsManager.current.shardsPrefabs).First(g => g != null && g.name == name);

	public static int Count(string name) =>
		Resources.FindObjectsOfTypeAll(typeof(GameObject)).Cast<GameObject>().Count(g => g.activeInHierarchy && g.name == name);

	public static string Pref(string key) => PlayerPrefs.GetString(key, "-");

	public static SaveLoadController Saves => SaveLoadController.current;

	/// <summary>From the menu through New Game and the map walk into level 1.</summary>
	public static void NewGame()
	{
		Do("click New Game", "wait 2", "click Start", "wait 0.1");
	}
}
