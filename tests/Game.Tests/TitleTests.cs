/*
 * Drives the title scene through Play: the title screen, the stage select, the credits, Escape
 * handling, the saved progress shown on the stage select, a hidden corner button, and the opening,
 * intermission and ending sequences. Tests that need saved values first make one Play so that the
 * progress file is fresh. They then write PlayerPrefs and make a second Play with keepProgress, so
 * the new run starts from those values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TitleTests
{
    /// <summary>
    /// Counts lines that contain part, not occurrences: a "label TOTAL-COIN 5/96 x2" line counts
    /// once.
    /// </summary>
    static int Count(string text, string part) { return text.Split('\n').Count(line => line.Contains(part)); }

    [Fact]
    public void TitleLeadsToTheStageSelectAndTheCredits()
    {
        var play = new Play();
        Assert.Contains("texture titleImage1", play.Screen);
        Assert.Contains("BRIGHTLEAF / NORTHGATE GAMES", play.Screen);
        play.Run("click 540 500");
        Assert.Contains("SELECT STAGE", play.Screen);
        // Two clicks at the same corner take the stage select to the credits.
        play.Run("click 880 20", "click 880 20");
        Assert.Contains("label CREDITS / GAME DESIGN / ALEX REED & SAM PARKER", play.Screen);
    }

    [Fact]
    public void EscapeOnlyCountsOnAndroidWhereItGoesBackThenQuits()
    {
        var desktop = new Play();
        // On desktop, Escape leaves the stage select as it was.
        desktop.Run("click 540 500", "key Escape");
        Assert.Contains("SELECT STAGE", desktop.Screen);

        var android = new Play("Android");
        // On Android, Escape goes back to the title from both the credits and the stage select. At
        // the title it prints "quit" within a second and sets Engine.quit.
        android.Run("click 880 20", "key Escape");
        Assert.Contains("button playButton", android.Screen);
        android.Run("click 540 500", "key Escape");
        Assert.Contains("button playButton", android.Screen);
        Assert.EndsWith("quit\n", android.Run("key Escape", "wait 1"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void StageSelectShowsReachedStagesWithSavedCoinsAndTotals()
    {
        // This first Play only resets the progress file so that the values written next start from
        // nothing.
        new Play(highStage: 3);
        PlayerPrefs.SetInt("highCoin1", 2);
        PlayerPrefs.SetInt("highCoin3", 3);
        PlayerPrefs.SetInt("highScore2", 1500);
        PlayerPrefs.SetInt("highScore3", 40000);
        var play = new Play(keepProgress: true);
        play.Run("click 540 500");
        Assert.Contains("button stageButton x3", play.Screen);
        Assert.Contains("texture coinSIcon x5", play.Screen);
        // The totals add the saved values: coins 2 + 3 = 5 out of 96 (32 stages of 3), and scores
        // 1500 + 40000 = 41500, padded to eight digits.
        Assert.Contains("label TOTAL-COIN 5/96 x2", play.Screen);
        Assert.Contains("label TOTAL-SCORE 00041500 x2", play.Screen);
        // The button at 280,120 is the third one (60 + 110*2), so it loads stage 3.
        Assert.Contains("load Stage", play.Run("click 280 120"));
        Assert.Equal(3, stageControl.Stage);
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(40, 32)]
    public void HighestStageIsKeptWithinOneToThirtyTwo(int saved, int buttons)
    {
        var play = new Play(highStage: saved);
        play.Run("click 540 500");
        // The test counts label lines and subtracts 3, leaving one per stage button. A saved 0 is
        // raised to 1 and 40 is lowered to 32.
        Assert.Equal(buttons, Count(play.Screen, "label ") - 3);
    }

    [Fact]
    public void ClickOutsideEveryButtonChangesNothing()
    {
        var play = new Play();
        play.Run("click 540 500");
        string before = play.Screen;
        // Clicks away from every button print nothing and leave the screen unchanged.
        Assert.Equal("", play.Run("click 480 40", "click 5 5", "wait 1"));
        Assert.Equal(before, play.Screen);
    }

    [Fact]
    public void GameCenterButtonShowsTheAllTimeLeaderboard()
    {
        var play = new Play();
        play.Run("click 540 500");
        Assert.Contains("Game Center: leaderboard AllTime shown", play.Run("click 20 560"));
    }

    [Fact]
    public void SecretCornerOpensAllStagesThenFillsAllCoins()
    {
        var play = new Play();
        play.Run("click 540 500");
        // Thirty-one clicks on the corner still show a single stage button. The 32nd opens all 32
        // stages and saves highStage 32, and 32 more clicks fill every stage's coins to 3.
        for (int i = 0; i < 31; i++) play.Run("click 950 630");
        Assert.Contains("button stageButton\n", play.Screen);
        play.Run("click 950 630");
        Assert.Contains("button stageButton x32", play.Screen);
        Assert.Equal(32, PlayerPrefs.GetInt("highStage"));
        for (int i = 0; i < 32; i++) play.Run("click 950 630");
        Assert.Contains("label TOTAL-COIN 96/96 x2", play.Screen);
        Assert.Equal(3, PlayerPrefs.GetInt("highCoin32"));
    }

    [Fact]
    public void ProgressIsKeptForTheNextRun()
    {
        var first = new Play();
        first.Run("click 540 500");
        for (int i = 0; i < 32; i++) first.Run("click 950 630");
        var next = new Play(keepProgress: true);
        next.Run("click 540 500");
        Assert.Contains("button stageButton x32", next.Screen);
    }

    [Fact]
    public void OpeningPlaysBeforeStageOne()
    {
        var play = new Play();
        // The opening runs from openingImage1_1_1 to openingImage2_3 in that order before stage 1
        // loads, all within 27 seconds.
        string shown = play.Run("click 540 500", "click 60 110", "wait 27");
        int first = shown.IndexOf("image openingImage1_1_1"), last = shown.IndexOf("image openingImage2_3");
        Assert.InRange(last, first + 1, shown.IndexOf("load Stage"));
        Assert.Equal(1, stageControl.Stage);
        Assert.Equal("Stage", Engine.level);
    }

    [Theory]
    [InlineData(17, "60 330", "intermission1Image")]
    [InlineData(25, "60 440", "intermission2Image")]
    public void IntermissionPlaysBeforeItsStage(int stage, string button, string image)
    {
        var play = new Play(highStage: stage);
        // The intermission image is shown and the stage is not loaded by 4.9 seconds; it loads
        // within the next 0.2.
        string shown = play.Run("click 540 500", "click " + button, "wait 4.9");
        Assert.Contains("image " + image, shown);
        Assert.DoesNotContain("load Stage", shown);
        Assert.Contains("load Stage", play.Run("wait 0.2"));
        Assert.Equal(stage, stageControl.Stage);
    }

    [Theory]
    [InlineData(2, false)]
    [InlineData(3, true)]
    public void EndingLeadsToTheCreditsWithItsLastPartOnlyForAllCoins(int coinsEach, bool lastPart)
    {
        new Play();
        // Writes every stage's best coins to coinsEach. The ending's third part appears only when
        // all 32 stages hold 3.
        for (int i = 1; i <= 32; i++) PlayerPrefs.SetInt("highCoin" + i, coinsEach);
        var play = new Play(keepProgress: true);
        // State 5 is the value Next after stage 32 sets, so it starts the ending directly.
        titleControl.State = 5;
        string shown = play.Run("wait 40");
        Assert.Contains("image endingImage2_3", shown);
        Assert.Equal(lastPart, shown.Contains("image endingImage3_3"));
        Assert.Contains("label CREDITS", play.Screen);
        play.Run("click 880 20");
        Assert.Contains("button playButton", play.Screen);
    }
}
