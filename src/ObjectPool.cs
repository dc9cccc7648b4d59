using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses the instances of each prefab: an inactive instance is free to be handed out again.
/// </summary>
public class ObjectPool : MonoBehaviour
{
	public static ObjectPool current;

	private Dictionary<GameObject, List<GameObject>> instances = new Dictionary<GameObject, List<GameObject>>();

	void Awake()
	{
		current = this;
	}

	/// <summary>
	/// Hands back an inactive instance of the prefab, which the caller places and activates.
	/// </summary>
	public GameObject GetObject(GameObject prefab)
	{
		List<GameObject> made;
		if(!instances.TryGetValue(prefab, out made))
		{
			made = new List<GameObject>();
			instances.Add(prefab, made);
		}

		GameObject obj = made.Find(o => o != null && !o.activeSelf);
		if(obj == null)
		{
			obj = Instantiate(prefab);
			obj.SetActive(false);
			made.Add(obj);
		}
		return obj;
	}

	public void PoolObject(GameObject obj)
	{
		Bullet bullet = obj.GetComponent<Bullet>();
		if(bullet != null) bullet.ReleaseSpawnOnDeathEnemy();
		obj.SetActive(false);
	}
}
