/*
 * Keeps one canvas alive across scene loads and destroys later copies; each frame it shows the
 * greeter only when logged into PlayFab and scene build index 0 is active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PersistantCanvas : MonoBehaviour {

	public static PersistantCanvas current;
	public GameObject greeter;


	void Awake(){
		DontDestroyOnLoad(gameObject);
		if(current==null)
		{
			Debug.Log("setting persistant canvas");
			current = this;
		}
		else
		{
			Debug.Log("Only one persistant Canvas may exist");
			Destroy(gameObject);
		}
	}

	void Update()
	{
		if(PlayFabDataStore.isLoggedInToPlayFab && SceneManager.GetActiveScene().buildIndex==0)
		{
			greeter.SetActive (true);
		}
		else{
			greeter.SetActive(false);
		}

	}
}
