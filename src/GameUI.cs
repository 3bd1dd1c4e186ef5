/*
 * Runs one race scene from countdown to result. Start reads the chosen level and vehicle from
 * PlayerPrefs, activates their objects and freezes the level's animators. Update then runs the
 * countdown, the race clock and the loading bar, and StartingGameTimer hands control to the car
 * when the countdown ends. OnLevelComplete or OnLevelFailed shows a result panel; the win path
 * also writes stars, prize and unlock progress, and both stop time. The button handlers share the
 * gameRest flag, so only the first restart, menu or next-level press starts a scene load, which
 * LoadLevelGame, LoadLevelAsync and Update finish together.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to this scene's instance, so code can reach the race state without holding a
    /// reference.
    /// </summary>
    public static GameUI manage;

    public Panels panels;
    public Sounds sounds;

    /// <summary>
    /// penaltyTime lowers every star threshold in OnLevelComplete; a playerBestTime of 0 counts as
    /// no stored record.
    /// </summary>
    [HideInInspector]
    public float penaltyTime, playerCurrentTime, playerBestTime;

    /// <summary>
    /// gameRest makes every button handler return once a scene load has begun, so a second tap
    /// cannot start another load.
    /// </summary>
    [HideInInspector]
    public bool gameStarted, gamePaused, gameRest, gameFinished;

    [HideInInspector]
    public int racePrize, totalPrize;

    /// <summary>
    /// Update clamps a copy to 0..100 for the bar and text and leaves the stored value unclamped.
    /// </summary>
    [HideInInspector]
    public float powerAmount = 100;

    // Private
    private int currentScene;
    /// <summary>
    /// Read in Start from CurrentLevelNumber; it picks the level child, the vehicle height group,
    /// the best-time and star keys, and the prize scale.
    /// </summary>
    private int currentLevelNumber;
    private float startTimer = 1, menuLoadTime;
    private int startCont = 3;
    /// <summary>
    /// Stays null until LoadLevelAsync starts a load; once set, Update drives the loading bar and
    /// releases scene activation.
    /// </summary>
    private AsyncOperation sceneLoadingOperation;
    /// <summary>
    /// Animators of the active level, gathered and switched off in Start and switched back on only
    /// when the countdown hands over the car.
    /// </summary>
    private Animator[] levelAnims;

    void Awake()
    {
        manage = this;
        Time.timeScale = 1;
        // A stored 0 means sound on: AudioActive 0 gives volume 1 and MusicActive 0 leaves the
        // music unmuted, and missing keys read as 0.
        AudioListener.volume = PlayerPrefs.GetInt("AudioActive") == 0 ? 1 : 0;
        sounds.music.mute = PlayerPrefs.GetInt("MusicActive") == 0 ? false : true;
        // The drag zone for camera distance starts at 25% of the width and 40% of the height and
        // spans 60% each way; on 1920×1080 that is x 480–1632 and y 432–1080, measured from the
        // bottom left like Input.mousePosition.
        rect = new Rect(Screen.width * 0.25f, Screen.height * 0.4f, Screen.width * 0.6f, Screen.height * 0.6f);
    }

    void Start()
    {
        AudioListener.pause = false;

        // Default target for a reload; MainMenu and NextLevel overwrite it with build index 1.
        currentScene = SceneManager.GetActiveScene().buildIndex;
        currentLevelNumber = PlayerPrefs.GetInt("CurrentLevelNumber", 1);
        panels.gamePlay.currentLevel.text = "Lvl: " + currentLevelNumber;

        // Returns 0 when this level has no record, which OnLevelComplete treats as no best time.
        playerBestTime = PlayerPrefs.GetFloat("BestTime" + currentLevelNumber);
        playerCurrentTime = 0;

        // Enable current level
        if (currentLevelNumber == 16 || currentLevelNumber == 17 || currentLevelNumber == 18 || currentLevelNumber == 19 || currentLevelNumber == 20)
        {
            // Levels 16 to 25 move the vehicle root to a group-specific local y before the car is
            // shown; every other level keeps its scene position.
            panels.vehicleManager.root.localPosition = new Vector3(panels.vehicleManager.root.localPosition.x, -48.5f, panels.vehicleManager.root.localPosition.z);
        }
        else if (currentLevelNumber == 21 || currentLevelNumber == 23 || currentLevelNumber == 24)
        {
            panels.vehicleManager.root.localPosition = new Vector3(panels.vehicleManager.root.localPosition.x, -50.4f, panels.vehicleManager.root.localPosition.z);
        }
        else if (currentLevelNumber == 22 || currentLevelNumber == 25)
        {
            panels.vehicleManager.root.localPosition = new Vector3(panels.vehicleManager.root.localPosition.x, -53.51f, panels.vehicleManager.root.localPosition.z);
        }

        // The child index equals the level number, so level 1 activates the second child of the
        // level root.
        panels.levelManager.root.GetChild(currentLevelNumber).gameObject.SetActive(true);
        // The vehicle child index is the stored CurrentVehicle, 0 by default, and the camera gets
        // that same child when a camera exists.
        panels.vehicleManager.root.GetChild(PlayerPrefs.GetInt("CurrentVehicle", 0)).gameObject.SetActive(true);
        if (FindObjectOfType<RCC_Camera>())
        {
            FindObjectOfType<RCC_Camera>().SetPlayerCar(panels.vehicleManager.root.GetChild(PlayerPrefs.GetInt("CurrentVehicle", 0)).gameObject);
        }

        // get level animations and disable them
        levelAnims = panels.levelManager.root.GetChild(currentLevelNumber).GetComponentsInChildren<Animator>();
        foreach (var anim in levelAnims)
        {
            // They stay off through the countdown so moving level parts wait for the start.
            anim.enabled = false;
        }

        // Maps the stored mode name to a ChangeController index; an unknown name calls nothing and
        // leaves RCC_Settings as it was.
        string mode = PlayerPrefs.GetString("ControlMode", "Steering");
        switch (mode)
        {
            case "Steering":
                ChangeController(0);
                break;
            case "Buttons":
                ChangeController(1);
                break;
            case "Accel":
                ChangeController(2);
                break;
        }

        AdsManager.Instance.HideBanner();
    }

    #region Timers

    void Update()
    {

        // Runs every frame, also while paused, but with timeScale 0 its MoveTowards step is zero,
        // so the countdown holds.
        StartingGameTimer();

        // Update loading bar.
        if (sceneLoadingOperation != null)
        {

            // The bar heads for progress plus 0.2 at half a unit per second, so a load held at 0.9
            // gives a target of 1.1 and the bar passes 0.9 at least 1.8 seconds after starting
            // empty.
            panels.gameStart.loadingBar.fillAmount = Mathf.MoveTowards(panels.gameStart.loadingBar.fillAmount, sceneLoadingOperation.progress + .2f, Time.deltaTime * .5f);

            // Activation is released once the bar passes 0.9, where progress stalls while it is held
            // back, so the scene switches when the bar is nearly full.
            if (panels.gameStart.loadingBar.fillAmount > .9f)
            {
                sceneLoadingOperation.allowSceneActivation = true;
            }

        }

        // If game still going...
        if (!gameFinished && !gamePaused && gameStarted)
        {

            // The clock advances only after GO and stops on pause or finish, so countdown seconds
            // are not counted.
            playerCurrentTime += Time.deltaTime;
            panels.gamePlay.currentTime.text = FormatSeconds(playerCurrentTime);
            panels.gamePlay.powerBar.fillAmount = Mathf.Clamp(powerAmount, 0, 100) / 100;
            panels.gamePlay.powerText.text = Mathf.Clamp(powerAmount, 0, 100).ToString("F0") + " / 100";

        }

        // Holding the right mouse button inside rect turns vertical mouse movement into camera
        // distance; velocityY keeps the running sum and SetDistance clamps only the value it
        // applies.
        if (Input.GetMouseButton(1))
        {
            if (rect.Contains(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0)))
            {
                velocityY += ySpeed * Input.GetAxis("Mouse Y") * 0.02f;
                SetDistance(velocityY);
            }
        }

    }

    #endregion

    #region Game event Callbacks

    /// <summary>
    /// Ranks the run, pays the prize, records progress, and then freezes the scene behind the
    /// finish panel.
    /// </summary>
    public void OnLevelComplete()
    {

        gameFinished = true;

        // Set finish screen text
        panels.gameFinish.yourTime.text = "YOUR TIME: <color=white>" + FormatSeconds(playerCurrentTime) + "</color>";

        // A stored best of 0 means none, so the first finish always writes its time.
        if ((playerCurrentTime < playerBestTime) || playerBestTime == 0)
        {
            PlayerPrefs.SetFloat("BestTime" + currentLevelNumber, playerCurrentTime);
            panels.gameFinish.bestTime.text = "BEST TIME: <color=white>" + FormatSeconds(playerCurrentTime) + "</color>";
        }
        else
        {
            panels.gameFinish.bestTime.text = "BEST TIME: <color=white>" + FormatSeconds(playerBestTime) + "</color>";
        }

        // Stars
        if (powerAmount >= panels.gameFinish.stars.Star3Time - penaltyTime)
        {
            // Stars compare the remaining powerAmount, not the time, with thresholds lowered by
            // penaltyTime, and stored stars only rise. The prize scales with level / 5, so level 7
            // with three stars earns 1.4 × 3000 = 4200.
            panels.gameFinish.stars.Star1.color = Color.white;
            panels.gameFinish.stars.Star2.color = Color.white;
            panels.gameFinish.stars.Star3.color = Color.white;
            racePrize = (int)((currentLevelNumber / 5f) * 3000);
            if (PlayerPrefs.GetInt("LevelStar" + currentLevelNumber, 0) < 3)
            {
                PlayerPrefs.SetInt("LevelStar" + currentLevelNumber, 3);
            }
        }
        else if (powerAmount >= panels.gameFinish.stars.Star2Time - penaltyTime)
        {
            panels.gameFinish.stars.Star1.color = Color.white;
            panels.gameFinish.stars.Star2.color = Color.white;
            racePrize = (int)((currentLevelNumber / 5f) * 2000);
            if (PlayerPrefs.GetInt("LevelStar" + currentLevelNumber, 0) < 2)
            {
                PlayerPrefs.SetInt("LevelStar" + currentLevelNumber, 2);
            }

        }
        else if (powerAmount >= panels.gameFinish.stars.Star1Time - penaltyTime)
        {
            panels.gameFinish.stars.Star1.color = Color.white;
            racePrize = (int)((currentLevelNumber / 5f) * 1500);
            if (PlayerPrefs.GetInt("LevelStar" + currentLevelNumber, 0) < 1)
            {
                PlayerPrefs.SetInt("LevelStar" + currentLevelNumber, 1);
            }

        }
        else
        {
            // No star leaves the stars stored earlier for this level as they are.
            racePrize = (int)((currentLevelNumber / 5f) * 1000);
        }

        // The penalty uses only the seconds within the current minute: 95.5 s gives 9550 % 6000 =
        // 3550, which is 35 seconds and costs (35 − 30) × 5 = 25; 75.25 s gives 15 and costs
        // nothing.
        int tempPlayerCurrentTime = (int)(playerCurrentTime * 100);

        int prizeLose = (tempPlayerCurrentTime % 6000) / 100;
        if (prizeLose > 30)
        {
            racePrize -= ((prizeLose - 30) * 5);
        }
        totalPrize = racePrize;
        panels.gameFinish.totalPrize.text = totalPrize.ToString();

        // Only the finish panel stays visible.
        panels.gamePlay.root.gameObject.SetActive(false);
        panels.gamePuased.root.gameObject.SetActive(false);
        panels.gameFailed.root.gameObject.SetActive(false);
        panels.gameFinish.root.gameObject.SetActive(true);


        // Cash is added to the stored total, so each call pays again.
        PlayerPrefs.SetInt("GameCash", PlayerPrefs.GetInt("GameCash") + totalPrize);

        // Raises the unlock mark to this level number and never lowers it.
        if (PlayerPrefs.GetInt("CurrentLevelUnlocked") <= currentLevelNumber)
        {
            PlayerPrefs.SetInt("CurrentLevelUnlocked", currentLevelNumber);
        }

        AdsManager.Instance.ShowBanner();
        AdsManager.Instance.ShowUnityAd();

        // Paused audio and timeScale 0 freeze the race under the panel; the load buttons set
        // timeScale back to 1 before their delays.
        AudioListener.pause = true;
        Time.timeScale = 0;

    }

    /// <summary>
    /// Shows the failure panel and freezes time like OnLevelComplete, without touching stars, cash
    /// or unlocks.
    /// </summary>
    public void OnLevelFailed()
    {

        gameFinished = true;

        panels.gamePlay.root.gameObject.SetActive(false);
        panels.gamePuased.root.gameObject.SetActive(false);
        panels.gameFinish.root.gameObject.SetActive(false);
        panels.gameFailed.root.gameObject.SetActive(true);

        AdsManager.Instance.ShowBanner();
        AdsManager.Instance.ShowAdmobAd();


        AudioListener.pause = true;
        Time.timeScale = 0;

    }

    #endregion

    #region Buttons Fucntions

    /// <summary>
    /// Pause the game
    /// </summary>
    public void PauseGame()
    {
        // Ignored once a scene load is under way.
        if (gameRest)
        {
            return;
        }

        gamePaused = true;

        AudioListener.pause = true;

        // Hiding both the start and gameplay panels lets ResumeGame restore whichever one the
        // countdown state calls for.
        panels.gamePuased.root.gameObject.SetActive(true);
        panels.gameStart.root.SetActive(false);
        panels.gamePlay.root.SetActive(false);

        AdsManager.Instance.ShowBanner();
        AdsManager.Instance.ShowAdmobAd();



        // timeScale 0 also stops the countdown and the clock, since both step with Time.deltaTime.
        Time.timeScale = 0;

    }

    /// <summary>
    /// Resume the game
    /// </summary>
    public void ResumeGame()
    {

        if (gameRest)
        {
            return;
        }

        gamePaused = false;
        AudioListener.pause = false;
        // Volume is read again from AudioActive rather than restored from its value before the
        // pause.
        AudioListener.volume = PlayerPrefs.GetInt("AudioActive") == 0 ? 1 : 0;
        panels.gamePuased.root.gameObject.SetActive(false);
        // Until StartingGameTimer has handed over the car (startCont -2), the countdown's start
        // panel comes back, so that its start block still runs.
        panels.gameStart.root.SetActive(startCont > -2);
        panels.gamePlay.root.SetActive(startCont == -2);

        AdsManager.Instance.HideBanner();


        Time.timeScale = 1;

    }

    /// <summary>
    /// Restart the game
    /// </summary>
    public void RestartGame()
    {

        if (gameRest)
        {
            return;
        }

        // timeScale returns to 1 first because WaitForSeconds in LoadLevelGame counts scaled time
        // and would never finish at 0.
        Time.timeScale = 1;
        panels.gameStart.FadeBackGround.SetBool("FadeOut", true);
        // FadeOut is set, then 1.5 s pass before the loading panel shows.
        StartCoroutine(LoadLevelGame(1.5f));
        currentScene = SceneManager.GetActiveScene().buildIndex;
        // Set last, so any further button press returns at once.
        gameRest = true;
    }

    /// <summary>
    /// main menu
    /// </summary>
    public void MainMenu()
    {
        if (gameRest)
        {
            return;
        }

        Time.timeScale = 1;
        panels.gameStart.FadeBackGround.SetBool("FadeOut", true);
        // CurrentPanel 0 is stored before build index 1 is loaded.
        currentScene = 1;
        PlayerPrefs.SetInt("CurrentPanel", 0);
        StartCoroutine(LoadLevelGame(1.5f));
        gameRest = true;
    }

    /// <summary>
    /// Start next level
    /// </summary>
    public void NextLevel()
    {
        if (gameRest)
        {
            return;
        }

        Time.timeScale = 1;
        panels.gameStart.FadeBackGround.SetBool("FadeOut", true);
        // Same load as MainMenu but storing CurrentPanel 2; the level number itself is not changed
        // here.
        currentScene = 1;
        PlayerPrefs.SetInt("CurrentPanel", 2);
        StartCoroutine(LoadLevelGame(1.5f));
        gameRest = true;
    }

    /// <summary>
    /// When current level is failed
    /// </summary>
    public void SkipLevel()
    {
        if (gameRest)
        {
            return;
        }

        // Only opens the skip panel; the unlock is done in OnRewardSuccess.
        panels.gameFailed.skipPanel.SetActive(true);
    }
    #endregion

    #region Enumerators

    IEnumerator LoadLevelGame(float waitTime)
    {

        // A scaled wait, hence the timeScale reset in the callers.
        yield return new WaitForSeconds(waitTime);
        panels.gameStart.loading.SetActive(true);
        StartCoroutine(LoadLevelAsync());

    }

    IEnumerator LoadLevelAsync()
    {

        yield return new WaitForSeconds(.4f);
        // Activation is held back so the scene switches only when Update sees the bar pass 0.9.
        sceneLoadingOperation = SceneManager.LoadSceneAsync(currentScene);
        sceneLoadingOperation.allowSceneActivation = false;

        // With activation held, progress stops at 0.9 and isDone stays false, so this loop runs
        // until Update releases activation and the load completes.
        while (!sceneLoadingOperation.isDone || sceneLoadingOperation.progress < .9f)
        {

            menuLoadTime += Time.deltaTime;
            yield return null;

        }

    }

    /// <summary>
    /// Shown for 5.5 s on levels 3 and below, started when the car gets control.
    /// </summary>
    IEnumerator ShowHelp()
    {
        panels.gamePlay.help.SetActive(true);
        yield return new WaitForSeconds(5.5f);
        panels.gamePlay.help.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Each second of countdown runs startTimer from 1 to 0; startCont counts 3, 2, 1, then 0 sets
    /// gameStarted and shows the GO text, and the start block a second later takes it to -2.
    /// </summary>
    void StartingGameTimer()
    {

        // Runs once, about a second after GO, when the start panel is still active and startTimer
        // has run down again; hiding that panel keeps this branch from repeating.
        if (gameStarted && startTimer == 0 && panels.gameStart.root.gameObject.activeInHierarchy)
        {

            panels.gameStart.root.gameObject.SetActive(false);
            panels.gamePlay.root.gameObject.SetActive(true);
            startCont--;

            if (currentLevelNumber <= 3)
            {
                StartCoroutine(ShowHelp());
            }

            // canControl stays off until here, and KillOrStartEngine is called at the same moment.
            var RCCV3 = FindObjectOfType<RCC_CarControllerV3>();
            if (RCCV3 != null)
            {
                RCCV3.canControl = true;
                RCCV3.KillOrStartEngine();
            }

            // enable level animations
            foreach (var anim in levelAnims)
            {
                anim.enabled = true;
            }

        }
        else
        {

            // After GO, startTimer stays at 0 with gameStarted set, so only the font shrink below
            // keeps running.
            startTimer = Mathf.MoveTowards(startTimer, 0, Time.deltaTime);

            if (startTimer == 0 && !gameStarted)
            {

                startTimer = 1;

                // Each new digit starts at size 200 and shrinks toward 1 in the frames that
                // follow.
                panels.gameStart.startTimeUI.fontSize = 200;

                if (startCont < 0)
                {
                    panels.gameStart.startTimeUI.text = string.Empty;
                }
                else if (startCont == 0)
                {
                    gameStarted = true;
                    panels.gameStart.startTimeUI.GetComponent<AudioSource>().clip = sounds.countStart;
                    panels.gameStart.startTimeUI.GetComponent<AudioSource>().Play();
                    // A custom format with no digit placeholders, so 0 prints as the text GO.
                    panels.gameStart.startTimeUI.text = startCont.ToString("GO");
                }
                else if (startCont > 0)
                {
                    panels.gameStart.startTimeUI.GetComponent<AudioSource>().clip = sounds.countDown;
                    panels.gameStart.startTimeUI.GetComponent<AudioSource>().Play();
                    panels.gameStart.startTimeUI.text = startCont.ToString("F0");
                }

                // After GO this leaves startCont at -1; the hand-over branch takes it to -2.
                startCont--;

            }
            else
            {
                panels.gameStart.startTimeUI.fontSize = (int)Mathf.Lerp(panels.gameStart.startTimeUI.fontSize, 1, Time.deltaTime * 2);
            }

        }

    }

    string FormatSeconds(float elapsed)
    {

        // Splits hundredths of a second into minutes, seconds and hundredths. 75.25 s gives
        // 7525 → 01:15.25.
        int totalHundredths = (int)(elapsed * 100.0f);
        int minutes = totalHundredths / 6000;
        int seconds = (totalHundredths % 6000) / 100;
        int hundredths = (totalHundredths % 100);
        return string.Format("{0:00}:{1:00}.{2:00}", minutes, seconds, hundredths);

    }

    #region Control Modes

    /// <summary>
    /// Index 0 sets steering-wheel steering, 1 sets neither accelerometer nor wheel, and 2 sets
    /// accelerometer steering; any other value changes nothing.
    /// </summary>
    public void ChangeController(int index)
    {

        switch (index)
        {

            case 0:
                RCC_Settings.Instance.useAccelerometerForSteering = false;
                RCC_Settings.Instance.useSteeringWheelForSteering = true;
                break;

            case 1:
                RCC_Settings.Instance.useAccelerometerForSteering = false;
                RCC_Settings.Instance.useSteeringWheelForSteering = false;
                break;

            case 2:
                RCC_Settings.Instance.useAccelerometerForSteering = true;
                RCC_Settings.Instance.useSteeringWheelForSteering = false;
                break;

        }

    }

    public float xSpeed = 50.0f;
    public float ySpeed = 50.0f;

    public float yMinLimit = -80f;
    public float yMaxLimit = 80f;
    public float hightMin = 5.0f;
    public float hightMax = 30.0f;
    private float velocityY = 0.0f;
    public Rect rect;

    /// <summary>
    /// The camera is looked up on each call, and nothing happens without one.
    /// </summary>
    public void SetDistance(float value)
    {
        if (FindObjectOfType<RCC_Camera>())
        {
            // Clamped to hightMin..hightMax, 5 to 30 by default.
            FindObjectOfType<RCC_Camera>().distance = Mathf.Clamp(value, hightMin, hightMax);
        }
    }

    /// <summary>
    /// Copies the slider value to the camera height without clamping.
    /// </summary>
    public void SetHight(Slider slider)
    {
        if (FindObjectOfType<RCC_Camera>())
        {
            FindObjectOfType<RCC_Camera>().height = slider.value;
        }
    }
    #endregion

    /// <summary>
    /// Groups the scene references per panel so the Inspector shows them as nested sections.
    /// </summary>
    [System.Serializable]
    public class Panels
    {
        public GameStart gameStart;
        public GamePlay gamePlay;
        public GamePuased gamePuased;
        public GameFailed gameFailed;
        public GameFinish gameFinish;
        public LevelManager levelManager;
        public VehicleManager vehicleManager;

        [System.Serializable]
        public class GameStart
        {
            public GameObject root;
            public Text startTimeUI;
            public GameObject loading;
            public Image loadingBar;
            public Animator FadeBackGround;
        }

        [System.Serializable]
        public class GamePlay
        {
            public GameObject root;
            public GameObject help;
            public Image powerBar;
            public Text currentTime;
            public Text currentLevel;
            public Text powerText;
        }

        [System.Serializable]
        public class GamePuased
        {
            public GameObject root;
        }

        [System.Serializable]
        public class GameFailed
        {
            public GameObject root;
            public GameObject skipPanel;
            public GameObject MessageBox;
        }

        [System.Serializable]
        public class GameFinish
        {
            public GameObject root;
            public Text yourTime, bestTime, totalPrize;
            public StarClass stars;
        }

        [System.Serializable]
        public class StarClass
        {
            /// <summary>
            /// Compared with powerAmount in OnLevelComplete, not with the race time.
            /// </summary>
            public float Star1Time, Star2Time, Star3Time;
            public Image Star1, Star2, Star3;
        }
    }

    [System.Serializable]
    public class LevelManager
    {
        public Transform root;
    }

    [System.Serializable]
    public class VehicleManager
    {
        public Transform root;
    }

    [System.Serializable]
    public class Sounds
    {
        public AudioSource music;
        public AudioClip countDown, countStart;
    }
    /// <summary>
    /// Shows a loading message, then plays a rewarded video with three result callbacks, or goes
    /// straight to the failure message when none is ready.
    /// </summary>
    public void WatchVideo()
    {
        panels.gameFailed.MessageBox.SetActive(true);
        MessageBox.Instance.SetTitle("Loading Ad");
        MessageBox.Instance.SetMessage("Loading Ad Please Wait");
        MessageBox.Instance.SetActiveLoading(true);
        if (AdsManager.Instance.IsRewardedRady())
        {
            AdsManager.Instance.ShowAdRewardedVideo(OnRewardSuccess, OnRewardFailed, OnRewardSkiped);
        }
        else
        {
            OnRewardFailed();
        }
    }

    public void OnRewardSuccess()
    {
        panels.gameFailed.MessageBox.SetActive(true);
        MessageBox.Instance.SetTitle("Congratulations!");
        MessageBox.Instance.SetMessage("You have unlocked the next level.");
        MessageBox.Instance.SetActiveLoading(false);
        // Success hides the message button, while failure and skip show it.
        MessageBox.Instance.SetActiveButton(false);
        // Same unlock rule as OnLevelComplete: the mark rises to this level number and never
        // falls.
        if (PlayerPrefs.GetInt("CurrentLevelUnlocked") <= currentLevelNumber)
        {
            PlayerPrefs.SetInt("CurrentLevelUnlocked", currentLevelNumber);
        }

    }

    public void OnRewardFailed()
    {
        panels.gameFailed.MessageBox.SetActive(true);
        MessageBox.Instance.SetTitle("Sorry!");
        MessageBox.Instance.SetMessage("Failed to load video. Please try again later");
        MessageBox.Instance.SetActiveLoading(false);
        MessageBox.Instance.SetActiveButton(true);
    }

    public void OnRewardSkiped()
    {
        panels.gameFailed.MessageBox.SetActive(true);
        MessageBox.Instance.SetTitle("Sorry!");
        MessageBox.Instance.SetMessage("You didn't watched the complete video");
        MessageBox.Instance.SetActiveLoading(false);
        MessageBox.Instance.SetActiveButton(true);
    }
}
