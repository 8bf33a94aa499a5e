using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The menus' start: a save with the first level ended, so the game boots to the title screen,
/// which is tapped through to the chapter hub.
/// </summary>
public abstract class MenuTest : GameTest
{
    protected static ChaptersManager.Chapter Chapter(int _index)
    {
        return ChaptersManager.Instance.Chapters[_index];
    }

    /// <summary>
    /// Saves the progress (first level ended, then _progress), starts the game again (_data
    /// runs on the fresh data before the boot) and goes to the chapter hub.
    /// </summary>
    protected static void StartAtTheHub(Action _progress = null, Action _data = null)
    {
        Chapter(0).levels[0].EndLevel();
        _progress?.Invoke();
        SaveManager.Instance.Save("vandalsSavegame");

        Host.Reset();
        HUDMainMenu.FirstLoad = true;
        _data?.Invoke();
        GameHost.Boot();
        Run("wait 4", "press HUDMainMenu.TouchStartScreen", "wait 2");
    }

    protected static bool Shown(string _screen)
    {
        return GameObject.Find(_screen) != null;
    }
}

public class MenuTests : MenuTest
{
    private static HUDPaginationButton[] Pages()
    {
        return UnityEngine.Object.FindObjectsOfType<HUDPaginationButton>().Where(p => p.isActiveAndEnabled)
            .OrderBy(p => p.transform.GetSiblingIndex()).ToArray();
    }

    private static bool BookPageShown(string _chapter)
    {
        return Shown("HUDBlackBookChapterElement_" + _chapter);
    }

    [Fact]
    public void ChapterHub_BrowsesOpensAnUnlockedChapterKeepsALockedOneShutAndAsksBeforeQuitting()
    {
        StartAtTheHub();
        HUDChapterHUB hub = Active<HUDChapterHUB>();

        Run("press HUDPaginationButton.OnSelect", "wait 1");
        Assert.Equal(1, hub.ScrollSnap.CurrentIndex);

        // Harbor waits for the City's last level: the card shows its lock and stays shut.
        Run("press HUDChapterElement@Harbor.Select", "wait 1", "press HUDChapterElement@Harbor.Select", "wait 2");
        Assert.False(Shown("HUDLevelHUB"));
        Assert.True(SceneBuilder.Get<Image>(GameObject.Find("Harbor").GetComponent<HUDChapterElement>(), "img_locked").gameObject.activeSelf);

        // The first press centres the card, the second opens its level hub.
        Run("press HUDChapterElement@City.Select", "wait 1", "press HUDChapterElement@City.Select", "wait 2");
        Assert.True(Shown("HUDLevelHUB"));
        Assert.Contains("HUDLevelHUB/Header/ChapterName: DOWNTOWN", Run("texts"));

        Run("press HUDLevelHUB.PressCancel", "wait 2", "press HUDChapterHUB.PressBtnQuit", "wait 1");
        Assert.Contains("HUDPopup/Frame/Message: Quit the game?", Run("texts"));
        Assert.DoesNotContain("[Application] Quit", Logged(() => Run("press HUDPopup.Cancel", "wait 1")));
        Assert.False(Shown("HUDPopup"));
        Assert.Contains("[Application] Quit", Logged(() => Run("press HUDChapterHUB.PressBtnQuit", "wait 1", "press HUDPopup.Confirm", "wait 1")));
    }

    [Fact]
    public void ChapterHub_ALaterChapterOpensOnceThePreviousChaptersLastLevelIsEnded()
    {
        StartAtTheHub(() => Chapter(1).levels.Last().EndLevel());

        Run("press HUDChapterElement@Harbor.Select", "wait 1", "press HUDChapterElement@Harbor.Select", "wait 2");

        Assert.True(Shown("HUDLevelHUB"));
        Assert.Contains("HUDLevelHUB/Header/ChapterName: HARBOR", Run("texts"));
    }

    [Fact]
    public void LevelHub_ShowsStarsAndLocksFromTheProgressAndPlaysAnOpenLevel()
    {
        StartAtTheHub(() =>
        {
            Chapter(0).levels.ForEach(l => l.EndLevel());
            Chapter(1).levels[0].EndLevel();
            Chapter(1).levels[0].unlockedStarsCount = 2;
        });

        // The hub is centred on the last chapter played: one press opens it.
        Run("press HUDChapterElement@City.Select", "wait 2");
        Assert.Contains("HUDLevelHUB/Header/StarsCount: 2 / 9", Run("texts"));

        Run("press HUDMapButton@Btn_Level_03.PressBtn", "wait 5");
        Assert.Equal("01_MainMenu", SceneManager.GetActiveScene().name);

        Run("press HUDMapButton@Btn_Level_02.PressBtn", "wait 5");
        Assert.Equal("City_02", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelHub_ALevelThatNeedsStarsOpensOnlyWithThem()
    {
        StartAtTheHub(() => Chapter(0).levels.ForEach(l => l.EndLevel()), () => SceneBuilder.Set(Chapter(0).levels[2], "neededStars", 1));

        Run("press HUDChapterElement@Tutorial.Select", "wait 1", "press HUDChapterElement@Tutorial.Select", "wait 2",
            "press HUDMapButton@Btn_Level_03.PressBtn", "wait 5");
        Assert.Equal("01_MainMenu", SceneManager.GetActiveScene().name);

        Chapter(0).levels[0].unlockedStarsCount = 1;
        Run("press HUDLevelHUB.PressCancel", "wait 2", "press HUDChapterElement@Tutorial.Select", "wait 1",
            "press HUDChapterElement@Tutorial.Select", "wait 2", "press HUDMapButton@Btn_Level_03.PressBtn", "wait 5");
        Assert.Equal("Tuto_03", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// The marker was placed with the first chapter's map scale, not the shown map's.
    /// </summary>
    [Fact]
    public void LevelHub_PutsTheCurrentLevelMarkerOverItsButtonOnTheShownMap()
    {
        StartAtTheHub(() => Chapter(0).levels.ForEach(l => l.EndLevel()));

        Run("press HUDChapterElement@City.Select", "wait 2");

        // The shown map zooms in from 0.9; the first chapter's map, never shown, stays at 1.
        HUDLevelHUB hub = Active<HUDLevelHUB>();
        Vector2 button = GameObject.Find("Map_City/Btn_Level_01").GetComponent<RectTransform>().anchoredPosition;
        Vector2 marker = SceneBuilder.Get<RectTransform>(hub, "btnCurrentLevel").anchoredPosition;
        Assert.Equal(button.x * 0.9f, marker.x, 1f);
    }

    [Fact]
    public void Credits_ScrollCloseBackToTheOptionsAndEndBackInTheMenu()
    {
        StartAtTheHub();
        Run("press HUDChapterHUB.PressOptions", "wait 2", "press HUDOptions.BtnCredits", "wait 2");
        Assert.True(Shown("HUDCredits"));
        Assert.Contains("HUDCredits/Credits: A game about painting the city at night.", Run("texts"));

        RectTransform text = GameObject.Find("HUDCredits/Credits").GetComponent<RectTransform>();
        float start = text.anchoredPosition.y;
        Run("wait 1");
        Assert.True(text.anchoredPosition.y > start);

        Run("press HUDCredits.BtnClose", "wait 2");
        Assert.True(Shown("HUDOptions"));

        // At the end of the scroll the credits close once.
        Run("press HUDOptions.BtnCredits", "wait 2");
        SceneBuilder.Set(Active<HUDCredits>(), "tempPos", new Vector2(0f, 3199f));
        Run("wait 0.5");
        Assert.Equal(1, Playing("sfx_ui_whoosh_out"));
        Run("wait 2");
        Assert.True(Shown("HUDOptions"));

        Run("press HUDOptions.BtnCredits", "wait 2", "press CreditAnimationEvent.CreditsEnd", "wait 6");
        Assert.Equal("01_MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(Shown("HUDChapterHUB"));
        Assert.False(Shown("HUDStartScreen"));
    }

    [Fact]
    public void BlackBook_OpensFromTheMenuWithChapterTogglesPagesFiltersAndSavesACardRead()
    {
        StartAtTheHub(() => BlackBookManager.Instance.ArticlesList[1].unlocked = true);

        Run("press HUDMainMenu.ShowBlackBookZoomIn", "wait 2");
        Assert.True(BookPageShown("City"));
        // The City's pictures, three articles and two arts.
        Assert.Equal(6, Pages().Length);

        // With the pictures filtered out, the first page is the City's first article: focused, it
        // is read and saved.
        Run("press HUDBlackBook.PressPhotoFilter", "wait 1");
        Assert.Equal(5, Pages().Length);
        Pages()[0].OnSelect();
        Run("wait 1");
        // The arts were built as articles, so the art filter hid nothing; the last filter stays on.
        Run("press HUDBlackBook.PressArtFilter", "wait 1");
        Assert.Equal(3, Pages().Length);
        Assert.All(UnityEngine.Object.FindObjectsOfType<HUDBlackBookArtElement>(), a => Assert.False(a.gameObject.activeSelf));
        Run("press HUDBlackBook.PressArticleFilter", "wait 1");
        Assert.Equal(3, Pages().Length);

        Run("press HUDBlackBookChapterToogle.SelectChapter", "wait 1");
        Assert.True(BookPageShown("Tutorial"));
        Run("press HUDBlackBook.SelectNextChapter", "wait 1");
        Assert.True(BookPageShown("City"));
        Run("press HUDBlackBook.SelectPreviousChapter", "wait 1");
        Assert.True(BookPageShown("Tutorial"));
        Run("press HUDBlackBook.SelectNextChapter", "wait 1");

        Run("press HUDBlackBook.PressBtnCancel", "wait 2");
        Assert.True(Shown("HUDChapterHUB"));

        Restart();
        Assert.True(BlackBookManager.Instance.ArticlesList[1].hasBeenRead);
    }

    /// <summary>
    /// The next chapter was looked up among all chapters but bounded by the shown ones.
    /// </summary>
    [Fact]
    public void BlackBook_NextChapterStepsOverTheShownChaptersWhenOneIsHidden()
    {
        StartAtTheHub(null, () => Chapter(0).showInMenu = false);
        Run("press HUDMainMenu.ShowBlackBookZoomIn", "wait 2");
        Assert.True(BookPageShown("City"));

        Run("press HUDBlackBook.SelectNextChapter", "wait 1");

        Assert.True(BookPageShown("Harbor"));
        Assert.False(BookPageShown("City"));
    }

    [Fact]
    public void LevelList_LoadsTheSaveAndAButtonLoadsItsLevel()
    {
        Chapter(1).levels[0].EndLevel();
        Chapter(1).levels[0].unlockedStarsCount = 2;
        SaveManager.Instance.Save("vandalsSavegame");
        Host.Reset();
        GameScenes.Register();

        Run("load LevelList", "wait 5");
        Assert.Equal("LevelList", SceneManager.GetActiveScene().name);
        // LD_HUD makes the buttons from the loaded save: a level with stars is marked green.
        Assert.Equal(7, UnityEngine.Object.FindObjectsOfType<LD_LevelButton>().Length);
        Assert.Equal(Color.green, GameObject.Find("Btn_City_01").GetComponent<Image>().color);
        Assert.NotEqual(Color.green, GameObject.Find("Btn_City_02").GetComponent<Image>().color);

        Run("press LD_LevelButton@Btn_City_02.PressBtn", "wait 5");
        Assert.Equal("City_02", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// An unknown achievement gave "none", which passed the callers' empty check and
    /// was reported.
    /// </summary>
    [Fact]
    public void Achievements_AnAchievementWithoutAnIdIsNotReported()
    {
        StartAtTheHub();
        AchievementsManager achievements = AchievementsManager.GetInstance();
        SceneBuilder.Set(achievements, "androidAchievmentsID", new[] { "achievement_00_good_job" });

        achievements.CompleteAchievement00();
        achievements.CompleteAchievement03();

        SocialManager social = SocialManager.GetInstance();
        social.LoadAchievements();
        Assert.NotNull(social.GetAchievement("achievement_00_good_job"));
        Assert.Null(social.GetAchievement("none"));
    }

    [Fact]
    public void Services_StartWithTheMenuAndFollowTheDevice()
    {
        string boot = Logged(() => StartAtTheHub());
        Assert.Contains("OnFacebookInit", boot);
        Assert.Contains("[AppsFlyer] init", boot);

        Input.deviceOrientation = DeviceOrientation.Portrait;
        Run("wait 1");
        Assert.Equal(DeviceOrientation.Portrait, DeviceOrientationManager.GetInstance().CurrentOrientation);
        Assert.Equal(1.3f, Active<HUDChapterHUB>().ScrollSnap.transform.localScale.x, 3);

        Run("load City_01", "wait 5");
        Assert.NotNull(GameObject.Find("FacebookManager"));
        Assert.NotNull(GameObject.Find("AppFlyersManager"));
    }
}
