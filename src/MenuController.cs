/*
 * Controls the in-game overlays and the pause state. Start finds the child canvases by GameObject
 * name, takes the Assurance component from the assurance canvas and hides all five overlays.
 * Escape in Update toggles between Pause and Resume, which swap the gameplay uiCanvas with the
 * pause canvas and set Time.timeScale to 0 or 1. Win and Lose show their own canvas, freeze time
 * and set pauseLock, after which Pause and Resume return at once. Replay, ForceMainMenu and the
 * confirmed MainMenu path set time back to normal before they load a scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public Canvas uiCanvas;
    Canvas controlsCanvas;
    Canvas assuranceCanvas;
    Canvas pauseCanvas;
    Canvas winCanvas;
    Canvas loseCanvas;
    Assurance assurance;
    /// <summary>
    /// This holds whether Pause or Resume ran last, and Update uses it to decide which one Escape
    /// calls.
    /// </summary>
    private bool isPaused;
    /// <summary>
    /// Only Win and Lose set this, and nothing in this class clears it. Once the game is won or
    /// lost, Escape no longer opens or closes the pause overlay.
    /// </summary>
    private bool pauseLock;

    void Start()
    {
        Canvas[] childCanvases = this.GetComponentsInChildren<Canvas>();
        Dictionary<string, Canvas> canvases = new Dictionary<string, Canvas>();
        foreach (var item in childCanvases)
        {
            // Dictionary.Add throws if two child canvases have the same GameObject name. The
            // lookups below need the exact names "ControlsCanvas", "AssuranceCanvas",
            // "PauseCanvas", "WinCanvas" and "LoseCanvas".
            canvases.Add(item.name, item);
        }

        controlsCanvas = canvases["ControlsCanvas"];
        assuranceCanvas = canvases["AssuranceCanvas"];
        pauseCanvas = canvases["PauseCanvas"];
        winCanvas = canvases["WinCanvas"];
        loseCanvas = canvases["LoseCanvas"];

        if (controlsCanvas == null)
        {
            Debug.LogError("Failed to find canvas component");
        }
        if (assuranceCanvas == null)
        {
            Debug.LogError("Failed to find canvas component");
        }
        if (pauseCanvas == null)
        {
            Debug.LogError("Failed to find canvas component");
        }
        if (winCanvas == null)
        {
            Debug.LogError("Failed to find canvas component");
        }
        if (loseCanvas == null)
        {
            Debug.LogError("Failed to find canvas component");
        }

        assurance = assuranceCanvas.GetComponent<Assurance>();
        
        if (assurance == null)
        {
            Debug.LogError("Failed to find assurance component");
        }

        // All overlays start hidden, so only uiCanvas and whatever it holds is visible when play
        // begins.
        this.pauseCanvas.enabled = false;
        this.controlsCanvas.enabled = false;
        this.winCanvas.enabled = false;
        this.loseCanvas.enabled = false;
        this.assuranceCanvas.enabled = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused)
            {
                Resume();
            }
            else
            {
                Pause();
            }
        }
    }

    public void Lose()
    {
        uiCanvas.enabled = false;
        this.loseCanvas.enabled = true;
        // A timeScale of 0 stops scaled time for the whole game. Replay and both main-menu loads
        // set it back to 1 for that reason.
        Time.timeScale = 0f;
        pauseLock = true;
    }

    public void Win()
    {
        uiCanvas.enabled = false;
        this.winCanvas.enabled = true;
        Time.timeScale = 0f;
        pauseLock = true;
    }

    public void CloseControls()
    {
        controlsCanvas.enabled = false;
    }

    public void Pause()
    {
        if (this.pauseLock)
        {
            return;
        }
        uiCanvas.enabled = false;
        Time.timeScale = 0f;
        isPaused = true;
        this.pauseCanvas.enabled = true;
        // Assurance is reset when pause is entered and again when it is left.
        assurance.Reset();
    }

    public void Resume()
    {
        if (this.pauseLock)
        {
            return;
        }
        uiCanvas.enabled = true;
        Time.timeScale = 1f;
        isPaused = false;
        this.pauseCanvas.enabled = false;
        assurance.Reset();
    }

    public void Controls()
    {
        this.controlsCanvas.enabled = true;

    }
    public void HideControls()
    {
        this.controlsCanvas.enabled = false;

    }

    public void Replay()
    {
        // Time.timeScale is static and survives a scene load, so it is restored first. Otherwise
        // the reloaded scene would start frozen after a win or a loss.
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void ForceMainMenu()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene("MainMenuNew");
    }

    public void MainMenu()
    {
        var callback = new UnityEngine.Events.UnityEvent();
        callback.AddListener(MainMenuCallback);
        // The scene does not change here. A UnityEvent that wraps MainMenuCallback is handed to
        // Assurance together with the prompt, and the menu loads when Assurance invokes that
        // event.
        this.assurance.Request(callback, "You are about to leave the game, are you sure?");
    }

    public void MainMenuCallback()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene("MainMenuNew");
    }
}
