/*
 * Tests the main menu, the credits, the in-game menu, the tutorial and the music player by
 * registering two scenes and loading them through SceneManager. The constructor registers the main
 * menu scene, whose builder keeps its controller in the static mainMenu, and the level scene,
 * which puts a new Level in Level.current. After each load, the tests reach the scene's objects
 * through these two statics. They then drive menu calls, key presses and frames, and check
 * canvases, Time.timeScale, the active scene and the logs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Set each time MainMenuScene builds the scene, so after a load it holds that scene's
    /// controller.
    /// </summary>
    static MainMenuController mainMenu;

    // The main menu scene: its camera, its canvas, and the credits canvas with its scrolling names.
    static void MainMenuScene()
    {
        GameObject cameraObject = Level.Make("Main Camera", Vector3.zero);
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        GameObject creditsObject = Level.Make("CreditsCanvas", Vector3.zero);
        creditsObject.AddComponent<Canvas>();
        Credits credits = creditsObject.AddComponent<Credits>();
        credits.credits = Level.Make("Names", Vector3.zero, creditsObject.transform);
        credits.scrollSpeed = 10f;
        GameObject menuObject = Level.Make("MainMenu", Vector3.zero);
        menuObject.AddComponent<Canvas>();
        mainMenu = menuObject.AddComponent<MainMenuController>();
        mainMenu.creditsObj = creditsObject;
        mainMenu.playScene = "Level1";
        // No scene named Options is registered in the constructor, which the first test relies on
        // to get a logged error.
        mainMenu.optionsScene = "Options";
    }

    public MenuTests()
    {
        Host.AddScene("Assets/Scenes/MainMenuNew.unity", MainMenuScene);
        // Each load of the level scene stores the new Level in Level.current, which the in-game
        // tests read.
        Host.AddScene(Level.Path, () => Level.current = new Level());
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // Two frames run after the load before the caller looks at the scene's objects.
        Frames(2);
    }

    [Fact]
    public void MainMenuLoadsListedScenesShowsCreditsAndQuits()
    {
        Load("MainMenuNew");
        MainMenuController menu = mainMenu;
        Canvas creditsCanvas = menu.creditsObj.GetComponent<Canvas>();
        Assert.False(creditsCanvas.enabled);
        menu.Options();
        Host.Frame();
        // Options is expected to log an invalid path instead of loading a scene.
        Assert.Contains("Invalid optionsScene path", Host.logs);

        menu.Credits();
        Assert.True(creditsCanvas.enabled);
        Assert.True(creditsCanvas.GetComponent<Credits>().scrolling);
        // The credits are expected to hide and stop scrolling by themselves after about 10
        // seconds, with Time.time between 10 and 10.1.
        Assert.True(Until(() => !creditsCanvas.enabled, 10.1f));
        Assert.False(creditsCanvas.GetComponent<Credits>().scrolling);
        Assert.InRange(Time.time, 10f, 10.1f);

        menu.Quit();
        Assert.True(Host.quit);
        // Play is expected to load Level1 without logging an invalid path. The menu is destroyed
        // along with the old scene.
        menu.Play();
        Host.Frame();
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.True(menu == null);
        Assert.DoesNotContain("Invalid playScene path", Host.logs);
    }

    [Fact]
    public void CreditsScrollFromTheStartOnceAndStopWhereTheyAre()
    {
        Load("MainMenuNew");
        Credits credits = mainMenu.creditsObj.GetComponent<Credits>();
        credits.StartCredits();
        Host.Frame(1f);
        // A second StartCredits while scrolling is expected not to restart them, so two 1-second
        // frames at speed 10 put the names at y 20.
        credits.StartCredits();
        Host.Frame(1f);
        Assert.Equal(20f, credits.credits.transform.position.y, 3);
        credits.StopCredits();
        Host.Frame(1f);
        Assert.Equal(20f, credits.credits.transform.position.y, 3);
        // StopCredits leaves the names at 20, and the next StartCredits is expected to put them
        // back at 0 at once.
        credits.StartCredits();
        Assert.Equal(0f, credits.credits.transform.position.y);
    }

    [Fact]
    public void InGameMenuPausesShowsEndScreensAndLeaves()
    {
        Load("Level1");
        Level level = Level.current;
        MenuController menu = level.menu;
        Canvas[] canvases = menu.GetComponentsInChildren<Canvas>();
        // The canvases are taken in child order as controls, assurance, pause and win.
        Canvas controls = canvases[0], assurance = canvases[1], pause = canvases[2], win = canvases[3];
        // Escape is expected to toggle pause. The first press shows the pause canvas, hides the UI
        // canvas and sets timeScale to 0. The second press hides the pause canvas and sets
        // timeScale back to 1.
        Host.keysDown.Add(KeyCode.Escape);
        Host.Frame();
        Assert.True(pause.enabled);
        Assert.False(menu.uiCanvas.enabled);
        Assert.Equal(0f, Time.timeScale);
        Host.keysDown.Add(KeyCode.Escape);
        Host.Frame();
        Assert.False(pause.enabled);
        Assert.Equal(1f, Time.timeScale);

        menu.Controls();
        Assert.True(controls.enabled);
        menu.HideControls();
        Assert.False(controls.enabled);
        menu.Controls();
        menu.CloseControls();
        Assert.False(controls.enabled);

        // MainMenu is expected to ask for confirmation first. Answering no closes the assurance
        // canvas and stays in the level.
        menu.MainMenu();
        Assert.True(assurance.enabled);
        Assert.Equal("You are about to leave the game, are you sure?", assurance.GetComponent<Assurance>().message.text);
        assurance.GetComponent<Assurance>().Response(false);
        Assert.False(assurance.enabled);

        menu.Win();
        Assert.True(win.enabled);
        // Once the win screen is up, Escape is expected not to open the pause canvas, and time
        // stays frozen.
        Host.keysDown.Add(KeyCode.Escape);
        Host.Frame();
        Assert.False(pause.enabled);
        Assert.Equal(0f, Time.timeScale);
        // Replay is expected to restore a timeScale of 1 and reload Level1, destroying the old
        // menu.
        menu.Replay();
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(menu == null);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);

        Host.Frame();
        // On the reloaded level, answering yes is expected to lead to the main menu.
        Level.current.menu.MainMenu();
        Level.current.menu.GetComponentInChildren<Assurance>().Response(true);
        Host.Frame();
        Assert.Equal("MainMenuNew", SceneManager.GetActiveScene().name);
        Load("Level1");
        // After a loss, ForceMainMenu is expected to leave without asking and to reset timeScale
        // to 1.
        Level.current.menu.Lose();
        Level.current.menu.ForceMainMenu();
        Host.Frame();
        Assert.Equal("MainMenuNew", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TutorialShowsEachStepOnItsClickThenReturnsToTheMenu()
    {
        Load("Level1");
        Level level = Level.current;
        TutorialTriggers tutorial = Level.Make("Tutorial", Vector3.zero).AddComponent<TutorialTriggers>();
        tutorial.generatorText = Level.Make("GeneratorText", Vector3.zero);
        tutorial.teslaText = Level.Make("TeslaText", Vector3.zero);
        tutorial.completeText = Level.Make("CompleteText", Vector3.zero);
        // The tutorial's texts and click triggers are attached by hand: the generator's trigger
        // calls GeneratorClick and the tesla's trigger calls TeslaClick.
        level.generator.gameObject.AddComponent<ClickTrigger>().callback.AddListener(tutorial.GeneratorClick);
        level.tesla.gameObject.AddComponent<ClickTrigger>().callback.AddListener(tutorial.TeslaClick);
        Host.Frame();
        Assert.True(tutorial.generatorText.activeSelf);
        Assert.False(tutorial.teslaText.activeSelf);
        Assert.False(tutorial.completeText.activeSelf);

        // Each click is expected to show the next text at once.
        level.Click(level.generator.transform.position);
        Assert.True(tutorial.teslaText.activeSelf);
        Assert.False(tutorial.completeText.activeSelf);
        level.Click(level.tesla.transform.position);
        Assert.True(tutorial.completeText.activeSelf);
        // After the last text, the scene is expected to return to the main menu about 3 seconds
        // later. The upper bound of 3.2 allows an extra margin of two sixtieths.
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "MainMenuNew", 3.1f));
        Assert.InRange(Time.time, 3f, 3.2f + 2f / 60f);
    }

    [Fact]
    public void OneMusicPlayerPlaysAcrossScenesAndFollowsTheCamera()
    {
        Load("Level1");
        GameObject player = Level.Make("Music", Vector3.zero);
        AudioSource source = player.AddComponent<AudioSource>();
        player.AddComponent<MusicController>();
        // A second music player is expected to be destroyed, leaving the first one playing.
        GameObject second = Level.Make("Music", Vector3.zero);
        second.AddComponent<AudioSource>();
        second.AddComponent<MusicController>();
        Host.Frame();
        Assert.True(second == null);
        Assert.True(source.isPlaying);

        // After a round trip through the main menu, the first player is expected to survive both
        // loads and to move to the main camera's position.
        Load("MainMenuNew");
        Load("Level1");
        Level.current.Point(new Vector3(7f, 0f, 3f));
        Host.Frame();
        Assert.False(player == null);
        Assert.Equal(Camera.main.transform.position, player.transform.position);
    }
}
