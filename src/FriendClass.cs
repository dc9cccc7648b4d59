using UnityEngine;
using System;
using PlayFab;

/// <summary>
/// Field names must match the stored data's keys for deserialisation to fill them.
/// </summary>
[System.Serializable]
public class FriendClass
{
    //called through PlayFab deserealizer, do not remove unused parameters
    public string facebookID;
    public string playFabID;
    public string name;

    public int highestLevel;
    public int highestScore;
}
