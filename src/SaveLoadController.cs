using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the saved game in PlayerPrefs, every value as a string, and tells the level's controllers
/// whether to load it. The first instance survives scene loads.
/// </summary>
public class SaveLoadController : MonoBehaviour
{
	public static SaveLoadController current;

	public const string saveIsLoadingManager = "isLoadingManager";
	public const string saveIsLoadingPlayer = "isLoadingPlayer";
	public const string saveIsLoadingEmitter = "isLoadingEmitter";

	public string toLevelKeyName = "toLevel";
	public string saveLevelKeyName = "level";
	public string saveWaveNumberKeyName = "wave";
	public string savedateTimeLocalSave = "savedAt";
	public string saveScoreKeyName = "score";
	// These two are also the names of the PlayFab statistics.
	public string saveHighScore = "HighScore";
	public string saveHighestLevel = "HighestLevel";
	public string saveWeaponTypeKeyName = "weaponType";
	public string saveWeaponLevelKeyName = "weaponLevel";
	public string saveCurrHpKeyName = "currHp";
	public string saveMaxHpKeyName = "maxHp";
	public string saveSuperPowerCharges = "superPowerCharges";
	public string saveShardsCounterKeyName = "shards";

	public bool isLoadIsUnderSetup;

	void Awake()
	{
		if(current == null)
		{
			current = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Stores where Continue resumes. A cleared level, or one whose Emitter has shut down after the
	/// last wave, resumes at the next level's first wave.
	/// </summary>
	public void Save(bool levelCleared = false)
	{
		bool cleared = levelCleared || !Emitter.current.gameObject.activeSelf;

		PlayerPrefs.SetString(saveLevelKeyName, (Manager.current.levelIndex + (cleared ? 1 : 0)).ToString());
		PlayerPrefs.SetString(saveWaveNumberKeyName, (cleared ? 0 : Emitter.current.currentWave).ToString());
		PlayerPrefs.SetString(saveScoreKeyName, Manager.current.score.ToString());

		Player p = Player.current;
		PlayerPrefs.SetString(saveWeaponTypeKeyName, p.weapon.weaponType.ToString());
		PlayerPrefs.SetString(saveWeaponLevelKeyName, p.weaponLevel.ToString());
		PlayerPrefs.SetString(saveCurrHpKeyName, p.currentHP.ToString());
		PlayerPrefs.SetString(saveMaxHpKeyName, p.hp.ToString());
		PlayerPrefs.SetString(saveSuperPowerCharges, p.RingSuperPowerCharges.ToString());
		PlayerPrefs.SetString(saveShardsCounterKeyName, p.shardsCounter.ToString());

		PlayerPrefs.SetString(savedateTimeLocalSave, DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
	}

	public void IndicateControllersToLoad(bool shouldLoad)
	{
		isLoadIsUnderSetup = true;

		int flag = shouldLoad ? 1 : 0;
		PlayerPrefs.SetInt(saveIsLoadingManager, flag);
		PlayerPrefs.SetInt(saveIsLoadingPlayer, flag);
		PlayerPrefs.SetInt(saveIsLoadingEmitter, flag);

		isLoadIsUnderSetup = false;
	}

	public int GetLevelToLoad()
	{
		return int.Parse(PlayerPrefs.GetString(saveLevelKeyName, "1"));
	}

	public void UpdateHighScore(int highScore)
	{
		UpdateStatistic(saveHighScore, highScore);
	}

	public void UpdateHighestLevel(int level)
	{
		UpdateStatistic(saveHighestLevel, level);
	}

	private void UpdateStatistic(string key, int value)
	{
		PlayerPrefs.SetString(key, value.ToString());

		Dictionary<string, int> stat = new Dictionary<string, int>();
		stat.Add(key, value);
		PlayFabDataStore.current.UpdateUserStatistics(stat);
	}
}
