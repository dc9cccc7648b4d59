using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// This is the manager class which manages most of the scripts in the game, provides an interface
/// between the different managements, and also take care of basic actions that happend throughout the 
/// game, such as adding points, saving the game, loading it, etc.
/// </summary>
public class Manager : MonoBehaviour 
{
	/// <summary>
	/// The central level controller. current keeps the first instance, and later copies destroy
	/// themselves.
	/// </summary>
	public static Manager current;

	/// <summary>
	/// None gives points without counting as a kill. The multikill bonus uses it so the bonus
	/// doesn't extend the streak.
	/// </summary>
	public enum PointsMakers{None, Kill, Pickup};

	private string highScoreKey = "highScore";

	public int levelIndex;

	public GameObject player;

	public AudioClip gameOverSound;
	public AudioClip victorySound;

	public ParticleSystem victoryFireworks;

	public int score;
	public int highScore;

	public int multikillMultiplier;
	private int multikillCounter;
	public float multikillMaxDelay;
	private float multikillTimeLeft;

	//For ending alpha publish showing a message after the last level
	public GameObject endOfAlphaMassage;
	public string mapSceneName;

	void Awake ()
	{
		if(current == null)
		{
			current = this;
		
		} else 
		{
		
			Destroy(gameObject);
		}
		
		// LoadScene only switches scenes later, so the rest of Awake still runs.
		// CheckIfThisIsHighestLevel guards against the null controller itself.
		if(SaveLoadController.current == null)
		{
			//Usually if we enter this manager from a different scene than the main menu the Save/Load controller will be null.
			Debug.LogError("No Save/Load controller found, going back to main menu");
			SceneManager.LoadScene(0);
		}

		// Every level starts unpaused.
		PauseManager.current.PauseUnpauseGame(false);
		CheckIfThisIsHighestLevel();
	}

	void Start()
	{
		// The main menu is loading instead, so there is nothing to set up.
		if(SaveLoadController.current == null)
			return;

		InitializeScore();
		// Runs after InitializeScore, so the save taken at level start holds the restored or reset
		// score.
		SaveLoadController.current.Save();
	}

	void Update()
	{
		if(PauseManager.current.isPlaying)
		{
			// The high score tracks the score live while playing. It is handed to UpdateHighScore
			// when returning to the main menu.
			CheckIfHighScoreAchieved();

			foreach (Text t in GuiManager.current.scoreGUITexts)
			{
				t.text = score.ToString();
			}
			HandleMultikillTimer();
		}
	}

	public void GameStart()
	{
		InitializeScore();
		GuiManager.current.gameOverPanel.SetActive(false);
		player.SetActive(true);
		GuiManager.current.mainGUI.SetActive(true);
		BackgroundMusicController.current.ResumeBackgroundMusic();
	}

	public void GameOver()
	{
		if(gameOverSound != null)
		{
			BackgroundMusicController.current.changeBackgroundMusicMode(BackgroundMusicController.backgroundMusicMode.SILENCE);
			AudioSource.PlayClipAtPoint(gameOverSound, transform.position);

		} else 
		{
			Debug.LogWarning("No Game over sound has been assighned");
		}

		GuiManager.current.mainGUI.SetActive(false);
		GuiManager.current.gameOverPanel.SetActive(true);		
	}

	private void InitializeScore()
	{
		//Checks if the mode is load and not new game.
		if(PlayerPrefs.GetInt(SaveLoadController.saveIsLoadingManager, 0) == 0)
		{
			score = 0;

		} else
		{
			// The score is stored as a string, and int.Parse throws if it isn't numeric.
			score = int.Parse(PlayerPrefs.GetString(SaveLoadController.current.saveScoreKeyName , "0"));
			Debug.Log("Score retrieved from local storage: " + score);

			PlayerPrefs.SetInt(SaveLoadController.saveIsLoadingManager, 0);
		}

		highScore = int.Parse(PlayerPrefs.GetString(SaveLoadController.current.saveHighScore, "0"));
	}

	public void RestartLevel()
	{
		SaveLoadController.current.IndicateControllersToLoad(true);

		int currentLevel = SceneManager.GetActiveScene().buildIndex;
	
		Debug.Log("Scene to load: " + currentLevel);

		SceneManager.LoadScene(currentLevel);
	}

	public void AddPoint(int point, PointsMakers maker)
	{
		score += point;

		// Every kill adds to the streak and restarts the multikill window at multikillMaxDelay.
		if(maker == PointsMakers.Kill) 
		{
			multikillCounter++;
			GuiManager.current.multicrushPanel.GetComponent<Animator>().SetTrigger("Pickup");
			multikillTimeLeft = multikillMaxDelay;
		}
	}

	public void UpdateWeaponGUI(WeaponsDB.weaponTypes w, int level)
	{		
		// Weapon levels are zero-based, so level 0 is displayed as 1.
		GuiManager.current.weaponLevelText.text = (level + 1).ToString();

		switch(w)
		{
		case WeaponsDB.weaponTypes.Minigun:
			GuiManager.current.weaponRingImage.sprite = GuiManager.current.weaponRingImagePrefabMinigun;
			break;

		case WeaponsDB.weaponTypes.Cannon:
			GuiManager.current.weaponRingImage.sprite = GuiManager.current.weaponRingImagePrefabCannon;
			break;

		case WeaponsDB.weaponTypes.Laser:
			GuiManager.current.weaponRingImage.sprite = GuiManager.current.weaponRingImagePrefabLaser;
			break;
		}	
	}

	public void UpdateLivesGUI(int currentHP)
	{
		GuiManager.current.livesCounterText.text = currentHP.ToString();
	}

	public void PauseMenu(bool activate)
	{
		PauseManager.current.PauseUnpauseGame(activate);
		GuiManager.current.pauseMenu.SetActive(activate);
	}

	public void BackToMainMenu(bool shouldSave)
	{
		if(shouldSave)
		{
			SaveLoadController.current.Save();
		}

		// The high score is stored even when shouldSave is false.
		SaveLoadController.current.UpdateHighScore(highScore);

		SceneManager.LoadScene("MainMenu");
	}

	/**
     * Sends to the developer a mail about the game. 
     */
    public void MailZensaTia(){
        Application.OpenURL("mailto:developer@studio.example?subject=Ixdedor: Sugar Crusher review");
    }

    public void RingSuperPower()
    {
		if(Player.current.gameObject.activeSelf)
		{
			int shardsLeft = Player.current.UseRingSuperPower(); 

			EffectRingSuperPowerButton(shardsLeft);
		}
    }

    /// <summary>
    /// Decides what to do with the ring super power button, if there are shards left, it
    /// activates the button, if not, it will deactivate it.
    /// </summary>
    /// <param name="chargesLeft">Charges left.</param>
    public void EffectRingSuperPowerButton(int chargesLeft)
    {
    	GuiManager.current.ringSuperPowerText.text = chargesLeft.ToString();

		// Zero or negative charges hide the button.
		if(chargesLeft <= 0)
		{
			GuiManager.current.ringSuperPowerButton.gameObject.SetActive(false);

		} else 
		{
			GuiManager.current.ringSuperPowerButton.gameObject.SetActive(true);
		}
    }

    public void Share()
    {
		FacebookHandler.current.Share();
    }

    public void Invite()
    {
    	FacebookHandler.current.Invite();	
    }

    private void CheckIfThisIsHighestLevel()
    {
		if(SaveLoadController.current != null)
		{
			// The highest level is stored as a string defaulting to "1". It is only ever raised
			// here, never lowered.
			int highestLevelReached = int.Parse(PlayerPrefs.GetString(SaveLoadController.current.saveHighestLevel, "1")); 

			if(levelIndex > highestLevelReached)
			{
				SaveLoadController.current.UpdateHighestLevel(levelIndex);
			}
		}
    }

    private void CheckIfHighScoreAchieved()
    {
		if(highScore < score)
		{
			highScore = score;
		}
    }

    private void HandleMultikillTimer()
    {
    	// The streak is displayed only from the second kill onward.
    	if(multikillTimeLeft > 0)
		{
			if(multikillCounter > 1)
			{
				GuiManager.current.multicrushText.text = "X " + multikillCounter.ToString() + " !";
				GuiManager.current.multicrushPanel.gameObject.SetActive(true);
			}
			multikillTimeLeft -= Time.deltaTime;

		} else 
		{
			if(multikillCounter > 0)
			{
				// The bonus pays every kill after the first. For example, 3 kills with a
				// multiplier of 100 add (3 - 1) * 100 = 200, and a single kill adds 0.
				AddPoint((multikillCounter - 1) * multikillMultiplier, PointsMakers.None);				
			}

			multikillCounter = 0;
			GuiManager.current.multicrushPanel.gameObject.SetActive(false);
		}
    }

	public void WinLevel()
	{
		SaveLoadController.current.Save(true);
		
		GuiManager.current.mainGUI.SetActive(false);
		victoryFireworks.gameObject.SetActive(true);
		victoryFireworks.Play();

		if(victorySound != null)
		{
			BackgroundMusicController.current.changeBackgroundMusicMode(BackgroundMusicController.backgroundMusicMode.SILENCE);
			AudioSource.PlayClipAtPoint(victorySound, transform.position);

		} else 
		{
			Debug.LogWarning("No Victory sound has been assighned");
		}

		// The victory panel appears 4 seconds later, after the fireworks and victory sound have
		// started.
		Invoke("ShowVictoryPanel", 4);
	}
	
	private void ShowVictoryPanel()
	{
		GuiManager.current.victoryHeader.text = "Level " + levelIndex + " Cleared!";
		GuiManager.current.victoryPanel.SetActive(true);
	}

	public void MoveToNextLevel()
	{
		// The map scene reads toLevelKeyName to choose where to walk, so the next index must be
		// written before loading it.
		SaveLoadController.current.Save();

		SaveLoadController.current.IndicateControllersToLoad(true);

		//The potentional next level to be loaded.
		PlayerPrefs.SetInt(SaveLoadController.current.toLevelKeyName, levelIndex + 1);

		SceneManager.LoadScene(mapSceneName);
	}
}
