/*
 * Runs one round of the game, from title screen to game over. Start loads the saved high score and
 * lifetime bank count from PlayerPrefs and flashes the tap prompt. After StartGame starts the
 * clock, Update ticks the score each second, spawns enemies and coins on timers, expires
 * power-ups, and switches periodic hodl phases that score faster, add enemies and tint the lights.
 * CollisionDetector calls GameOver, CoinCollision and BanksDestroyed and reads powerUpActive,
 * while FirstPersonController reads gameStart and gameHasEnded. Restart reloads the scene, which
 * resets every field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{


    // Game Management
    private float time;
    /// <summary>
    /// Time.time at StartGame; zero until then, so time equals Time.time on the title screen.
    /// </summary>
    private float startTime;
    private float nextEnemySpawn;
    /// <summary>
    /// The deadline fields here are seconds on the time clock; the first coin comes 10 s into play
    /// and the first hodl phase 15 s in.
    /// </summary>
    private float nextCoinSpawn = 10;
    private float nextGameHodl = 15;
    private float nextHodlSpawn;
    private float stopGameHold;
    private float nextScoreTick;
    /// <summary>
    /// Starts at 0, so until a power-up is bought the expiry branch in Update runs every frame and
    /// keeps powerUpActive false.
    /// </summary>
    private float stopPowerUp ;
    /// <summary>
    /// Divides the hodl duration to set when that phase's extra spawns begin; grows by one per
    /// phase, as does numberOfEnemiesToSpawn.
    /// </summary>
    private int numberOfGameHolds = 1;
    private int numberOfEnemiesToSpawn = 1;
    private int numberOfEnemies;
    private float GameHodlDuration = 5 ;
    private int score = 1 ;




    //Main Game objects
    public GameObject mPlayer;
    public GameObject mEnemy;
    public GameObject mCoin;
    public GameObject mGameOverCanvas;
    public GameObject mInGameCanvas;
    public GameObject mTapToPlayText;
    public GameObject mTapToPlay;
    public GameObject mHodlLayout;
    public GameObject mPowerUpButton;
    public GameObject mPowerUpEffect;
    public GameObject mNoPowerUpEffect;
    public GameObject mTutorial;
    public GameObject mTutorialButton;
    public GameObject mAchievementsTable;
    public GameObject mAchievementsButton;
    

    //Game lights
    public Light mGameHodlLight;
    public Light mMainLight;

    //Canvas text
    public Text mScoreText;
    public Text mHighScoreText;
    public Text mGameOverScoreText;
    public Text mPowerUpText;


    //Game states
    public bool gameHasEnded;
    public bool gameStart;
    public bool gameHodl;
    public bool tutorialActive;
    public bool AchievementsActive;
    


    //Banks states
    private int highscore;
    private int banksDestroyed;


    //Coins states
    private int coinsAvailable;
    /// <summary>
    /// Read by CollisionDetector: while true, hitting a bank destroys the bank instead of ending
    /// the game.
    /// </summary>
    public bool powerUpActive;


    //Light color change
    private float currentColorLevelGame = 1;
    private float currentIntensity;
    Color redColor;
    private Color whiteColor;
    private float currentColorLevelHodl = 0;
    /// <summary>
    /// True when the PlayerPrefs key already exists, that is, on every launch after the first.
    /// </summary>
    private bool firstTimePlaying;

    //Achievements
    public GameObject mAchievement;
    public Text mAchievementDescriptionText;
    public GameObject mAchievementImage;





    // Start is called before the first frame update
    void Start()
    {
        gameStart = false;
        gameHasEnded = false;
        Screen.orientation = ScreenOrientation.LandscapeRight;
        highscore = PlayerPrefs.GetInt("highscoreNumber");
        banksDestroyed = PlayerPrefs.GetInt("banksDestroyed");
        firstTimePlaying = PlayerPrefs.HasKey("firstTimePlaying");
        mHighScoreText.text = highscore.ToString() + " $";
        // Toggles the prompt every 0.25 s until StartGame cancels it.
        InvokeRepeating("FlashTapToStart", 0, 0.25f);

        // On the very first launch the key is missing, so it is written and the tutorial opens
        // before play can start.
        if (!firstTimePlaying)
        {
            PlayerPrefs.SetInt("firstTimePlaying",0);
            DisplayTutorial();
        }
    }

    // Update is called once per frame
    void Update()
    {



        // Seconds since StartGame; every deadline in this class is compared against it.
        time  = Time.time - startTime;
        

        if (!gameStart)
        {

            return;
            
        }


        // Ticks once per second of play; setting nextScoreTick from the current time means a long
        // frame yields one tick, not a burst of catch-up ticks.
        if (time > nextScoreTick && !gameHasEnded)
        {

            nextScoreTick = time + 1;
            if (!gameHodl)
            {
                score += 1;
            }
            else { 
            // During a hodl phase each tick pays by high-score tier: for example a best of 300
            // gives +8 per second, and a best below 25 stays at +1.
            if (highscore >= 1000)
            {
                score += 12;
            }
            else if(highscore >= 500 && highscore < 1000)
            {
                    score += 10;
            }
            else if (highscore >= 250 && highscore < 500)
            {
                score += 8;
            }
            else if (highscore >= 100 && highscore < 250)
                {
                    score += 6;
                }
            else if (highscore >= 50 && highscore < 100)
                {
                    score += 4;
                }
            else if (highscore >= 25 && highscore < 50)
                {
                    score += 2;
                }
            else { 
                    score += 1; 
                }
            }


            // Runs before highscore is raised below, so it compares the new score with the
            // previous best and each milestone shows only when first passed.
            CheckMoneyAchievements();

            // The best is saved on every tick, so it persists even if GameOver never runs, and the
            // hodl tiers above can rise within a run.
            if (score > highscore)
            {
                PlayerPrefs.SetInt("highscoreNumber", score);
                highscore = score;
            }
            

            mScoreText.text = score.ToString() + " $";
            

        }

        


        // nextEnemySpawn starts at 0, so the first wave comes on the first frame of play and later
        // ones every 4 to 6 seconds.
        if (time > nextEnemySpawn)
        {

            float randomNumber = Random.Range(4f, 6f);
            nextEnemySpawn = time +  randomNumber;

            // Wave size starts at one and grows by one each time a hodl phase begins.
            for (int i = 1; i <= numberOfEnemiesToSpawn; ++i)
            {
                StartCoroutine("CreateEnemy");
            }

        }

        



        // Coins: first at 10 s, then one every 20 to 40 s.
        if (time > nextCoinSpawn)
        {
            
            float randomNumber = Random.Range(20f, 40f);
            nextCoinSpawn = time + randomNumber;
            StartCoroutine("SpawnCoin");

        }
        if (time > stopPowerUp)
        {
            if (mNoPowerUpEffect != null)
            {
                powerUpActive = false;
                mNoPowerUpEffect.SetActive(true);
                mPowerUpEffect.SetActive(false);
            }
        }



        // A hodl phase lasts GameHodlDuration (5 s); the next one starts 20 to 40 s after it ends.
        if (time > nextGameHodl)
        {
           
            mHodlLayout.SetActive(true);
            gameHodl = true;

            float randomNumber = Random.Range(20f, 40f);
            stopGameHold = time + GameHodlDuration;
            nextGameHodl = time + GameHodlDuration + randomNumber;
            // Extra spawns begin 5/numberOfGameHolds seconds in: the first phase gets 5 s, equal
            // to its end, and since the end check below runs first it adds none; the second gets
            // 2.5 s, then one enemy per second until it ends.
            nextHodlSpawn = time + GameHodlDuration / numberOfGameHolds;

            numberOfGameHolds++;
            numberOfEnemiesToSpawn++;
          
        }

        if (time > stopGameHold)
        {
           
            mMainLight.color =  new Color(0.9f, 0.9f, 0.9f, 1f);
            mHodlLayout.SetActive(false);
            gameHodl = false;
            
        }


        // Game Hodl State
        if (gameHodl)
        {
            currentColorLevelGame = 0;
            // Intensity climbs toward 5 at one unit per second; outside hodl it falls back toward
            // 0 at the same rate.
            currentIntensity = Mathf.MoveTowards(mGameHodlLight.intensity, 5, Time.deltaTime * 1);
            mGameHodlLight.intensity = currentIntensity;

            mMainLight.color = Color.Lerp(new Color(0.9f, 0.9f, 0.9f, 1f), new Color(0.8f, 0.3f, 0.3f, 1f), currentColorLevelHodl);
            // At 0.02 per frame the tint reaches full red after 50 frames, whatever the frame
            // rate.
            currentColorLevelHodl += 0.02f;
            
            if (time > nextHodlSpawn)
            {

                nextHodlSpawn = time + 1;
                StartCoroutine("CreateEnemy");

            }
        }
        else {

            currentColorLevelHodl = 0;
            // currentColorLevelGame was held at 0 during hodl, so this starts from red, overriding
            // the white set above, and fades back over 50 frames.
            mMainLight.color = Color.Lerp(new Color(0.8f, 0.3f, 0.3f, 1f), new Color(0.9f, 0.9f, 0.9f, 1f), currentColorLevelGame);
            currentColorLevelGame += 0.02f;
            currentIntensity = Mathf.MoveTowards(mGameHodlLight.intensity, 0, Time.deltaTime * 1);
            mGameHodlLight.intensity = currentIntensity;
        }

       
    }




    // GAME OVER
    public void GameOver() 
    {

        // The guard makes repeat calls harmless, so several bank hits in one frame show the
        // game-over screen once.
        if (!gameHasEnded)
        {

            
            Debug.Log("GameOver");
            gameHasEnded = true;
            if (score > highscore)
            {
                PlayerPrefs.SetInt("highscoreNumber", score);
            }

            mInGameCanvas.SetActive(false);
            mGameOverCanvas.SetActive(true);
            mGameOverScoreText.text = "1 MTC = " + score.ToString() + " $";
            mTutorialButton.SetActive(false);
            mAchievementsButton.SetActive(false);
        }
    }




    


    // Create a Clone of the Enemy at a random place surrons the sphere
    private void CreateEnemy()
    {
        bool found = false ;
        while (!found)
        {
        // Create a clone of the enemy on the surface of a random sphere
        RaycastHit hit;
        Vector3 direction;
        // Picks a point 40 units from the origin and casts toward the centre; the point is kept
        // only if the ray's first hit is tagged Planet, otherwise another is tried.
        Vector3 position = Random.onUnitSphere * 40f;
        direction = Vector3.zero - position;

            if (Physics.Raycast(position, direction, out hit))
            {
                if (hit.collider.gameObject.tag == "Planet")
                {
                    found = true;
                    // The enemy spawns at the ray origin, not at the hit point, with this
                    // controller's rotation.
                    Instantiate(mEnemy, position, transform.rotation);
                    numberOfEnemies++;
                }
                
            }

        }
    }

    /// <summary>
    /// Same search as CreateEnemy, on a 15-unit sphere, without counting.
    /// </summary>
    private void SpawnCoin()
    {
        bool found = false;
        while (!found)
        {
            // Create a clone of the coin on the surface of a random sphere
            RaycastHit hit;
            Vector3 direction;
            Vector3 position = Random.onUnitSphere * 15f;
            direction = Vector3.zero - position;

            if (Physics.Raycast(position, direction, out hit))
            {
                if (hit.collider.gameObject.tag == "Planet")
                {
                    found = true;
                    Instantiate(mCoin, position, transform.rotation);
                }

            }

        }
    }




    /// <summary>
    /// Adds one stored coin, the currency ActivatePowerUp spends, and refreshes its counter text.
    /// </summary>
    public void CoinCollision() 
    {

        coinsAvailable += 1;
        mPowerUpText.text = coinsAvailable + " x" ;

    }

    public void BanksDestroyed()
    {

        // Reads the saved total rather than the field, increments and writes it back, so the count
        // spans all runs.
        banksDestroyed = PlayerPrefs.GetInt("banksDestroyed") + 1;
        PlayerPrefs.SetInt("banksDestroyed", banksDestroyed);
        CheckBanksAchievements();
    }





    public void ActivatePowerUp()
    {
        
        Debug.Log("powerUp");
        // With no coins stored nothing happens.
        if (coinsAvailable > 0)
        {
            mNoPowerUpEffect.SetActive(false);
            mPowerUpEffect.SetActive(true);
            powerUpActive = true;
            coinsAvailable -= 1;
            mPowerUpText.text = coinsAvailable + " x";
            // Base 6 s plus one second per tier of banks destroyed, up to 12 s; for example 120
            // banks gives 9 s.
            float powerUpDuration = 6;

            if (banksDestroyed >= 1000 )
            {
                powerUpDuration = 12;
            }
            else if (banksDestroyed >= 500 && banksDestroyed < 1000)
            {
                powerUpDuration = 11;
            }
            else if (banksDestroyed >= 250 && banksDestroyed < 500)
            {
                powerUpDuration = 10;
            }
            else if (banksDestroyed >= 100 && banksDestroyed < 250)
            {
                powerUpDuration = 9;
            }
            else if (banksDestroyed >= 50 && banksDestroyed < 100)
            {
                powerUpDuration = 8;
            }
            else if (banksDestroyed >= 25 && banksDestroyed < 50)
            {
                powerUpDuration = 7;
            }

            // Update's expiry check clears powerUpActive once time passes this; activating again
            // before then replaces the deadline.
            stopPowerUp = time + powerUpDuration;

        }

        

    }

    private void FlashTapToStart()
    {

        if (mTapToPlayText.activeInHierarchy)
        {
            mTapToPlayText.SetActive(false);
        }
        else { mTapToPlayText.SetActive(true); }
    }

    /// <summary>
    /// Toggles the tutorial panel, hiding the menu buttons and tap area while it is open; StartGame
    /// is ignored while tutorialActive is set.
    /// </summary>
    public void DisplayTutorial() 
    {
        if (!tutorialActive)
        {
            mTutorialButton.SetActive(false);
            mAchievementsButton.SetActive(false);
            mTutorial.SetActive(true);
            tutorialActive = true;
            mTapToPlay.SetActive(false);
        }
        else
        {
            mTutorialButton.SetActive(true);
            mAchievementsButton.SetActive(true);
            mTutorial.SetActive(false);
            tutorialActive = false;
            mTapToPlay.SetActive(true);
        }
        
    }

    /// <summary>
    /// Same toggle for the achievements table, tracked by AchievementsActive, which StartGame does
    /// not check.
    /// </summary>
    public void DisplayAchievements()
    {
        if (!AchievementsActive)
        {
            mTutorialButton.SetActive(false);
            mAchievementsButton.SetActive(false);
            mAchievementsTable.SetActive(true);
            AchievementsActive = true;
            mTapToPlay.SetActive(false);
        }
        else
        {
            mTutorialButton.SetActive(true);
            mAchievementsButton.SetActive(true);
            mAchievementsTable.SetActive(false);
            AchievementsActive = false;
            mTapToPlay.SetActive(true);
        }

    }




    /// Start and Restart Game
    public void StartGame()
    {
        if (!tutorialActive)
        {
            // Resetting startTime makes every deadline relative to the moment play begins, not to
            // scene load.
            startTime = Time.time;
            gameStart = true;
            CancelInvoke("FlashTapToStart");
            mTutorialButton.SetActive(false);
            mAchievementsButton.SetActive(false);
            mTapToPlay.SetActive(false);
        }
    }

    /// <summary>
    /// Calls AdManager.Instance.ShowVideo, then reloads the active scene, which reruns Start with
    /// all fields at their initial values.
    /// </summary>
    public void Restart() 
    {

        AdManager.Instance.ShowVideo();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    }





    private void CheckMoneyAchievements()
    {
        // Checked from the highest milestone down, so one tick shows at most one achievement; for
        // example a best of 48 and a score of 50 shows Reached 50$.
        if (score >= 1000 && highscore < 1000)
        {
            Texture ImageTexture = Resources.Load("AchievementsImages/achievement1000", typeof(Texture)) as Texture;
            ShowAchievement("Reached 1000$", ImageTexture);
            
         }
         else if(score >= 500 && highscore < 500)
         {
            Texture ImageTexture = Resources.Load("AchievementsImages/achievement500", typeof(Texture)) as Texture;
            ShowAchievement("Reached 500$", ImageTexture);
            
         }
         else if (score >= 250 && highscore < 250)
         {
            Texture ImageTexture = Resources.Load("AchievementsImages/achievement250", typeof(Texture)) as Texture;
            ShowAchievement("Reached 250$", ImageTexture);
            
         }
         else if (score >= 100 && highscore < 100)
         {
            Texture ImageTexture = Resources.Load("AchievementsImages/achievement100", typeof(Texture)) as Texture;
            ShowAchievement("Reached 100$", ImageTexture);            
         }
         else if (score >= 50 && highscore < 50)
         {
            Texture ImageTexture = Resources.Load("AchievementsImages/achievement50", typeof(Texture)) as Texture;
            ShowAchievement("Reached 50$", ImageTexture);
         }
         else if (score >= 25 && highscore < 25)
         {
            
            Texture ImageTexture = Resources.Load("AchievementsImages/achievement25", typeof(Texture)) as Texture;
            ShowAchievement("Reached 25$", ImageTexture);

         }

    }



    private void CheckBanksAchievements()
    {
        // Matches exact counts, so each milestone fires only on the destruction that reaches it.
        if (banksDestroyed == 1000)
        {
            Texture ImageTexture = Resources.Load("AchievementsImages/achievementExp1000", typeof(Texture)) as Texture;
            ShowAchievement("1000 Banks Destroyed", ImageTexture);
    
        }
        else if (banksDestroyed == 500)
        {
            Texture ImageTexture = Resources.Load("AchievementsImages/achievementExp500", typeof(Texture)) as Texture;
            ShowAchievement("500 Banks Destroyed", ImageTexture);

        }
        else if (banksDestroyed == 250)
        {
            Texture ImageTexture = Resources.Load("AchievementsImages/achievementExp250", typeof(Texture)) as Texture;
            ShowAchievement("250 Banks Destroyed", ImageTexture);

        }
        else if (banksDestroyed == 100)
            {
            Texture ImageTexture = Resources.Load("AchievementsImages/achievementExp100", typeof(Texture)) as Texture;
            ShowAchievement("100 Banks Destroyed", ImageTexture);

        }
        else if (banksDestroyed == 50)
            {
            Texture ImageTexture = Resources.Load("AchievementsImages/achievementExp50", typeof(Texture)) as Texture;
            ShowAchievement("50 Banks Destroyed", ImageTexture);
        }
        else if (banksDestroyed == 25)
            {
                
                Texture ImageTexture = Resources.Load("AchievementsImages/achievementExp25", typeof(Texture)) as Texture;
                ShowAchievement("25 Banks Destroyed", ImageTexture);

            }
       


    }

    private void ShowAchievement(string text, Texture ImageTexture)
    {
        var rawImage = mAchievementImage.GetComponent<RawImage>();
        rawImage.texture = ImageTexture;
        mAchievementDescriptionText.text = text;
        mAchievement.SetActive(true);
        // Cancelling the pending hide first gives each new achievement its full 5 seconds on
        // screen.
        CancelInvoke("HideAchievement");
        Invoke("HideAchievement", 5);
    }

    private void HideAchievement()
    {
        mAchievement.SetActive(false);
    }
    
}
