/*
 * Fires the Animator's Pickup trigger every time the object is enabled.
 */
using UnityEngine;

public class BonusMassagesGUI : MonoBehaviour
{

    void OnEnable()
    {
        GetComponent<Animator>().SetTrigger("Pickup");
    }
}
