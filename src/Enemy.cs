/*
 * Runs one enemy spaceship. Each time it is activated, OnEnable reloads its stats from EnemiesDB
 * for its type and level. Every unpaused frame, Update counts down the attack cooldown and then
 * either fires pooled bullets from shotPositions or starts a hug charge at the player. While
 * charging, Hug moves the enemy itself, and fire points are turned toward the player when shots
 * home. Player bullets that hit the trigger go through GetHit. When HP runs out, Die awards
 * points, spawns drops and shards, explodes and deactivates the object. EnemyMovement is switched
 * off for the length of a hug charge.
 */
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class Enemy : Spaceship
{
    /// <summary>
    /// The enemy type and myEnemyLevel together are the key that OnEnable uses to look up stats in
    /// EnemiesDB.
    /// </summary>
    public enum enemyType { SugerCube, ChocolateCube, SoftDrink, Cupcake, GummyBear, MinibossSugarCubeComponent, Megaboss }

    public enum MovementType { NORMAL, HUG }
    public enum AttackType { SHOOT, HUG }

    public Animator animator;

    private EnemyMovement enemyMovement;

    //Trigger attack animation slightly before shots popup
    public float preAttackAnimationWarmup;
    /// <summary>
    /// Despite its name, this stays true for the rest of a cooldown cycle once the Attack trigger
    /// has fired, so the trigger fires only once per shot. Shoot clears it after firing.
    /// </summary>
    private bool attackAnimationPlayedThisFrame;

    /// <summary>
    /// Maximum HP loaded from the stats; currentHP holds the live value that damage reduces.
    /// </summary>
    int hp = 1;
     public int point = 100;
    public enemyType myEnemyType;
    public int myEnemyLevel;

    public MovementType movementType;

    public bool isDead;

    bool canAttack;
    public bool isBoss;

    WeaponClass weapon;
    WeaponsDB.weaponTypes weaponType;

    /// <summary>
    /// Seconds left until the next attack; Shoot counts it down each unpaused frame.
    /// </summary>
    public float cooldownTimer; //Made it public, we show it in debug gui, for test purpose

    // Hugging Enemies
    private AttackType attackType;
    /// <summary>
    /// Holds the player's position at the moment of attack, then the enemy's own starting position,
    /// so a hug charges out and then returns.
    /// </summary>
    public List<Vector3> hugWaypoints = new List<Vector3>();
    private bool isHomingShot;
    /// <summary>
    /// Indexed by each weapon component's shotPosition; HomeShots also rotates these.
    /// </summary>
    public Transform[] shotPositions;
    /// <summary>
    /// Upper bound of the random extra delay that RandomizeShotDelay adds to the weapon's shot
    /// delay.
    /// </summary>
    private float weaponDelayModMax;

    public AudioClip[] shootSounds;
    public AudioClip[] getHitSound;

    /// <summary>
    /// Puts the backing field of the auto-property in the Inspector while the setter stays private.
    /// </summary>
    [field: SerializeField()]
    public int currentHP { get; private set; }

    void Awake()
    {
        enemyMovement = GetComponent<EnemyMovement>();
        if (animator == null)
        {
            // If several children carry an Animator, later ones overwrite earlier ones, so the
            // last child found wins.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                if (this.transform.GetChild(i).GetComponent<Animator>() != null)
                {
                    animator= this.transform.GetChild(i).GetComponent<Animator>();
               }
            }
        }
    }

    protected virtual void OnEnable()
    {
        // OnEnable runs on every activation, so each reuse starts again with full HP and fresh
        // attack settings.
        EnemiesDB.EnemyLevel enemyProperties = EnemiesDB.current.getEnemyProperties(myEnemyType, myEnemyLevel);

        hp = enemyProperties.hp;
        currentHP = hp;

        canAttack = enemyProperties.canAttack;
        attackType = enemyProperties.attackType;
        weaponType = enemyProperties.weaponType;
        weaponDelayModMax = enemyProperties.attackDelay;
        isHomingShot = enemyProperties.isHomingShot;

        // A pooled enemy comes back alive, out of any hug charge that its death cut short.
        isDead = false;
        if (movementType == MovementType.HUG)
        {
            movementType = MovementType.NORMAL;
            enemyMovement.enabled = true;
        }

        // RandomizeShotDelay reads weapon, so the weapon has to be fetched first. An enemy that
        // cannot attack never gets a weapon or a cooldown.
        if (canAttack)
        {
            weapon = WeaponsDB.current.GetWeapon(weaponType);
            cooldownTimer = RandomizeShotDelay();
        }
    }

    void OnDisable()
    {
        if (canAttack)
        {
            StopCoroutine("Shoot");

        }
    }

    void Update()
    {
        if (PauseManager.current.isPlaying)
        {
            if (canAttack)
            {
                Shoot();
            }

            if (movementType == MovementType.HUG)
            {
                Hug();
            }

            // Runs every frame, not only when firing, so the fire points keep tracking the player.
            if (isHomingShot)
            {
                HomeShots();
            }
        }
    }

    //Get damaged if player laser hits
    void OnTriggerEnter2D(Collider2D c)
    {
        string layerName = LayerMask.LayerToName(c.gameObject.layer);

        // The layer is matched by its name string, so only objects on this exact layer do damage.
        if (layerName == "Bullet (Player)")
        {
            Bullet bullet = c.GetComponent<Bullet>();
            GetHit(bullet.power);

            // Beams stay active so they can keep hitting; every other bullet goes back to the pool
            // on its first hit.
            if (!bullet.isBeam)
            {
                ObjectPool.current.PoolObject(c.gameObject);
            }
        }
    }

    public void GetHit(int damage)
    {
        // There is no clamp here, so overkill can push HP below zero until Die sets it to 0.
        currentHP -= damage;
        if (currentHP <= 0)
        {
            Die();
        }
        else
        { 
                   animator.SetTrigger("Damage");

            if (getHitSound.Length > 0)
            {
                // The int overload of Random.Range excludes its maximum, so the index runs from 0
                // to Length-1.
                int randIndex = Random.Range(0, getHitSound.Length);
                AudioSource.PlayClipAtPoint(getHitSound[randIndex], this.transform.position);

            }
        }
    }

    void Die()
    {
        Manager.current.AddPoint(point, Manager.PointsMakers.Kill);

        // A null drop means nothing is spawned.
        GameObject drop = PickupsManager.current.GetDrop(isBoss);

        if (drop != null)
        {
            GameObject pickup = ObjectPool.current.GetObject(drop);
            pickup.transform.position = transform.position;
            pickup.SetActive(true);
        }
   
        List<GameObject> myShardsDrop = PickupsManager.current.GetShardsDrop(false);

        // Every shard in the returned list is spawned at the enemy's position.
        for (int i=0; i< myShardsDrop.Count; i++)
        {
            GameObject newShard = ObjectPool.current.GetObject(myShardsDrop[i]);
            newShard.transform.position = transform.position; 
            newShard.SetActive(true);

        }

        currentHP = 0;
        Explode();

        isDead = true;

        // Deactivating instead of destroying lets OnEnable restore this enemy on a later
        // activation.
        gameObject.SetActive(false);
    }

    void StartShooting()
    {

    }

    void Shoot()
    {
        // Example: with warmup 0.5 and a cooldown of 2, the Attack trigger fires once about 1.5 s
        // have passed. The shot comes on the first frame after the timer drops to 0 or below,
        // because the frame that crosses zero still returns here.
        if( cooldownTimer>0)
        {
            cooldownTimer -= Time.deltaTime;

            if(cooldownTimer<= preAttackAnimationWarmup && attackAnimationPlayedThisFrame==false)
            {
                animator.SetTrigger("Attack");
                attackAnimationPlayedThisFrame = true;

                
            }
            return;
        }


        // The sound plays for both shooting and hug attacks.
        if (shootSounds.Length > 0)
        {
            int randIndex = Random.Range(0, shootSounds.Length);
            AudioSource.PlayClipAtPoint(shootSounds[randIndex], this.transform.position);

        }

        if (attackType == AttackType.SHOOT)
        {
            // Each component of the current weapon level spawns one pooled bullet. The bullet
            // copies the position and rotation of the shot point that the component indexes.
            foreach (WeaponComponent component in weapon.levels[weaponLevel].components)
            {
                GameObject bullet = component.bullet;
                GameObject shot = ObjectPool.current.GetObject(bullet);
                shot.transform.position = shotPositions[component.shotPosition].position;
                shot.transform.rotation = shotPositions[component.shotPosition].rotation;
                shot.SetActive(true);
            }
        }
        else if (attackType == AttackType.HUG)
        {
            // EnemyMovement is turned off so that its waypoint movement does not fight Hug. The
            // player's position is captured only once, so the charge does not follow the player if
            // they move.
            enemyMovement.enabled = false;

            hugWaypoints.Clear();
            hugWaypoints.Add(Player.current.transform.position);
            hugWaypoints.Add(this.transform.position);

            movementType = MovementType.HUG;
        }
        attackAnimationPlayedThisFrame = false;

        cooldownTimer = RandomizeShotDelay();
    }

    private float RandomizeShotDelay()
    {
        // The float overload includes both ends. Example: a shot delay of 1.5 and a max of 0.5
        // give a delay between 1.5 and 2.0 s.
        float randomShotDelayModifier = UnityEngine.Random.Range(0, weaponDelayModMax);
        return weapon.levels[weaponLevel].shotDelay + randomShotDelayModifier;
    }

    private void Hug()
    {
        // Steps at EnemyMovement.speed toward the first waypoint and drops it once within 0.3
        // units. After both waypoints are gone, normal movement resumes.
        Vector3 dir = hugWaypoints[0] - transform.position;
        dir.Normalize();

        // Movement is only in x and y, so z stays unchanged.
        transform.Translate(dir.x * enemyMovement.speed * Time.deltaTime, dir.y * enemyMovement.speed * Time.deltaTime, 0, Space.World);

        if (Vector3.Distance(transform.position, hugWaypoints[0]) < 0.3)
        {
            hugWaypoints.RemoveAt(0);

            if (hugWaypoints.Count == 0)
            {
                movementType = MovementType.NORMAL;
                enemyMovement.enabled = true;
            }

        }
    }

    private void HomeShots()
    {
        foreach (Transform firePoint in shotPositions)
        {
            Vector3 vectorToTarget = Player.current.transform.position - this.transform.position;
            // Atan2 gives the angle of the enemy-to-player vector measured from +x. Adding 270°
            // about z points each fire point's local up axis at the player. Example: a player
            // straight to the right gives 0°, and up (0,1) turned by 270° becomes (1,0). Every
            // fire point uses the enemy centre, so all of them get the same angle.
            float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
            firePoint.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            firePoint.Rotate(new Vector3(0f, 0f, 270f));
        }
    }
}
