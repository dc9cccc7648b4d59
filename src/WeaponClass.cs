/*
 * Serializable data describing a weapon: its type, the player stat it depends on, shot sounds, and
 * per-level lists of bullet components with a shot delay.
 */
using UnityEngine;

[System.Serializable]
public class WeaponClass
{

    public string name;

    public WeaponsDB.weaponTypes weaponType;
    public Player.stats statDependante;

    public WeaponLevelClass[] levels;


    public AudioClip[] shotSoundEffects;

    public WeaponClass()
    {

    }

}

[System.Serializable]
public class WeaponLevelClass
{
    public WeaponComponent[] components;

    public float shotDelay;

}

[System.Serializable]
public class WeaponComponent
{
    public GameObject bullet;
    public int shotPosition;

}
