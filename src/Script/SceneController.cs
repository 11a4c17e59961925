/*
 * Wraps scene loading for a caller that names its own scene, and skips loading the scene that is
 * already shown. The play scene is the exception: it always loads, after the selected mode is
 * stored in GameManager.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class SceneController 
{
    private string currentScene;

    public SceneController(string currentScene) {
        this.currentScene = currentScene;
    }

    public void ChangeToMain() {
        if (currentScene != "Main") {
            SceneManager.LoadScene("Main");
        }
    }

    public void ChangeToTutorial() {
        if (currentScene != "Tutorial") {
            SceneManager.LoadScene("Tutorial");
        }
    }

    public void ChangeToPlay(int select) {
        GameManager.manager.SetMode(select);
        SceneManager.LoadScene("Play");
    }

    /// <summary>
    /// Loads the Main scene, just as ChangeToMain does.
    /// </summary>
    public void ChangeToTournament() {
        if (currentScene != "Main") {
            SceneManager.LoadScene("Main");
        }
    }

    public void ExitGame() {
        Application.Quit();
    }
}
