/*
 * Tests for scene loading, the pause menu, the game manager's buttons and the score display.
 * Scenes are built by callbacks given to Host.RegisterScene and run when SceneManager loads that
 * scene. The tests keep what a callback makes in locals or fields so they can reach it after the
 * load. Quitting is only recorded in Host.quitAsked, and the tests check that flag.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : World
{
    /// <summary>
    /// MakeGameManager sets this field, and one test registers that method as the SampleScene
    /// builder, so there the field holds the manager made inside the loaded scene.
    /// </summary>
    GameManager gameManager;

    void MakeGameManager()
    {
        gameManager = Add<GameManager>(Make("GameManager"), g =>
        {
            g.menu = Make("Menu");
            g.seMenu = Make("SEMenu");
            g.miniMap = Make("MiniMap");
            g.goldText = Add<TextMeshProUGUI>(Make("GoldText"));
        });
    }

    [Fact]
    public void StartLoadsSampleSceneWhereTheSpawnerLaysOutSizeXBySizeYRooms()
    {
        GameObject loadingScreen = null;
        StartButton start = null;
        Host.RegisterScene("MainMenu", () =>
        {
            loadingScreen = Make("Loading");
            loadingScreen.SetActive(false);
            start = Add<StartButton>(Make("Start"), s => { s.sizeX = 2; s.sizeY = 3; s.loadingScreen = loadingScreen; });
        });
        Host.RegisterScene("SampleScene", () =>
        {
            GameObject room = Host.Prefab(Make("Room"));
            // With sizeX 2, sizeY 3 and roomSize 20 the test expects 6 rooms, and (20, 40, 0) is
            // column 1 times 20 and row 2 times 20.
            Add<Spawner>(Make("Spawner"), s => { s.rooms.Add(room); s.roomSize = 20; });
        });
        SceneManager.LoadScene("MainMenu");
        Host.Frame();

        start.GenerateWorld();
        // The loading screen must be on at once after GenerateWorld, before any frame runs; the
        // scene change is only checked after the next two frames.
        Assert.True(loadingScreen.activeSelf);
        Host.Frames(2);

        Assert.Equal("SampleScene", SceneManager.GetActiveScene().name);
        var rooms = Host.FindAll<Transform>().FindAll(t => t.name == "Room(Clone)");
        Assert.Equal(6, rooms.Count);
        Assert.Contains(rooms, r => r.position == new Vector3(20, 40, 0));
    }

    [Fact]
    public void EscapePausesAndResumesAndMTogglesTheMinimap()
    {
        MakeGameManager();
        Host.Frame();

        // The second Escape has to undo the first: menu hidden and timeScale back to 1.
        Press(KeyCode.Escape);
        Assert.True(gameManager.menu.activeSelf);
        Assert.False(StaticHolder.isPlaying);
        Assert.Equal(0, Time.timeScale);
        Press(KeyCode.Escape);
        Assert.False(gameManager.menu.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Press(KeyCode.M);
        Assert.False(gameManager.miniMap.activeSelf);
    }

    [Fact]
    public void ContinueResumesOpenSEMenuTogglesAndTheGoldTextReadsDollars()
    {
        MakeGameManager();
        Host.Frame();
        Press(KeyCode.Escape);

        gameManager.Continue();
        gameManager.OpenSEMenu();
        StaticHolder.gold = 7;
        // The gold is changed before this frame and the text is checked after it, so the display
        // must be refreshed during a frame.
        Host.Frame();

        Assert.False(gameManager.menu.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(gameManager.seMenu.activeSelf);
        Assert.Equal("$ 7", gameManager.goldText.text);
    }

    [Fact]
    public void NewGameLoadsMainMenuWithNoGoldAndExitAsksToQuit()
    {
        Host.RegisterScene("MainMenu", () => { });
        Host.RegisterScene("SampleScene", MakeGameManager);
        // Index 1 is SampleScene, the second scene registered, which matches the buildIndex the
        // restart test expects.
        SceneManager.LoadScene(1);
        Host.Frames(2);

        gameManager.Exit();
        Assert.True(Host.quitAsked);
        StaticHolder.gold = 9;
        gameManager.NewGame();
        Host.Frame();

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(0, StaticHolder.gold);
    }

    [Fact]
    public void RestartReloadsTheActiveSceneAndTheExitButtonAsksToQuit()
    {
        int builds = 0;
        Restart restart = null;
        Host.RegisterScene("MainMenu", () => { });
        Host.RegisterScene("SampleScene", () => { builds++; restart = Add<Restart>(Make("Restart")); });
        SceneManager.LoadScene("SampleScene");
        Host.Frame();
        Restart first = restart;

        restart.RestartButton();
        Host.Frame();

        // A count of 2 shows the SampleScene builder ran again on restart, and first reading null
        // shows the old Restart was destroyed.
        Assert.Equal(2, builds);
        Assert.True(first == null);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Add<Exit>(Make("Exit")).ExitButton();
        Assert.True(Host.quitAsked);
    }

    [Fact]
    public void KillingAnEnemyShowsScoreOne()
    {
        ScoreManager score = Add<ScoreManager>(Make("Score"), s => s.scoreDisplay = Add<TextMeshProUGUI>(Make("Text")));
        Enemy enemy = Enemy(0, 0, 10);
        Host.Frame();

        enemy.TakeDamage(10, Vector3.zero);
        // Two frames pass between the killing damage and the checks for the destroyed enemy and
        // the score text.
        Host.Frames(2);

        Assert.True(enemy == null);
        Assert.Equal("Счёт: 1", score.scoreDisplay.text);
    }
}
