/*
 * Shows the player's saved best money score and bank-destruction count on an achievements page,
 * each with the highest tier it has reached. Every time the component is enabled, it reads both
 * counters from PlayerPrefs and writes them into the two summary labels. It then runs one tier
 * check per counter. Each check walks a ladder of thresholds (25, 50, 100, 250, 500, 1000) from
 * the top down. For the first tier met, it loads that tier's badge texture from Resources into the
 * RawImage and fills in the goal, reward and next-goal labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementPage : MonoBehaviour
{
    private bool MoneyHighscore25 = false;
    private bool MoneyHighscore50 = false;
    private bool MoneyHighscore100 = false;
    private bool MoneyHighscore250 = false;
    private bool MoneyHighscore500 = false;
    private bool MoneyHighscore1000 = false;

    public GameObject mMoneyImage;
    public Text mMoneyReachText;
    public Text mMoneyRewardText;
    public Text mMoneyNextText;
    public Text mHighScoreText;

    public GameObject mBanksImage;
    public Text mBanksReachText;
    public Text mBanksRewardText;
    public Text mBanksNextText;
    public Text mBanksText;

    /// <summary>
    /// Counters copied from PlayerPrefs in OnEnable; the two tier checks read these fields rather
    /// than PlayerPrefs, so they must be loaded first.
    /// </summary>
    int highscore;
    int banksDestroyed;

    /// <summary>
    /// Runs whenever the page object becomes active, so the shown values are refreshed on each
    /// visit rather than only once.
    /// </summary>
    void OnEnable()
    {
        // PlayerPrefs.GetInt returns 0 for a key that was never saved, so a fresh install shows 0
        // and reaches no tier.
        highscore = PlayerPrefs.GetInt("highscoreNumber");
        banksDestroyed = PlayerPrefs.GetInt("banksDestroyed");

        mHighScoreText.text = "Highscore: " + highscore.ToString() + " $";
        mBanksText.text = "Banks Destroyed: " + banksDestroyed.ToString();

        // Both checks depend on the fields set just above; run before those reads, they would work
        // from stale or zero values.
        CheckMoneyAchievements();
        CheckBanksAchievements();

    }

    /// <summary>
    /// Picks the money tier by testing from the highest threshold down, and the first branch whose
    /// bound holds wins. For example, a highscore of 300 fails 1000 and 500, matches 250, and shows
    /// "Reach 250$", "+8$ / HODL" and "Next At: 500$".
    /// </summary>
    void CheckMoneyAchievements()
    {
        if (highscore >= 1000)
        {
            // Resources.Load looks the asset up by path under a Resources folder, and the cast
            // expects that asset to be a Texture.
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievement1000");
            RawImage NewImage = mMoneyImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            // The 1000 tier is the top of the ladder, so this branch sets no next-goal text.
            mMoneyReachText.text = ("Reach 1000$");
            mMoneyRewardText.text = ("+12$ / HODL");
        }
        else if ((highscore >= 500) && (highscore < 1000))
        {
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievement500");
            RawImage NewImage = mMoneyImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            mMoneyReachText.text = ("Reach 500$");
            mMoneyRewardText.text = ("+10$ / HODL");
            mMoneyNextText.text = ("Next At: 1000$");
        }
        else if ((highscore >= 250) && (highscore < 500))
        {
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievement250");
            RawImage NewImage = mMoneyImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            mMoneyReachText.text = ("Reach 250$");
            mMoneyRewardText.text = ("+8$ / HODL");
            mMoneyNextText.text = ("Next At: 500$");
        }
        else if ((highscore >= 100) && (highscore < 250))
        {
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievement100");
            RawImage NewImage = mMoneyImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            mMoneyReachText.text = ("Reach 100$");
            mMoneyRewardText.text = ("+6$ / HODL");
            mMoneyNextText.text = ("Next At: 250$");
        }
        else if ((highscore >= 50) && (highscore < 100))
        {
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievement50");
            RawImage NewImage = mMoneyImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            mMoneyReachText.text = ("Reach 50$");
            mMoneyRewardText.text = ("+4$ / HODL");
            mMoneyNextText.text = ("Next At: 100$");
        }
        else if ((highscore >= 25) && (highscore < 50))
        {
            // A highscore under 25 matches no branch, leaving the image and all three labels as
            // they were set in the scene or by an earlier visit.
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievement25");
            RawImage NewImage = mMoneyImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            mMoneyReachText.text = ("Reach 25$");
            mMoneyRewardText.text = ("+2$ / HODL");
            mMoneyNextText.text = ("Next At: 50$");
        }
    }

    /// <summary>
    /// Uses the same top-down ladder as the money check, over the banks-destroyed count; e.g. 60
    /// banks lands in the 50 tier, showing "+2s / Mooning" and "Next At: 100".
    /// </summary>
    void CheckBanksAchievements()
    {
        if (banksDestroyed >= 1000)
        {
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievementExp1000");
            RawImage NewImage = mBanksImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            // As with money, the highest tier fills only the goal and reward labels.
            mBanksReachText.text = ("1000 Banks Destroyed");
            mBanksRewardText.text = ("+6s / Mooning");

        }
        else if ((banksDestroyed >= 500) && (banksDestroyed < 1000))
        {
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievementExp500");
            RawImage NewImage = mBanksImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            mBanksReachText.text = ("500 Banks Destroyed");
            mBanksRewardText.text = ("+5s / Mooning");
           
            mBanksNextText.text = ("Next At: 1000");
        }
        else if ((banksDestroyed >= 250) && (banksDestroyed < 500))
        {
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievementExp250");
            RawImage NewImage = mBanksImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            mBanksReachText.text = ("250 Banks Destroyed");
            mBanksRewardText.text = ("+4s / Mooning");
            mBanksNextText.text = ("Next At: 500");
        }
        else if ((banksDestroyed >= 100) && (banksDestroyed < 250))
        {
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievementExp100");
            RawImage NewImage = mBanksImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            mBanksReachText.text = ("100 Banks Destroyed");
            mBanksRewardText.text = ("+3s / Mooning");
            mBanksNextText.text = ("Next At: 250");
        }
        else if ((banksDestroyed >= 50) && (banksDestroyed < 100))
        {
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievementExp50");
            RawImage NewImage = mBanksImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            mBanksReachText.text = ("50 Banks Destroyed");
            mBanksRewardText.text = ("+2s / Mooning");
            mBanksNextText.text = ("Next At: 100");
        }
        else if ((banksDestroyed >= 25) && (banksDestroyed < 50))
        {
            // Fewer than 25 banks falls through every branch and changes nothing on the banks
            // panel.
            Texture Image = (Texture)Resources.Load("AchievementsImages/achievementExp25");
            RawImage NewImage = mBanksImage.GetComponent<RawImage>();
            NewImage.texture = Image;

            mBanksReachText.text = ("25 Banks Destroyed");
            mBanksRewardText.text = ("+1s / Mooning");
            mBanksNextText.text = ("Next At: 50");
        }
    }
}
