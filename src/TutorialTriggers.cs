/*
 * Runs a tutorial: the tesla and completion texts start hidden, a generator click reveals the
 * tesla text, and a tesla click shows completion and loads the main menu scene three seconds
 * later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TutorialTriggers : MonoBehaviour
{

    [Header("Text Elements")]
    public GameObject teslaText;
    public GameObject generatorText;
    public GameObject completeText;

    [Header("Rope Elements")]
    public GameObject generator;
    public GameObject teslaCoil;

    // Use this for initialization
    public void Start()
    {
        teslaText.SetActive(false);
        completeText.SetActive(false);
    }

    public void GeneratorClick()
    {
        teslaText.SetActive(true);
    }

    public void TeslaClick()
    {
        completeText.SetActive(true);
        // Invoke finds MainMenu by name, so renaming that method stops the delayed load.
        Invoke("MainMenu", 3);
    }

    void MainMenu()
    {
        SceneManager.LoadScene("MainMenuNew");
    }

}
