/*
 * Restores normal time scale, then reloads scene index 0, so a paused game restarts running.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartLevel : MonoBehaviour
{
  public void Restart()
  {
    Time.timeScale = 1f;
    SceneManager.LoadScene(0);
  }
}
