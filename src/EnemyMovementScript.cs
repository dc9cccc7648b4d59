/*
 * Holds back a list of EnemyMovement objects until the group under this object is gone. Each
 * frame, once no child is active, or when this object is disabled, it calls AllowMovement on each
 * listed mover and then clears the list. With no children at all, the release happens on the first
 * Update.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyMovementScript : MonoBehaviour
{
    public List<EnemyMovement>RestrictedUntilDeath;


    void Update()
    {
        CheckRestrictedUntilDeath();
    }

    void OnDisable()
    {
        AllowMovement();
    }

    void CheckRestrictedUntilDeath()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // activeSelf checks the child's own flag, not whether its parents are active.
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                return;// nothing to do here.
 
            }
        }

        AllowMovement();
    }

    void AllowMovement()
    {
        foreach (EnemyMovement em in RestrictedUntilDeath)
        {
            em.AllowMovement();
        }
        // Clearing the list means later calls go over an empty list, so each mover is released
        // once.
        RestrictedUntilDeath.Clear();
    }

}

[System.Serializable]
public class EnemyMovementWaypoint
{
    public Vector2 waypoint;
    public Transform objectRelative;
    public bool moveRelativly;

    public bool randomStayTime;
    public float stayTime;
    public float speed = -1;

    public bool allowMovementToChildren;

    public EnemyMovementWaypoint(Vector2 _waypoint, Transform _objectRelative = null, bool _moveRelative = false,bool _randomStayTime = false, float _stayTime = 0, float _speed = -1, bool _allowMovement = false)
    {
        waypoint = _waypoint;
        objectRelative = _objectRelative;
        moveRelativly = _moveRelative;
        randomStayTime = _randomStayTime;
        stayTime = _stayTime;
        speed = _speed;
        allowMovementToChildren = _allowMovement;
    }

}
