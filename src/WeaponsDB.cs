/*
 * Holds the weapon definitions and exposes the most recently awakened instance through a static
 * field, so other code can look weapons up by type. Both lookups scan the array in order and use
 * the first match, and a missing type logs an error and returns null.
 */
using UnityEngine;

public class WeaponsDB : MonoBehaviour {

    public static WeaponsDB current;
    public enum weaponTypes {None, Minigun, Laser, Cannon, 
        EnemyWeaponChocolateCannon, SoftDrinkLaser, EnemyWeaponCupcakeShotgun, Hug };

    public WeaponClass[] weapons;

    void Awake()
    {
        current = this;
    }
    
    public WeaponComponent GetBullet(weaponTypes weaponType, int level)
    {

        foreach (WeaponClass weaponClass in weapons)
        {
            if (weaponClass.weaponType == weaponType)
            {
                //Check if the weaponType provided has a weapon of level "level"
                if (weaponClass.levels.Length > level)
                {
                    // Only the level's first component is returned, and level is a zero-based
                    // index, so level 0 needs at least one entry.
                    return weaponClass.levels[level].components[0];
                }
                else
                {
                    Debug.LogError("This weapon type doesn't have a weapon of level " + level + ".");
                    return null;
                }
            }
        }
        Debug.LogError("Couldn't find a weapon with the right weapon type.");
        return null;
    }

    public WeaponClass GetWeapon(weaponTypes weaponType)
    {
        foreach (WeaponClass weaponClass in weapons)
        {
            if (weaponClass.weaponType == weaponType)
            {
                return weaponClass;
            }
        }
        Debug.LogError("Couldn't find a weapon with the right weapon type: " + weaponType);
        return null;
    }
}
