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

	public static void Start(string facebookAccount = null, string playFabTitle = null)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt"));
		Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", facebookAccount);
		Environment.SetEnvironmentVariable("PLAYFAB_TITLE", playFabTitle);
		Engine.Reset();
		PlayerPrefs.DeleteAll();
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

	public static T Find<T>(string name) where T : Component =>
		Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>().First(c => c.name == name);

	/// <summary>From the menu through New Game and the map walk into level 1.</summary>
	public static void NewGame()
	{
		Do("click New Game", "wait 2", "click Start", "wait 0.1");
	}
}
