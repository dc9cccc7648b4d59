using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles the main menu buttons, the saved-game summary and the login display. current is
/// overwritten by each new instance without a check.
/// </summary>
public class MainMenuController : MonoBehaviour 
{
	public static MainMenuController current;

	public GameObject sugarCrushPanel;

	public Button continueButton;

	public Button loginButton;
	public GameObject loginPanel;

	public Text loadLevelDisplay;

	public GameObject loadingPanel;

	public LoginNotificationsPanel notificationsPanel;

	public string mapSceneName;

	public Text continueInfoLabel;

	public GameObject greeter;
	public Text greeterText;
	public Image greeterImage;

	void Awake()
	{
		// Forces a 1280x720 windowed resolution every time the menu scene wakes.
		Screen.SetResolution(1280, 720, false);
		current = this;
	}

	void Start ()
	{
		// Runs the menu at normal speed whatever timeScale the previous scene left behind.
		Time.timeScale = 1;

		// A saved date other than the default "0" means a save exists. The label then shows the
		// stored level, wave and date strings as they are.
		if(PlayerPrefs.GetString(SaveLoadController.current.savedateTimeLocalSave, "0") != "0")
		{
			continueButton.interactable = true;
			continueInfoLabel.text = "Level: " + PlayerPrefs.GetString(SaveLoadController.current.saveLevelKeyName, "0") + 
				" Wave: " + PlayerPrefs.GetString(SaveLoadController.current.saveWaveNumberKeyName, "0") + 
				" Saved at: " + PlayerPrefs.GetString(SaveLoadController.current.savedateTimeLocalSave, "0");

		} else 
		{
			continueButton.interactable = false;
			continueInfoLabel.text = "You currently have no saved game";
		}
	}

	void Update()
	{	
		// Polled every frame, so the login button and greeter swap as soon as the Facebook
		// connection state changes.
		if(loginButton != null && greeter != null)
		{
			greeterImage.sprite = FacebookHandler.profilePic;
			greeterText.text = "Good to see you " + FacebookHandler.fullName + "!";
			
			loginButton.gameObject.SetActive(!FacebookHandler.isConnectedToFacebook);
			greeter.SetActive(FacebookHandler.isConnectedToFacebook);
		}
	}

	//-------------->Methods connected to pressing the buttons on the main menu<----------------------
	/// <summary>
	/// Sets the continue button under load or not.
	/// </summary>
	/// <param name="isUnderLoad">If set to <c>true</c> is under load.</param>
	public void SetContinueUnderLoad(bool isUnderLoad)
	{
		continueButton.interactable = !isUnderLoad;

		if(continueButton.interactable)
		{
			// The button's first child is expected to carry the Text label.
			continueButton.transform.GetChild(0).GetComponent<Text>().text = "Continue";
		
		} else 
		{
			continueButton.transform.GetChild(0).GetComponent<Text>().text = "Loading...";
		}
	}

	/// <summary>
	/// When pressed, this void display the links panel.
	/// </summary>
	public void OnClickSugarCrush()
	{
		sugarCrushPanel.SetActive(true);
	}

	/// <summary>
	/// When pressed, this void loads a new game.
	/// </summary>
	public void OnClickNewGame()
	{
		loadingPanel.SetActive(true);

		SaveLoadController.current.IndicateControllersToLoad(false);

		//Since this is a new game we need to set the player at level 1.
		PlayerPrefs.SetInt(SaveLoadController.current.toLevelKeyName, 1);

		// The map scene is loaded only after the save controller reports that load setup has
		// finished.
		StartCoroutine(WaitForLoadToSetup());
	}

	/// <summary>
	/// When pressed, this void continues the previous game from the last save.
	/// </summary>
	public void OnClickContinue()
	{
		loadingPanel.SetActive(true);

		SaveLoadController.current.IndicateControllersToLoad(true);

		int levelToLoad = SaveLoadController.current.GetLevelToLoad();

		Debug.Log("Main menue's level = " + levelToLoad);

		PlayerPrefs.SetInt(SaveLoadController.current.toLevelKeyName, levelToLoad);

		StartCoroutine(WaitForLoadToSetup());
	}

	/// <summary>
	/// When pressed, this void load a new game in the level set from the load panel.
	/// </summary>
	public void OnClickLoadLevel()
	{
		loadingPanel.SetActive(true);

		SaveLoadController.current.IndicateControllersToLoad(false);
	
		// int.Parse throws on non-numeric text. OnClickIncreaseLoadLevel only ever writes whole
		// numbers here.
		int level = int.Parse(loadLevelDisplay.text);

		PlayerPrefs.SetInt(SaveLoadController.current.toLevelKeyName, level);

		SceneManager.LoadSceneAsync(mapSceneName);
	}

	/// <summary>
	/// When pressed, this void loads the main store.
	/// </summary>
	public void OnClickUpgradeIxdedor()
	{
		SceneManager.LoadScene("Store");
	}

	/// <summary>
	/// When pressed, this void quits the game.
	/// </summary>
	public void OnClickQuit()
	{
		Application.Quit();
	}

	public void OnClickLogin()
	{
		LoginRegPanel.current.LoginUsingFB();
	}

	/// <summary>
	/// When pressed, this void opens up the Ixdedor's website.
	/// </summary>
	public void OnClickIxdedorLogo()
	{
		Application.OpenURL("http://www.candy-brand.example/");
	}

	/// <summary>
	/// When pressed, this void opens up the developer's game.
	/// </summary>
	public void OnClickZensaTiaLogo()
	{
		Application.OpenURL("https://play.google.com/store/search?q=zensatia&hl=en");
	}

	/// <summary>
	/// When the login fails, this void displays the relevant notification panel.
	/// </summary>
	public void OnLoginFailed()
	{
		notificationsPanel.ShowNotification(LoginNotificationsPanel.LoginNotificationType.LOGIN_ERROR);
	}

	/// <summary>
	/// When pressed the void increases or decreases the level to be loaded by one.
	/// </summary>
	/// <param name="increase">If set to <c>true</c> increase the level, decrease it if set to <c>false</c>.</param>
	public void OnClickIncreaseLoadLevel(bool increase)
	{
		// Keeps the level between 1 and the stored highest level, which is saved as a string and
		// defaults to "1". With a highest level of 5, pressing up at 5 stays at 5, and pressing
		// down at 1 stays at 1.
		int level = int.Parse(loadLevelDisplay.text);

		if(increase)
		{	
			int highestLevel = int.Parse(PlayerPrefs.GetString(SaveLoadController.current.saveHighestLevel, "1")); 

			if(level + 1 <= highestLevel)
			{
				level++;
			}

		} else if(level - 1 > 0)
		{
			level--;
		}

		loadLevelDisplay.text = level.ToString();
	}

	/// <summary>
	/// When pressed it loads the test level scene, in which
	/// it is possible to get and test all the gameObjects in the game.
	/// </summary>
	public void OnClickTestLevel()
	{
		SceneManager.LoadScene("TestLevel");
	}

	//To be attached to buttons where sound is needed (in the main menu mainly)
	public AudioClip buttonClickSound;

	/// <summary>
	/// Plays a set sound when a button is clicked.
	/// </summary>
	public void ButtonClickSound()
	{
		AudioSource.PlayClipAtPoint(buttonClickSound, transform.position);
	}
	//<--------------End<--methods connected to pressing the buttons on the main menu------------------

	/// <summary>
	/// Waits for load information to be fully set up before loading the main scene.
	/// </summary>
	/// <returns>The for load to setup.</returns>
	IEnumerator WaitForLoadToSetup()
	{
		// yield return null resumes on the next frame, so this checks once per frame and logs a
		// warning on each frame until setup ends.
		while(SaveLoadController.current.isLoadIsUnderSetup)
		{
			Debug.LogWarning("Load information is still under setup, trying again in few seconds");
			yield return null;
		}
			
		SceneManager.LoadScene(mapSceneName);
	}
}
