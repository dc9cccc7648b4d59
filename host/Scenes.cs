/*
 * Registers six scene builders with the engine and builds each scene's objects, components, field
 * values and button listeners in code. Shared helpers make named objects, labels, buttons,
 * colliders and placeholder clips and sprites. Every builder calls Basics first, since Prefab
 * parents to the Prefabs root that Basics creates. BuildLevel sets the static explosion prefab
 * before building the player, waves and bosses that copy it. BuildTestLevel builds level 1 and
 * then adds test objects on top. Level data goes into WeaponsDB, EnemiesDB and PickupsManager
 * lists whose entries are tagged with weapon, enemy and pickup enum values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mr1;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scenes, each built with just the objects and fields its scripts read, wired as the
/// editor would wire them. Prefabs are inactive objects kept aside under "Prefabs".
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These are the scene indices passed to the engine; levels 1 and 2 are registered under their
	/// literal numbers.
	/// </summary>
	public const int MainMenu = 0, Map = 3, Store = 4, TestLevel = 5;

	/// <summary>
	/// This is the root for inactive prefab objects, and Basics replaces it for each new scene.
	/// </summary>
	static Transform prefabs;
	/// <summary>
	/// This is the explosion prefab of the level being built. BuildLevel sets it first, and
	/// MakeEnemy, BossGroup and the player read it, so those must run after it is set.
	/// </summary>
	static GameObject explosion;

	public static void Register()
	{
		// Index 0 is the scene that Program.Start loads first.
		Engine.RegisterScene(MainMenu, "MainMenu", BuildMainMenu);
		// Both levels share BuildLevel; the lambda passes the index, which also decides whether
		// the level is the last one.
		Engine.RegisterScene(1, "Level1", () => BuildLevel(1));
		Engine.RegisterScene(2, "Level2", () => BuildLevel(2));
		Engine.RegisterScene(Map, "Map", BuildMap);
		Engine.RegisterScene(Store, "Store", BuildStore);
		Engine.RegisterScene(TestLevel, "TestLevel", BuildTestLevel);
	}

	// ---------------------------------------------------------------- helpers

	static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		GameObject g = new GameObject(name);
		// Passing false keeps the new object's local transform as it is, instead of adjusting it
		// to keep a world position.
		if(parent != null) g.transform.SetParent(parent, false);
		// An object made with active false stays hidden, along with everything under it, until
		// something enables it.
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// Returns the same object so a position can be chained after Obj; the position is local, so it
	/// is relative to the parent given to Obj.
	/// </summary>
	static GameObject At(this GameObject g, float x, float y)
	{
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	/// <summary>
	/// Prefabs sit under the inactive Prefabs root, so even with active true they are not active in
	/// the hierarchy; the flag sets only their own state, which Instantiate copies.
	/// </summary>
	static GameObject Prefab(string name, bool active = false) => Obj(name, prefabs, active);

	static Text Label(string name, Transform parent, string text = "")
	{
		Text t = Obj(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Button Btn(string name, Transform parent, UnityAction onClick, bool active = true)
	{
		Button b = Obj(name, parent, active).AddComponent<Button>();
		// The child label starts with the button's name as its text, so Program.Show prints only
		// the bracketed name until something changes the label.
		Label("Label", b.transform, name);
		// A null listener leaves the button for other code to wire, as with the level buttons, Buy
		// and the ring button.
		if(onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	static T Collider<T>(GameObject g, float x, float y, bool trigger = true) where T : Collider2D
	{
		T c = g.AddComponent<T>();
		c.isTrigger = trigger;
		// For a box, x and y are its size; a circle uses x as its radius and ignores y. Any other
		// collider type gets only the trigger flag.
		if(c is BoxCollider2D box) box.size = new Vector2(x, y);
		if(c is CircleCollider2D circle) circle.radius = x;
		return c;
	}

	/// <summary>
	/// The names must match those that Program.Start passes to Engine.SetLayerNames.
	/// </summary>
	static int Layer(string name) => LayerMask.NameToLayer(name);
	static AudioClip Clip(string name) => new AudioClip { name = name };
	/// <summary>
	/// These are placeholder assets that carry only a name; the sprite covers the whole 64 by 64
	/// texture, with its pivot at the corner.
	/// </summary>
	static Sprite Picture(string name) => Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), Vector2.zero);

	static void Basics()
	{
		// The Prefabs root is inactive, so every object placed under it stays out of the running
		// scene.
		prefabs = Obj("Prefabs", null, false).transform;
		GameObject cam = Obj("Main Camera").At(0, 0);
		// The camera sits at z -10, behind the z 0 plane that At places everything on.
		cam.transform.position = new Vector3(0, 0, -10);
		// The MainCamera tag is what Camera.main looks for.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		Obj("EventSystem").AddComponent<EventSystem>();
	}

	// ---------------------------------------------------------------- main menu

	static void BuildMainMenu()
	{
		Basics();
		Obj("SaveLoadController").AddComponent<SaveLoadController>();
		PlayFabDataStore dataStore = Obj("PlayFabDataStore").AddComponent<PlayFabDataStore>();
		dataStore.TitleId = "5A1E";
		dataStore.expectedDataOfFriends = 2;
		FacebookHandler facebook = Obj("FacebookHandler").AddComponent<FacebookHandler>();
		facebook.requiredPermissions = new List<string> { "public_profile", "email", "user_friends" };
		facebook.requiaredAmoundOfInfoToLogin = 4;
		facebook.playstoreLink = "https://play.example/store/apps/sugarman";
		facebook.appLink = "https://apps.example/sugarman";

		// The persistent canvas is built in the same scene as the menu. Its greeter label and the
		// two error labels are what PersistantCanvas and LoginRegPanel are given.
		GameObject kept = Obj("Persistent Canvas");
		kept.AddComponent<PersistantCanvas>().greeter = Label("Persistent Greeter", kept.transform, "Logged in").gameObject;
		LoginRegPanel login = kept.AddComponent<LoginRegPanel>();
		// Each error label sits inside its own inactive panel, so it stays hidden until that panel
		// is activated.
		login.LoginErrorText = Label("Login Error", Obj("Login Error Panel", kept.transform, false).transform);
		login.RegErrorText = Label("Registration Error", Obj("Registration Error Panel", kept.transform, false).transform);

		MainMenuController menu = Obj("Main Menu").AddComponent<MainMenuController>();
		Transform ui = menu.transform;
		menu.mapSceneName = "Map";
		menu.buttonClickSound = Clip("click");
		// Button listeners call the menu controller's handlers directly. The two level arrows
		// share one handler, with a bool for up or down.
		Btn("New Game", ui, menu.OnClickNewGame);
		menu.continueButton = Btn("Continue", ui, menu.OnClickContinue);
		menu.continueInfoLabel = Label("Continue Info", ui);
		menu.loadLevelDisplay = Label("Load Level Display", ui, "1");
		Btn("Level Up", ui, () => menu.OnClickIncreaseLoadLevel(true));
		Btn("Level Down", ui, () => menu.OnClickIncreaseLoadLevel(false));
		Btn("Load Level", ui, menu.OnClickLoadLevel);
		Btn("Upgrade", ui, menu.OnClickUpgradeIxdedor);
		// The login button lives inside the login panel, so hiding the panel also hides the
		// button.
		menu.loginPanel = Obj("Login Panel", ui);
		menu.loginButton = Btn("Login", menu.loginPanel.transform, menu.OnClickLogin);
		menu.greeter = Obj("Greeter", ui, false);
		menu.greeterText = Label("Greeter Text", menu.greeter.transform);
		menu.greeterImage = Obj("Greeter Picture", menu.greeter.transform).AddComponent<Image>();
		Btn("Test Level", ui, menu.OnClickTestLevel);
		Btn("Sugar Crush", ui, menu.OnClickSugarCrush);
		Btn("Quit", ui, menu.OnClickQuit);
		menu.sugarCrushPanel = Obj("Sugar Crush Panel", ui);
		Btn("Ixdedor Logo", menu.sugarCrushPanel.transform, menu.OnClickIxdedorLogo);
		Btn("ZensaTia Logo", menu.sugarCrushPanel.transform, menu.OnClickZensaTiaLogo);
		// Close only hides the panel; the panel stays built and can be shown again.
		Btn("Close", menu.sugarCrushPanel.transform, () => menu.sugarCrushPanel.SetActive(false));
		menu.loadingPanel = Obj("Loading Panel", ui, false);
		Label("Loading", menu.loadingPanel.transform, "Loading...");

		GameObject notifications = Obj("Login Notifications", ui, false);
		notifications.AddComponent<CanvasGroup>();
		notifications.AddComponent<Animation>();
		menu.notificationsPanel = notifications.AddComponent<LoginNotificationsPanel>();
		menu.notificationsPanel.login_errorNotification = Obj("Login Error Notification", notifications.transform, false);
		Label("Login Error Message", menu.notificationsPanel.login_errorNotification.transform, "Could not log in, please try again");

		// GetComponentsInChildren skips inactive objects. Because the Sugar Crush panel is hidden
		// only after this loop, its three buttons also get the click sound, which each button
		// plays after its own handler.
		foreach(Button b in ui.GetComponentsInChildren<Button>())
			b.onClick.AddListener(menu.ButtonClickSound);
		menu.sugarCrushPanel.SetActive(false);
	}

	// ---------------------------------------------------------------- map and store

	static void BuildMap()
	{
		Basics();
		MapManager map = Obj("Map Manager").AddComponent<MapManager>();
		map.map = Obj("Map").transform;
		// The map's children are, in order, Level 0, Level 1, Level 2 and The End; the first and
		// last have no waypoints or button.
		Obj("Level 0", map.map);
		// Each row holds x,y pairs for one level's waypoints. Level 1 gets (-4,-3), (-2,-1) and
		// (0,0); level 2 gets (0,0), (2,1) and (4,3).
		float[][] paths = { new[] { -4f, -3, -2, -1, 0, 0 }, new[] { 0f, 0, 2, 1, 4, 3 } };
		for(int level = 1; level <= paths.Length; level++)
		{
			Transform spot = Obj("Level " + level, map.map).transform;
			for(int i = 0; i < paths[level - 1].Length; i += 2)
				Obj("Waypoint " + i / 2, spot).At(paths[level - 1][i], paths[level - 1][i + 1]).tag = "waypoint";
			Btn("Level " + level + " Button", spot, null).tag = "levelButton";
		}
		Obj("The End", map.map);
		map.ixdedor = Obj("Ixdedor");
		map.ixdedorMovementSpeed = 40;
		map.scrollRect = Obj("Scroll View").AddComponent<ScrollRect>();
		map.backgroundMusic = Clip("map music");
		map.buttonClickSound = Clip("click");
		// The Start button has no parent and begins inactive.
		map.startButton = Btn("Start", null, map.OnClickStart, false).gameObject;
		Btn("Back", null, map.OnClickBack);
		map.loadingScreen = Obj("Loading Screen", null, false);
		Label("Loading", map.loadingScreen.transform, "Loading...");
		// There is one friend panel per level, built in the same order as the level spots, and
		// each starts inactive.
		map.friendPanels = new List<FriendPanel>();
		for(int level = 1; level <= paths.Length; level++)
		{
			GameObject panel = Obj("Friend Panel " + level, null, false);
			panel.AddComponent<Animator>();
			FriendPanel friends = panel.AddComponent<FriendPanel>();
			friends.friendsName = Label("Friend Name " + level, panel.transform);
			friends.profilePic = Obj("Friend Picture " + level, panel.transform).AddComponent<Image>();
			friends.highScore = Label("Friend High Score " + level, panel.transform);
			map.friendPanels.Add(friends);
		}
	}

	static void BuildStore()
	{
		Basics();
		// The item template is active itself but sits under the inactive Prefabs root, so it never
		// shows. StorePanel gets it as the template and Store Items as the container.
		GameObject item = Prefab("Store Item", true);
		Item view = item.AddComponent<Item>();
		view.ItemDisplay = Label("Item Name", item.transform);
		view.ItemDesc = Label("Item Description", item.transform);
		view.BuyButton = Btn("Buy", item.transform, null);
		StorePanel store = Obj("Store Panel").AddComponent<StorePanel>();
		store.StoreItemPrefab = item;
		store.StoreItemContainer = Obj("Store Items", store.transform);
		// EndOfReview supplies the Back To Menu handler.
		EndOfReview back = Obj("Store Exit").AddComponent<EndOfReview>();
		Btn("Back To Menu", null, back.BackToMenu);
	}

	// ---------------------------------------------------------------- levels

	static GameObject BulletPrefab(string name, string layer, int speed, float lifeTime, Action<Bullet> setup = null)
	{
		// Every bullet is an inactive prefab on the given layer, with a Rigidbody2D, a 0.2 by 0.4
		// trigger box and a Bullet. setup runs last so it can set flags beyond speed and lifetime.
		GameObject g = Prefab(name);
		g.layer = Layer(layer);
		g.AddComponent<Rigidbody2D>();
		Collider<BoxCollider2D>(g, 0.2f, 0.4f);
		Bullet b = g.AddComponent<Bullet>();
		b.speed = speed;
		b.lifeTime = lifeTime;
		setup?.Invoke(b);
		return g;
	}

	/// <summary>
	/// All levels of a weapon share shotDelay. Each array in levels becomes one level, and bullet i
	/// in it fires from shot position i; for example, Minigun's three gives components at positions
	/// 0, 1 and 2, matching the player's three shot points.
	/// </summary>
	static WeaponClass Weapon(WeaponsDB.weaponTypes type, Player.stats stat, float shotDelay, params GameObject[][] levels) => new WeaponClass
	{
		name = type.ToString(),
		weaponType = type,
		statDependante = stat,
		shotSoundEffects = new AudioClip[0],
		levels = levels.Select(bullets => new WeaponLevelClass
		{
			shotDelay = shotDelay,
			components = bullets.Select((b, i) => new WeaponComponent { bullet = b, shotPosition = i }).ToArray(),
		}).ToArray(),
	};

	/// <summary>
	/// Each enemy kind gets exactly one level, with the given hp, attack and weapon and an attack
	/// delay of 1.
	/// </summary>
	static EnemiesDB.EnemyProperties Kind(Enemy.enemyType type, int hp, bool canAttack, Enemy.AttackType attack, WeaponsDB.weaponTypes weapon, bool homing = false) =>
		new EnemiesDB.EnemyProperties
		{
			name = type.ToString(),
			enemyType = type,
			enemyLevels = new List<EnemiesDB.EnemyLevel> { new EnemiesDB.EnemyLevel { hp = hp, canAttack = canAttack, attackType = attack, weaponType = weapon, attackDelay = 1, isHomingShot = homing } },
		};

	static Transform Gun(Transform parent, string name = "Gun")
	{
		// The gun sits 0.4 below its parent and is turned 180 degrees about z, so its local up
		// points down the screen.
		Transform gun = Obj(name, parent).At(0, -0.4f).transform;
		gun.localRotation = Quaternion.AngleAxis(180, Vector3.forward);
		return gun;
	}

	static Enemy MakeEnemy(string name, Transform parent, float x, float y, Enemy.enemyType type, bool held, params EnemyMovementWaypoint[] path)
	{
		GameObject g = Obj(name, parent).At(x, y);
		g.layer = Layer("Enemy");
		Collider<BoxCollider2D>(g, 0.6f, 0.6f);
		Enemy enemy = g.AddComponent<Enemy>();
		enemy.myEnemyType = type;
		enemy.animator = g.AddComponent<Animator>();
		enemy.explosion = explosion;
		// Only the miniboss component and megaboss types are marked as bosses.
		enemy.isBoss = type == Enemy.enemyType.MinibossSugarCubeComponent || type == Enemy.enemyType.Megaboss;
		enemy.preAttackAnimationWarmup = 0.3f;
		enemy.shotPositions = new[] { Gun(g.transform) };
		EnemyMovement movement = g.AddComponent<EnemyMovement>();
		movement.speed = 2;
		// held goes into movementRestricted, and the waypoints are copied into a new list.
		movement.waypoints = path.ToList();
		movement.movementRestricted = held;
		return enemy;
	}

	static EnemyMovementWaypoint Point(float x, float y, float stay = 0) => new EnemyMovementWaypoint(new Vector2(x, y), null, false, false, stay);

	static WaveScript Wave(string name, BackgroundMusicController.backgroundMusicMode music)
	{
		// Waves are inactive prefabs, and each one's entry point is 4 above the wave's origin.
		WaveScript wave = Prefab(name).AddComponent<WaveScript>();
		wave.changeBackgroundMusic = true;
		wave.backgroundMusicMode = music;
		wave.entryPoint = Obj("Entry Point", wave.transform).At(0, 4).transform;
		return wave;
	}

	static T BossGroup<T>(string name, Transform parent, string layer, string bossName, int point) where T : Boss
	{
		GameObject g = Obj(name, parent).At(0, 3);
		// The boss object carries the same EnemiesGroup tag as the plain group in FirstWave.
		g.tag = "EnemiesGroup";
		g.layer = Layer(layer);
		Collider<BoxCollider2D>(g, 2, 1);
		T boss = g.AddComponent<T>();
		boss.bossName = bossName;
		boss.speed = 1;
		boss.point = point;
		boss.explosion = explosion;
		return boss;
	}

	static GameObject FirstWave()
	{
		WaveScript wave = Wave("Wave 1", BackgroundMusicController.backgroundMusicMode.NORMAL);
		GameObject group = Obj("Enemies Group", wave.transform);
		group.tag = "EnemiesGroup";
		// Both cubes start held and are listed as the danger marker's starting enemies; the
		// marker's timeToWait is 1.
		Enemy shooter = MakeEnemy("Sugar Cube", group.transform, -2, 4.5f, Enemy.enemyType.SugerCube, true, Point(-2, 3));
		Enemy hugger = MakeEnemy("Chocolate Cube", group.transform, 2, 4.5f, Enemy.enemyType.ChocolateCube, true, Point(2, 3));
		// The soft drink hangs directly under the wave, outside the group. Its second waypoint is
		// tied to the wave's entry point with true, unlike the plain points, and the group's
		// movement script lists it as restricted until death.
		Enemy homing = MakeEnemy("Soft Drink", wave.transform, 0, 4.5f, Enemy.enemyType.SoftDrink, true,
			Point(0, 2.5f, 1), new EnemyMovementWaypoint(new Vector2(1.5f, -1.5f), wave.entryPoint, true));
		group.AddComponent<EnemyMovementScript>().RestrictedUntilDeath = new List<EnemyMovement> { homing.GetComponent<EnemyMovement>() };
		DangerMarker marker = Obj("Danger Marker", wave.transform).AddComponent<DangerMarker>();
		marker.timeToWait = 1;
		marker.startingEnemies = new List<EnemyMovement> { shooter.GetComponent<EnemyMovement>(), hugger.GetComponent<EnemyMovement>() };
		return wave.gameObject;
	}

	static GameObject MinibossWave(BossesBounds bounds)
	{
		WaveScript wave = Wave("Miniboss Wave", BackgroundMusicController.backgroundMusicMode.BOSS);
		Miniboss boss = BossGroup<Miniboss>("Miniboss", wave.transform, "Boss", "Sugar Cube King", 1000);
		boss.myBossBounds = bounds;
		Transform group = boss.transform;
		// Two component enemies, 1.2 apart and with no path, make up the miniboss body.
		MakeEnemy("Left Cube", group, -0.6f, 0, Enemy.enemyType.MinibossSugarCubeComponent, false);
		MakeEnemy("Right Cube", group, 0.6f, 0, Enemy.enemyType.MinibossSugarCubeComponent, false);
		return wave.gameObject;
	}

	static GameObject MegaBossWave(BossesBounds bounds)
	{
		// This is the megaboss bullet: with spawnOnDeath set, it carries a sugar cube enemy as an
		// inactive child as its spawnOnDeathEnemy.
		GameObject spawn = BulletPrefab("Spawn Bullet", "Bullet (Enemy)", 4, 6, b => b.spawnOnDeath = true);
		spawn.AddComponent<SpawnBullet>();
		// MakeEnemy reads the explosion field here, which BuildLevel has already set.
		spawn.GetComponent<Bullet>().spawnOnDeathEnemy = MakeEnemy("Spawned Sugar Cube", spawn.transform, 0, 0, Enemy.enemyType.SugerCube, false).gameObject;
		spawn.GetComponent<Bullet>().spawnOnDeathEnemy.SetActive(false);

		WaveScript wave = Wave("MegaBoss Wave", BackgroundMusicController.backgroundMusicMode.BOSS);
		MegaBoss boss = BossGroup<MegaBoss>("MegaBoss", wave.transform, "Default", "Mega Sugar", 5000);
		boss.myBossBounds = bounds;
		Transform group = boss.transform;
		boss.loadingTimeMax = 3;
		boss.delayBetweenShots = 0.3f;
		boss.bullets = new List<GameObject> { spawn };
		boss.animator = boss.gameObject.AddComponent<Animator>();
		Enemy left = MakeEnemy("Left Jaw", group, -0.8f, 0, Enemy.enemyType.Megaboss, false);
		Enemy right = MakeEnemy("Right Jaw", group, 0.8f, 0, Enemy.enemyType.Megaboss, false);
		// There are three shot positions: the gun on each jaw, plus a Spout that is a second gun
		// on the left jaw at the same local spot as its first.
		boss.shotPositions = new List<Transform> { left.shotPositions[0], right.shotPositions[0], Gun(left.transform, "Spout") };
		return wave.gameObject;
	}

	static Pickup PickupPrefab(string name, Pickup.pickupBonus bonus, TipsController.SugarpediaEntry entry, int points, Pickup.pickupType food = Pickup.pickupType.None)
	{
		// Pickups are inactive prefabs on the Pickup layer with a trigger polygon collider; food
		// stays None for pickups that are not food.
		GameObject g = Prefab(name);
		g.layer = Layer("Pickup");
		g.AddComponent<Rigidbody2D>();
		g.AddComponent<PolygonCollider2D>().isTrigger = true;
		Pickup p = g.AddComponent<Pickup>();
		p.pickupName = name;
		p.myPickupBonus = bonus;
		p.sugarpediaEntry = entry;
		p.bonusPoints = points;
		p.myPickupType = food;
		p.dropSpeed = 1;
		p.pickSoundEffect = new[] { Clip("pick") };
		return p;
	}

	/// <summary>
	/// A null pickup becomes a null slot, as the None entry uses.
	/// </summary>
	static PickupsManager.Pickup Drop(string name, params Pickup[] pickups) =>
		new PickupsManager.Pickup { name = name, pickup = pickups.Select(p => p == null ? null : p.gameObject).ToArray() };

	static void BuildLevel(int levelIndex)
	{
		Basics();
		// This is set before anything copies it; the player, enemies and bosses all take this
		// prefab.
		explosion = Prefab("Explosion");
		explosion.AddComponent<Explosion>().lifeTime = 0.5f;
		// Level 2 is the last level, so it gets only the megaboss wave and the end-of-alpha panel.
		bool last = levelIndex == 2;

		PauseManager pause = Obj("PauseManager").AddComponent<PauseManager>();

		GameObject playerObject = Obj("Player").At(0, -2.25f);
		Collider<BoxCollider2D>(playerObject, 0.8f, 0.8f, false);
		// The player's body is kinematic and its collider is solid, unlike the trigger colliders
		// used elsewhere.
		playerObject.AddComponent<Rigidbody2D>().isKinematic = true;
		Player player = playerObject.AddComponent<Player>();
		player.rootAnimator = playerObject.AddComponent<Animator>();
		player.ModelAnimator = Obj("Model", playerObject.transform).AddComponent<Animator>();
		player.hp = 3;
		player.invincibleModeTimerMax = 2;
		player.canShoot = true;
		player.speed = 50;
		player.RingSuperPowerDamage = 5;
		player.RingSuperPowerCharges = 2;
		player.explosion = explosion;
		// These three shot points, centre, left and right, match the up-to-three bullets per
		// weapon level.
		player.shotPositions = new[] { Obj("Shot Center", playerObject.transform).At(0, 0.5f).transform,
			Obj("Shot Left", playerObject.transform).At(-0.3f, 0.4f).transform, Obj("Shot Right", playerObject.transform).At(0.3f, 0.4f).transform };
		player.getSuperweaponChargeSound = Clip("ring charge");
		player.getHitSounds = new[] { Clip("ouch") };
		player.sugarmanDieSound = Clip("sugarman dies");

		// The bounds sit on the Engine layer as an 8 by 3 box at y 2.5, and whichever boss wave
		// the level builds shares them.
		BossesBounds bounds = Obj("Bosses Bounds").At(0, 2.5f).AddComponent<BossesBounds>();
		bounds.gameObject.layer = Layer("Engine");
		bounds.bc = Collider<BoxCollider2D>(bounds.gameObject, 8, 3);

		Emitter emitter = Obj("Emitter").AddComponent<Emitter>();
		emitter.waitBetweenWavesTimeMax = 3;
		// The waves are built only here, after both explosion and bounds exist.
		emitter.waves = last ? new[] { MegaBossWave(bounds) } : new[] { FirstWave(), MinibossWave(bounds) };

		// The HUD and panels.
		Transform canvas = Obj("Canvas").transform;
		GuiManager gui = Obj("GuiManager").AddComponent<GuiManager>();
		gui.mainGUI = Obj("HUD", canvas);
		gui.mainGUI.AddComponent<CanvasGroup>();
		Transform hud = gui.mainGUI.transform;
		gui.scoreGUITexts = new List<Text> { Label("Score", hud, "0") };
		gui.multicrushPanel = Obj("Multicrush", hud, false);
		gui.multicrushPanel.AddComponent<Animator>();
		gui.multicrushPanel.AddComponent<BonusMassagesGUI>();
		gui.multicrushText = Label("Multicrush Text", gui.multicrushPanel.transform);
		GameObject ring = Obj("Weapon Ring", hud);
		ring.AddComponent<Animator>();
		gui.weaponLevelText = Label("Weapon Level", ring.transform, "1");
		gui.weaponRingImage = ring.AddComponent<Image>();
		gui.weaponRingImagePrefabMinigun = Picture("minigun ring");
		gui.weaponRingImagePrefabLaser = Picture("laser ring");
		gui.weaponRingImagePrefabCannon = Picture("cannon ring");
		gui.livesCounterText = Label("Lives", hud);
		gui.shardsCounterText = Label("Shards", hud, "0");
		gui.ringSuperPowerButton = Btn("Ring Super Power", hud, null);
		gui.ringSuperPowerButton.tag = "DontMoveOnClick";
		// This reuses the label that Btn created rather than adding another Text.
		gui.ringSuperPowerText = gui.ringSuperPowerButton.GetComponentInChildren<Text>();
		GameObject waveTimer = Obj("Wave Timer", hud, false);
		gui.nextWaveText = Label("Next Wave", waveTimer.transform);
		gui.waitBetweenWavesTimer = Label("Wave Countdown", waveTimer.transform);
		gui.pauseMenu = Obj("Pause Menu", canvas, false);
		gui.gameOverPanel = Obj("Game Over Panel", canvas, false);
		Label("Game Over", gui.gameOverPanel.transform, "Game Over");
		gui.victoryPanel = Obj("Victory Panel", canvas, false);
		gui.victoryHeader = Label("Victory Header", gui.victoryPanel.transform);

		Manager manager = Obj("Manager").AddComponent<Manager>();
		manager.levelIndex = levelIndex;
		manager.player = playerObject;
		manager.gameOverSound = Clip("game over");
		manager.victorySound = Clip("victory");
		manager.victoryFireworks = Obj("Victory Fireworks", null, false).AddComponent<ParticleSystem>();
		manager.multikillMultiplier = 100;
		manager.multikillMaxDelay = 1;
		manager.mapSceneName = "Map";

		// These listeners are added only after the manager exists, since they call its methods.
		// The game-over and victory panels each have a Main Menu button: game over passes false,
		// victory passes true.
		gui.ringSuperPowerButton.onClick.AddListener(manager.RingSuperPower);
		Btn("Pause", hud, () => manager.PauseMenu(true));
		Btn("Resume", gui.pauseMenu.transform, () => manager.PauseMenu(false));
		Btn("Save And Exit", gui.pauseMenu.transform, () => manager.BackToMainMenu(true));
		Btn("Exit Without Saving", gui.pauseMenu.transform, () => manager.BackToMainMenu(false));
		Btn("Restart", gui.gameOverPanel.transform, manager.RestartLevel);
		Btn("Play Again", gui.gameOverPanel.transform, manager.GameStart);
		Btn("Main Menu", gui.gameOverPanel.transform, () => manager.BackToMainMenu(false));
		Btn("Next Level", gui.victoryPanel.transform, manager.MoveToNextLevel);
		Btn("Main Menu", gui.victoryPanel.transform, () => manager.BackToMainMenu(true));
		Btn("Share", gui.victoryPanel.transform, manager.Share);
		Btn("Invite", gui.victoryPanel.transform, manager.Invite);
		Btn("Mail", gui.victoryPanel.transform, manager.MailZensaTia);
		if(last)
		{
			manager.endOfAlphaMassage = Obj("End Of Alpha", canvas, false);
			Label("End Of Alpha Text", manager.endOfAlphaMassage.transform, "Thank you for playing the alpha!");
			// The end-of-alpha panel supplies its own EndOfReview as the button's handler.
			Btn("End of review", manager.endOfAlphaMassage.transform, manager.endOfAlphaMassage.AddComponent<EndOfReview>().BackToMenu);
			Obj("Alpha Test Message", gui.victoryPanel.transform).AddComponent<AlphaTestMassage>();
		}

		GameObject music = Obj("Background Music");
		music.AddComponent<AudioSource>();
		music.AddComponent<BackgroundMusicController>().backgroundMusicTracks = new List<BackgroundMusicController.BackgroundMusicTrack>
		{
			new BackgroundMusicController.BackgroundMusicTrack { mode = BackgroundMusicController.backgroundMusicMode.NORMAL, track = Clip("level music") },
			new BackgroundMusicController.BackgroundMusicTrack { mode = BackgroundMusicController.backgroundMusicMode.BOSS, track = Clip("boss music") },
		};

		// The laser is a fast, short-lived beam. The cannon ball is an area bullet whose damage
		// radius is a disabled circle of radius 1 on a child object.
		GameObject playerBullet = BulletPrefab("Player Bullet", "Bullet (Player)", 10, 2);
		GameObject laser = BulletPrefab("Laser Beam", "Bullet (Player)", 20, 0.4f, b => b.isBeam = true);
		GameObject cannonBall = BulletPrefab("Cannon Ball", "Bullet (Player)", 6, 2, b => b.isAOE = true);
		GameObject radius = Obj("Damage Radius", cannonBall.transform);
		Collider<CircleCollider2D>(radius, 1, 0).enabled = false;
		cannonBall.GetComponent<Bullet>().damageRadius = radius.AddComponent<DamageRadius>();
		// Enemy bullets use the enemy bullet layer and disable on hit.
		GameObject enemyBullet = BulletPrefab("Enemy Bullet", "Bullet (Enemy)", 5, 3, b => b.disableOnHit = true);
		// These shared arrays hold one, two and three player bullets per shot.
		GameObject[] one = { playerBullet }, two = { playerBullet, playerBullet }, three = { playerBullet, playerBullet, playerBullet };
		WeaponsDB weapons = Obj("WeaponsDB").AddComponent<WeaponsDB>();
		// Levels run from first to last. Minigun's last two levels both fire three bullets and
		// Cannon tops out at two, while the enemy weapons have one level and Hug fires no bullet.
		weapons.weapons = new[]
		{
			Weapon(WeaponsDB.weaponTypes.Minigun, Player.stats.Agility, 0.2f, one, two, three, three),
			Weapon(WeaponsDB.weaponTypes.Laser, Player.stats.Strength, 0.5f, new[] { laser }, new[] { laser, laser }, new[] { laser, laser, laser }, new[] { laser, laser, laser }),
			Weapon(WeaponsDB.weaponTypes.Cannon, Player.stats.Stamina, 0.6f, new[] { cannonBall }, new[] { cannonBall, cannonBall }, new[] { cannonBall, cannonBall }, new[] { cannonBall, cannonBall }),
			Weapon(WeaponsDB.weaponTypes.EnemyWeaponChocolateCannon, Player.stats.Strength, 2, new[] { enemyBullet }),
			Weapon(WeaponsDB.weaponTypes.SoftDrinkLaser, Player.stats.Strength, 2, new[] { enemyBullet }),
			Weapon(WeaponsDB.weaponTypes.EnemyWeaponCupcakeShotgun, Player.stats.Strength, 2.5f, new[] { enemyBullet }),
			Weapon(WeaponsDB.weaponTypes.Hug, Player.stats.Strength, 3, new GameObject[0]),
		};

		EnemiesDB enemies = Obj("EnemiesDB").AddComponent<EnemiesDB>();
		// Megaboss parts are set unable to attack, with weapon None; the MegaBoss object itself
		// holds the spawn bullet list.
		enemies.enemies = new List<EnemiesDB.EnemyProperties>
		{
			Kind(Enemy.enemyType.SugerCube, 2, true, Enemy.AttackType.SHOOT, WeaponsDB.weaponTypes.EnemyWeaponChocolateCannon),
			Kind(Enemy.enemyType.ChocolateCube, 3, true, Enemy.AttackType.HUG, WeaponsDB.weaponTypes.Hug),
			Kind(Enemy.enemyType.SoftDrink, 2, true, Enemy.AttackType.SHOOT, WeaponsDB.weaponTypes.SoftDrinkLaser, true),
			Kind(Enemy.enemyType.MinibossSugarCubeComponent, 10, true, Enemy.AttackType.SHOOT, WeaponsDB.weaponTypes.EnemyWeaponCupcakeShotgun),
			Kind(Enemy.enemyType.Megaboss, 15, false, Enemy.AttackType.SHOOT, WeaponsDB.weaponTypes.None),
		};

		PickupsManager pickups = Obj("PickupsManager").AddComponent<PickupsManager>();
		pickups.baseNone = 10;
		pickups.baseMinigun = 3;
		pickups.baseLaser = 3;
		pickups.baseCannon = 3;
		pickups.baseHealth = 2;
		// Entry order matters, because the lines below reach entries 1 to 3 by index to set each
		// weapon pickup's weapon type. The Health entry holds three food pickups.
		pickups.pickups = new List<PickupsManager.Pickup>
		{
			Drop("None", (Pickup)null),
			Drop("Minigun", PickupPrefab("Minigun Pickup", Pickup.pickupBonus.weapon, TipsController.SugarpediaEntry.Minigun, 50)),
			Drop("Laser", PickupPrefab("Laser Pickup", Pickup.pickupBonus.weapon, TipsController.SugarpediaEntry.Laser, 50)),
			Drop("Cannon", PickupPrefab("Cannon Pickup", Pickup.pickupBonus.weapon, TipsController.SugarpediaEntry.Cannon, 50)),
			Drop("Health", PickupPrefab("Meat Pickup", Pickup.pickupBonus.score, TipsController.SugarpediaEntry.Meat, 200, Pickup.pickupType.Meat),
				PickupPrefab("Fruits Pickup", Pickup.pickupBonus.score, TipsController.SugarpediaEntry.Fruits, 200, Pickup.pickupType.Fruits),
				PickupPrefab("Vegetables Pickup", Pickup.pickupBonus.score, TipsController.SugarpediaEntry.Vegetables, 200, Pickup.pickupType.Vegetables)),
		};
		pickups.pickups[1].pickup[0].GetComponent<Pickup>().weaponType = WeaponsDB.weaponTypes.Minigun;
		pickups.pickups[2].pickup[0].GetComponent<Pickup>().weaponType = WeaponsDB.weaponTypes.Laser;
		pickups.pickups[3].pickup[0].GetComponent<Pickup>().weaponType = WeaponsDB.weaponTypes.Cannon;
		Pickup shard = PickupPrefab("Shard", Pickup.pickupBonus.shard, TipsController.SugarpediaEntry.Shard, 10);
		shard.explodeOnEnable = true;
		shard.explosionForce = 1;
		pickups.shardsPrefabs = new List<GameObject> { shard.gameObject };
		// Each entry pairs a shard amount with a wieght: 0 with 1, 1 with 2 and 3 with 1.
		pickups.shardsWieghtedList = new List<PickupsManager.ShardsWieghtedList>
		{
			new PickupsManager.ShardsWieghtedList { amount = 0, wieght = 1 },
			new PickupsManager.ShardsWieghtedList { amount = 1, wieght = 2 },
			new PickupsManager.ShardsWieghtedList { amount = 3, wieght = 1 },
		};

		Obj("ObjectPool").AddComponent<ObjectPool>();

		TipsController tips = Obj("TipsController").AddComponent<TipsController>();
		tips.tips = new List<TipsController.Tip>();
		BuffsMassagesController buffs = Obj("BuffsMassagesController").AddComponent<BuffsMassagesController>();
		// The buff list starts with a None entry that holds no messages; food entries are added in
		// the loop.
		buffs.buffMassages = new List<BuffsMassagesController.BuffMassage> { new BuffsMassagesController.BuffMassage { type = Pickup.pickupType.None, massages = new GameObject[0] } };
		// Every Sugarpedia entry except None gets an inactive tip panel with a close button. An
		// entry whose name also names a Pickup.pickupType gets an inactive buff message as well.
		foreach(TipsController.SugarpediaEntry entry in Enum.GetValues(typeof(TipsController.SugarpediaEntry)))
		{
			if(entry == TipsController.SugarpediaEntry.None) continue;
			GameObject tip = Obj(entry + " Tip", canvas, false);
			Label(entry + " Tip Text", tip.transform, "Sugarpedia: you found " + entry + "!");
			// tip and message are declared inside the loop body, so each close lambda captures its
			// own panel.
			Btn("Close " + entry + " Tip", tip.transform, () => tip.SetActive(false));
			tips.tips.Add(new TipsController.Tip { entry = entry, tip = tip });
			Pickup.pickupType food;
			if(!Enum.TryParse(entry.ToString(), out food)) continue;
			GameObject message = Obj(food + " Message", canvas, false);
			Label(food + " Message Text", message.transform, food + " gives you strength!");
			Btn("Close " + food + " Message", message.transform, () => buffs.TurnBuffMassageOff(message));
			buffs.buffMassages.Add(new BuffsMassagesController.BuffMassage { type = food, massages = new[] { message }, allowMassages = true });
		}

		GameObject area = Obj("Destroy Area");
		area.layer = Layer("Engine");
		// The destroy area is a 12 by 12 trigger on the Engine layer, centred on the origin.
		Collider<BoxCollider2D>(area, 12, 12);
		area.AddComponent<DestroyArea>();

		GameObject tile = Prefab("Candy Tile", true);
		Background3D background = Obj("Background 3D").AddComponent<Background3D>();
		// The cake group weighs 3 against candy's 1; both tile templates are active prefabs under
		// the Prefabs root.
		background.backgroundTiles = new List<Background3D.BackgroundTileGroup>
		{
			new Background3D.BackgroundTileGroup { name = "Candy", tilePrefabs = new[] { tile }, wieght = 1 },
			new Background3D.BackgroundTileGroup { name = "Cake", tilePrefabs = new[] { Prefab("Cake Tile", true) }, wieght = 3 },
		};
		// Background3D's private tiles field is set by reflection to three spots at x -3, 0 and 3.
		// If the field name stops matching, GetField returns null and SetValue throws.
		typeof(Background3D).GetField("tiles", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(background, new[] { -3f, 0, 3 }.Select(x => Obj("Tile Spot", background.transform).At(x, 0).transform).ToArray());
		Background3DLayout layout = Obj("Background Layout").AddComponent<Background3DLayout>();
		layout.scrollSpeed = -1;
		layout.yStart = 10;
		layout.yMid = 0;
		layout.yEnd = -10;
		layout.backgroundsZPos = 5;
		// Two plates, at y 0 and 10, start at the layout's yMid and yStart; scrollSpeed is -1 and
		// yEnd is -10.
		layout.backgrounds = new[] { 0f, 10 }.Select(y =>
		{
			GameObject plate = Obj("Background Plate").At(0, y);
			Obj("Candy Cane", plate.transform);
			Obj("Lollipop", plate.transform);
			return plate.AddComponent<BackgroundPlate>();
		}).ToArray();

		BossHealthbar healthbar = Obj("Boss Healthbar", canvas).AddComponent<BossHealthbar>();
		// The Slider sits on the same object as the BossHealthbar.
		healthbar.healthbar = healthbar.gameObject.AddComponent<Slider>();
		healthbar.healthbarText = Label("Boss Health", healthbar.transform);

		EnemiesInPositionsController positions = Obj("Enemies In Positions").AddComponent<EnemiesInPositionsController>();
		positions.targetPositionsRoot = Obj("Enemy Positions").transform;
		// These are three enemy target positions at x -3, 0 and 3, all on y 1.
		foreach(float x in new[] { -3f, 0, 3 }) Obj("Position", positions.targetPositionsRoot).At(x, 1);
	}

	// ---------------------------------------------------------------- the test level

	static void BuildTestLevel()
	{
		// The test scene is level 1 plus extra objects, so everything BuildLevel sets up,
		// including level index 1, holds here too.
		BuildLevel(1);

		WindowManager windows = Obj("Window Manager").AddComponent<WindowManager>();
		foreach(string key in new[] { "Shop", "Help" })
			windows.Windows.Add(new WindowManager.Window { Key = key, Container = Label(key + " Window", null, key).gameObject });
		// All windows are added before any is hidden, so each starts inactive.
		foreach(WindowManager.Window w in windows.Windows) w.Container.SetActive(false);

		GameObject modifier = Obj("GUI Modifier").At(0, 4.5f);
		modifier.layer = Layer("Engine");
		Collider<BoxCollider2D>(modifier, 6, 1, false);
		// GameObject.Find locates the HUD by name, which works only because the HUD is active at
		// this point.
		modifier.AddComponent<GUIModifier>().canvasGroup = GameObject.Find("HUD").GetComponent<CanvasGroup>();

		PointerController pointer = Obj("Pointer Controller").AddComponent<PointerController>();
		Toggle over = Obj("Pointer Over Button").AddComponent<Toggle>();
		// The pointer controller is fed through a toggle, so Program's click command can drive it:
		// each click flips the toggle and passes the new value.
		over.onValueChanged.AddListener(pointer.PointerIsoverButton);

		GameObject reporterToggle = Obj("Reporter Toggle");
		reporterToggle.AddComponent<Toggle>();
		ReporterToggle reporter = reporterToggle.AddComponent<ReporterToggle>();
		// The lambda drops the toggle value, so every change calls ToggleReporter.
		reporterToggle.GetComponent<Toggle>().onValueChanged.AddListener(on => reporter.ToggleReporter());
		Obj("Reporter").AddComponent<ReporterPointer>();

		// The shield becomes a child of the object named Player, found by name.
		Obj("Shield", GameObject.Find("Player").transform).AddComponent<FixedRotation>();

		GameObject crate = Prefab("Crate", true);
		Transform props = Obj("Props").transform;
		// The same crate prefab is used both by a placed spot under Props and by an inactive Crate
		// Stack prefab.
		Obj("Crate Spot", props).At(2, 0).AddComponent<PrefabInstance>().prefab = crate;
		Prefab("Crate Stack").AddComponent<PrefabInstance>().prefab = crate;
		Obj("Prefab Broadcaster").AddComponent<PrefabInstanceBroadcaster>();

		Transform grid = Obj("Waypoints").transform;
		// This builds a 20 by 12 grid, x from -5 to 4.5 and z from -3 to 2.5 in steps of 0.5, with
		// z going into At's y. Halves add exactly in float, and the names use the invariant
		// culture set in Program.Start, for example -4.5,2.5.
		for(float x = -5f; x < 5; x += 0.5f)
			for(float z = -3f; z < 3; z += 0.5f)
				Obj(x + "," + z, grid).At(x, z);
		Obj("Waypoints Manager").AddComponent<WaypointsManager>();

		// The path corners are (-4,3), (4,3), (4,-3) and (-4,-3); the follower and the test object
		// both start on the first corner.
		PathData path = new PathData("L4W4InnerPath", new Vector3(-4, 3, 0), new Vector3(4, 3, 0), new Vector3(4, -3, 0), new Vector3(-4, -3, 0));
		PathFollowerPlus follower = Obj("Path Follower").At(-4, 3).AddComponent<PathFollowerPlus>();
		follower.path = path;
		follower.speed = 10;
		Obj("Waypoint Test").At(-4, 3).AddComponent<WaypointTest>();

		GameObject href = Obj("Href Text");
		// The text holds an a href tag, and clicking Href Text through Program.Click reaches
		// TextPic.OnPointerClick.
		href.AddComponent<TextPic>().text = "Read the <a href=sugarpedia>sugarpedia</a>";
		href.AddComponent<testHref>();

		test logger = Obj("Position Logger").AddComponent<test>();
		// The Player is looked up by name when the button is clicked, not when the scene is built.
		Btn("Log Position", null, () => logger.onClick(GameObject.Find("Player")));
	}
}
