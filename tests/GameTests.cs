/*
 * Runs the game scene through Program.Start and text commands sent with Program.Command, reading
 * the GameController's UI fields and PlayerPrefs to check each feature. Load wipes the saved
 * prefs, writes the ones a test names and starts the program. Play also saves the played flag and
 * taps, so a round is already running when it returns. Wait advances game time by command. Several
 * tests remove the player first, so that only time drives what they check.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game's features through the scene that example/ builds, from clean saved stats, with the
/// buttons pressed as the example presses them.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The saved flag the tests pass to skip the tutorial;
    /// FirstPlayOpensTheTutorialAndATapThenDoesNotStart leaves it out and expects the tutorial to
    /// open.
    /// </summary>
    static readonly (string, int) Played = ("firstTimePlaying", 0);

    static GameController Load(params (string key, int value)[] saved)
    {
        // PlayerPrefs is kept in a file beside the program, so a score or bank count saved by an
        // earlier test would otherwise change the tiers and popups this test sees.
        PlayerPrefs.DeleteAll();
        foreach ((string key, int value) in saved)
        {
            PlayerPrefs.SetInt(key, value);
        }
        // Input.acceleration is static, so an earlier test may have left it tilted; zero keeps the
        // player's heading straight.
        Input.acceleration = Vector3.zero;
        // Started only after the prefs are written, because the start screen already shows the
        // saved high score when Load returns.
        Program.Start();
        return Object.FindObjectOfType<GameController>();
    }

    static GameController Play(params (string, int)[] saved)
    {
        // Played is appended to the caller's values, so it is saved together with them.
        GameController game = Load(saved.Append(Played).ToArray());
        Program.Command("tap");
        return game;
    }

    /// <summary>
    /// Invariant culture always writes a dot, so 0.26f becomes "wait 0.26" even under a locale that
    /// writes 0,26.
    /// </summary>
    static string Wait(float seconds) => Program.Command("wait " + seconds.ToString(CultureInfo.InvariantCulture));

    /// <summary>
    /// Takes the text before the first space as the number, so "42 $" gives 42.
    /// </summary>
    static int Score(GameController game) => int.Parse(game.mScoreText.text.Split(' ')[0]);

    /// <summary>
    /// Two units ahead of the player, so the player runs into it a moment later.
    /// </summary>
    static GameObject Place(GameObject template, GameController game)
    {
        Transform player = game.mPlayer.transform;
        return Object.Instantiate(template, player.position + player.forward * 2, player.rotation);
    }

    /// <summary>
    /// Without the player no falling bank can end the round.
    /// </summary>
    static void RemovePlayer(GameController game) => Object.Destroy(game.mPlayer);

    /// <summary>
    /// With no saved keys the tutorial is open, and the tap that would start a round leaves it
    /// unstarted.
    /// </summary>
    [Fact]
    public void FirstPlayOpensTheTutorialAndATapThenDoesNotStart()
    {
        GameController game = Load();
        Assert.True(game.mTutorial.activeSelf);
        Program.Command("tap");
        Assert.False(game.gameStart);
    }

    [Fact]
    public void StartScreenShowsTheHighScoreFlashesThePromptAndATapStarts()
    {
        GameController game = Load(Played, ("highscoreNumber", 42));
        Assert.False(game.mTutorial.activeSelf);
        Assert.Equal("42 $", game.mHighScoreText.text);
        bool shown = game.mTapToPlayText.activeSelf;
        // Each 0.26 s wait must flip the prompt, and the second wait must bring it back to how it
        // began.
        Wait(0.26f);
        Assert.NotEqual(shown, game.mTapToPlayText.activeSelf);
        Wait(0.26f);
        Assert.Equal(shown, game.mTapToPlayText.activeSelf);

        Program.Command("tap");
        Assert.True(game.gameStart);
        Assert.False(game.mTapToPlay.activeSelf || game.mTutorialButton.activeSelf || game.mAchievementsButton.activeSelf);
    }

    [Fact]
    public void TutorialButtonTogglesTheTutorialAndTheButtons()
    {
        GameController game = Load(Played);
        Program.Command("tutorial");
        Assert.True(game.mTutorial.activeSelf);
        Assert.False(game.mTutorialButton.activeSelf || game.mAchievementsButton.activeSelf || game.mTapToPlay.activeSelf);
        Program.Command("tutorial");
        Assert.False(game.mTutorial.activeSelf);
        Assert.True(game.mTutorialButton.activeSelf && game.mAchievementsButton.activeSelf && game.mTapToPlay.activeSelf);
    }

    /// <summary>
    /// A best of 300 lies in the 250 $ tier, so the table shows its image, its +8$ reward and 500$
    /// as the next goal. 120 banks lies in the 100 tier, which lists 250 as next.
    /// </summary>
    [Fact]
    public void AchievementsTableShowsTheTiersOfTheSavedStats()
    {
        Load(Played, ("highscoreNumber", 300), ("banksDestroyed", 120));
        string screen = Program.Command("achievements");
        foreach (string line in new[] { "MoneyImage: [achievement250]", "MoneyReach: Reach 250$", "MoneyReward: +8$ / HODL",
            "MoneyNext: Next At: 500$", "BanksImage: [achievementExp100]", "BanksReach: 100 Banks Destroyed",
            "BanksReward: +3s / Mooning", "BanksNext: Next At: 250" })
        {
            Assert.Contains(line, screen);
        }
    }

    [Fact]
    public void TopTierSetsNoNextTextAndBelowTwentyFiveNothingIsSet()
    {
        // 1000 $ is the top money tier, so no Next line is set. 24 banks is below the lowest bank
        // tier of 25, so no bank line appears at all.
        Load(Played, ("highscoreNumber", 1000), ("banksDestroyed", 24));
        string screen = Program.Command("achievements");
        Assert.Contains("MoneyReach: Reach 1000$", screen);
        Assert.DoesNotContain("MoneyNext", screen);
        Assert.DoesNotContain("BanksImage", screen);
        Assert.DoesNotContain("BanksReach", screen);
    }

    [Fact]
    public void ScoreRisesOnceASecondAndIsSavedAsTheHighScore()
    {
        GameController game = Play();
        RemovePlayer(game);
        // The score after 3 s is the baseline. Two more seconds must add exactly 2, and from clean
        // prefs the saved high score must equal the live score.
        Wait(3);
        int score = Score(game);
        Wait(2);
        Assert.Equal(score + 2, Score(game));
        Assert.Equal(score + 2, PlayerPrefs.GetInt("highscoreNumber"));
    }

    static bool PopupWithin(GameController game, float seconds)
    {
        // Steps one frame at a time rather than calling Wait, so it can stop on the first frame
        // the popup is shown; 30 s at 0.02 s a frame is 1500 frames.
        for (int frame = 0; frame < seconds / Time.deltaTime; frame++)
        {
            Engine.Frame();
            if (game.mAchievement.activeSelf)
            {
                return true;
            }
        }
        return false;
    }

    [Fact]
    public void MoneyPopupShowsOnlyAboveTheOldBestAndHidesFiveSecondsLater()
    {
        GameController game = Play();
        RemovePlayer(game);
        // From clean stats, passing 25 $ is a new best, so the popup appears within 30 s. It must
        // still be up after 4.9 s and gone by 5.1 s.
        Assert.True(PopupWithin(game, 30));
        Assert.Equal("Reached 25$", game.mAchievementDescriptionText.text);
        Assert.Equal("achievement25", game.mAchievementImage.GetComponent<RawImage>().texture.name);
        Wait(4.9f);
        Assert.True(game.mAchievement.activeSelf);
        Wait(0.2f);
        Assert.False(game.mAchievement.activeSelf);

        // With a saved best of 30, reaching 25 $ is no record, so no popup may show.
        game = Play(("highscoreNumber", 30));
        RemovePlayer(game);
        Assert.False(PopupWithin(game, 30));
    }

    [Fact]
    public void SurgeFromFifteenSecondsTurnsRedAndGainsByHighScoreTier()
    {
        GameController game = Play(("highscoreNumber", 300));
        RemovePlayer(game);
        // The surge must start between 14.9 s and 15.1 s of play.
        Wait(14.9f);
        Assert.False(game.mHodlLayout.activeSelf);
        Wait(0.2f);
        Assert.True(game.mHodlLayout.activeSelf);
        int score = Score(game);
        Wait(2);
        // A best of 300 is in the 250 tier, whose listed reward is +8$ / HODL, and 2 s of surge
        // must add 16.
        Assert.Equal(score + 16, Score(game));
        // The red look is checked as a main light with green below 0.5 and a surge light brighter
        // than 1.
        Assert.True(game.mMainLight.color.g < 0.5f && game.mGameHodlLight.intensity > 1);
        Wait(3);
        Assert.False(game.mHodlLayout.activeSelf);
    }

    [Fact]
    public void BanksFallFromFortyUnitsOntoThePlanetAndCoinsLastTenSeconds()
    {
        GameController game = Play();
        RemovePlayer(game);
        Wait(0.02f);
        GameObject bank = GameObject.FindGameObjectsWithTag("bank").Single();
        // With precision 1, xUnit rounds both values to one decimal place. The bank appears about
        // 40 units from the centre and 4 s later has fallen to about 11.
        Assert.Equal(40, bank.transform.position.magnitude, 1);
        Wait(4);
        Assert.Equal(11, bank.transform.position.magnitude, 1);

        // At 9.92 s no coin exists and by 10.12 s one does. The coin is still alive 9.6 s later
        // and gone 0.4 s after that, so it lasts about ten seconds.
        Wait(5.9f);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
        Wait(0.2f);
        GameObject coin = GameObject.FindGameObjectsWithTag("Coin").Single();
        Wait(9.6f);
        Assert.True(coin);
        Wait(0.4f);
        Assert.False(coin);
    }

    [Fact]
    public void PlayerRunsOverTheSurfaceTurnsWithTiltAndStandsStillOutsideTheRound()
    {
        GameController game = Load(Played);
        Transform player = game.mPlayer.transform;
        Vector3 start = player.position;
        // Before the tap the player must not move.
        Wait(1);
        Assert.Equal(0, (start - player.position).magnitude, 3);

        Program.Command("tap");
        // The cross product of the radial position and the heading is the normal of the great
        // circle the player runs along. A dot product of zero with it later shows the path has not
        // turned.
        Vector3 course = Vector3.Cross(player.position, player.forward).normalized;
        Wait(0.5f);
        Assert.True((start - player.position).magnitude > 4);
        // The player stays 10.5 from the centre with its up along the radius, so it runs over the
        // surface.
        Assert.Equal(10.5, player.position.magnitude, 2);
        Assert.Equal(1, Vector3.Dot(player.up, player.position.normalized), 3);
        Assert.Equal(0, Vector3.Dot(player.position, course), 2);
        Program.Command("tilt 0.1");
        Wait(0.5f);
        Assert.True(Math.Abs(Vector3.Dot(player.position, course)) > 1);

        // After GameOver the player must move less than 0.5 units in 0.5 s.
        game.GameOver();
        start = player.position;
        Wait(0.5f);
        Assert.True((start - player.position).magnitude < 0.5f);
    }

    [Fact]
    public void CoinHitAddsAPowerUpAndBankHitEndsTheRound()
    {
        GameController game = Play();
        // The coin is placed 2 units ahead, so within 0.5 s it is collected and counted as one
        // power-up.
        GameObject coin = Place(game.mCoin, game);
        Wait(0.5f);
        Assert.False(coin);
        Assert.Equal("1 x", game.mPowerUpText.text);

        Place(game.mEnemy, game);
        Wait(0.5f);
        Assert.True(game.mGameOverCanvas.activeSelf);
        // The game-over text repeats the final score. The main camera must outlive the destroyed
        // player and be left without a parent.
        Assert.Equal("1 MTC = " + Score(game) + " $", game.mGameOverScoreText.text);
        Assert.False(game.mPlayer);
        Assert.True(Camera.main);
        Assert.Null(Camera.main.transform.parent);
    }

    [Fact]
    public void PowerUpSpendsACoinAndDestroysTheBankItHitsInsteadOfEndingTheRound()
    {
        GameController game = Play(("banksDestroyed", 24));
        // With no coins, pressing the power-up does nothing.
        Program.Command("powerup");
        Assert.False(game.powerUpActive || game.mPowerUpEffect.activeSelf);

        Place(game.mCoin, game);
        Wait(0.5f);
        Program.Command("powerup");
        Assert.True(game.powerUpActive && game.mPowerUpEffect.activeSelf);
        Assert.Equal("0 x", game.mPowerUpText.text);
        GameObject bank = Place(game.mEnemy, game);
        Wait(0.5f);
        Assert.False(bank);
        Assert.False(game.gameHasEnded);
        // The power-up destroys the bank instead of ending the round. The count goes from 24 to
        // 25, which crosses the first bank tier and shows its popup.
        Assert.Equal(25, PlayerPrefs.GetInt("banksDestroyed"));
        Assert.True(game.mAchievement.activeSelf);
        Assert.Equal("25 Banks Destroyed", game.mAchievementDescriptionText.text);
    }

    [Fact]
    public void PowerUpLastsLongerByLifetimeBanksThenTheEffectsSwapBack()
    {
        GameController game = Play(("banksDestroyed", 120));
        Place(game.mCoin, game);
        Wait(0.5f);
        // The player is removed after collecting the coin, so no bank can end the round while the
        // power-up is timed.
        RemovePlayer(game);
        Program.Command("powerup");
        // 120 lifetime banks is the tier listed as +3s / Mooning, and the power-up must end
        // between 8.9 s and 9.1 s.
        Wait(8.9f);
        Assert.True(game.powerUpActive);
        Wait(0.2f);
        Assert.False(game.powerUpActive || game.mPowerUpEffect.activeSelf);
        Assert.True(game.mNoPowerUpEffect.activeSelf);
    }

    [Fact]
    public void RestartShowsAnAdAndLoadsTheSceneAgainKeepingTheHighScore()
    {
        GameController game = Play();
        Wait(3);
        int best = PlayerPrefs.GetInt("highscoreNumber");
        // Console output is captured only around the restart and then restored, so the ad message
        // can be checked and later output goes to the real console.
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        string screen = Program.Command("restart");
        Console.SetOut(console);

        Assert.Contains("Advertisement: video ad shown", output.ToString());
        // Reloading the scene gives a new GameController, and its start screen shows the best
        // saved before the restart.
        Assert.NotSame(game, Object.FindObjectOfType<GameController>());
        Assert.Contains("HighScore: " + best + " $", screen);
    }
}
