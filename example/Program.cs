// The host's part, played by a console program: it builds the game scene as the editor would have
// laid it out, runs the frames, turns typed commands into taps and tilt, and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds no game state of its own. Command and Show look up the GameController in the scene on
/// every call, so they always see whatever objects the scene holds at that moment.
/// </summary>
public static class Program
{
    /// <summary>
    /// The planet's collider radius. It also sets the player's start height and is the surface that
    /// Count measures against.
    /// </summary>
    const float PlanetRadius = 10;

    /// <summary>
    /// ReadLine returns null at the end of input, so the loop ends when input is closed. The screen
    /// is printed once before the first command.
    /// </summary>
    public static void Main()
    {
        Start();
        Console.Write(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
    }

    /// <summary>
    /// Registers and loads the game scene and runs its first frame.
    /// </summary>
    public static void Start()
    {
        // The build must be registered before LoadScene, which looks the build up by name.
        Engine.RegisterScene("Game", BuildScene);
        SceneManager.LoadScene("Game");
        // This first frame runs every behaviour's Start before the first screen is printed, so
        // that screen shows 0.02 s.
        Engine.Frame();
    }

    /// <summary>
    /// Runs one typed command and returns the screen after it; a wait prints the screen each
    /// second on its way.
    /// </summary>
    public static string Command(string line)
    {
        // RemoveEmptyEntries makes repeated spaces harmless. An empty line gives no words, so
        // FirstOrDefault returns null and the line falls to the default case.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float number = 0;
        // This is true only for exactly two words whose second parses as a number in invariant
        // culture. For example, "tilt 0.3" is numbered, while "tilt" and "tilt 0,3" are not and
        // fall to the default case.
        bool numbered = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        GameController game = Object.FindObjectOfType<GameController>();
        switch (words.FirstOrDefault())
        {
            case "tap" when words.Length == 1:
                game.StartGame();
                break;
            case "tilt" when numbered:
                // Only the sideways x component is set, so each tilt replaces the previous one
                // rather than adding to it.
                Input.acceleration = new Vector3(number, 0, 0);
                break;
            case "wait" when numbered:
                // The frame count is seconds divided by 0.02. For example, "wait 1.5" gives 75
                // frames, and "wait 0.01" gives Math.Round(0.5), which rounds to even and so runs
                // no frames. A negative wait runs none either.
                int frames = (int)Math.Round(number / Time.deltaTime);
                for (int frame = 1; frame <= frames; frame++)
                {
                    Engine.Frame();
                    // 50 frames make one second. The last frame is skipped because the final Show
                    // prints it; for example, "wait 2" prints at frame 50 and then at the end.
                    if (frame % 50 == 0 && frame < frames)
                    {
                        Console.Write(Show());
                    }
                }
                break;
            case "powerup" when words.Length == 1:
                game.ActivatePowerUp();
                break;
            case "tutorial" when words.Length == 1:
                game.DisplayTutorial();
                break;
            case "achievements" when words.Length == 1:
                game.DisplayAchievements();
                break;
            case "restart" when words.Length == 1:
                game.Restart();
                // A frame is stepped before printing, as Start does after loading, so the screen
                // reflects one frame after the restart.
                Engine.Frame();
                break;
            default:
                // A bad command returns only the hint. It neither advances time nor prints the
                // screen.
                return "Unknown command: " + line + " (tap, tilt X, wait S, powerup, tutorial, achievements, restart)\n";
        }
        return Show();
    }

    static string Show()
    {
        var screen = new StringBuilder();
        GameController game = Object.FindObjectOfType<GameController>();
        screen.AppendLine($"--- {Time.timeSinceLevelLoad:0.00} s");
        // FindObjectsOfType skips inactive objects, so only visible, non-empty labels are listed,
        // each under its object's name.
        foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
        {
            screen.AppendLine(text.name + ": " + text.text);
        }
        // The bool test drops images with no texture.
        foreach (RawImage image in Object.FindObjectsOfType<RawImage>().Where(i => i.texture))
        {
            screen.AppendLine(image.name + ": [" + image.texture.name + "]");
        }
        // A panel is listed only if it and all its parents are active.
        GameObject[] panels = { game.mTutorial, game.mAchievementsTable, game.mAchievement, game.mHodlLayout, game.mPowerUpEffect, game.mGameOverCanvas };
        screen.AppendLine("Panels open: " + string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        // The bool test makes a destroyed player print "gone". A fresh player prints 10.50.
        screen.AppendLine(game.mPlayer ? $"Player: {game.mPlayer.transform.position.magnitude:0.00} from the planet's centre" : "Player: gone");
        screen.AppendLine($"Banks: {Count("bank")}, coins: {Count("Coin")}");
        screen.AppendLine($"Main light: {game.mMainLight.color}, hodl light: {game.mGameHodlLight.intensity:0.00}");
        return screen.ToString();
    }

    /// <summary>
    /// This counts only active objects with the tag. Templates made by Engine.Prefab never join the
    /// scene, so they are never counted.
    /// </summary>
    static string Count(string tag)
    {
        GameObject[] all = GameObject.FindGameObjectsWithTag(tag);
        // An object counts as landed when its centre is within the surface plus its own collider
        // radius plus a 0.01 tolerance. For example, a bank of radius 1 counts once it is nearer
        // than 11.01.
        int landed = all.Count(o => o.transform.position.magnitude < PlanetRadius + o.GetComponent<SphereCollider>().radius + 0.01f);
        return $"{all.Length} ({landed} on the planet)";
    }

    static GameObject Panel(string name, Transform parent = null, bool shown = true)
    {
        var panel = new GameObject(name);
        // The parent is set before SetActive, so hiding also takes effect within the parent's
        // hierarchy.
        panel.transform.parent = parent;
        panel.SetActive(shown);
        return panel;
    }

    static Text Label(string name, string text, Transform parent = null)
    {
        // Show prints the label's object name, so the name given here is what appears on screen.
        Text label = Panel(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Image(string name, Transform parent)
    {
        GameObject image = Panel(name, parent);
        image.AddComponent<RawImage>();
        return image;
    }

    /// <summary>
    /// The game scene: the planet at the centre, the player on its surface with the camera, the
    /// templates, the lights, the UI as a fresh game shows it, and the AdManager.
    /// </summary>
    static void BuildScene()
    {
        var planet = new GameObject("Planet") { tag = "Planet" };
        planet.AddComponent<GravityAttractor>();
        planet.AddComponent<SphereCollider>().radius = PlanetRadius;

        var player = new GameObject("Player") { tag = "Player" };
        // The player starts half a unit above the surface, 10.5 from the centre.
        player.transform.position = new Vector3(0, PlanetRadius + 0.5f, 0);
        player.AddComponent<FirstPersonController>();
        player.AddComponent<SphereCollider>();
        CollisionDetector detector = player.AddComponent<CollisionDetector>();
        // The effects are templates outside the scene, for Instantiate to copy.
        detector.deathEffect = Engine.Prefab("DeathEffect");
        detector.coinEffect = Engine.Prefab("CoinEffect");
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        // The position is set before parenting, and the parent setter keeps the world position.
        // The camera therefore stays at (0, 12, -3), an offset of (0, 1.5, -3) from the player.
        camera.transform.position = new Vector3(0, 12, -3);
        camera.transform.parent = player.transform;

        // This template stays out of the scene, so its GravityBody never runs. Only copies made by
        // Instantiate fall to the planet.
        GameObject bank = Engine.Prefab("Bank");
        bank.tag = "bank";
        bank.AddComponent<GravityBody>();
        bank.AddComponent<SphereCollider>().radius = 1;
        GameObject coin = Engine.Prefab("Coin");
        coin.tag = "Coin";
        coin.AddComponent<GravityBody>();
        coin.AddComponent<SphereCollider>();
        // mCoin points at the template itself. Clone remaps such fields, so each copy's mCoin
        // points at that copy.
        coin.AddComponent<coinController>().mCoin = coin;

        GameController game = new GameObject("GameController").AddComponent<GameController>();
        game.mPlayer = player;
        game.mEnemy = bank;
        game.mCoin = coin;
        game.mMainLight = new GameObject("Main Light").AddComponent<Light>();
        game.mMainLight.color = new Color(0.9f, 0.9f, 0.9f, 1f);
        game.mGameHodlLight = new GameObject("Hodl Light").AddComponent<Light>();
        game.mGameHodlLight.color = new Color(0.8f, 0.3f, 0.3f, 1f);
        game.mGameHodlLight.intensity = 0;

        Transform inGame = Panel("InGameCanvas").transform;
        game.mInGameCanvas = inGame.gameObject;
        // These texts are what a fresh game shows before the first tap.
        game.mScoreText = Label("Score", "1 $", inGame);
        game.mHighScoreText = Label("HighScore", "0 $", inGame);
        game.mPowerUpButton = Label("PowerUpButton", "Power-up", inGame).gameObject;
        game.mPowerUpText = Label("PowerUps", "0 x", inGame);
        game.mNoPowerUpEffect = Panel("NoPowerUpEffect", inGame);
        game.mPowerUpEffect = Panel("PowerUpEffect", inGame, false);
        game.mHodlLayout = Panel("HodlLayout", inGame, false);
        Label("HodlText", "HODL!", game.mHodlLayout.transform);
        game.mTapToPlay = Panel("TapToPlay");
        game.mTapToPlayText = Label("TapToPlayText", "Tap to play", game.mTapToPlay.transform).gameObject;
        game.mTutorialButton = Label("TutorialButton", "Tutorial").gameObject;
        game.mAchievementsButton = Label("AchievementsButton", "Achievements").gameObject;
        game.mTutorial = Panel("Tutorial", null, false);
        Label("TutorialText", "Tilt the phone to steer, dodge the banks, collect coins for power-ups.", game.mTutorial.transform);
        game.mGameOverCanvas = Panel("GameOverCanvas", null, false);
        // An empty text is not printed by Show until the game fills it.
        game.mGameOverScoreText = Label("GameOverScore", "", game.mGameOverCanvas.transform);
        game.mAchievement = Panel("Achievement", null, false);
        game.mAchievementDescriptionText = Label("AchievementText", "", game.mAchievement.transform);
        game.mAchievementImage = Image("AchievementImage", game.mAchievement.transform);

        game.mAchievementsTable = Panel("AchievementsTable", null, false);
        Transform table = game.mAchievementsTable.transform;
        // The table is hidden, so this page's Awake and OnEnable wait until the table is first
        // shown.
        AchievementPage page = game.mAchievementsTable.AddComponent<AchievementPage>();
        page.mMoneyImage = Image("MoneyImage", table);
        page.mMoneyReachText = Label("MoneyReach", "", table);
        page.mMoneyRewardText = Label("MoneyReward", "", table);
        page.mMoneyNextText = Label("MoneyNext", "", table);
        page.mHighScoreText = Label("TableHighScore", "", table);
        page.mBanksImage = Image("BanksImage", table);
        page.mBanksReachText = Label("BanksReach", "", table);
        page.mBanksRewardText = Label("BanksReward", "", table);
        page.mBanksNextText = Label("BanksNext", "", table);
        page.mBanksText = Label("TableBanks", "", table);

        // Awake runs inside AddComponent, so AdManager.Instance is set before the first frame.
        new GameObject("AdManager").AddComponent<AdManager>();
    }
}
