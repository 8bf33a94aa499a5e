/*
 * Checks how ChaptersManager.Instance moves between levels across chapter boundaries, skips a
 * level that needs stars, picks the first level not yet ended as the last one, and sums unlocked
 * stars. The tests work on its Chapters list and treat index 0 as the tutorial chapter and index 1
 * as the city chapter.
 */
using System.Collections.Generic;
using Xunit;

public class ChaptersTests : GameTest
{
    private static List<ChaptersManager.Chapter> Chapters { get { return ChaptersManager.Instance.Chapters; } }

    [Fact]
    public void NextLevel_GoesOnInTheChapterThenToTheNextChapter()
    {
        List<ChaptersManager.Level> tutorial = Chapters[0].levels;
        List<ChaptersManager.Level> city = Chapters[1].levels;

        Assert.Same(tutorial[1], ChaptersManager.Instance.GetNextLevel(tutorial[0]));
        Assert.Same(city[0], ChaptersManager.Instance.GetNextLevel(tutorial[tutorial.Count - 1]));
        List<ChaptersManager.Level> last = Chapters[Chapters.Count - 1].levels;
        Assert.Null(ChaptersManager.Instance.GetNextLevel(last[last.Count - 1]));
    }

    [Fact]
    public void NextAndPreviousLevel_SkipALevelThatNeedsStars()
    {
        List<ChaptersManager.Level> city = Chapters[1].levels;
        // Once city[1] needs 3 stars, the asserts expect it to be skipped in both directions.
        SceneBuilder.Set(city[1], "neededStars", 3);

        Assert.Same(city[2], ChaptersManager.Instance.GetNextLevel(city[0]));
        Assert.Same(city[0], ChaptersManager.Instance.GetPreviousLevel(city[2]));
        Assert.Same(Chapters[0].levels[Chapters[0].levels.Count - 1], ChaptersManager.Instance.GetPreviousLevel(city[0]));
        // The very first level has no previous level and gives itself back, while GetNextLevel on
        // the very last level gives null.
        Assert.Same(Chapters[0].levels[0], ChaptersManager.Instance.GetPreviousLevel(Chapters[0].levels[0]));
    }

    [Fact]
    public void LastLevel_IsTheFirstNotEnded()
    {
        Assert.Same(Chapters[0].levels[0], ChaptersManager.Instance.GetLastLevel());

        foreach (ChaptersManager.Level level in Chapters[0].levels)
        {
            level.EndLevel();
        }

        Assert.Same(Chapters[1].levels[0], ChaptersManager.Instance.GetLastLevel());
        Assert.Same(Chapters[1], ChaptersManager.Instance.GetLastChapter());
    }

    [Fact]
    public void Stars_CountPerChapterAndTheFirstChapterIsLeftOutOfTheTotal()
    {
        Chapters[0].levels[0].unlockedStarsCount = 3;
        Chapters[1].levels[0].unlockedStarsCount = 3;
        Chapters[1].levels[1].unlockedStarsCount = 1;

        // Chapter 1 has 3 + 1 = 4 stars. The overall total is also 4, not 7, because the 3 stars
        // in chapter 0 are left out.
        Assert.Equal(4, Chapters[1].GetUnlockedStarsCount());
        Assert.Equal(4, ChaptersManager.Instance.GetAllUnlockedStarsCount());
    }
}
