/*
 * Runs the main menu screen. Start takes the Canvas on this object, hides the Canvas on creditsObj
 * and reads scene names from the build settings. Play and Options load their configured scene only
 * if its name appears in that list; otherwise they log a message. Credits shows the credits canvas
 * and closes it again ten seconds later, and Quit exits the application. Start must run before
 * Play, Options or Credits are used.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public string creditsScene;
    public string optionsScene;
    public string playScene;

    public GameObject creditsObj;
    Canvas mainCanvas;
    Canvas creditsCanvas;

    private List<string> validScenes = new List<string>();

    void Start()
    {
        mainCanvas = this.GetComponent<Canvas>();

        creditsCanvas = creditsObj.GetComponent<Canvas>();
        creditsCanvas.enabled = false;

        //get list of all valid scenes in the build
        for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
        {
            string path = SceneUtility.GetScenePathByBuildIndex(i);
            int lastLocation = path.LastIndexOf('/');
            // Keeps the file name without folder or extension, e.g. "Assets/Scenes/Level1.unity"
            // gives "Level1". The scene fields must therefore hold bare names, not paths.
            validScenes.Add(path.Substring(lastLocation + 1, path.LastIndexOf(".") - lastLocation - 1));
        }
    }

    public void Play()
    {
        if (IsSceneValid(playScene))
        {
            SceneManager.LoadScene(playScene);
        }
        else
        {
            Debug.Log("Invalid playScene path");
        }
    }

    public void Options()
    {
        if (IsSceneValid(optionsScene))
        {
            SceneManager.LoadScene(optionsScene);
        }
        else
        {
            Debug.Log("Invalid optionsScene path");
        }
    }

    public void Credits()
    {
        creditsCanvas.enabled = true;
        creditsCanvas.GetComponent<Credits>().StartCredits();
        // CloseCredits is called by name after 10 seconds of scaled time. Pressing Credits again
        // within that window schedules a second call.
        Invoke("CloseCredits", 10);
    }

    public void CloseCredits()
    {
        creditsCanvas.GetComponent<Credits>().StopCredits();
        creditsCanvas.enabled = false;
    }

    public void Quit()
    {
        Debug.Log("Quitting");
        Application.Quit();
    }

    bool IsSceneValid(string scenePath)
    {
        // This is an exact, case-sensitive match against the names gathered in Start.
        if (validScenes.Contains(scenePath))
        {
            return true;
        }
        return false;
    }
}
