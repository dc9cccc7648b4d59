using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Level manager providing the basic functions for the map. 
/// </summary>
public class MapManager : MonoBehaviour 
{	
	public List<Transform> levels = new List<Transform>();
	public Transform map;

	public List<Transform> waypoints = new List<Transform>();
	public Button levelButton;

	public int currWaypointIndex;

	public float ixdedorMovementSpeed;

	public ScrollRect scrollRect;

	public GameObject ixdedor;

	public GameObject startButton;

	public GameObject loadingScreen;

	public int toLevel;

	public AudioClip backgroundMusic;

	public List<FriendPanel> friendPanels;

	public AudioClip buttonClickSound;

	void Awake()
	{
		if(SaveLoadController.current == null)
		{
			//Usually if we enter this manager from a different scene than the main menu the Save/Load controller will be null.
			Debug.LogError("No Save/Load controller found, going back to main menu");
			SceneManager.LoadScene(0);
		}

		// Polls every 0.5 seconds because the friends list arrives from PlayFab after the scene
		// starts. SetupFriendPanels cancels this once the list is ready or empty.
		InvokeRepeating("SetupFriendPanels", 0.1f, 0.5f);

		//This part collects all the levels into the list
		//Important for the next lines
		for(int i = 0; i < map.childCount; i++)
		{
			levels.Add(map.GetChild(i));
		}
	}

	void Start () 
	{
		// The main menu is loading instead, so there is nothing to set up.
		if(SaveLoadController.current == null)
			return;

		//Actually only the current level
		toLevel = PlayerPrefs.GetInt(SaveLoadController.current.toLevelKeyName, 1);

		// Children tagged "waypoint" form the walking path in hierarchy order. The child tagged
		// "levelButton" starts the level.
		for(int j = 0; j < levels[toLevel].childCount; j++)
		{
			if(levels[toLevel].GetChild(j).tag == "waypoint")
			{
				waypoints.Add(levels[toLevel].GetChild(j));

			} else if(levels[toLevel].GetChild(j).tag == "levelButton")
			{
				Debug.Log("Found level button");

				levelButton = levels[toLevel].GetChild(j).GetComponent<Button>();

				if(levelButton == null)
				{
					// A Button is added if missing, so the tagged object always receives the
					// OnClickStart listener.
					levelButton = levels[toLevel].GetChild(j).gameObject.AddComponent<Button>();
				}

				//Adds the OnClickStart()
				levelButton.onClick.AddListener(OnClickStart);
			}
		}

		if(waypoints.Count == 0 || levelButton == null)
		{
			Debug.LogError("No waypoints and/or level button found, returning to main menu");
			SceneManager.LoadScene("MainMenu");
			return;
		}

		ixdedor.transform.position = waypoints[0].position;		
		// A single waypoint is already the end of the walk.
		moveIxdedor = waypoints.Count > 1;
		if(!moveIxdedor) ReadyForNextLevel();
	}
	
	private bool moveIxdedor;

	void Update () 
	{
		if(moveIxdedor)
		{
			// The speed is scaled by 1/10, so a ixdedorMovementSpeed of 20 moves 2 units per
			// second.
			ixdedor.transform.position = Vector3.MoveTowards(ixdedor.transform.position, waypoints[currWaypointIndex + 1].position, (ixdedorMovementSpeed / 10) * Time.deltaTime);

			// Coming within 0.5 units counts as reaching a waypoint, and the character then heads
			// for the next one.
			if(Vector2.Distance(ixdedor.transform.position, waypoints[currWaypointIndex + 1].position) < 0.5f)
			{
				currWaypointIndex ++;
			}

			if(currWaypointIndex == waypoints.Count - 1)
			{
				moveIxdedor = false;
				ReadyForNextLevel();
			}
		}
	}

	/// <summary>
	/// Called when the next level is ready to be entered, in this void some actions
	/// are performed such as displaying the start button.
	/// </summary>
	private void ReadyForNextLevel()
	{
		Debug.Log("Ready to next level");

		startButton.SetActive(true);
	}

	/// <summary>
	/// When pressed the void loads the next scene which is the level intended to be loaded.
	/// </summary>
	public void OnClickStart ()
	{
		loadingScreen.SetActive(true);

		SceneManager.LoadScene(toLevel);
	}

	/// <summary>
	/// When pressed the void loads the main menu.
	/// </summary>
	public void OnClickBack()
	{
		loadingScreen.SetActive(true);

		SceneManager.LoadScene("MainMenu");
	}

	/// <summary>
	/// This void is the basic void for the functionality of the friend panels, since the list
	/// of friends is not loaded at the time these panels are initialized it is an invoked repeated method
	/// that once the friends list is loaded all the friends are then sorted to the panels in which
	/// they should appear in correspondent to their highest reached level.
	/// </summary>
	private void SetupFriendPanels()
	{
		if(!PlayFabDataStore.isLoggedInToPlayFab)
		{
			Debug.Log("The player is not logged in to PlayFab, trying again in 0.5 sec");
			return;
		}

		if(PlayFabDataStore.current.settingUpFriends)
		{
			Debug.Log("***Friends list is not ready yet, trying again in 0.5 sec");
			return;
		}

		if(PlayFabDataStore.current.friends.Count == 0)
		{
			Debug.Log("No friends were found, should offer the user to invite friends!");

			CancelInvoke("SetupFriendPanels");
			return;
		}

		CancelInvoke("SetupFriendPanels");

		foreach(FriendClass f in PlayFabDataStore.current.friends)
		{
			int hl = f.highestLevel;

			// Friends with a highest level of 0 or below are skipped. Level n goes to
			// friendPanels[n - 1], so there must be a panel for every level a friend can reach.
			if(hl - 1 >= 0)
			{
				friendPanels[hl - 1].AddFriendToPanelsFriendList(f);			
			}
		}

		// Each panel is finalized only after every friend has been distributed.
		foreach(FriendPanel fp in friendPanels)
		{
			fp.SetupFriendPanelDone();
		}

		Debug.Log("Friend panels setup complete");
	}

	/// <summary>
	/// Plays a sound when a button is pressed.
	/// </summary>
	public void ButtonClickSound()
	{
		AudioSource.PlayClipAtPoint(buttonClickSound, transform.position);
	}
}
