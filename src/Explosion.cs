/*
 * Sends itself back to the pool lifeTime seconds after each activation; being disabled first
 * cancels that.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public float lifeTime = 1;

    void OnEnable() { Invoke("Die", lifeTime); }
    void OnDisable() { CancelInvoke("Die"); }

    void Die()
    {
        ObjectPool.current.PoolObject(gameObject);
    }
}
