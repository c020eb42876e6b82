/*
 * Builds level scenes through Scenes.BuildLevel, advances time with Scenes.Run and drives the game
 * by tapping objects, pressing keys and calling GameManager directly. Each test reads the results
 * from positions, flags, callbacks and the lines in Log. Level setup such as gravity, camera
 * placement and the walk-in runs in level scenes but not in GameScene, and the outcome of a level
 * depends on the order and timing of plug taps and destroyed treasures.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// GameManager, PBase and the plugs, in a level scene built as the example builds it.
/// </summary>
public class LevelSceneTests : GameTest
{
    /// <summary>
    /// Static readonly, so both configs are read from LevelSetting once and shared by every test.
    /// </summary>
    private static readonly LevelConfig LowGravityLevel = LevelSetting.Instance.Chapters[1].Levels[0];
    private static readonly LevelConfig NormalLevel = LevelSetting.Instance.Chapters[0].Levels[0];

    private static GameManager StartLevel(int rootCount = 2)
    {
        // rootCount sets how many level roots the scene gets; one second of running lets the level
        // start before the test acts.
        GameManager game = Scenes.BuildLevel(rootCount);
        Scenes.Run(1);
        return game;
    }

    [Fact]
    public void LevelStart_SetsGravityPlacesCameraWalksInThenPlaysHintOnce()
    {
        GameManager.IsShowHint = true;
        GameManager.SetConfigToLoadScene(LowGravityLevel);
        GameManager game = Scenes.BuildLevel();
        // The third argument compares to 3 decimal places.
        Assert.Equal(-1.635f, Physics2D.gravity.y, 3);
        Scenes.Run(0.1f);
        Assert.Equal(new Vector3(0, 1, -10), Camera.main.transform.position);
        Scenes.Run(1.5f);
        Assert.Equal(new Vector3(-4, 0), PlayerController.Instance.transform.position);
        Assert.Contains("Hint: Plug0", Log);
        // Playing the hint once clears IsShowHint, so it does not play again.
        Assert.False(GameManager.IsShowHint);
        Assert.True(game.IsNowLevelHint);
    }

    [Fact]
    public void NormalLevel_AfterLowGravity_SetsNormalGravity()
    {
        GameManager.SetConfigToLoadScene(LowGravityLevel);
        Scenes.BuildLevel();
        GameManager.SetConfigToLoadScene(NormalLevel);
        Scenes.BuildLevel();
        // Gravity is set back to normal when a normal level is built, not left at the previous
        // level's value.
        Assert.Equal(-9.81f, Physics2D.gravity.y, 3);
    }

    [Fact]
    public void GameScene_SkipsLevelSetup()
    {
        SceneManager.LoadScene("GameScene");
        GameManager.IsShowHint = true;
        StartLevel();
        Assert.Equal(new Vector3(0, 0), PlayerController.Instance.transform.position);
        Assert.Equal(new Vector3(0, 0), Camera.main.transform.position);
        // In GameScene the player and camera stay at the origin and the pending hint is not used.
        Assert.True(GameManager.IsShowHint);
    }

    [Fact]
    public void SetConfigToLoadScene_SetsLevelAndLoadsItsScene()
    {
        // Level1 is already active, so the first call expects null and no scene change; the
        // second, passing true, expects a result and a switch to Level3.
        Assert.Null(GameManager.SetConfigToLoadScene(NormalLevel));
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameManager.SetConfigToLoadScene(LowGravityLevel, true));
        Assert.Same(LowGravityLevel, GameManager.CurrentLevel);
        Assert.Equal("Level3", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PullingEveryPlug_ClearsBothRootsThenWinsAtTheExit()
    {
        GameManager game = StartLevel();
        List<string> events = new List<string>();
        game.OnLevelFinish = () => events.Add("finish");
        game.OnGameOver = win => events.Add("over " + win);
        // The first two plugs clear the first root: finish fires and the door opens. The camera
        // then moves to x 16, the last two plugs clear the second root, and the win is reported
        // about 5 seconds later, with the player at x 28.
        Tap("Plug0");
        Scenes.Run(1);
        Tap("Plug1");
        Scenes.Run(3);
        Assert.Equal(new[] { "finish" }, events);
        Assert.True(GameObject.Find("Door").GetComponent<Animation>().isPlaying);
        Scenes.Run(6);
        Assert.Equal(new Vector3(16, 0, -10), Camera.main.transform.position);
        Tap("Plug2");
        Scenes.Run(1);
        Tap("Plug3");
        Scenes.Run(3);
        Assert.True(game.IsGameOver);
        Assert.True(game.IsWin);
        Scenes.Run(5);
        Assert.Equal(new[] { "finish", "over True" }, events);
        Assert.Equal(new Vector3(28, 0), PlayerController.Instance.transform.position);
    }

    [Fact]
    public void EmptyLevelRoot_CountsAsCleared()
    {
        GameManager game = StartLevel(1);
        // With the only rescue role inactive, CheckLevelTarget counts the single root as cleared.
        GameObject.Find("RescueRole").SetActive(false);
        game.CheckLevelTarget();
        Scenes.Run(2.5f);
        Assert.True(game.IsWin);
    }

    [Fact]
    public void AfterGameOver_TapsTargetsAndDestroyedTreasuresDoNothing()
    {
        GameManager game = StartLevel(1);
        GameObject.Find("RescueRole").SetActive(false);
        // After GameOver(true), taps, target checks and 15 destroyed treasures, which would
        // otherwise lose, leave no animation, no loss and no recorded plug.
        game.GameOver(true);
        game.CheckLevelTarget();
        Tap("Plug0");
        for (int i = 0; i < 15; i++)
        {
            game.DestroyTreature();
        }
        Scenes.Run(3);
        Assert.DoesNotContain("RunHappy", Log);
        Assert.DoesNotContain("Lose", Log);
        Assert.Equal(string.Empty, game.GetPlugSequence());
    }

    [Fact]
    public void KeyH_PlaysEveryHintStep()
    {
        GameManager game = StartLevel();
        bool over = false;
        game.OnHintOver = () => over = true;
        EngineHost.PressKey(KeyCode.H);
        Scenes.Run(5);
        Assert.Contains("Hint: Plug3", Log);
        Assert.True(over);
    }

    [Fact]
    public void FifteenthDestroyedTreasure_LosesTheGame()
    {
        GameManager game = StartLevel();
        bool? result = null;
        game.OnGameOver = win => result = win;
        for (int i = 0; i < 14; i++)
        {
            game.DestroyTreature();
        }
        Assert.False(game.IsGameOver);
        // The 15th call ends the game at once, but OnGameOver(false) fires only between 1.2 and
        // 1.7 seconds later.
        game.DestroyTreature();
        Assert.True(game.IsGameOver);
        Scenes.Run(1.2f);
        Assert.Null(result);
        Scenes.Run(0.5f);
        Assert.False(result);
    }

    [Fact]
    public void PlugTaps_MoveOneAtATimeOnceEachInSequence()
    {
        GameManager game = StartLevel();
        int moves = 0;
        game.OnPlugMove = () => moves++;
        // Plug1 is tapped first and moves; Plug0 is ignored while Plug1 is moving. In the second
        // round Plug1 has already moved, so only Plug0 moves. The expected "2;1;" therefore lists
        // Plug1 then Plug0, each written as its number plus one.
        Tap("Plug1");
        Tap("Plug0");
        Scenes.Run(1);
        Tap("Plug1");
        Tap("Plug0");
        Scenes.Run(1);
        Assert.Equal("2;1;", game.GetPlugSequence());
        Assert.Equal(2, moves);
    }

    [Fact]
    public void Banner_IsShownAndHidden_BackSendsAction16_GameStartIsReported()
    {
        GameManager game = StartLevel();
        Assert.True(WJUtils.IsAdsVisible());
        game.HideBannerAds();
        Assert.False(WJUtils.IsAdsVisible());
        game.ShowBannerAds();
        // ShowBannerAds needs a short run before the banner is visible.
        Scenes.Run(0.1f);
        Assert.True(WJUtils.IsAdsVisible());
        // Escape leads to platform action 16 in Log.
        EngineHost.PressKey(KeyCode.Escape);
        Scenes.Run(0.1f);
        Assert.Contains("Platform action 16", Log);
        bool started = false;
        game.OnGameStart = () => started = true;
        game.GameStart();
        Assert.True(started);
    }

    [Fact]
    public void NoAds_ShowsNoBanner()
    {
        GameData.SetNoAds(true);
        StartLevel();
        Scenes.Run(3);
        Assert.False(WJUtils.IsAdsVisible());
    }

    [Fact]
    public void HideBannerAds_StopsTheRetryThatAVisibleBannerKeepsRunning()
    {
        WJUtils.ShowBanner(AdsPosition.Bottom);
        GameManager game = StartLevel();
        // A banner that is visible before the level starts keeps a retry running; HideBannerAds
        // must stop it, or the banner would come back within 3 seconds.
        game.HideBannerAds();
        Scenes.Run(3);
        Assert.False(WJUtils.IsAdsVisible());
    }
}
