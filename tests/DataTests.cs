using System;
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Level statistics, the museum, the shop and skins, on the managers that the boot object holds.
/// </summary>
public class DataTests : GameTest
{
    /// <summary>
    /// The base constructor has already loaded Level1 and cleared PlayerPrefs, so Boot always
    /// starts from empty data.
    /// </summary>
    public DataTests()
    {
        Scenes.Boot();
    }

    [Fact]
    public void LevelStatistics_CountUntilTheFirstClearAndAreSavedAndLoaded()
    {
        LevelDataManager data = LevelDataManager.Instance;
        // Two plays, one revive and one hint before the clear, and one of each after it. The test
        // expects all three plays in the total, but the first-clear counts freeze at
        // SetLevelClear: 2 plays, 1 revive and 1 hint.
        data.AddPlayTimes(1);
        data.AddPlayTimes(1);
        data.AddReviveTimes(1);
        data.AddHintTimes(1);
        // Before the level is cleared the first-clear count stays 0, even with plays recorded.
        Assert.Equal(0, data.GetFirstClearTimes(1));
        data.SetLevelClear(1);
        data.AddPlayTimes(1);
        data.AddReviveTimes(1);
        data.AddHintTimes(1);
        // Load reads from PlayerPrefs, so the expected counts show that each Add call was saved.
        data.Load();
        Assert.Equal(3, data.GetTotalTimes(1));
        Assert.Equal(2, data.GetFirstClearTimes(1));
        Assert.Equal(1, data.GetFirstClearReviveTimes(1));
        Assert.Equal(1, data.GetFirstClearHintTimes(1));
    }

    [Fact]
    public void SetLevelClear_WithoutAnEntry_DoesNothing()
    {
        LevelDataManager data = LevelDataManager.Instance;
        // No play has been recorded for level 2 yet, so this first clear changes nothing. The
        // second clear, after one play, freezes the first-clear count at 1.
        data.SetLevelClear(2);
        data.AddPlayTimes(2);
        data.SetLevelClear(2);
        Assert.Equal(1, data.GetFirstClearTimes(2));
    }

    [Fact]
    public void SavedLevelData_WithARepeatedKey_KeepsTheLast()
    {
        // Two saved entries share key 1. After Load the test expects 5, the TotalTimes of the
        // later entry.
        GameData.SetLevelData("{\"List_Data\":[{\"Key\":1,\"TotalTimes\":1},{\"Key\":1,\"TotalTimes\":5}]}");
        LevelDataManager.Instance.Load();
        Assert.Equal(5, LevelDataManager.Instance.GetTotalTimes(1));
    }

    [Fact]
    public void MuseumItems_DefaultsAreOwned_AddedOnesAreSavedOnce()
    {
        MuseumDataManager museum = MuseumDataManager.Instance;
        // Vase is owned on empty save data, Crown is not.
        Assert.True(museum.CheckOwn("Vase"));
        Assert.False(museum.CheckOwn("Crown"));
        museum.AddItem("Crown");
        museum.AddItem("Crown");
        museum.Load();
        Assert.True(museum.CheckOwn("Crown"));
        // The saved JSON holds Crown once despite two AddItem calls, and leaves out the default
        // Vase.
        Assert.Equal("{\"Own\":[\"Crown\"]}", PlayerPrefs.GetString("PlayerMuseumData"));
    }

    [Fact]
    public void MuseumScene_SortsUnitsRevealsTheAwardAndMovesTheCamera()
    {
        // Shield is both owned and the award, so it starts hidden and is revealed after about a
        // second; Crown stays hidden because it is not owned on this empty save.
        MuseumDataManager.Instance.AddItem("Shield");
        MuseumSceneManager.SetMuseumAward(null, null, "Shield");
        SceneManager.LoadScene("Museum");
        MuseumSceneManager museum = Scenes.BuildMuseum();
        Assert.Equal(new[] { "Vase", "Crown", "Shield" }, Array.ConvertAll(new[] { 0, 1, 2 }, i => museum.Units[i].m_Config.Key));
        Assert.False(museum.Units[1].gameObject.activeSelf);
        Assert.False(museum.Units[2].gameObject.activeSelf);
        // With an award to show, the camera starts at x 30.
        Assert.Equal(30, Camera.main.transform.position.x);
        Scenes.Run(1.1f);
        Assert.True(museum.Units[2].gameObject.activeSelf);
        Assert.False(museum.IsMove);

        // The first-show motion brings the camera to within 2 of x 0 in 5 seconds, and
        // UnlockItemMove(9) returns it to x 30 in 2 seconds.
        museum.StartCoroutine(museum.FirstShowCameraMotion());
        Scenes.Run(5);
        Assert.InRange(Camera.main.transform.position.x, 0, 2);
        Assert.False(museum.IsMove);
        museum.UnlockItemMove(9);
        Scenes.Run(2);
        Assert.Equal(30, Camera.main.transform.position.x);
        Camera.main.transform.position = new Vector3(-5, 0);
        // ClampCameraPosition pulls x -5 back to 0.
        museum.ClampCameraPosition();
        Assert.Equal(0, Camera.main.transform.position.x);
    }

    [Fact]
    public void MuseumAward_InAChapterPastTheLastCameraPoint_ClampsToIt()
    {
        LevelChapter chapter = LevelSetting.Instance.GetLevelChapter(4);
        int chapterIndex = chapter.ChapterIndex;
        // Raising the chapter's index to 7 puts it past the last camera point.
        // LevelSetting.Instance is shared by every later test, so finally restores the index even
        // when an assert fails.
        chapter.ChapterIndex = 7;
        try
        {
            MuseumSceneManager.SetMuseumAward(null, null, "Shield");
            Scenes.BuildMuseum();
            Assert.Equal(30, Camera.main.transform.position.x);
        }
        finally
        {
            chapter.ChapterIndex = chapterIndex;
        }
    }

    [Fact]
    public void MuseumInterview_ShowsTheChapterThenQuits_AndUnloadResetsTheStatics()
    {
        LevelConfig next = LevelSetting.Instance.Chapters[0].Levels[1];
        // With a chapter and next level given, the scene opens an interview: camera at (30, 2),
        // interview root at (33, 0), orthographic size 6. Quitting hides the root, restores size
        // 9.8 and calls the callback within 2 seconds.
        MuseumSceneManager.SetMuseumAward(2, next, "Crown");
        MuseumSceneManager museum = Scenes.BuildMuseum();
        Assert.Equal(new Vector3(30, 2), Camera.main.transform.position);
        Assert.Equal(new Vector3(33, 0), museum.InterviewRoot.transform.position);
        Assert.Equal(6, Camera.main.orthographicSize);
        bool over = false;
        museum.CameraQuitInterview(() => over = true);
        Scenes.Run(2);
        Assert.True(over);
        Assert.False(museum.InterviewRoot.activeSelf);
        Assert.Equal(9.8f, Camera.main.orthographicSize);
        Assert.Same(next, MuseumSceneManager.NextLevelConfig);

        // Loading another scene clears the museum statics: IsInterview, NextLevelConfig and
        // ShowAwardKey.
        SceneManager.LoadScene("Level2");
        Assert.False(MuseumSceneManager.IsInterview);
        Assert.Null(MuseumSceneManager.NextLevelConfig);
        Assert.Equal(string.Empty, MuseumSceneManager.ShowAwardKey);

        // Chapter 4 is past the last camera point, so the quit moves back to that point.
        MuseumSceneManager.SetMuseumAward(4, null, string.Empty);
        museum = Scenes.BuildMuseum();
        over = false;
        museum.CameraQuitInterview(() => over = true);
        Scenes.Run(2);
        Assert.True(over);
        Assert.Equal(new Vector3(30, 0), Camera.main.transform.position);
    }

    [Fact]
    public void PaidPurchase_GrantsCoinsRunsOnSuccessOnceAndTracksRevenue()
    {
        IapManager.SetAnswer(IapManager.IapResult.Success, "4.99");
        int successes = 0;
        ShopManager.RequestPurchase("Coins", 10023, () => successes++);
        IapManager.purchaseFinishDelegate("coins1000", IapManager.IapResult.Success);
        Assert.Equal(1, successes);
        Assert.Equal(2000, GameData.GetCoin());
        Assert.Contains("Track pay: 23/Coins/499.USD", Log);
    }

    [Fact]
    public void RepeatedPurchase_GrantsWithoutRevenue()
    {
        // A repeated purchase grants the coins and runs onSuccess but logs only an iap line, no
        // pay line.
        IapManager.SetAnswer(IapManager.IapResult.RepeatedPurchase, "4.99");
        int successes = 0;
        ShopManager.RequestPurchase("Coins", 5, () => successes++);
        Assert.Equal(1, successes);
        Assert.Equal(1000, GameData.GetCoin());
        Assert.Contains("Track iap: 3/5/3", Log);
        Assert.DoesNotContain("Track pay", Log);
    }

    [Fact]
    public void FailedPurchases_GrantNothingAndAreTracked()
    {
        bool success = false;
        // This first request gets the default Failed answer set in GameTest. OnShopPurchaseFail
        // then reports under request 6, the last one made.
        ShopManager.RequestPurchase("Coins", 5, () => success = true);
        IapManager.SetAnswer(IapManager.IapResult.UserCancelled, "4.99");
        ShopManager.RequestPurchase("Coins", 6, () => success = true);
        ShopManager.OnShopPurchaseFail("timeout");
        Assert.False(success);
        Assert.Equal(0, GameData.GetCoin());
        Assert.Contains("Track iap: 3/5/2", Log);
        Assert.Contains("Track iap: 3/6/1", Log);
        Assert.Contains("Track iap: 3/6/timeout", Log);
    }

    [Fact]
    public void BuyingNoAds_RemovesTheBannerAndStopsNewOnes()
    {
        WJUtils.ShowBanner(AdsPosition.Bottom);
        IapManager.SetAnswer(IapManager.IapResult.Success, "1.99");
        // onSuccess may be null here; the test expects the purchase still removes the visible
        // banner, and a level built afterwards shows none within 3 seconds.
        ShopManager.RequestPurchase("NoAds", 1, null);
        Assert.False(WJUtils.IsAdsVisible());
        Scenes.BuildLevel();
        Scenes.Run(3);
        Assert.False(WJUtils.IsAdsVisible());
    }

    [Fact]
    public void Skins_OwnUseAndSave()
    {
        SkinManager skins = SkinManager.Instance;
        Assert.Equal("Default", skins.UseSkin);
        bool changed = false;
        skins.OnUseSkinChange = () => changed = true;
        // Load after SetUseSkin brings back Wizard as the skin in use, and Default counts as owned
        // beside Wizard, making 2.
        skins.AddSkin("Wizard");
        skins.SetUseSkin("Wizard");
        skins.Load();
        Assert.True(changed);
        Assert.Equal("Wizard", skins.UseSkin);
        Assert.True(skins.CheckSkinOwn("Wizard"));
        Assert.True(skins.CheckSkinOwn("Default"));
        Assert.Equal(2, skins.GetOwnSkinCount());
    }

    [Fact]
    public void SkinProgress_IsCappedAt100AndMovesToTheNextSkinNotOwned()
    {
        SkinManager skins = SkinManager.Instance;
        // AddProgress returns the new value capped at 100, so 90 plus 25 gives 100, not 115. At
        // 100 the progress resets to 0 and the index moves to 2.
        Assert.Equal(90, skins.AddProgress(90));
        Assert.Equal(100, skins.AddProgress(25));
        Assert.Equal(0, skins.CurrentProgressValue);
        Assert.Equal(2, skins.CurrentProgressIndex);
        skins.AddSkin("Wizard");
        // Once Wizard is owned, another full bar leaves the index at 1.
        skins.AddProgress(100);
        Assert.Equal(1, skins.CurrentProgressIndex);
    }

    [Fact]
    public void OwningTheProgressTarget_MovesOnAndIsNewUnlockOnce()
    {
        SkinManager skins = SkinManager.Instance;
        // Owning the current target moves the index on without any progress added.
        skins.AddSkin("Pirate");
        Assert.Equal(2, skins.CurrentProgressIndex);
        // Reading IsNewUnlock clears it, so the second read gives false.
        Assert.True(skins.IsNewUnlock);
        Assert.False(skins.IsNewUnlock);
    }
}
