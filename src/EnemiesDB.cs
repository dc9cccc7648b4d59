/*
 * Holds a serialized list of enemy types, each with stats per level, and exposes it through a
 * static current set in Awake. getEnemyProperties takes the first entry that matches a type and
 * returns its stats at a level index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class EnemiesDB : MonoBehaviour
{
    public static EnemiesDB current;
    
    [Serializable]
    public class EnemyProperties
    {
        public string name;
        public Enemy.enemyType enemyType;
        public List<EnemyLevel> enemyLevels;
    }

    [Serializable]
    public class EnemyLevel
    {
        public int hp;
        public bool canAttack;
        public Enemy.AttackType attackType;
        public WeaponsDB.weaponTypes weaponType;
        public float attackDelay;
        public bool isHomingShot;
    }

    public List<EnemyProperties> enemies;


    private void Awake()
    {
        current = this;
        foreach (var enemyProperty in enemies)
        {
            Debug.Log(enemyProperty.enemyType);
        }
    }

    public EnemyLevel getEnemyProperties(Enemy.enemyType eType, int eLevel)
    {
        var result = enemies.Find(x => x.enemyType == eType);
        if (result == null)
        {
            Debug.LogError("Couldn't find enemy type");
            return null;
        }
        // The level is a zero-based index, so a list of 3 levels accepts 0 to 2. A missing type or
        // level logs an error and returns null.
        if (result.enemyLevels.Count <= eLevel)
        {
            Debug.LogError("Couldn't find appropriate enemy level");
            return null;
        }

        return result.enemyLevels[eLevel];
    }
}
