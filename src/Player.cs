/*
 * Drives the player ship. Each frame it turns mouse drags into a clamped move target, fires while
 * the button is held and counts down invincibility. Trigger and particle hits both go through
 * HandleCollisions, which damages the player or applies pickups. OnEnable restores state from
 * PlayerPrefs save keys or from inspector defaults.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.Rendering;
using UnityEngine.EventSystems;
public class Player : Spaceship {
	
	public static Player current;
	
	public Animator rootAnimator;
	public Animator ModelAnimator;

	public int hp;
	public int currentHP;
	private bool collidedWithEnemy;
	
	public bool invincibleMode;
	public float invincibleModeTimerMax;
	private float invincibleModeTimerLeft;

	public bool canShoot;
	private float cooldownTimer;

	public int RingSuperPowerDamage;
	public int RingSuperPowerCharges;
	
	public Transform[] shotPositions;
	public WeaponClass weapon;

	public int minigunCap;
	public int laserCap;
	public int cannonCap;
	public int healthCap;

	public int shardsCounter;

	/// <summary>
	/// Stat levels keyed by stat; WeaponPickup needs the weapon's dependent stat to be at least the
	/// target level.
	/// </summary>
	public Dictionary<stats , int> Stats = new Dictionary<stats, int>();

	private Vector2 lastMousePos;
	private Vector2 currMousePos;

	private Vector2 destination = new Vector2 (0,-2.25f);

	public AudioClip getSuperweaponChargeSound;
	public AudioClip[] getHitSounds;
	public AudioClip sugarmanDieSound;

	public enum stats{
		Strength,
		Stamina ,
		Agility
	}

	void Start()
	{
		// OnEnable also runs before Start, so the first activation runs this setup twice;
		// Stats.Clear keeps the repeated Add calls from throwing on duplicate keys.
		OnEnable();
	}
	
	protected virtual void OnEnable()
	{
		current = this;
		
		EnterInvincibleMode();
		
		// While true, no damage lands; LateUpdate clears it at frame end, so at most one hit lands
		// per frame.
		collidedWithEnemy = true;

		// A nonzero flag means a save is waiting; LoadPlayerFromSave resets it to 0, so later
		// enables use defaults.
		if(PlayerPrefs.GetInt(SaveLoadController.saveIsLoadingPlayer, 0)==0)
			LoadDefaultPlayerProps();
		else{
			Debug.Log("Loading player");
			LoadPlayerFromSave();
		}

		Stats.Clear();

		Stats.Add(stats.Strength,PlayerPrefs.GetInt("Strength", 2));
		Stats.Add(stats.Stamina,PlayerPrefs.GetInt("Stamina", 2));
		Stats.Add(stats.Agility,PlayerPrefs.GetInt("Agility", 2));

		Manager.current.EffectRingSuperPowerButton(RingSuperPowerCharges);
	}

	private void OnDisable()
	{
	}
	
	private void Update()
	{

		float mx = Input.mousePosition.x;
		float my = Input.mousePosition.y;
		// Depth is the camera's distance along z, so for a camera looking along the z axis the
		// world point lands on the z = 0 plane.
		float mz = Mathf.Abs(Camera.main.transform.position.z);

		currMousePos = Camera.main.ScreenToWorldPoint(new Vector3(mx,my,mz));

		if(Input.GetMouseButtonDown(0))
		{
			// Resetting on press makes the first drag frame's delta zero, so the ship does not
			// jump toward the click point.
			lastMousePos = currMousePos;
		}

		if (Input.GetMouseButton(0)) {
			// Over UI, dragging still moves unless any UI object that was hit is tagged
			// DontMoveOnClick; elsewhere it moves only while not paused.
			if (EventSystem.current.IsPointerOverGameObject()) {
				 
				PointerEventData p = new PointerEventData(EventSystem.current);
				p.position = Input.mousePosition;
				List<RaycastResult> results = new List<RaycastResult>();
				EventSystem.current.RaycastAll(p, results);
				if (!IsDontMoveObject(results)) {
					// The ship follows the drag delta, not the pointer position: a drag 0.5 to the
					// right sets the destination 0.5 right of the ship.
					float dX = currMousePos.x - lastMousePos.x;
					float dY = currMousePos.y - lastMousePos.y;
						destination = transform.position + new Vector3(dX,dY,0);
				} 


			} else if (PauseManager.current.isPlaying){
				float dX = currMousePos.x - lastMousePos.x;
				float dY = currMousePos.y - lastMousePos.y;
				destination = transform.position + new Vector3(dX,dY,0);
			}
			// Called on every held frame, and Shoot itself ticks the cooldown, so the cooldown
			// only runs down while the button is held.
			Shoot();
			lastMousePos = currMousePos;
		}

		if(Vector2.Distance(transform.position ,destination)>0.03f)
		{
			Move(destination);
		}

		HandleInvincibleMode();
		if(Input.GetMouseButtonUp(0))
			ModelAnimator.SetBool("Shoot", false);
	}
	
	private void LateUpdate()
	{
		collidedWithEnemy = false;
	}
	
	private void Move(Vector2 dest)
	{
		// Clamps the target into the DestroyArea collider's bounds, so the ship cannot leave that
		// box.
		float clampX = Mathf.Clamp(dest.x,DestroyArea.current.GetComponent<BoxCollider2D>().bounds.min.x, DestroyArea.current.GetComponent<BoxCollider2D>().bounds.max.x );
		float clampY = Mathf.Clamp(dest.y,DestroyArea.current.GetComponent<BoxCollider2D>().bounds.min.y, DestroyArea.current.GetComponent<BoxCollider2D>().bounds.max.y );
		dest = new Vector2(clampX,clampY);

		Vector3 lastPos = transform.position;
		// Steps at most speed / 10 units per second toward the target; Rotation becomes 0 when
		// moving left and 1 when moving right.
		Vector3 nextPos = Vector3.MoveTowards(transform.position , dest , speed/10 * Time.deltaTime);
		if(lastPos.x > nextPos.x)
		{
			rootAnimator.SetFloat("Rotation" , 0);
		}
		else if(lastPos.x < nextPos.x )
		{
			rootAnimator.SetFloat("Rotation" , 1);
		}
		transform.position = nextPos;
		
	}
	
	
	private void EnterInvincibleMode()
	{
		invincibleMode = true;
		invincibleModeTimerLeft = invincibleModeTimerMax;
	}
	
	private void HandleInvincibleMode()
	{
		// While time remains, the flag is forced on; on the frame the timer runs out the exit
		// check runs once, because invincibleMode is false afterwards.
		if(invincibleModeTimerLeft > 0)
		{
			invincibleMode = true;
			invincibleModeTimerLeft -= Time.deltaTime;
		}
		else if(invincibleMode)
		{
			
			invincibleMode = false;
			
			OnExitInvincibleMode();   // in here I check for collision inside, bad idea, I know.
		}
		
		rootAnimator.SetBool("isInvulnerable", invincibleMode);
		
	}
	
	
	private void OnExitInvincibleMode()
	{
		
		float sizeX = GetComponent<BoxCollider2D>().size.x;
		float sizeY = GetComponent<BoxCollider2D>().size.y;
		
		// A zero-distance box cast at the ship's collider size finds everything already
		// overlapping, which OnTriggerEnter2D will not report again because those contacts began
		// during invincibility.
		RaycastHit2D[] cs = Physics2D.BoxCastAll(transform.position , new Vector2(sizeX,sizeY) , 0 , Vector2.zero);
		
		foreach(RaycastHit2D c in cs)
		{

			HandleCollisions(c.collider);
		}
		
	}
	
	void OnTriggerEnter2D(Collider2D c)
	{
		
		HandleCollisions(c);
		
	}
	
	private void HandleCollisions(Collider2D other)
	{
		string otherName = LayerMask.LayerToName(other.gameObject.layer);
		
		// Layer names decide the case: enemy bodies and enemy bullets hurt, the Pickup layer is
		// collected, and other layers are ignored.
		if (otherName == "Bullet (Enemy)" || otherName == "Enemy")
		{
			if(!invincibleMode && !collidedWithEnemy)
			{
				GetHit();
				
				if(otherName == "Enemy")
				{
					// Ramming deals 10 damage to the enemy; enemy bullets go back to the pool only
					// when flagged disableOnHit.
					other.GetComponent<Enemy>().GetHit(10);
				}
				else if(other.GetComponent<Bullet>().disableOnHit)
				{
					ObjectPool.current.PoolObject(other.gameObject);
				}
				
				
			}
		}
		else if(otherName == "Pickup")
		{
			
			// Applies the pickup's effect, records its tip, shows its buff message, plays one
			// random sound, awards its points, then returns it to the pool.
			Pickup pickedPickup = other.GetComponent<Pickup>();
			if(pickedPickup.myPickupBonus== Pickup.pickupBonus.weapon) { WeaponPickup(pickedPickup.weaponType);}
			
			if(pickedPickup.myPickupBonus == Pickup.pickupBonus.shard ) { ShardPickup(1);}

			TipsController.current.AddTip(pickedPickup.sugarpediaEntry, true);
			BuffsMassagesController.current.ShowBuffMassage(pickedPickup.myPickupType);
			
			if(pickedPickup.pickSoundEffect.Length>0)
			{
				int r = Random.Range(0,pickedPickup.pickSoundEffect.Length);
				AudioSource.PlayClipAtPoint(pickedPickup.pickSoundEffect[r] , this.transform.position);
			}
			Manager.current.AddPoint(pickedPickup.bonusPoints, Manager.PointsMakers.Pickup);
			
			
			ObjectPool.current.PoolObject(other.gameObject);
			
		}
		
		
	}

	public void ShardPickup(int amount)
	{
		shardsCounter += amount;
		// Every 50 shards become one super power charge and any excess is dropped, so 49 plus 3
		// leaves 0, not 2.
		if(shardsCounter >= 50)
		{
			shardsCounter = 0;
			RingSuperPowerCharges++;
			Manager.current.EffectRingSuperPowerButton(RingSuperPowerCharges);
			AudioSource.PlayClipAtPoint(getSuperweaponChargeSound , this.transform.position);
		}

		GuiManager.current.shardsCounterText.text = shardsCounter.ToString();
	}
	
	private void GetHit()
	{	
		collidedWithEnemy = true;
		// Invincibility restarts after the hit, so further hits are ignored until the timer runs
		// out.
		currentHP--;
		
		Explode();
		
		Manager.current.UpdateLivesGUI(currentHP);
		
		if(currentHP <= 0)
		{
			// The hit sound plays only if the player survives; Die plays its own sound.
			Die();
			
		}else if(getHitSounds.Length>0)
		{
			int r = Random.Range(0,getHitSounds.Length);
			AudioSource.PlayClipAtPoint(getHitSounds[r] , this.transform.position);
		}
		

		EnterInvincibleMode();
		
	}


	private void Die()
	{
		EnterInvincibleMode();

		Manager.current.GameOver();
		
		Explode();
		
		gameObject.SetActive(false);

		if(sugarmanDieSound != null)
		AudioSource.PlayClipAtPoint(sugarmanDieSound , this.transform.position);
	}
	
	public void WeaponPickup(WeaponsDB.weaponTypes weaponType)
	{
		
		// For the same weapon, it levels up if a next level exists and the dependent stat is at
		// least the new level: with stat 2, levels 1 and 2 are reached but not 3. A different
		// weapon is switched to, keeping the current level.
		if(weaponType == weapon.weaponType)
		{
			if(weaponLevel + 1 < weapon.levels.Length)
			{
				Debug.Log ("Stat level = " + Stats[WeaponsDB.current.GetWeapon(weaponType).statDependante]);
				Debug.Log ("Desired weapon level = " + (weaponLevel+1 ));
				if(Stats[WeaponsDB.current.GetWeapon(weaponType).statDependante] >= weaponLevel+1)
				{
				weaponLevel++;
				
				GuiManager.current.weaponLevelText.transform.parent.GetComponent<Animator>().SetTrigger("Pickup");
				}
			}
		}
		else
		{
			weapon = WeaponsDB.current.GetWeapon(weaponType);
		}
		
		Manager.current.UpdateWeaponGUI(weapon.weaponType , weaponLevel);
	}
	
	private void LoadDefaultPlayerProps()
	{
		Debug.Log("Not loading player, loading defaults instead");
		currentHP = hp;
		Manager.current.UpdateLivesGUI(currentHP);
		
		// A starting Minigun is given only if the ship can shoot, the game is not paused and no
		// weapon is held.
		if(canShoot && PauseManager.current.isPlaying && weapon.weaponType ==  WeaponsDB.weaponTypes.None)
		{
			WeaponPickup(WeaponsDB.weaponTypes.Minigun);
		}
	}
	
	public void LoadPlayerFromSave()
	{
		// Values are stored as strings: a weapon name not in the enum makes Enum.Parse throw, and
		// non-numeric text makes int.Parse throw.
		weapon							= 				WeaponsDB.current.GetWeapon((WeaponsDB.weaponTypes)
		                                                                        System.Enum.Parse(typeof(WeaponsDB.weaponTypes), PlayerPrefs.GetString(SaveLoadController.current.saveWeaponTypeKeyName , "Minigun")));

		weaponLevel = int.Parse(PlayerPrefs.GetString(SaveLoadController.current.saveWeaponLevelKeyName , "0"));

		hp = int.Parse(PlayerPrefs.GetString(SaveLoadController.current.saveMaxHpKeyName , "3"));

		currentHP = int.Parse(PlayerPrefs.GetString(SaveLoadController.current.saveCurrHpKeyName , "3"));

		RingSuperPowerCharges = int.Parse(PlayerPrefs.GetString(SaveLoadController.current.saveSuperPowerCharges , "2"));
		shardsCounter = int.Parse(PlayerPrefs.GetString(SaveLoadController.current.saveShardsCounterKeyName , "0"));

		Manager.current.UpdateWeaponGUI(weapon.weaponType ,weaponLevel);
		Manager.current.UpdateLivesGUI(currentHP);

		GuiManager.current.shardsCounterText.text = shardsCounter.ToString();


		PlayerPrefs.SetInt(SaveLoadController.saveIsLoadingPlayer, 0);

	}
	
	void Shoot()
	{
		
		if(cooldownTimer > 0)
		{
			cooldownTimer -= Time.deltaTime;
			return;
		}

		if(weapon.shotSoundEffects.Length > 0)
		{
			int r = Random.Range(0,weapon.shotSoundEffects.Length);
			AudioSource.PlayClipAtPoint(weapon.shotSoundEffects[r] , this.transform.position);
		}


		
		// Each component of the current level spawns one pooled bullet at its shot position and
		// rotation.
		foreach(WeaponComponent weaponComponent in weapon.levels[weaponLevel].components)
		{
			
			GameObject bullet = ObjectPool.current.GetObject(weaponComponent.bullet);
			
			bullet.transform.position = shotPositions[weaponComponent.shotPosition].position;
			bullet.transform.rotation = shotPositions[weaponComponent.shotPosition].rotation;
			bullet.SetActive(true);
			
		}
		
		ModelAnimator.SetBool("Shoot", true);
		cooldownTimer = weapon.levels[weaponLevel].shotDelay;
		
		
		
	}

	private bool IsDontMoveObject(List<RaycastResult> results)
	{
		foreach(RaycastResult r in results)
		{
			if(r.gameObject.tag == "DontMoveOnClick")
			{return true;}
			
		}
		return false;

	}
	
	public int UseRingSuperPower()
	{
		// With no charges nothing happens and 0 is returned; otherwise living enemies in the
		// current wave are hit, one charge is spent and the remaining count is returned.
		if(RingSuperPowerCharges > 0 )
		{
			int currWave = Emitter.current.currentWave;
			WaveScript currWaveScript = Emitter.current.waves[currWave].GetComponent<WaveScript>();
			
			foreach(Enemy enemy in currWaveScript.enemySugars)
			{
				
				if(!enemy.isDead)
				{
					
					if(enemy.GetComponent<Enemy>())
					{
						enemy.GetComponent<Enemy>().GetHit(this.RingSuperPowerDamage);
					}
					else if(enemy.GetComponent<Miniboss>())
					{
						Miniboss boss  = enemy.GetComponent<Miniboss>();
						foreach(Enemy e in boss.components)
						{
							// Miniboss parts each take half damage, rounded down, so 25 gives 12.
							e.GetHit(Mathf.FloorToInt(RingSuperPowerDamage/2));
						}
					}
				}
				

			}
			
			RingSuperPowerCharges --;
		}
		return RingSuperPowerCharges;
		
	}


	
	// call back function so particles can call here
	public void OnHitByParticles(GameObject other)
	{
		
		// The collider on the particle object's parent is handled as the thing that hit the
		// player.
		Collider2D  c = other.transform.parent.GetComponent<Collider2D>();
		HandleCollisions(c );
	}
}
