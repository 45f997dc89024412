/*
 * Drives the stage scene through Play: each test starts a fresh run, walks from the title to a
 * stage with ToStage or clicks, then sends typed keys, clicks, touches, tilts and waits and checks
 * the printed output, the last Screen, scene objects and the static fields of stageControl.
 * Because those statics and the progress file belong to the whole process, the tests rely on the
 * assembly attribute in Play.cs that turns off parallel runs. Several tests write
 * stageControl.enemyCount or playerCount directly to reach a clear or a game over without playing
 * it out, and the checks read State values 0, 1, 2, 3, 5, 98 and 99 at the points they expect
 * them.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StageTests
{
    /// <summary>
    /// GameObject.Find returns null when no active object has the name, which the score-message
    /// test uses to see that the message is gone.
    /// </summary>
    static GameObject Find(string name) { return GameObject.Find(name); }

    /// <summary>
    /// Counts occurrences of part as literal text; Regex.Escape keeps characters such as '+' or '*'
    /// from being read as pattern syntax. Three "sound seCoin" lines give 3. TitleTests.Count
    /// counts matching lines instead.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    // Stage 1 has two wolves in line with the cannon and three coins on a level shot's path.
    static Play StageOne(string platform = "LinuxPlayer")
    {
        var play = new Play(platform);
        // Stage 1's button sits at 60,110, and ToStage's 30-second wait covers its opening, which
        // TitleTests sees reaching "load Stage" within 27 seconds.
        play.ToStage(1);
        return play;
    }

    /// <summary>
    /// Moves whichever wolf FindGameObjectsWithTag returns first to x=260 at the wolves' usual
    /// height of 12; the tests that use this expect it to be removed with +1000 about 1.1 to 1.2
    /// seconds later.
    /// </summary>
    static Play StageOneWithAWolfOffTheField()
    {
        var play = StageOne();
        GameObject.FindGameObjectsWithTag("Enemy")[0].transform.position = new Vector3(260, 12, 0);
        return play;
    }

    /// <summary>
    /// highStage: n saves progress so that stage n's button is shown. ToStage places button n at x
    /// = 60 + 110*((n-1)%8), y = 110 + 110*((n-1)/8), so n=2 clicks 170,110 and n=17 clicks 60,330.
    /// </summary>
    static Play Stage(int n, string platform = "LinuxPlayer")
    {
        var play = new Play(platform, highStage: n);
        play.ToStage(n);
        return play;
    }

    [Theory]
    [InlineData("WindowsPlayer", 0)]
    [InlineData("IPhonePlayer", 1)]
    [InlineData("XBOX360", 2)]
    public void PlatformSetsTheControls(string platform, int controls)
    {
        var play = new Play(platform, highStage: 2);
        // Play resets PF to 0, so setting -1 first keeps the WindowsPlayer case from passing
        // without the stage setting PF at all.
        stageControl.PF = -1;
        // The stage 2 button skips the opening that stage 1 plays.
        play.Run("click 540 500", "click 170 110");
        Assert.Equal(controls, stageControl.PF);
    }

    [Fact]
    public void StageIsBuiltFromItsMapAndZoomsIn()
    {
        var play = new Play(highStage: 2);
        string shown = play.Run("click 540 500", "click 170 110");
        Assert.Contains("label STAGE 2 / - BRICK ROAD - x2", play.Screen);
        Assert.Contains("sound bgmStageDay (loop)", shown);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Bomb").Length);
        Assert.Equal(2, stageControl.enemyCount);
        Assert.Equal(0, stageControl.State);
        // On desktop, State moves from 0 straight to 2 (aiming) within 2.5 seconds, ending with
        // the player camera's field of view at 60.
        play.Run("wait 2.5");
        Assert.Equal(2, stageControl.State);
        Assert.Equal(60, Find("playerCamera").GetComponent<Camera>().fieldOfView, 0);
    }

    [Fact]
    public void MapCellBecomesAnObjectAtItsPlaceAndLevel()
    {
        StageOne();
        var coins = GameObject.FindGameObjectsWithTag("Coin").Select(c => c.transform.position);
        // FindGameObjectsWithTag gives no order that this test relies on, so both lists are sorted
        // by z before comparing.
        Assert.Equal(new[] { (0f, 30f, -100f), (0f, 40f, -50f), (0f, 30f, 0f) }.OrderBy(c => c.Item3), coins.Select(c => (c.x, c.y, c.z)).OrderBy(c => c.Item3));
        Assert.All(GameObject.FindGameObjectsWithTag("Enemy"), wolf => Assert.Equal(12, wolf.transform.position.y, 3));
    }

    [Theory]
    [InlineData(2, "daySkybox", "bgmStageDay")]
    [InlineData(18, "sunsetSkybox", "bgmStageSunset")]
    [InlineData(26, "nightSkybox", "bgmStageNight")]
    public void SkyAndMusicFollowTheStageRange(int stage, string sky, string music)
    {
        var play = new Play(highStage: stage);
        Assert.Contains("sound " + music + " (loop)", play.ToStage(stage));
        Assert.Equal(sky, RenderSettings.skybox.name);
    }

    [Fact]
    public void MobileShowsTheReferenceButtonBeforeStageOneOnly()
    {
        var play = StageOne("Android");
        Assert.Equal(1, stageControl.State);
        Assert.Contains("button referenceButton", play.Screen);
        play.Run("click 230 170");
        Assert.Equal(2, stageControl.State);
        Stage(2, "Android");
        Assert.Equal(2, stageControl.State);
    }

    [Fact]
    public void ArrowsTiltAndTurnTheCannonWithinLimitsAndAGuideShotLeaves()
    {
        var play = Stage(2);
        Transform pig = Find("player").transform, cannon = Find("playerCenter").transform;
        play.Run("key UpArrow 2");
        // localRotation.x is the quaternion's x component, so 0.1 to 0.106 is a tilt of about 11.5
        // to 12.2 degrees. Two seconds up and four seconds down land on opposite ends of the same
        // range, so the tilt stops at a limit each way.
        Assert.InRange(pig.localRotation.x, 0.1f, 0.106f);
        play.Run("key DownArrow 4");
        Assert.InRange(pig.localRotation.x, -0.106f, -0.1f);
        play.Run("key LeftArrow 1");
        // One second left turns the cannon to 35 degrees, and two seconds right only reaches 325,
        // that is -35, so the turn is also held within ±35.
        Assert.Equal(35, cannon.eulerAngles.y, 0);
        play.Run("key RightArrow 2");
        Assert.Equal(325, cannon.eulerAngles.y, 0);
        // With no shot fired for three seconds, a cannonParticle clone appears, the guide shot in
        // the test name.
        play.Run("wait 3");
        Assert.NotNull(Find("cannonParticle(Clone)"));
    }

    [Fact]
    public void TiltAimsOnMobile()
    {
        var play = Stage(2, "Android");
        Transform pig = Find("player").transform;
        // On Android the tilt starts at the upper limit; the tilt commands then turn the cannon to
        // 40 to 50 degrees and drop it to the lower limit.
        Assert.InRange(pig.localRotation.x, 0.1f, 0.106f);
        play.Run("tilt -0.6 0.5 0", "wait 1");
        Assert.InRange(Find("playerCenter").transform.eulerAngles.y, 40, 50);
        Assert.InRange(pig.localRotation.x, 0.1f, 0.106f);
        play.Run("tilt -1.2 0 0", "wait 1");
        Assert.InRange(pig.localRotation.x, -0.106f, -0.1f);
    }

    [Fact]
    public void SpaceLaunchesThePigByTheCannonsAimAndArrowsSteerIt()
    {
        var play = Stage(2);
        Assert.Contains("sound seShot", play.Run("key Space"));
        var pig = Find("player");
        // State 3 is the flight: the pig leaves the kinematic cannon with z velocity 50 and y
        // velocity between 24 and 25.
        Assert.Equal(3, stageControl.State);
        Assert.False(pig.rigidbody.isKinematic);
        Assert.Equal(50, pig.rigidbody.velocity.z, 1);
        Assert.InRange(pig.rigidbody.velocity.y, 24, 25);
        play.Run("key LeftArrow 0.5");
        // Half a second of LeftArrow during the flight moves the pig to x = -5.
        Assert.Equal(-5, pig.transform.position.x, 1);
    }

    [Fact]
    public void TouchFiresOnlyInTheLowerPartOfTheScreen()
    {
        var play = Stage(2, "Android");
        // A touch at y 100 leaves State at 2; only the touch at y 400 fires.
        play.Run("tilt -0.6 0 0", "touch 480 100");
        Assert.Equal(2, stageControl.State);
        play.Run("touch 480 400");
        Assert.Equal(3, stageControl.State);
    }

    [Fact]
    public void LandingShowsTheSideCameraThenTheNextPigIsInTheCannon()
    {
        var play = StageOne();
        play.Run("key Space", "wait 5");
        // Five seconds after the shot State is 5 and the side camera replaces the player camera.
        // Five seconds later the next pig is reloaded at z = -170, kinematic, with playerCount
        // down to 2.
        Assert.Equal(5, stageControl.State);
        Assert.True(Find("sideCamera").GetComponent<Camera>().enabled);
        Assert.False(Find("playerCamera").GetComponent<Camera>().enabled);
        play.Run("wait 5");
        Assert.Equal(2, stageControl.State);
        Assert.Equal(2, stageControl.playerCount);
        Assert.Equal(-170, Find("player").transform.position.z, 3);
        Assert.True(Find("player").rigidbody.isKinematic);
    }

    [Fact]
    public void WolfHitGivesFiveHundredThenGoesForAThousand()
    {
        var play = StageOne();
        string shown = play.Run("key Space", "wait 4.8");
        Assert.Contains("sound seWolf1", shown);
        // By 4.8 seconds the score is 9500: 9000 from the three coins on the path (see
        // CoinsOnThePathAreTaken) plus 500 for hitting the wolf. The wolf's removal at about 5.9
        // seconds adds 1000, giving 10500, and drops the wolf icons from two to one.
        Assert.Equal(9500, stageControl.Score);
        Assert.Contains("texture wolfIcon x2", play.Screen);
        shown = play.Run("wait 1.1");
        Assert.Contains("text +1000", shown);
        Assert.Contains("sound seWolf2", shown);
        Assert.DoesNotContain("cut off", shown);
        Assert.Equal(10500, stageControl.Score);
        Assert.Equal(1, stageControl.enemyCount);
        Assert.Contains("texture wolfIcon\n", play.Screen);
    }

    [Fact]
    public void WolfThatLeavesTheFieldGoes()
    {
        var play = StageOneWithAWolfOffTheField();
        play.Run("wait 1.2");
        Assert.Equal(1000, stageControl.Score);
        Assert.Single(GameObject.FindGameObjectsWithTag("Enemy"));
    }

    [Fact]
    public void BombHitBlowsUpItsNeighboursAndDropsTheWolfOnItToTheField()
    {
        var play = Stage(2);
        string shown = play.Run("key Space", "wait 6");
        // Stage 2's shot sets off all three bombs, one seBomb sound each, and sets bombFlag. The
        // side camera then ends away from the angle 10,270,0, and three seconds later the wolf
        // that stood on a bomb is removed for +1000.
        Assert.Equal(3, Count(shown, "sound seBomb"));
        Assert.DoesNotContain("cut off", shown);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bomb"));
        Assert.True(stageControl.bombFlag);
        Assert.NotEqual(new Vector3(10, 270, 0), Find("sideCamera").transform.localEulerAngles);
        shown = play.Run("wait 3");
        Assert.Contains("text +1000", shown);
        Assert.Equal(1, stageControl.enemyCount);
    }

    [Fact]
    public void CoinsOnThePathAreTaken()
    {
        var play = StageOne();
        string shown = play.Run("key Space", "wait 4");
        Assert.Equal(3, Count(shown, "sound seCoin"));
        // Each coin gives 3000: three coins make Coin 3 and Score 9000.
        Assert.Equal(3, stageControl.Coin);
        Assert.Equal(9000, stageControl.Score);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
        Assert.Contains("texture coinMIcon x3", play.Screen);
    }

    [Fact]
    public void ScoreMessageRisesFadesAndGoesInASecond()
    {
        var play = StageOneWithAWolfOffTheField();
        // The off-field wolf's message appears by 1.1 seconds. After 0.3 more it has risen and its
        // alpha is under 1, and 0.8 after that it is destroyed, so it lasts under 1.1 seconds in
        // all.
        play.Run("wait 1.1");
        var message = Find("message(Clone)");
        Assert.Equal("+1000", message.guiText.text);
        float y = message.transform.position.y;
        play.Run("wait 0.3");
        Assert.True(message.transform.position.y > y);
        Assert.True(message.guiText.material.color.a < 1);
        play.Run("wait 0.8");
        Assert.Null(Find("message(Clone)"));
    }

    [Fact]
    public void ClearedStageSavesTheBestAndGoesOnToTheNext()
    {
        var play = StageOne();
        // Two shots clear stage 1. The clear screen shows three large coin icons, a "1000*2" line
        // and the 14000 best, and only the Next click at 510,450 is checked to have saved
        // highScore1, highCoin1 and highStage 2.
        play.Run("key Space", "wait 10", "key Space", "wait 8");
        Assert.Contains("label STAGE CLEARED!", play.Screen);
        Assert.Contains("texture coinLIcon x3", play.Screen);
        Assert.Contains("text 1000*2", play.Screen);
        Assert.Contains("HIGH-SCORE 00014000", play.Screen);
        Assert.Contains("load Stage", play.Run("click 510 450"));
        Assert.Equal((14000, 3, 2), (PlayerPrefs.GetInt("highScore1"), PlayerPrefs.GetInt("highCoin1"), PlayerPrefs.GetInt("highStage")));
        Assert.Contains("STAGE 2", play.Screen);
    }

    [Fact]
    public void ClearedStageKeepsABetterSavedScoreAndCoins()
    {
        var play = new Play(highStage: 5);
        PlayerPrefs.SetInt("highScore2", 99999999);
        PlayerPrefs.SetInt("highCoin2", 3);
        play.ToStage(2);
        // Setting enemyCount to 0 makes the stage count as cleared on the next update. The saved
        // 99999999 and 3 coins beat this run and stay, and highStage stays at 5 rather than
        // dropping to the stage reached.
        stageControl.enemyCount = 0;
        play.Run("wait 1", "click 510 450");
        Assert.Equal((99999999, 3, 5), (PlayerPrefs.GetInt("highScore2"), PlayerPrefs.GetInt("highCoin2"), PlayerPrefs.GetInt("highStage")));
        Assert.Equal(3, stageControl.Stage);
    }

    [Theory]
    [InlineData(16, 3)]
    [InlineData(24, 4)]
    [InlineData(32, 5)]
    public void NextAfterTheLastStageOfAPartPlaysTheTitlesStory(int stage, int story)
    {
        var play = Stage(stage);
        stageControl.enemyCount = 0;
        // Next after stages 16, 24 and 32 loads the title with titleControl.State set to 3, 4 and
        // 5 respectively.
        play.Run("wait 1", "click 510 450");
        Assert.Equal("Title", Engine.level);
        Assert.Equal(story, titleControl.State);
    }

    [Fact]
    public void ContinueReplaysAClearedStage()
    {
        var play = Stage(2);
        stageControl.enemyCount = 0;
        play.Run("wait 1");
        // The button at 390,450 reloads the same stage from State 0.
        Assert.Contains("load Stage", play.Run("click 390 450"));
        Assert.Equal((2, 0), (stageControl.Stage, stageControl.State));
    }

    [Fact]
    public void ClearComesBeforeGameOver()
    {
        var play = Stage(2);
        stageControl.enemyCount = 0;
        // With both counts at zero, State becomes 98, the clear, rather than 99, the game over.
        stageControl.playerCount = 0;
        play.Run("wait 0.1");
        Assert.Equal(98, stageControl.State);
    }

    [Fact]
    public void LastPigLostIsGameOverAndTheSkyCameraRisesToTheTitle()
    {
        var play = StageOne();
        // Turning the cannon fully right before the shots means each of the three shots gets its
        // 11 seconds to finish, and State ends at 99.
        play.Run("key RightArrow 1");
        for (int i = 0; i < 3; i++) play.Run("key Space", "wait 11");
        Assert.Equal(99, stageControl.State);
        Assert.Contains("label GAME OVER x2", play.Screen);
        // During game over the sky camera rises above y = 600, and eight seconds later the title
        // is loaded.
        Assert.True(Find("skyCamera").transform.position.y > 600);
        Assert.Contains("load Title", play.Run("wait 8"));
        Assert.Contains("button playButton", play.Screen);
    }

    [Fact]
    public void ContinueAfterGameOverReplaysTheStage()
    {
        var play = Stage(2);
        stageControl.playerCount = 0;
        play.Run("wait 1");
        // On the game-over screen the button at 450,450 reloads the stage.
        Assert.Contains("load Stage", play.Run("click 450 450"));
        Assert.Equal(0, stageControl.State);
    }

    [Fact]
    public void HudShowsScoresCoinsWolvesAndPigsWithBackAndRetry()
    {
        var play = new Play(highStage: 2);
        PlayerPrefs.SetInt("highScore2", 123);
        play.ToStage(2);
        // HIGH-SCORE shows stage 2's saved best, zero-padded to eight digits. Click 880,110
        // reloads the stage; click 880,20 returns to the title at its stage select.
        Assert.Contains("label SCORE 00000000  HIGH-SCORE 00000123 x2", play.Screen);
        Assert.Contains("texture coinMEmptyIcon x3", play.Screen);
        Assert.Contains("texture wolfIcon x2", play.Screen);
        Assert.Contains("texture pigIcon x4", play.Screen);
        Assert.Contains("load Stage", play.Run("click 880 110"));
        Assert.Contains("load Title", play.Run("wait 3", "click 880 20"));
        Assert.Contains("SELECT STAGE", play.Screen);
    }

    [Fact]
    public void EscapeOnAndroidLeavesTheStageForTheStageSelect()
    {
        var play = Stage(2, "Android");
        // On Android, Escape during a stage loads the title with State 1, the stage select.
        Assert.Contains("load Title", play.Run("key Escape"));
        Assert.Equal(1, titleControl.State);
    }
}
