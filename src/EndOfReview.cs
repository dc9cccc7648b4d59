/*
 * Button handler that loads the MainMenu scene asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndOfReview : MonoBehaviour
{
 public void BackToMenu()
 {
  SceneManager.LoadSceneAsync("MainMenu");
 }
}
