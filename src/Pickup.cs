using UnityEngine;

public class Pickup : MonoBehaviour {

	public string pickupName; // the GameObject.name property doesnt suit us anymore since we clone it as we pool it out an in.

	public enum pickupBonus{
		weapon,
		speed,
		score,
		shard
	}

	public pickupBonus myPickupBonus;

	public enum pickupType{
		None, //coz null didnt work
		Meat,
		Fruits,
		Vegetables
	}

	public pickupType myPickupType;

	public int bonusPoints;

	public float dropSpeed; // how fast the pickup goes down the stage

	public bool isJumpy; // if pre-set trajectory, anomated

	public bool explodeOnEnable; //can make the pickup blast off from whatever it is attached to in a random direction

	public float explosionForce;

	public WeaponsDB.weaponTypes weaponType;

	public AudioClip[] pickSoundEffect;

	public TipsController.SugarpediaEntry sugarpediaEntry;

	Vector2 storedVelocity;

	// Use this for initialization
	void Start () {
		// Registers with the pause manager once per object, so a pooled pickup keeps a single
		// listener across reuse.
		PauseManager.current.pauseGameCallbackRegister (Paused);

		if(isJumpy){GetComponent<PolygonCollider2D>().isTrigger = false;}

	}

	void OnEnable()
	{
		// OnEnable runs each time the pool reactivates the pickup, so the drop velocity or blast
		// is reapplied on every reuse.
		if(!explodeOnEnable)
			GetComponent<Rigidbody2D>().velocity = transform.up.normalized * -dropSpeed;
		else
		{
			// The angle is an integer between -80 and 79, since the int overload excludes the
			// maximum; the relative force then pushes along the rotated down direction.
			float randomAng = Random.Range(-80,80);
			transform.Rotate(0,0,randomAng);
			GetComponent<Rigidbody2D>().AddRelativeForce(new Vector2 (0,explosionForce*-100));
		}
	}

	void Paused(bool isPaused)
	{
		Rigidbody2D rb = GetComponent<Rigidbody2D>();

		// Velocity is saved before going kinematic and restored on resume, because a kinematic
		// body would otherwise lose its motion.
		if(isPaused){
			storedVelocity = rb.velocity;
		}
		else{
			rb.velocity = storedVelocity;
		}
		rb.isKinematic = isPaused;
	}
}
