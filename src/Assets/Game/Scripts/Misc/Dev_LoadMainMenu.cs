/*
 * Loads the scene at build index 0 synchronously, without the event cleanup that LoadLevel
 * performs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Dev_LoadMainMenu : MonoBehaviour {
    public void DO()
    {
        SceneManager.LoadScene(0);
    }
}
