/*
 * Drives the menu, map and level flow through the Play helper: each test begins with Play.Start,
 * sends scripted clicks and waits with Play.Do or calls controllers directly, then checks screen
 * text, PlayerPrefs keys, the scene and the log. A scene is checked only after a wait, because a
 * scene load takes effect at the end of a frame.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void J1_MainMenuSummary()
	{
		Play.Start();
		Assert.Contains("[Continue] (disabled)", Play.Screen());
		Assert.Contains("Continue Info: You currently have no saved game", Play.Screen());

		Play.NewGame();
		Play.Do("click Pause", "click Save And Exit", "wait 0.1");
		string screen = Play.Screen();
		// A save made after a new game, with no wave cleared, reads Level 1 Wave 0. The time is
		// taken back from the saved date key, so the expected line matches whatever time was
		// stored.
		Assert.Contains("Continue Info: Level: 1 Wave: 0 Saved at: " + Play.Pref(Play.Saves.savedateTimeLocalSave), screen);
		Assert.DoesNotContain("[Continue] (disabled)", screen);
	}

	[Fact]
	public void J2_NewGame()
	{
		Play.Start();
		// This is called directly, with no wait, so the state set before the scene change can
		// still be read. A default of -1 tells a missing key apart from a stored 0.
		MainMenuController.current.OnClickNewGame();
		Assert.True(MainMenuController.current.loadingPanel.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt(SaveLoadController.saveIsLoadingPlayer, -1));
		Assert.Equal(0, PlayerPrefs.GetInt(SaveLoadController.saveIsLoadingEmitter, -1));
		Assert.Equal(0, PlayerPrefs.GetInt(SaveLoadController.saveIsLoadingManager, -1));
		Assert.Equal(1, PlayerPrefs.GetInt(Play.Saves.toLevelKeyName));
		Play.Do("wait 0.1");
		Assert.Equal(Scenes.Map, Play.Scene);
	}

	[Fact]
	public void J3_ContinueRestoresTheSave()
	{
		Play.Start();
		Play.NewGame();
		// The first wave is cleared and time passes, so the save made below is expected to restore
		// wave 1.
		Play.KillWave();
		Play.Do("wait 3.2");
		Player.current.WeaponPickup(WeaponsDB.weaponTypes.Laser);
		Player.current.currentHP = 2;
		Player.current.RingSuperPowerCharges = 1;
		Player.current.ShardPickup(7);
		Manager.current.score = 700;
		Play.Do("click Pause", "click Save And Exit", "wait 0.1", "click Continue");
		// Continue marks the player to be loaded from the save, where a new game stores 0.
		Assert.Equal(1, PlayerPrefs.GetInt(SaveLoadController.saveIsLoadingPlayer));
		Assert.Equal(1, PlayerPrefs.GetInt(Play.Saves.toLevelKeyName));

		Play.Do("wait 2", "click Start", "wait 0.1");
		Assert.Equal(1, Play.Scene);
		Assert.Equal(700, Manager.current.score);
		Assert.Equal(1, Emitter.current.currentWave);
		Assert.Equal(WeaponsDB.weaponTypes.Laser, Player.current.weapon.weaponType);
		// Current HP 2 out of a maximum of 3 is restored, and the screen shows it as Lives: 2.
		Assert.Equal((2, 3, 1, 7), (Player.current.currentHP, Player.current.hp, Player.current.RingSuperPowerCharges, Player.current.shardsCounter));
		Assert.Contains("Lives: 2", Play.Screen());
	}

	[Fact]
	public void J4_LoadLevelKeepsItsBounds()
	{
		Play.Start();
		Play.Do("click Level Up", "click Level Down");
		Assert.Contains("Load Level Display: 1", Play.Screen());

		PlayerPrefs.SetString(Play.Saves.saveHighestLevel, "2");
		// With the highest level set to 2, two Level Up clicks stop at 2, so the selector cannot
		// go past the highest saved level.
		Play.Do("click Level Up", "click Level Up");
		Assert.Contains("Load Level Display: 2", Play.Screen());

		// A stored score of 900 does not carry into a loaded level: the manager flag is 0 and the
		// score starts at 0.
		PlayerPrefs.SetString(Play.Saves.saveScoreKeyName, "900");
		Play.Do("click Load Level");
		Assert.Equal(0, PlayerPrefs.GetInt(SaveLoadController.saveIsLoadingManager, -1));
		Play.Do("wait 2", "click Start", "wait 0.1");
		Assert.Equal(2, Play.Scene);
		Assert.Equal(0, Manager.current.score);
	}

	[Fact]
	public void J10_MenuExtras()
	{
		Play.Start();
		Play.Do("click Sugar Crush", "click Ixdedor Logo", "click ZensaTia Logo");
		Assert.Contains("OpenURL: http://www.candy-brand.example/", Play.Log.ToString());
		Assert.Contains("OpenURL: https://play.google.com/store/search?q=zensatia&hl=en", Play.Log.ToString());
		// Each of the three clicks plays the click clip at a point; no time has passed yet and all
		// three one-shot objects still exist.
		Assert.Equal("click", Play.Find<AudioSource>("One shot audio").clip.name);
		Assert.Equal(3, Play.Count("One shot audio"));

		Play.Do("click Test Level", "wait 0.1");
		Assert.Equal(Scenes.TestLevel, Play.Scene);
		Manager.current.MailZensaTia();
		Assert.Contains("OpenURL: mailto:developer@studio.example", Play.Log.ToString());

		Play.Do("click Pause", "click Exit Without Saving");
		Play.Do("wait 0.1");
		// Quit on the main menu makes Program.Execute return false; the stub's Application.Quit
		// sets Engine.QuitRequested.
		Assert.False(Program.Execute("click Quit"));
	}

	[Fact]
	public void J11_MapWalk()
	{
		Play.Start();
		Play.Do("click New Game", "wait 0.1");
		// The Start button appears only after the map walk has run for about two seconds.
		Assert.False(Play.Shown("Start"));
		Play.Do("wait 2");
		Assert.True(Play.Shown("Start"));
		Assert.True(Vector3.Distance(new Vector3(0, 0, 0), GameObject.Find("Ixdedor").transform.position) < 0.5f);
		Play.Do("click Back", "wait 0.1");
		Assert.Equal(Scenes.MainMenu, Play.Scene);

		// After the last level the map has no waypoints for the next one: back to the menu.
		Play.Start(savedLevel: "3");
		Play.Do("click Continue");
		Assert.Equal(Scenes.Map, Play.Scene);
		Play.Do("wait 0.1");
		Assert.Equal(Scenes.MainMenu, Play.Scene);

		// A level with a single waypoint: the walk is over where it starts.
		Play.Start();
		Play.Do("click New Game");
		Transform level = GameObject.Find("Level 1").transform;
		level.Find("Waypoint 1").tag = level.Find("Waypoint 2").tag = "Untagged";
		// One frame is enough for Start to show, and the log must show no out-of-range error from
		// the shorter path.
		Play.Do("wait 0.1");
		Assert.True(Play.Shown("Start"));
		Assert.DoesNotContain("ArgumentOutOfRange", Play.Log.ToString());
	}
}
