using UnityEngine;

/// <summary>
/// Base of the player and the enemies: their speed, their weapon level and the explosion they leave.
/// </summary>
public class Spaceship : MonoBehaviour
{
	public float speed;
	public int weaponLevel;
	public GameObject explosion;

	public void Explode()
	{
		GameObject explosionObject = ObjectPool.current.GetObject(explosion);
		explosionObject.transform.position = transform.position;
		explosionObject.transform.rotation = transform.rotation;

		explosionObject.SetActive(true);
	}
}
