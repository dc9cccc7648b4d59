/*
 * Returns every 2D collider overlapping a circle at this position, sized by the attached
 * CircleCollider2D's radius.
 */
using UnityEngine;

public class DamageRadius : MonoBehaviour 
{
	public RaycastHit2D[] GetThingsInDamageRadius()
	{
		RaycastHit2D[] damagedEnemies = Physics2D.CircleCastAll(transform.position, GetComponent<CircleCollider2D>().radius, Vector2.zero);
		return damagedEnemies;
	}
}
