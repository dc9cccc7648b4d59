/*
 * Drives a fresh game through the Play helpers to check how pickups change the player's weapon,
 * score, shards and ring charges, and how the drop tables weight what enemies leave. Each test
 * calls Play.Start and then Play.NewGame, so no state carries over from an earlier test; the
 * assembly disables parallel runs. A pickup is taken by spawning a pooled prefab on the player and
 * waiting one short step. Results are read from game singletons, PlayerPrefs or the text the show
 * command prints.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests
{
	/// <summary>
	/// Read on each use, so a pickup spawned after the player moves still lands on them.
	/// </summary>
	static Vector3 PlayerAt => Player.current.transform.position;

	static GameObject PickUp(string name)
	{
		// Play.Pickup searches the weighted drop table's prefabs and then the shard prefabs by
		// name; Spawn activates a pooled instance at the player's current x and y.
		GameObject g = Play.Spawn(Play.Pickup(name), PlayerAt.x, PlayerAt.y);
		// One 0.05 s wait lets the overlap register before the caller asserts on the outcome.
		Play.Do("wait 0.05");
		return g;
	}

	[Fact]
	public void J19_Pickups()
	{
		Play.Start();
		Play.NewGame();
		PickUp("Laser Pickup");
		// A first laser pickup switches the weapon and starts it at level 0 rather than raising a
		// level.
		Assert.Equal((WeaponsDB.weaponTypes.Laser, 0), (Player.current.weapon.weaponType, Player.current.weaponLevel));
		Assert.True(Play.Shown("Laser Tip"));
		Assert.Equal(1, PlayerPrefs.GetInt("Sugarpedia Laser"));
		Assert.Equal(50, Manager.current.score);
		Play.Do("click Close Laser Tip");
		// A second pickup of the same weapon raises the level from 0 to 1, and the tip already
		// seen does not show again.
		PickUp("Laser Pickup");
		Assert.Equal(1, Player.current.weaponLevel);
		Assert.False(Play.Shown("Laser Tip"));
		PickUp("Shard");
		Assert.Contains("Shards: 1", Play.Screen());

		// Spawned at x 3, away from the player, so it stays uncollected and can be watched
		// falling.
		Rigidbody2D falling = Play.Spawn(Play.Pickup("Cannon Pickup"), 3, 0).GetComponent<Rigidbody2D>();
		Play.Do("wait 0.05");
		// Expects a steady fall of one unit per second, compared to three decimal places.
		Assert.Equal(-1f, falling.velocity.y, 3);
		Play.Do("click Pause");
		// While paused, the body is expected to turn kinematic and keep this height through a full
		// second of waiting; resuming brings back the same fall speed.
		float y = falling.transform.position.y;
		Play.Do("wait 1");
		Assert.True(falling.isKinematic);
		Assert.Equal(y, falling.transform.position.y);
		Play.Do("click Resume", "wait 0.05");
		Assert.Equal(-1f, falling.velocity.y, 3);

		// Strength 3 comes before these pickups so the weapon can reach level 3; the expected end
		// state is a cannon at level 3.
		Player.current.Stats[Player.stats.Strength] = 3;
		PickUp("Laser Pickup");
		PickUp("Laser Pickup");
		PickUp("Cannon Pickup");
		Play.Do("click Close Cannon Tip");
		Assert.Equal((WeaponsDB.weaponTypes.Cannon, 3), (Player.current.weapon.weaponType, Player.current.weaponLevel));
		// A touch at screen point (640, 198) fires, and after 0.2 s two cannon balls are expected
		// to be active.
		Play.Do("touch 640 198", "wait 0.2");
		Assert.Equal(2, Play.Count("Cannon Ball(Clone)"));
	}

	[Fact]
	public void WeaponUpgradeGating()
	{
		Play.Start();
		Play.NewGame();
		// Three pickups of one weapon take the level through 0, 1 and 2, and it stops there
		// without the stat.
		for(int i = 0; i < 3; i++) Player.current.WeaponPickup(WeaponsDB.weaponTypes.Minigun);
		Assert.Equal(2, Player.current.weaponLevel);
		// Agility 3 allows one more level: the next two pickups reach 3, not 4, and the screen
		// shows that level one-based as 4.
		Player.current.Stats[Player.stats.Agility] = 3;
		Player.current.WeaponPickup(WeaponsDB.weaponTypes.Minigun);
		Player.current.WeaponPickup(WeaponsDB.weaponTypes.Minigun);
		Assert.Equal(3, Player.current.weaponLevel);
		Assert.Contains("Weapon Level: 4", Play.Screen());
	}

	[Fact]
	public void ShardCharges()
	{
		Play.Start();
		Play.NewGame();
		// 49 shards keep the starting 2 charges; 3 more take the total to 52, which is expected to
		// reset the counter to 0 and add a third charge.
		Player.current.ShardPickup(49);
		Assert.Equal((49, 2), (Player.current.shardsCounter, Player.current.RingSuperPowerCharges));
		Player.current.ShardPickup(3);
		Assert.Equal((0, 3), (Player.current.shardsCounter, Player.current.RingSuperPowerCharges));
		Assert.Contains("[Ring Super Power: 3]", Play.Screen());
		// Looks at every AudioSource, active or not, for one holding the ring charge clip.
		Assert.Contains(Resources.FindObjectsOfTypeAll(typeof(AudioSource)).Cast<AudioSource>(), a => a.clip != null && a.clip.name == "ring charge");
	}

	[Fact]
	public void WeightedDropsAndShards()
	{
		Play.Start();
		Play.NewGame();
		PickupsManager drops = PickupsManager.current;
		// After each wait the manager has recomputed its weights: at 1 HP the table reads None 30,
		// Minigun 5, Laser 3, Health 6; after a minigun pickup at 3 HP, None falls to 10 and
		// Health to 2.
		Player.current.currentHP = 1;
		Play.Do("wait 0.05");
		float Weight(string name) => drops.pickups.Find(p => p.name == name).wieght;
		Assert.Equal((30f, 5f, 3f, 6f), (Weight("None"), Weight("Minigun"), Weight("Laser"), Weight("Health")));
		Player.current.WeaponPickup(WeaponsDB.weaponTypes.Minigun);
		Player.current.currentHP = 3;
		Play.Do("wait 0.05");
		Assert.Equal((10f, 2f), (Weight("None"), Weight("Health")));

		// With the weights as they stand, GetDrop(true) is expected to return null.
		Assert.Null(drops.GetDrop(true));
		// With every weight zeroed except Laser's, the pick is forced, so the only weighted
		// entry's prefab, Laser Pickup, comes back.
		drops.pickups.ForEach(p => p.wieght = 0);
		drops.pickups.Find(p => p.name == "Laser").wieght = 1;
		Assert.Equal("Laser Pickup", drops.GetDrop(false).name);
		drops.pickups.Find(p => p.name == "Laser").wieght = 0;
		// The None entry yields no prefab, so when it alone has weight the drop is null.
		drops.pickups.Find(p => p.name == "None").wieght = 1;
		Assert.Null(drops.GetDrop(false));

		// Only the entry with amount 3 keeps weight, so a false call yields three shards; a true
		// call still yields none, and with all weights zero the list is empty too.
		drops.shardsWieghtedList.ForEach(s => s.wieght = s.amount == 3 ? 1 : 0);
		Assert.Equal(3, drops.GetShardsDrop(false).Count);
		Assert.Empty(drops.GetShardsDrop(true));
		drops.shardsWieghtedList.ForEach(s => s.wieght = 0);
		Assert.Empty(drops.GetShardsDrop(false));
	}

	[Fact]
	public void J20_RingSuperPower()
	{
		Play.Start();
		Play.NewGame();
		// The first use, with enemies on screen, clears them all and leaves 1 of the 2 starting
		// charges; the second use reaches 0 and hides the button.
		Play.Do("click Ring Super Power");
		Assert.Empty(Play.Enemies());
		Assert.Contains("[Ring Super Power: 1]", Play.Screen());
		Play.Do("click Ring Super Power");
		Assert.Equal(0, Player.current.RingSuperPowerCharges);
		Assert.False(Play.Shown("Ring Super Power"));
	}

	[Fact]
	public void J21_WavesAndVictory()
	{
		Play.Start();
		Play.NewGame();
		AudioSource music = Play.Find<AudioSource>("Background Music");
		Assert.Equal("level music", music.clip.name);
		// Clearing wave 0 starts a countdown that reads 4 at once and 3 a second later; by 3.1 s
		// in total wave 1 has begun, the timer is hidden and the music has switched.
		Play.KillWave();
		Assert.Contains("Next Wave: Wave 1 is incoming in: 4", Play.Screen());
		Play.Do("wait 1");
		Assert.Contains("Next Wave: Wave 1 is incoming in: 3", Play.Screen());
		Play.Do("wait 2.1");
		Assert.Equal(1, Emitter.current.currentWave);
		Assert.False(Play.Shown("Wave Timer"));
		Assert.Equal("boss music", music.clip.name);

		// Clearing level 1's last wave starts the fireworks and one victory sound and stops the
		// level music; the header appears after the 4 s wait.
		Play.KillWave();
		Play.Do("wait 0.1");
		Assert.True(Play.Find<ParticleSystem>("Victory Fireworks").isPlaying);
		Assert.Equal(1, Resources.FindObjectsOfTypeAll(typeof(AudioSource)).Cast<AudioSource>().Count(a => a.clip != null && a.clip.name == "victory"));
		Assert.False(music.isPlaying);
		Play.Do("wait 4");
		Assert.Contains("Victory Header: Level 1 Cleared!", Play.Screen());
		// Next Level returns to the map and saves level 2 at wave 0, both as the target level
		// integer and as the saved strings.
		Play.Do("click Next Level");
		Assert.Equal(Scenes.Map, Play.Scene);
		Assert.Equal(2, PlayerPrefs.GetInt(Play.Saves.toLevelKeyName));
		Assert.Equal(("2", "0"), (Play.Pref(Play.Saves.saveLevelKeyName), Play.Pref(Play.Saves.saveWaveNumberKeyName)));
	}

	[Fact]
	public void ClearedLevelContinuesAtTheNextLevel()
	{
		Play.Start();
		Play.NewGame();
		// The same clearing sequence as the test above; the menu's continue info then points to
		// level 2, wave 0, and Continue loads build index 2 at wave 0.
		Play.KillWave();
		Play.Do("wait 3.1");
		Play.KillWave();
		Play.Do("wait 4.1", "click Main Menu", "wait 0.1");
		Assert.Contains("Continue Info: Level: 2 Wave: 0", Play.Screen());
		Play.Do("click Continue", "wait 2", "click Start", "wait 0.1");
		Assert.Equal((2, 0), (Play.Scene, Emitter.current.currentWave));
	}

	[Fact]
	public void J22_PauseAndMainMenu()
	{
		Play.Start();
		Play.NewGame();
		// Touch and release fire one player bullet, whose position is taken during the pause to
		// check that it freezes and then moves upward once resumed.
		Play.Do("touch 640 198", "release");
		Transform bullet = Play.Find<Bullet>("Player Bullet(Clone)").transform;
		Play.Do("click Pause");
		Assert.False(PauseManager.current.isPlaying);
		Assert.Equal(0, Time.timeScale);
		Assert.True(Play.Shown("Pause Menu"));
		Vector3 at = bullet.position;
		Play.Do("wait 1");
		Assert.Equal(at, bullet.position);
		Play.Do("click Resume", "wait 0.1");
		Assert.True(bullet.position.y > at.y);

		Manager.current.score = 300;
		// Exit Without Saving leaves the saved score at 0 but still records 300 as the high score;
		// Save And Exit then stores 200 while the high score stays 300.
		Play.Do("wait 0.05", "click Pause", "click Exit Without Saving", "wait 0.1");
		Assert.Equal(Scenes.MainMenu, Play.Scene);
		Assert.Equal(("0", "300"), (Play.Pref(Play.Saves.saveScoreKeyName), Play.Pref(Play.Saves.saveHighScore)));

		Play.NewGame();
		Manager.current.score = 200;
		Play.Do("click Pause", "click Save And Exit", "wait 0.1");
		Assert.Equal(("200", "300"), (Play.Pref(Play.Saves.saveScoreKeyName), Play.Pref(Play.Saves.saveHighScore)));
	}
}
