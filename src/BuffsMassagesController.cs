/*
 * Shows a pickup type's messages one per call: each call pauses the game and activates the next
 * message in that type's array, and TurnBuffMassageOff hides a message and unpauses.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffsMassagesController : MonoBehaviour
{   
    public static BuffsMassagesController current;
    [System.Serializable]
    public class BuffMassage
    {
        public Pickup.pickupType type;
        public GameObject[] massages;
        public int massagesIndex;
        public bool allowMassages;
    }
    public List<BuffMassage> buffMassages;
    
    void Awake()
    {
        current = this;
    }
    public void ShowBuffMassage(Pickup.pickupType type)
    {
        // Find returns null when the type has no entry in the list.
        BuffMassage b = buffMassages.Find(m => m.type == type);
        if(!b.allowMassages)
            return;

        // Once the index passes the last message, that type's messages are switched off and later
        // calls return at once, without pausing.
        if(b.massagesIndex > b.massages.Length - 1)
        {
            b.allowMassages = false; 
            return;
        }
        PauseManager.current.PauseUnpauseGame(true);
        GameObject m = b.massages[b.massagesIndex];

        m.SetActive(true);
        b.massagesIndex++;
    }

    public void TurnBuffMassageOff(GameObject go)
    {
        go.SetActive(false);
        PauseManager.current.PauseUnpauseGame(false);
    }
}
