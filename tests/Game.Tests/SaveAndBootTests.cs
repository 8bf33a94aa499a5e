/*
 * Checks how the game boots with and without saved progress, and how SaveManager.Load handles a
 * missing or broken save. EndFirstLevel sets progress on the first level and on article 1, then
 * writes it with Save, so that Restart reads it back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveAndBootTests : GameTest
{
    private static void EndFirstLevel()
    {
        ChaptersManager.Level level = ChaptersManager.Instance.Chapters[0].levels[0];
        level.EndLevel();
        level.unlockedStarsCount = 2;
        level.FragmentUnlocked = true;
        BlackBookManager.Instance.ArticlesList[1].unlocked = true;
        BlackBookManager.Instance.ArticlesList[1].hasBeenRead = true;
        // This is the same save name that Load is given below.
        SaveManager.Instance.Save("vandalsSavegame");
    }

    [Fact]
    public void Boot_NewGameLoadsTheFirstLevel()
    {
        GameHost.Boot();

        // With no progress, Boot goes straight to the first level, and the save counts as loaded.
        Assert.Equal(ChaptersManager.Instance.Chapters[0].levels[0].sceneName, SceneManager.GetActiveScene().name);
        Assert.True(SaveManager.Instance.Loaded);

        Run("load 01_MainMenu", "wait 1");
        Assert.Contains("SceneLoader/HUDLoader/TxtLoading: Loading...", Run("texts"));
    }

    [Fact]
    public void Boot_WithProgressReadsTheSaveAndShowsTheTitleScreen()
    {
        EndFirstLevel();

        Restart();

        Assert.Equal("01_MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(Active<HUDStartScreen>().gameObject.activeInHierarchy);
        ChaptersManager.Level level = ChaptersManager.Instance.Chapters[0].levels[0];
        Assert.True(level.Ended);
        Assert.Equal(2, level.unlockedStarsCount);
        Assert.True(level.FragmentUnlocked);
        Assert.False(ChaptersManager.Instance.Chapters[0].levels[1].Ended);
        Assert.True(BlackBookManager.Instance.ArticlesList[1].unlocked);
        Assert.True(BlackBookManager.Instance.ArticlesList[1].hasBeenRead);
        // Only article 1 was set, so article 0 stays locked.
        Assert.False(BlackBookManager.Instance.ArticlesList[0].unlocked);
    }

    [Fact]
    public void Load_NoFileOrABrokenFileKeepsTheDefaults()
    {
        // With no file, Load returns false, yet Loaded is set, so the game goes on with defaults.
        Assert.False(SaveManager.Instance.Load("vandalsSavegame"));
        Assert.True(SaveManager.Instance.Loaded);

        // A cut-off XML save fails the same way and leaves the first level not ended.
        File.WriteAllText(Path.Combine(SaveManager.GetSaveGameDirectoryPath(), "vandalsSavegame"), "<SaveGame><chapters>");
        Assert.False(SaveManager.Instance.Load("vandalsSavegame"));
        Assert.True(SaveManager.Instance.Loaded);
        Assert.False(ChaptersManager.Instance.Chapters[0].levels[0].Ended);
    }
}
