/*
 * Plays through level start, movement and shooting, enemy behaviour, hits, scoring and game over,
 * checking each step against game singletons, PlayerPrefs and the show output. Each test restarts
 * through Play.Start. Most then enter level 1 with Play.NewGame, while the continue path seeds a
 * saved level first. Time moves only through wait commands, so positions and counts are sampled
 * after fixed waits or in polling loops that keep the lowest or nearest value seen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	static Vector3 PlayerAt => Player.current.transform.position;

	[Fact]
	public void J13_LevelStart()
	{
		// A saved level 2 and a stored score of 400 make Continue enter level 2 with that score;
		// entering writes level 2, wave 0 and the score back, and sets the highest level to 2.
		Play.Start(savedLevel: "2");
		PlayerPrefs.SetString(Play.Saves.saveScoreKeyName, "400");
		Play.Do("click Continue", "wait 2", "click Start", "wait 0.1");
		Assert.True(PauseManager.current.isPlaying);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(400, Manager.current.score);
		Assert.Equal("2", Play.Pref(Play.Saves.saveHighestLevel));
		Assert.Equal(("2", "0", "400"), (Play.Pref(Play.Saves.saveLevelKeyName), Play.Pref(Play.Saves.saveWaveNumberKeyName), Play.Pref(Play.Saves.saveScoreKeyName)));

		// A new game after leaving starts at score 0 but keeps the highest level reached.
		Play.Do("click Pause", "click Exit Without Saving", "wait 0.1", "click New Game", "wait 2", "click Start", "wait 0.1");
		Assert.Equal(0, Manager.current.score);
		Assert.Equal("2", Play.Pref(Play.Saves.saveHighestLevel));
	}

	[Fact]
	public void J14_PlayerMovesAndShoots()
	{
		Play.Start();
		Play.NewGame();
		// Holding a touch for 0.5 s with the starting weapon leaves three player bullets alive.
		Play.Do("touch 640 198", "wait 0.5");
		Assert.Equal(3, Play.Count("Player Bullet(Clone)"));
		// Dragging to pixel x 460 brings the player to about -2.5 within 0.1 s; dragging to pixel
		// 0 leaves them at -6 after 0.5 s.
		Play.Do("move 460 198", "wait 0.1");
		Assert.Equal(-2.5f, PlayerAt.x, 1);
		Play.Do("move 0 198", "wait 0.5");
		Assert.Equal(-6f, PlayerAt.x, 2);

		// A touch that starts on the Ring Super Power button does not steer, so dragging it to 900
		// leaves the player at -6.
		Play.Do("release", "touch 640 198 Ring Super Power", "move 900 198");
		Assert.Equal(-6f, PlayerAt.x, 2);

		// The 2.1 s wait lets earlier bullets clear, so the two counted after 0.2 s of holding
		// come from the minigun alone.
		Play.Do("release", "wait 2.1");
		Player.current.WeaponPickup(WeaponsDB.weaponTypes.Minigun);
		Assert.Equal(0, Play.Count("Player Bullet(Clone)"));
		Play.Do("touch 640 198", "wait 0.2");
		Assert.Equal(2, Play.Count("Player Bullet(Clone)"));
	}

	[Fact]
	public void J15_EnemyBehaviour()
	{
		Play.Start();
		Play.NewGame();
		// Three enemies by name, starting at 2, 3 and 2 HP.
		Enemy shooter = Play.Find<Enemy>("Sugar Cube"), hugger = Play.Find<Enemy>("Chocolate Cube"), homing = Play.Find<Enemy>("Soft Drink");
		Assert.Equal((2, 3, 2), (shooter.currentHP, hugger.currentHP, homing.currentHP));
		Play.Do("wait 0.5");
		// The shooter flies in: it is at height 4.5 after 0.5 s and settled at (-2, 3) after 2 s.
		Assert.Equal(4.5f, shooter.transform.position.y, 2);
		Play.Do("wait 1.5");
		Assert.Equal(new Vector3(-2, 3, 0), shooter.transform.position);

		// Samples the hugger's height every 0.1 s for 4 s, starting from 9 so any real position is
		// lower, to catch it dipping below 0.
		float lowest = 9;
		for(int i = 0; i < 40; i++)
		{
			Play.Do("wait 0.1");
			lowest = System.Math.Min(lowest, hugger.transform.position.y);
		}
		Assert.True(lowest < 0);
		Assert.True(Play.Count("Enemy Bullet(Clone)") + Play.Count("Explosion(Clone)") > 0);
		// The homing enemy's first shot position is expected to face straight down.
		Assert.Equal(-1f, homing.shotPositions[0].up.y, 2);

		// The homing enemy is held in place until the other two die.
		Assert.True(homing.GetComponent<EnemyMovement>().movementRestricted);
		shooter.GetHit(10);
		hugger.GetHit(10);
		Play.Do("wait 0.05");
		Assert.False(homing.GetComponent<EnemyMovement>().movementRestricted);
	}

	[Fact]
	public void PooledEnemyComesBackAlive()
	{
		Play.Start();
		Play.NewGame();
		// The inactive Chocolate Cube found here is the prefab handed to the pool.
		GameObject prefab = Resources.FindObjectsOfTypeAll(typeof(Enemy)).Cast<Enemy>().First(e => e.name == "Chocolate Cube" && !e.gameObject.activeInHierarchy).gameObject;
		Enemy hugger = Play.Spawn(prefab, 2, 3).GetComponent<Enemy>();
		// Polls for up to 10 s until the hugger switches to HUG movement.
		for(int i = 0; i < 100 && hugger.movementType != Enemy.MovementType.HUG; i++) Play.Do("wait 0.1");
		Assert.Equal(Enemy.MovementType.HUG, hugger.movementType);
		// Killing it returns the instance to the pool, so the next Spawn of the same prefab hands
		// back the same object; after 0.5 s it must still sit at its spawn point with movement
		// enabled.
		hugger.GetHit(100);
		Assert.Same(hugger, Play.Spawn(prefab, 2, 3).GetComponent<Enemy>());
		Play.Do("wait 0.5");
		Assert.Equal(new Vector3(2, 3, 0), hugger.transform.position);
		Assert.True(hugger.GetComponent<EnemyMovement>().enabled);

		EnemiesInPositionsController positions = EnemiesInPositionsController.current;
		// Registering the revived enemy to the first slot and cleaning out dead ones keeps it
		// there, since it is alive again.
		positions.RegisterEnemyToPosition(positions.enemiesInPositions[0].position, hugger);
		positions.CleanDeadEnemiesFromPositions();
		Assert.Same(hugger, positions.enemiesInPositions[0].enemy);
	}

	[Fact]
	public void EnemyWaypointStays()
	{
		Play.Start();
		Play.NewGame();
		Enemy homing = Play.Find<Enemy>("Soft Drink");
		// With the other two dead, the homing enemy moves; it is at (0, 2.5) after 1.2 s and still
		// there 0.5 s later.
		Play.Find<Enemy>("Sugar Cube").GetHit(10);
		Play.Find<Enemy>("Chocolate Cube").GetHit(10);
		Play.Do("wait 1.2");
		Assert.Equal(new Vector3(0, 2.5f, 0), homing.transform.position);
		Play.Do("wait 0.5");
		Assert.Equal(new Vector3(0, 2.5f, 0), homing.transform.position);

		// The next point is relative to the wave's entry point, and follows it.
		Transform entry = homing.transform.parent.Find("Entry Point");
		entry.position += new Vector3(-1, 0, 0);
		// Samples every 0.02 s for 1.2 s the distance to the moved entry point plus (1.5, -1.5); a
		// closest approach under 0.05 shows the enemy reached the shifted point.
		float nearest = 9;
		for(int i = 0; i < 60; i++)
		{
			Play.Do("wait 0.02");
			nearest = System.Math.Min(nearest, Vector3.Distance(entry.position + new Vector3(1.5f, -1.5f, 0), homing.transform.position));
		}
		Assert.True(nearest < 0.05f);
	}

	[Fact]
	public void J16_HitsAndKills()
	{
		Play.Start();
		Play.NewGame();
		Enemy homing = Play.Find<Enemy>("Soft Drink");
		// 0.65 s of fire takes the homing enemy from 2 HP to 1.
		Play.Do("touch 640 198", "wait 0.65", "release");
		Assert.Equal(1, homing.currentHP);

		// Clearing all three scores 300 and leaves at least three explosions and at least one
		// active pickup.
		Play.KillWave();
		Assert.Equal(300, Manager.current.score);
		Assert.True(Play.Count("Explosion(Clone)") >= 3);
		Assert.Contains(Resources.FindObjectsOfTypeAll(typeof(Pickup)).Cast<Pickup>(), p => p.gameObject.activeInHierarchy);
	}

	[Fact]
	public void AreaBulletsBeamsAndTheArea()
	{
		Play.Start();
		Play.NewGame();
		Enemy shooter = Play.Find<Enemy>("Sugar Cube"), hugger = Play.Find<Enemy>("Chocolate Cube");
		GameObject cannonBall = WeaponsDB.current.GetWeapon(WeaponsDB.weaponTypes.Cannon).levels[0].components[0].bullet;
		// A cannon ball spawned at (-2, 5) and pooled again at once is expected to have already
		// hit: the shooter drops from 2 to 1 HP while the hugger stays at 3.
		ObjectPool.current.PoolObject(Play.Spawn(cannonBall, -2, 5));
		Assert.Equal((1, 3), (shooter.currentHP, hugger.currentHP));

		// A laser beam at (2, 4.5) hits the hugger once within 0.02 s and is still active
		// afterwards.
		GameObject beam = Play.Spawn(WeaponsDB.current.GetWeapon(WeaponsDB.weaponTypes.Laser).levels[0].components[0].bullet, 2, 4.5f);
		Play.Do("wait 0.02");
		Assert.Equal(2, hugger.currentHP);
		Assert.True(beam.activeSelf);

		// The shooter at y 9 and a pickup at y -6.3 test the play area's edge: within 0.5 s both
		// are removed, the shooter is marked dead, and the pickup is back in the pool.
		shooter.transform.position = new Vector3(0, 9, 0);
		GameObject pickup = Play.Spawn(Play.Pickup("Meat Pickup"), 0, -6.3f);
		Play.Do("wait 0.5");
		Assert.True(shooter.isDead);
		Assert.False(shooter.gameObject.activeSelf);
		Assert.False(pickup.activeSelf);
		Assert.Same(pickup, ObjectPool.current.GetObject(Play.Pickup("Meat Pickup")));
	}

	[Fact]
	public void J17_ScoreAndMultikill()
	{
		Play.Start();
		Play.NewGame();
		// Three kills together show an X 3 multikill at 100 points each; the 200 bonus lands after
		// about a second, raising score and high score to 500 and hiding the panel.
		Play.KillWave();
		Assert.Contains("Multicrush Text: X 3 !", Play.Screen());
		Assert.Equal(300, Manager.current.score);
		Play.Do("wait 1.1");
		Assert.Equal(500, Manager.current.score);
		Assert.Equal(500, Manager.current.highScore);
		Assert.Contains("Score: 500", Play.Screen());
		Assert.False(Play.Shown("Multicrush"));
	}

	[Fact]
	public void MultikillBonusNeedsAStreak()
	{
		Play.Start();
		Play.NewGame();
		// Kills 1.1 s apart do not form a streak, so two kills give only 200; a pickup's 50 points
		// adds no bonus either.
		Play.Find<Enemy>("Sugar Cube").GetHit(10);
		Play.Do("wait 1.1");
		Play.Find<Enemy>("Soft Drink").GetHit(10);
		Play.Do("wait 1.1");
		Assert.Equal(200, Manager.current.score);
		Manager.current.AddPoint(50, Manager.PointsMakers.Pickup);
		Play.Do("wait 1.1");
		Assert.Equal(250, Manager.current.score);
	}

	[Fact]
	public void J18_PlayerDamageAndGameOver()
	{
		Play.Start();
		Play.NewGame();
		Play.Do("wait 2.1");
		// One enemy bullet at the player takes a life, 3 to 2, and turns on invincibility, so a
		// second bullet straight after changes nothing.
		Play.Spawn(EnemyBullet, PlayerAt.x, PlayerAt.y);
		Play.Do("wait 0.05");
		Assert.Equal(2, Player.current.currentHP);
		Assert.True(Player.current.invincibleMode);
		Assert.Contains("Lives: 2", Play.Screen());
		Play.Spawn(EnemyBullet, PlayerAt.x, PlayerAt.y);
		Play.Do("wait 0.05");
		Assert.Equal(2, Player.current.currentHP);

		Play.KillWave();
		Die();
		Assert.False(Player.current.gameObject.activeSelf);
		Assert.True(Play.Shown("Game Over Panel"));
		// Restart reloads level 1 at wave 0 with score 0, three enemies and 3 HP.
		Play.Do("click Restart", "wait 0.1");
		Assert.Equal((1, 0, 0), (Play.Scene, Emitter.current.currentWave, Manager.current.score));
		Assert.Equal(3, Play.Enemies().Length);
		Assert.Equal(3, Player.current.currentHP);

		Die();
		// Play Again also resets the score, hides the panel and brings the player back.
		Play.Do("click Play Again");
		Assert.Equal(0, Manager.current.score);
		Assert.False(Play.Shown("Game Over Panel"));
		Assert.True(Player.current.gameObject.activeSelf);
	}

	/// <summary>
	/// The chocolate cannon's first-level bullet serves as the hit that lands on the player.
	/// </summary>
	static GameObject EnemyBullet => WeaponsDB.current.GetWeapon(WeaponsDB.weaponTypes.EnemyWeaponChocolateCannon).levels[0].components[0].bullet;

	static void Die()
	{
		// The score is set to 300 so that the resets after death show up as a return to 0; at 1 HP
		// the single bullet kills.
		Manager.current.score = 300;
		Player.current.currentHP = 1;
		Play.Do("wait 2.1");
		Play.Spawn(EnemyBullet, PlayerAt.x, PlayerAt.y);
		Play.Do("wait 0.05");
	}
}
