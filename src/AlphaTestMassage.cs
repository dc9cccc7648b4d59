/*
 * When enabled, pauses the game, shows the end-of-alpha message object and hides the wave
 * countdown timer by deactivating its parent.
 */
using UnityEngine;

public class AlphaTestMassage : MonoBehaviour
{
    private void OnEnable()
    {
        PauseManager.current.PauseUnpauseGame(true);
        GameObject end =  Manager.current.endOfAlphaMassage;
        end.SetActive(true);

        GameObject waitForWaveTimer = GuiManager.current.waitBetweenWavesTimer.transform.parent.gameObject;
        waitForWaveTimer.SetActive(false);
    }
}
