/*
 * Covers the later game: the miniboss and mega boss, backgrounds and music, pop-up messages, menu
 * and HUD helpers, and level tools. ToMiniboss clears wave 0 of level 1 and waits for the next
 * wave, so both miniboss tests begin from the same point. Other tests continue a saved level 2 or
 * open the test level from the menu. Each step is checked against component state, PlayerPrefs,
 * the log or the show output.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
	/// <summary>
	/// Clearing wave 0 and waiting 3.2 s passes the wave countdown, so the miniboss exists when it
	/// is looked up.
	/// </summary>
	static Miniboss ToMiniboss()
	{
		Play.Start();
		Play.NewGame();
		Play.KillWave();
		Play.Do("wait 3.2");
		return Play.Find<Miniboss>("Miniboss");
	}

	[Fact]
	public void J23_Bosses()
	{
		Miniboss boss = ToMiniboss();
		// The boss starts at 20 of 20; 5 damage to Left Cube drops the bar to 75%, since 15 / 20 =
		// 0.75, so damage to a part counts against the boss.
		Assert.Equal((20, 20), (boss.hp, boss.maxHp));
		Assert.Contains("[Boss Healthbar: Sugar Cube King: 100%]", Play.Screen());
		Play.Find<Enemy>("Left Cube").GetHit(5);
		Play.Do("wait 0.05");
		Assert.Contains("[Boss Healthbar: Sugar Cube King: 75%]", Play.Screen());
		Bounds bounds = Play.Find<BossesBounds>("Bosses Bounds").bc.bounds;
		// For 3 s the boss must stay inside the collider bounds, with 0.1 of slack on each side.
		for(int i = 0; i < 30; i++)
		{
			Play.Do("wait 0.1");
			Assert.InRange(boss.transform.position.x, bounds.min.x - 0.1f, bounds.max.x + 0.1f);
			Assert.InRange(boss.transform.position.y, bounds.min.y - 0.1f, bounds.max.y + 0.1f);
		}
		int score = Manager.current.score;
		// Killing every part removes the boss and adds at least 1000 plus 200 to the earlier
		// score.
		Play.KillWave();
		Assert.False(boss.gameObject.activeSelf);
		Assert.True(Manager.current.score >= score + 1000 + 200);
		Assert.False(Play.Shown("Boss Healthbar"));
		Assert.True(Play.Count("Explosion(Clone)") >= 3);

		// After 5 s in level 2, each occupied slot must hold a different enemy that is active and
		// exactly at its slot's position.
		Play.Start(savedLevel: "2");
		Play.Do("click Continue", "wait 2", "click Start", "wait 5");
		var slots = EnemiesInPositionsController.current.enemiesInPositions.Where(s => s.enemy != null).ToList();
		Assert.NotEmpty(slots);
		Assert.Equal(slots.Count, slots.Select(s => s.enemy).Distinct().Count());
		Assert.All(slots, s => Assert.True(s.enemy.gameObject.activeInHierarchy && s.enemy.transform.position == s.position.position));
	}

	[Fact]
	public void BossHealthIsTheSumOfItsParts()
	{
		Miniboss boss = ToMiniboss();
		// Left Cube takes 10, half of 20; Right Cube's 10 while paused must not end the boss until
		// play resumes.
		Play.Find<Enemy>("Left Cube").GetHit(10);
		Play.Do("wait 0.05", "click Pause");
		Play.Find<Enemy>("Right Cube").GetHit(10);
		Play.Do("wait 0.5");
		Assert.True(boss.gameObject.activeSelf);
		Play.Do("click Resume", "wait 0.05");
		Assert.False(boss.gameObject.activeSelf);
	}

	[Fact]
	public void MegaBossShootsOnlyAtEmptyPositions()
	{
		Play.Start(savedLevel: "2");
		Play.Do("click Continue", "wait 2", "click Start", "wait 0.1");
		EnemiesInPositionsController positions = EnemiesInPositionsController.current;
		Enemy jaw = Play.Find<Enemy>("Left Jaw");
		// With the Left Jaw in every slot no position is empty, so 3.5 s pass without a spawn
		// bullet.
		foreach(var slot in positions.enemiesInPositions) positions.RegisterEnemyToPosition(slot.position, jaw);
		Play.Do("wait 3.5");
		Assert.Equal(0, Play.Count("Spawn Bullet(Clone)"));

		// Marking the jaw dead frees the slots, so the next 3.5 s must bring spawn bullets or
		// spawned cubes, and some slot holds another occupant.
		jaw.isDead = true;
		Play.Do("wait 3.5");
		Assert.True(Play.Count("Spawn Bullet(Clone)") + Play.Count("Spawned Sugar Cube") > 0);
		Assert.Contains(positions.enemiesInPositions, s => s.enemy != jaw);
	}

	[Fact]
	public void J24_BackgroundsAndMusic()
	{
		Play.Start();
		Play.NewGame();
		Transform background = GameObject.Find("Background 3D").transform;
		// Three tile children, candy or cake, sit under the background.
		Assert.Equal(3, background.Cast<Transform>().Count(t => t.name == "Candy Tile(Clone)" || t.name == "Cake Tile(Clone)"));
		BackgroundPlate plate = Play.Find<BackgroundPlate>("Background Plate");
		Assert.NotEqual(0f, plate.transform.GetChild(0).rotation.eulerAngles.z);
		Play.Do("wait 1");
		// After 1 s the plate has scrolled to between -1.2 and -0.9; once it passes about -10 it
		// is expected to wrap to (0, 10, 5), with x reset as well.
		Assert.InRange(plate.transform.position.y, -1.2f, -0.9f);
		plate.transform.position = new Vector3(1, -9.99f, 0);
		Play.Do("wait 0.05");
		Assert.Equal(new Vector3(0, 10, 5), plate.transform.position, new Vector3Comparer());

		AudioSource music = Play.Find<AudioSource>("Background Music");
		Assert.True(music.isPlaying);
		// GameOver stops the background music, and Play Again starts it again.
		Manager.current.GameOver();
		Assert.False(music.isPlaying);
		Play.Do("click Play Again");
		Assert.True(music.isPlaying);
	}

	/// <summary>
	/// Treats vectors within 0.05 units as equal; GetHashCode returns one constant so that hashing
	/// never separates vectors that Equals counts as near.
	/// </summary>
	class Vector3Comparer : System.Collections.Generic.IEqualityComparer<Vector3>
	{
		public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.05f;
		public int GetHashCode(Vector3 v) => 0;
	}

	[Fact]
	public void J25_Messages()
	{
		Play.Start();
		Play.NewGame();
		Animator bonus = GuiManager.current.multicrushPanel.GetComponent<Animator>();
		// The Pickup flag is cleared after the kills, so finding it true after the wait shows the
		// panel set it.
		foreach(Enemy e in Play.Enemies()) e.GetHit(100);
		bonus.SetBool("Pickup", false);
		Play.Do("wait 0.05");
		Assert.True(Play.Shown("Multicrush"));
		Assert.True(bonus.GetBool("Pickup"));

		Play.Start();
		Play.Do("click Test Level", "wait 0.1");

		Vector3 at = Player.current.transform.position;
		// The first meat pickup shows a message and pauses play; closing it resumes play, and a
		// second meat pickup shows nothing and does not pause.
		Play.Spawn(Play.Pickup("Meat Pickup"), at.x, at.y);
		Play.Do("wait 0.05");
		Assert.True(Play.Shown("Meat Message"));
		Assert.False(PauseManager.current.isPlaying);
		Play.Do("click Close Meat Message");
		Assert.True(PauseManager.current.isPlaying);
		Play.Spawn(Play.Pickup("Meat Pickup"), at.x, at.y);
		Play.Do("wait 0.05");
		Assert.False(Play.Shown("Meat Message"));
		Assert.True(PauseManager.current.isPlaying);

		Play.Start(savedLevel: "2");
		Play.Do("click Continue", "wait 2", "click Start", "wait 0.1");
		// Clearing level 2 shows a closing panel after 4.1 s with play paused and no wave timer,
		// and its button returns to the main menu.
		Play.KillWave();
		Play.Do("wait 4.1");
		Assert.True(Play.Shown("End Of Alpha"));
		Assert.False(PauseManager.current.isPlaying);
		Assert.False(Play.Shown("Wave Timer"));
		Play.Do("click End of review");
		Assert.Equal(Scenes.MainMenu, Play.Scene);
	}

	[Fact]
	public void J26_UIHelpers()
	{
		// The account path points to a file that does not exist; the login notification, faded to
		// alpha 0, must hide itself, and no error notification shows.
		Play.Start(facebookAccount: Path.Combine(Path.GetTempPath(), "no-such-account.json"));
		Play.Do("click Login");
		Play.Find<CanvasGroup>("Login Notifications").alpha = 0;
		Play.Do("wait 0.05");
		Assert.False(Play.Shown("Login Notifications"));
		Assert.False(Play.Shown("Login Error Notification"));

		Play.Start();
		// The greeter appears only after login, and not once a level is open.
		Assert.DoesNotContain("Persistent Greeter", Play.Screen());
		Play.Do("click Login", "wait 0.05");
		Assert.Contains("Persistent Greeter: Logged in", Play.Screen());
		Play.Do("click Test Level", "wait 0.1");
		Assert.DoesNotContain("Persistent Greeter", Play.Screen());

		// A Help event opens the help window and not the shop.
		WindowManager.SendEvent("Help");
		Assert.True(Play.Shown("Help Window"));
		Assert.False(Play.Shown("Shop Window"));

		Transform modifier = GameObject.Find("GUI Modifier").transform;
		CanvasGroup hud = GameObject.Find("HUD").GetComponent<CanvasGroup>();
		// Moving the modifier alone leaves the HUD opaque; an enemy at the same low spot fades it
		// to 0.3.
		modifier.position = new Vector3(0, -5, 0);
		Play.Do("wait 0.4");
		Assert.Equal(1f, hud.alpha);
		Play.Find<Enemy>("Sugar Cube").transform.position = new Vector3(1, -5, 0);
		Play.Do("wait 0.4");
		Assert.Equal(0.3f, hud.alpha);

		Play.Do("click Pointer Over Button", "wait 0.05");
		Assert.True(Play.Find<PointerController>("Pointer Controller").isPointerOverButtonShow);

		Assert.False(Play.Shown("Reporter"));
		Play.Do("click Reporter Toggle");
		Assert.True(Play.Shown("Reporter"));
		Play.Do("click Reporter Toggle");
		Assert.False(Play.Shown("Reporter"));

		// The shield keeps zero rotation even though the player has turned 45 degrees.
		Player.current.transform.Rotate(0, 0, 45);
		Play.Do("wait 0.05");
		Assert.Equal(0f, GameObject.Find("Shield").transform.rotation.eulerAngles.z, 2);
	}

	[Fact]
	public void J27_LevelTools()
	{
		Play.Start();
		Play.Do("click Test Level", "wait 0.1");
		// In the test level the crate spot is gone and a crate sits under Props at (2, 0, 0).
		Assert.False(Play.Shown("Crate Spot"));
		Transform crate = GameObject.Find("Crate(Clone)").transform;
		Assert.Equal(("Props", new Vector3(2, 0, 0)), (crate.parent.name, crate.position));
		Assert.NotNull(Play.Find<PrefabInstance>("Crate Stack").prefab);

		// Grid points are 0.5 apart from (-5, -3) and named by their coordinates: [10, 6] gives -5
		// + 5 and -3 + 3, which is (0, 0), and [19, 11] gives (4.5, 2.5).
		Assert.Equal(("-5,-3", "0,0", "4.5,2.5"), (WaypointsManager.waypoints[0, 0].name, WaypointsManager.waypoints[10, 6].name, WaypointsManager.waypoints[19, 11].name));

		Play.Do("wait 1");
		PathFollowerPlus follower = Play.Find<PathFollowerPlus>("Path Follower");
		Assert.InRange(follower.transform.position.x, -3.2f, -2.8f);
		Assert.True(GameObject.Find("Waypoint Test").transform.position.x > 3);
		// At speed 1000 the follower reaches index 3 within 0.5 s, and the log must show no
		// ArgumentOutOfRange.
		follower.speed = 1000;
		Play.Do("wait 0.5");
		Assert.Equal(3, follower.currPosition);
		Assert.DoesNotContain("ArgumentOutOfRange", Play.Log.ToString());

		// Both clicks print to the console, which Play.Start routes into Play.Log.
		Play.Do("click Href Text", "click Log Position");
		Assert.Contains("Click on the sugarpedia", Play.Log.ToString());
		Assert.Contains("transform.position = " + Player.current.transform.position, Play.Log.ToString());

		// Reading d["b"] returns an empty inner collection and adds key b, as the last ContainsKey
		// shows.
		var d = new MultiKeyDictionary<string, int, string>();
		d["a"][1] = "x";
		Assert.True(d.ContainsKey("a", 1));
		Assert.False(d.ContainsKey("b", 1));
		Assert.False(d.ContainsKey("b"));
		Assert.Empty(d["b"]);
		Assert.True(d.ContainsKey("b"));
	}
}
