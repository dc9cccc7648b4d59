/*
 * Runs a level's waves in order. Awake clones each wave prefab as an inactive child and caches its
 * WaveScript. Start picks the first wave, either 0 or a saved number when a load flag is set, and
 * activates it. While playing, Update waits until the current wave has no ships left, hides it,
 * and shows a GUI countdown before starting the next one. After the last wave clears, it wins the
 * level and disables itself. currentWave indexes both the waves and waveScripts arrays.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Emitter : MonoBehaviour
{
    public static Emitter current;
    public int currentWave { get; private set; }
    public GameObject[] waves;
    private WaveScript[] waveScripts;
    public float waitBetweenWavesTimeMax;
    public float waitBetweenWavesTimeLeft;

    private void Awake()
    {
        current = this;
        waveScripts = new WaveScript[waves.Length];
        for (int i = 0; i < waves.Length; i++)
        {
            // The instance replaces the prefab in the array, so later SetActive calls act on the
            // scene copies and not on the asset.
            waves[i] = Instantiate(waves[i], transform.position, Quaternion.identity);
            waves[i].transform.parent = transform;
            waves[i].SetActive(false);
            waveScripts[i] = waves[i].GetComponent<WaveScript>();
        }
    }

    private void Start()
    {
        StartNewLevel();
    }

    private void Update()
    {
        if (PauseManager.current.isPlaying)
        {
            if (!waveScripts[currentWave].ShipsStillAlive())
            {
                waves[currentWave].SetActive(false);
                if (currentWave + 1 < waveScripts.Length)
                {
                    waitBetweenWavesTimeLeft -= Time.deltaTime;
                    GuiManager.current.waitBetweenWavesTimer.transform.parent.gameObject.SetActive(true);
                    // Adds one and rounds to whole seconds, so 2.3 seconds left reads 3.
                    GuiManager.current.nextWaveText.text = "Wave " + (currentWave + 1) + " is incoming in: " +
                                                       (waitBetweenWavesTimeLeft + 1).ToString("F0");
                    
                    if (waitBetweenWavesTimeLeft <= 0)
                    {
                        StartNewWave(false);
                        GuiManager.current.waitBetweenWavesTimer.transform.parent.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Manager.current.WinLevel();
                    this.gameObject.SetActive(false);
                }
            }
        }
    }

    private void StartNewLevel()
    {
        if (waves.Length == 0)
        {
            Debug.LogError("No waves in this level, did you forget to add waves?");
        }

        if (PlayerPrefs.GetInt(SaveLoadController.saveIsLoadingEmitter, 0) == 0)
        {
            Debug.Log("Emitter is loading defaults");
            currentWave = 0;
        }
        else
        {
            Debug.Log("Emitter loading");
            currentWave = Int32.Parse(PlayerPrefs.GetString(SaveLoadController.current.saveWaveNumberKeyName, "0"));
            // Clears the load flag so the next level start falls back to wave 0.
            PlayerPrefs.SetInt(SaveLoadController.saveIsLoadingEmitter, 0);
        }

        StartNewWave(true);
    }

    private void StartNewWave(bool isFirstWave)
    {
        // The first wave keeps the index chosen in StartNewLevel, and each later wave advances it
        // by one.
        if (!isFirstWave) currentWave++;
        waves[currentWave].SetActive(true);
        waitBetweenWavesTimeLeft = waitBetweenWavesTimeMax;
    }
}
