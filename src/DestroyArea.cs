/*
 * When a collider leaves this trigger, non-boss Enemy-layer objects are marked dead and
 * deactivated, while objects on any other layer go back to the pool.
 */
using UnityEngine;

public class DestroyArea : MonoBehaviour
{
	public static DestroyArea current;
	void Awake()
	{
		current = this;
	}

	void OnTriggerExit2D(Collider2D c)
	{
		string objectName = LayerMask.LayerToName(c.gameObject.layer);
		if(objectName == "Enemy")
		{
			if(!c.GetComponent<Enemy>().isBoss)
			{
				c.GetComponent<Enemy>().isDead = true;
				c.gameObject.SetActive(false);
			}
		}
		else
		{
			ObjectPool.current.PoolObject(c.gameObject);
		}

		
		
	}
}
