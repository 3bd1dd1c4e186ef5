/*
 * Runs the garage menu scene. It switches menu panels, shows one vehicle at a time from
 * vehicleSetting, sells vehicles and body kits for cash, and marks levels as locked or unlocked
 * with their stars. Progress lives in PlayerPrefs keys such as GameCash, CurrentVehicle,
 * BoughtVehicleN, BoughtBodyKitN, CurrentLevelUnlocked and LevelStarN. Awake reads these keys into
 * the serialized settings, and the buy, kit and reward methods write them back.
 * currentVehicleNumber is the shared index that the browse and buy methods and Update act on.
 * StartGame starts coroutines that set sceneLoadingOperation, which Update polls to fill the
 * loading bar.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened menu.
    /// </summary>
    public static MainMenu Instance;

#pragma warning disable 0414
    /// <summary>
    /// In Update this multiplies the clamped touch drag, and 0.02 of it is the idle orbit rate.
    /// </summary>
    public float cameraRotateSpeed = 5f;//Speed of the camera

    /// <summary>
    /// One-based. Awake sets it to CurrentLevelUnlocked + 1 and passes it minus one to
    /// currentLevel.
    /// </summary>
    public int currentLevelNumber = 1;
    /// <summary>
    /// In-memory balance, loaded from GameCash in Awake, saved back after each purchase or reward,
    /// and shown by Update every frame.
    /// </summary>
    private int gameCash
    {
        set;
        get;
    }

    /// <summary>
    /// Total of all LevelStarN values, computed by LoadGameStars.
    /// </summary>
    private int gameStars
    {
        set;
        get;
    }

    public Animator FadeBackGround;

    public AudioSource menuMusic;

    public Transform vehicleRoot;//Assiging the vehicle which is in menu

    public MenuPanels menuPanels; //Assingning the various panels
    public MenuGUI menuGUI;

    public VehicleSetting[] vehicleSetting;

    public Transform levelRoot;
    public LevelSetting[] levelSetting;

    /// <summary>
    /// Read by OnClickBackButton to pick the panel to step back to, and by Update to stop touch
    /// orbiting on the level screen.
    /// </summary>
    Panels activePanel;
    Panels lastActivePanel;

	bool vertical;
	bool horizontal;
	Vector2 startPos;
	Vector2 touchDeltaPosition;
	/// <summary>
	/// x is the angle in degrees that Update applies around vehicleRoot each frame, eased toward a
	/// touch or idle target.
	/// </summary>
	float x,y;
    #region Customize Vehicle

    VehicleSetting currentVehicle;
	/// <summary>
	/// Index into vehicleSetting. It wraps through Mathf.Repeat when browsing, and Update saves it
	/// to CurrentVehicle only while the shown vehicle is bought.
	/// </summary>
	public int currentVehicleNumber;
    Color mainColor;
    bool randomColorActive;
    #endregion

    /// <summary>
    /// Set once StartGame has run, so repeated presses don't start a second load.
    /// </summary>
    bool startingGame;
    public void ActiveCurrentColor(Image activeImage)
    {
        mainColor = activeImage.color;
    }

    /// <summary>
    /// Picking a fixed wheel or smoke colour turns random colour mode off and shows the passed
    /// image.
    /// </summary>
    public void ActiveWheelColor(Image activeImage)
    {
        randomColorActive = false;
        activeImage.gameObject.SetActive(true);
    }

    public void ActiveSmokeColor(Image activeImage)
    {
        randomColorActive = false;
        activeImage.gameObject.SetActive(true);
    }

    public void OutCustomizeVehicle()
    {
        randomColorActive = false;
    }

    public void RandomColor()
    {
        randomColorActive = true;
    }

    /// <summary>
    /// Toggles the settings panel directly without changing activePanel, so the back button still
    /// treats the underlying panel as current.
    /// </summary>
    public void SettingActive(bool activePanel)
    {
        menuPanels.Settings.gameObject.SetActive(activePanel);
    }

    public void ClickExitButton()
    {
        Application.Quit();
    }

    /// <summary>
    /// Closes at most one open overlay per press, checked in this fixed order, and only steps
    /// between panels when none is open. For example, with both MessageBox and Settings open, the
    /// first press closes MessageBox and the second closes Settings.
    /// </summary>
    public void OnClickBackButton()
    {
        if(menuPanels.RestPanel.activeInHierarchy)
        {
            menuPanels.RestPanel.SetActive(false);
        }
        else if (menuPanels.MessageBox.activeInHierarchy)
        {
            menuPanels.MessageBox.SetActive(false);
        }
        else if (menuPanels.EnoughMoney.activeInHierarchy)
        {
            menuPanels.EnoughMoney.SetActive(false);
        }
        else if (menuPanels.Settings.activeInHierarchy)
        {
            menuPanels.Settings.SetActive(false);
        }
        else if (menuPanels.RewardedVideo.activeInHierarchy)
        {
            menuPanels.RewardedVideo.SetActive(false);
        }
        else if(menuPanels.dialogBuyConfirm.activeInHierarchy)
        {
            menuPanels.dialogBuyConfirm.SetActive(false);
        }
        else if (menuPanels.dialogBuyBKConfirm.activeInHierarchy)
        {
            menuPanels.dialogBuyBKConfirm.SetActive(false);
        }
        else
        {
            switch (activePanel)
            {
                case Panels.MainMenu:
                    CurrentPanel((int)Panels.ExitGame);
                    break;
                case Panels.SelectVehicle:
                    CurrentPanel((int)Panels.MainMenu);
                    break;
        
                case Panels.SelectLevel:
                    CurrentPanel((int)Panels.SelectVehicle);
                    break;

                // Settings and RewardedVideo, once closed above, step back like the exit panel.
                case Panels.Settings:
                case Panels.RewardedVideo:
                case Panels.ExitGame:
                    CurrentPanel((int)Panels.MainMenu);
                    break;
            }
        }

    }

    /// <summary>
    /// Buttons pass the panel as an int cast to Panels. A value outside 0–5 matches no case, so
    /// only the vehicle resync below runs.
    /// </summary>
    public void CurrentPanel(int current)
    {
        lastActivePanel = activePanel;
        activePanel = (Panels)current;

        // Snaps the shown vehicle back to the saved one whenever they differ. Since Update saves
        // only bought vehicles, a player who browsed to an unbought car sees the last bought car
        // again after any panel change. Unlike NextVehicle, this loop does not touch body kit
        // visibility.
        if (currentVehicleNumber != PlayerPrefs.GetInt("CurrentVehicle"))
        {
            currentVehicleNumber = PlayerPrefs.GetInt("CurrentVehicle");

            foreach (VehicleSetting cars in vehicleSetting)
            {
                if (cars == vehicleSetting[currentVehicleNumber])
                {
                    cars.vehicle.SetActive(true);
                    currentVehicle = cars;
                }
                else
                {
                    cars.vehicle.SetActive(false);
                }
            }
        }

        switch (activePanel)
        {
            // Only the MainMenu case also hides the exit panel. Settings, RewardedVideo and
            // ExitGame only switch their own panel on, so they appear over whatever panel was
            // already showing.
            case Panels.MainMenu:
                menuPanels.MainMenu.SetActive(true);
                menuPanels.SelectVehicle.SetActive(false);
                menuPanels.SelectLevel.SetActive(false);
                menuPanels.Settings.SetActive(false);
                menuPanels.ExitGame.SetActive(false);
                menuGUI.TxtTitle.text = "PARKING";
                AdsManager.Instance.HideBanner();
                break;

            case Panels.SelectVehicle:
                menuPanels.MainMenu.gameObject.SetActive(false);
                menuPanels.SelectVehicle.SetActive(true);
                menuPanels.SelectLevel.SetActive(false);
                menuPanels.Settings.SetActive(false);
                menuGUI.TxtTitle.text = "SELECT YOUR CAR";
                AdsManager.Instance.HideBanner();
                AdsManager.Instance.ShowAdmobAd();
                break;

        
            case Panels.SelectLevel:
                menuPanels.MainMenu.SetActive(false);
                menuPanels.SelectVehicle.SetActive(false);
                menuPanels.Settings.SetActive(false);
                menuPanels.SelectLevel.SetActive(true);
                menuGUI.TxtTitle.text = "SELECT LEVEL";
                AdsManager.Instance.ShowBanner();
                break;

            case Panels.Settings:
                menuPanels.Settings.SetActive(true);
                AdsManager.Instance.ShowAdmobAd();
                break;

            case Panels.RewardedVideo:
                menuPanels.RewardedVideo.SetActive(true);
                break;

            case Panels.ExitGame:
                menuPanels.ExitGame.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Fails into the EnoughMoney panel both when cash is short and when the vehicle is already
    /// bought. A balance that would drop to zero or below is stored as 1: with 20000 cash and a
    /// 20000 price, GameCash is saved as 1.
    /// </summary>
    public void BuyVehicle()
    {
        if (gameCash >= vehicleSetting[currentVehicleNumber].price && !vehicleSetting[currentVehicleNumber].Bought) //If character is locked so unlock it
        {
            PlayerPrefs.SetInt("BoughtVehicle" + currentVehicleNumber.ToString(), 1);
            gameCash -= vehicleSetting[currentVehicleNumber].price; //Deduct the money when character is unlocked
            if (gameCash <= 0)
                gameCash = 1;

            PlayerPrefs.SetInt("GameCash", gameCash);
            vehicleSetting[currentVehicleNumber].Bought = true;
        }
        else
        {
            menuPanels.EnoughMoney.SetActive(true);
        }
    }

    /// <summary>
    /// Same rules as BuyVehicle, for the current vehicle's kit. BoughtBodyKitN is 1 for bought and
    /// 2 for bought and installed.
    /// </summary>
    public void BuyBodyKit()
    {
        if (gameCash >= vehicleSetting[currentVehicleNumber].bodyKit.price && !vehicleSetting[currentVehicleNumber].bodyKit.Bought) //If character is locked so unlock it
        {
            PlayerPrefs.SetInt("BoughtBodyKit" + currentVehicleNumber.ToString(), 1);
            gameCash -= vehicleSetting[currentVehicleNumber].bodyKit.price; //Deduct the money when character is unlocked
            if (gameCash <= 0)
                gameCash = 1;

            PlayerPrefs.SetInt("GameCash", gameCash);
            vehicleSetting[currentVehicleNumber].bodyKit.Bought = true;
        }
        else
        {
            menuPanels.EnoughMoney.SetActive(true);
        }
    }

    /// <summary>
    /// Needs the kit bought and not yet installed. It stores state 2, shows the kit, and hides the
    /// optional Cabin object it replaces.
    /// </summary>
    public void InstallBodyKit()
    {
        if (vehicleSetting[currentVehicleNumber].bodyKit.Bought & !vehicleSetting[currentVehicleNumber].bodyKit.Installed)
        {
            PlayerPrefs.SetInt("BoughtBodyKit" + currentVehicleNumber.ToString(), 2);
            vehicleSetting[currentVehicleNumber].bodyKit.Installed = true;
            vehicleSetting[currentVehicleNumber].bodyKit.kit.SetActive(true);
            if (vehicleSetting[currentVehicleNumber].bodyKit.Cabin != null)
            {
                vehicleSetting[currentVehicleNumber].bodyKit.Cabin.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The reverse of InstallBodyKit. It stores state 1, hides the kit, and shows the Cabin again
    /// if one is assigned.
    /// </summary>
    public void RemoveBodyKit()
    {
        if (vehicleSetting[currentVehicleNumber].bodyKit.Bought & vehicleSetting[currentVehicleNumber].bodyKit.Installed)
        {
            PlayerPrefs.SetInt("BoughtBodyKit" + currentVehicleNumber.ToString(), 1);
            vehicleSetting[currentVehicleNumber].bodyKit.Installed = false;
            vehicleSetting[currentVehicleNumber].bodyKit.kit.SetActive(false);
            if (vehicleSetting[currentVehicleNumber].bodyKit.Cabin != null)
            {
                vehicleSetting[currentVehicleNumber].bodyKit.Cabin.SetActive(true);
            }
        }
    }

    public void NextVehicle()
    {
        currentVehicleNumber++;
        // Mathf.Repeat wraps the index back into range. With 4 vehicles, index 3 becomes 4 and
        // then 0.
        currentVehicleNumber = (int)Mathf.Repeat(currentVehicleNumber, vehicleSetting.Length);

        // Shows only the selected vehicle. A bought kit is shown exactly when it is installed,
        // with the Cabin as its opposite, and an unbought kit is hidden with the Cabin shown.
        foreach (VehicleSetting cars in vehicleSetting)
        {
            if (cars == vehicleSetting[currentVehicleNumber])
            {
                cars.vehicle.SetActive(true);
                currentVehicle = cars;

                if (cars.bodyKit.Bought == true)
                {
                    cars.bodyKit.kit.SetActive(cars.bodyKit.Installed);
                    if (cars.bodyKit.Cabin != null)
                    {
                        cars.bodyKit.Cabin.SetActive(!cars.bodyKit.Installed);
                    }
                }
                else
                {
                    cars.bodyKit.kit.SetActive(false);
                    if (cars.bodyKit.Cabin != null)
                    {
                        cars.bodyKit.Cabin.SetActive(true);
                    }
                }
               
            }
            else
            {
                cars.vehicle.SetActive(false);
            }
        }
    }

    public void PreviousVehicle()
    {
        currentVehicleNumber--;
        // Unlike the % operator, Mathf.Repeat also wraps negatives: with 4 vehicles, index 0
        // becomes -1 and then 3.
        currentVehicleNumber = (int)Mathf.Repeat(currentVehicleNumber, vehicleSetting.Length);

        foreach (VehicleSetting cars in vehicleSetting)
        {
            if (cars == vehicleSetting[currentVehicleNumber])
            {
                cars.vehicle.SetActive(true);
                currentVehicle = cars;

                if (cars.bodyKit.Bought == true)
                {
                    cars.bodyKit.kit.SetActive(cars.bodyKit.Installed);
                    if (cars.bodyKit.Cabin != null)
                    {
                        cars.bodyKit.Cabin.SetActive(!cars.bodyKit.Installed);
                    }
                }
                else
                {
                    cars.bodyKit.kit.SetActive(false);
                    if (cars.bodyKit.Cabin != null)
                    {
                        cars.bodyKit.Cabin.SetActive(true);
                    }
                }

            }
            else
            {
                cars.vehicle.SetActive(false);
            }
        }
    }


    public void StartGame() //Call this method when player press start button
    {
        if (startingGame)
        {
            return;
        }
        // Sets the animator's FadeOut flag, then waits 1.5 seconds of scaled time before the
        // loading bar appears.
        FadeBackGround.SetBool("FadeOut", true);
        StartCoroutine(LoadLevelGame(1.5f)); //Start the loadling sequence
        startingGame = true;
    }

    private IEnumerator LoadLevelGame(float waitTime) //Display the loading bar
    {
        yield return new WaitForSeconds(waitTime);
        // Shows the loading object, then starts the async load, so the bar is visible before
        // sceneLoadingOperation exists.
        menuGUI.loading.SetActive(true);//Active the loading bar
        StartCoroutine(LoadLevelAsync());
        AdsManager.Instance.ShowAdmobAd();
    }


    /// <summary>
    /// Accumulates the seconds spent in the loading loop.
    /// </summary>
    private float menuLoadTime;

    /// <summary>
    /// Stays null until LoadLevelAsync starts the load. Update uses a non-null value as the signal
    /// to drive the bar.
    /// </summary>
    AsyncOperation sceneLoadingOperation;

    /// <summary>
    /// Loads build index 2 with activation held back; Update releases it once the bar passes 0.9.
    /// </summary>
    private IEnumerator LoadLevelAsync() //Load the level Asyncronusly
    {
        yield return new WaitForSeconds(0.4f);
        sceneLoadingOperation = SceneManager.LoadSceneAsync(2);
        sceneLoadingOperation.allowSceneActivation = false;

        // While allowSceneActivation is false, Unity holds progress at 0.9 and isDone stays false.
        // This loop therefore keeps running until Update releases activation and the scene
        // finishes loading.
        while (!sceneLoadingOperation.isDone || sceneLoadingOperation.progress < 0.9f)
        {
            menuLoadTime += Time.deltaTime;
            yield return 0;
        }
    }

    /// <summary>
    /// current is a zero-based index: passing 2 highlights the third entry and reads BestTime3. The
    /// chosen level gets a pink tint and its best time. Its stars and label visibility are left as
    /// they are.
    /// </summary>
    public void currentLevel(int current)
    {
        for (int i = 0; i < levelSetting.Length; i++)
        {
            if (i == current)
            {
                levelSetting[i].panel.image.color = new Color(1.0f, 0.5f, 0.5f);
                levelSetting[i].panel.enabled = true;
                levelSetting[i].lockImage.gameObject.SetActive(false);
                // FormatSecondsScript must sit on this same GameObject, because it is fetched with
                // GetComponent on every call.
                levelSetting[i].bestTime.text = "BEST : " + GetComponent<FormatSecondsScript>().FormatSeconds(PlayerPrefs.GetFloat("BestTime" + (i + 1)));
            }
            else
            {
                if (!levelSetting[i].locked)
                {
                    levelSetting[i].panel.image.color = Color.white;
                    levelSetting[i].panel.enabled = true;
                    levelSetting[i].lockImage.gameObject.SetActive(false);
                    levelSetting[i].bestTime.gameObject.SetActive(true);
                    levelSetting[i].stars.Star1.gameObject.SetActive(true);
                    levelSetting[i].stars.Star2.gameObject.SetActive(true);
                    levelSetting[i].stars.Star3.gameObject.SetActive(true);
                    // A Unity object in a bool test is true only when the reference is assigned
                    // and not destroyed.
                    if (levelSetting[i].bestTime)
                    {
                        // Stars and the best time text are filled only for levels with a nonzero
                        // saved time. Star counts 1–3 turn that many stars white, and any other
                        // count changes none of them.
                        if (PlayerPrefs.GetFloat("BestTime" + (i + 1).ToString()) != 0)
                        {
                            if (PlayerPrefs.GetInt("LevelStar" + (i+1)) == 1) //Display Star Level One
                            {
                                levelSetting[i].stars.Star1.color = Color.white;
                            }
                            else if (PlayerPrefs.GetInt("LevelStar" + (i + 1)) == 2)  //Display Star Level Two
                            {
                                levelSetting[i].stars.Star1.color = Color.white;
                                levelSetting[i].stars.Star2.color = Color.white;
                            }
                            else if (PlayerPrefs.GetInt("LevelStar" + (i + 1)) == 3) //Display Star Level Three
                            {
                                levelSetting[i].stars.Star1.color = Color.white;
                                levelSetting[i].stars.Star2.color = Color.white;
                                levelSetting[i].stars.Star3.color = Color.white;
                            }
                            levelSetting[i].bestTime.text = "BEST : " + GetComponent<FormatSecondsScript>().FormatSeconds(PlayerPrefs.GetFloat("BestTime" + (i + 1)));
                        }
                    }

                }
                else
                {
                    // Locked levels are dimmed grey, their button is disabled, and the lock image
                    // replaces the best time and stars.
                    levelSetting[i].panel.image.color = new Color(0.3f, 0.3f, 0.3f);
                    levelSetting[i].panel.enabled = false;
                    levelSetting[i].lockImage.gameObject.SetActive(true);
                    levelSetting[i].bestTime.gameObject.SetActive(false);
                    levelSetting[i].stars.Star1.gameObject.SetActive(false);
                    levelSetting[i].stars.Star2.gameObject.SetActive(false);
                    levelSetting[i].stars.Star3.gameObject.SetActive(false);
                }
            }
        }
    }


    private void Awake()
    {
        Instance = this; //Assigning this script to an instance so that it can accessed through other scripts
        // Undoes any leftover pause. With timeScale at 0, StartGame's WaitForSeconds would never
        // finish.
        AudioListener.pause = false;
        Time.timeScale = 1;


        // Missing key means a starting balance of 0.
        gameCash = PlayerPrefs.GetInt("GameCash", 0);

        // Defaults are written only when the key is absent, so saved player choices survive. The
        // steering default also sets the matching RCC_Settings flags.
        if (!PlayerPrefs.HasKey("Sensitivity"))
        {
            PlayerPrefs.SetFloat("Sensitivity", 1.0f);
        }

        if (!PlayerPrefs.HasKey("ControlMode"))
        {
            PlayerPrefs.SetString("ControlMode", "Steering");
            RCC_Settings.Instance.useAccelerometerForSteering = false;
            RCC_Settings.Instance.useSteeringWheelForSteering = true;
        }

        // Always overwrites CurrentLevelNumber, so the default of 1 on the next line never
        // applies. With CurrentLevelUnlocked 4, this gives level 5 and currentLevel(4). With no
        // key, it gives level 1.
        PlayerPrefs.SetInt("CurrentLevelNumber", (PlayerPrefs.GetInt("CurrentLevelUnlocked") + 1));
        currentLevelNumber = PlayerPrefs.GetInt("CurrentLevelNumber", 1);

        // Missing key gives 0, which is Panels.MainMenu.
        CurrentPanel(PlayerPrefs.GetInt("CurrentPanel", 0));

        // LoadLevels must come before currentLevel, because it refills levelSetting from levelRoot
        // and sets each entry's locked flag.
        LoadLevels();
        LoadGameStars();

        currentLevel(currentLevelNumber - 1);

		// Vehicle 0 is marked bought before the ownership loop reads the flags, so at least one
		// vehicle is always playable.
		PlayerPrefs.SetInt("BoughtVehicle"+ 0,1);

        // A value of 0 or a missing key means sound is on (volume 1). Any other value mutes.
        // MusicActive works the same way for the menu music.
        AudioListener.volume = PlayerPrefs.GetInt("AudioActive") == 0 ? 1f : 0f;
        menuMusic.mute = PlayerPrefs.GetInt("MusicActive") == 0 ? false: true;
        currentVehicleNumber = PlayerPrefs.GetInt("CurrentVehicle");
        // A saved index beyond the array throws here, since nothing range-checks it.
        currentVehicle = vehicleSetting[currentVehicleNumber];

        // Tracks the foreach position to build the per-vehicle keys. Saved purchases therefore
        // follow array order, not vehicle names.
        int vehicle_int = 0;
        foreach (VehicleSetting cars in vehicleSetting)
        {
            if (PlayerPrefs.GetInt("BoughtVehicle" + vehicle_int.ToString()) == 1)  //Check wheter character is bought or not
            {
                cars.Bought = true;//Set that that particular character is bought 
                // Runs once per bought vehicle. It either writes the in-memory balance back when
                // the stored one is 0, or reloads it from GameCash.
                if (PlayerPrefs.GetInt("GameCash") == 0)
                    PlayerPrefs.SetInt("GameCash", gameCash);
                else
                    gameCash = PlayerPrefs.GetInt("GameCash");
                // BoughtBodyKitN values: 0 leaves the kit unbought, 1 means bought and removed, 2
                // means bought and installed.
                if (PlayerPrefs.GetInt("BoughtBodyKit" + vehicle_int.ToString()) >= 1)
                {
                    cars.bodyKit.Bought = true;
                    cars.bodyKit.Installed = false;
                    if (PlayerPrefs.GetInt("BoughtBodyKit" + vehicle_int.ToString()) == 2)
                    {
                        cars.bodyKit.Installed = true;
                    }
                }
            }

            
            // Applies the same show, hide and kit visibility rules as NextVehicle to the saved
            // vehicle.
            if (cars == vehicleSetting[currentVehicleNumber])   //This makes sure that the currently selected character stays selected
            {
                cars.vehicle.SetActive(true);
                currentVehicle = cars;
                    if (cars.bodyKit.Bought == true)
                    {
                        cars.bodyKit.kit.SetActive(cars.bodyKit.Installed);
                        if (cars.bodyKit.Cabin != null)
                        {
                            cars.bodyKit.Cabin.SetActive(!cars.bodyKit.Installed);
                        }
                    }
                    else
                    {
                        cars.bodyKit.kit.SetActive(false);
                        if (cars.bodyKit.Cabin != null)
                        {
                            cars.bodyKit.Cabin.SetActive(true);
                        }
                    }
			}
			else
			{
                        cars.vehicle.SetActive(false);
			}
			vehicle_int++;
        }     
    }

    private void LoadLevels() //Lock and unlock the level based on player score
    {
        // Replaces the array with every LevelSetting under levelRoot, in hierarchy order. Level
        // numbers and keys come from that order.
        levelSetting = levelRoot.GetComponentsInChildren<LevelSetting>();

        for (int i = 0; i < levelSetting.Length; i++)
        {
            levelSetting[i].levelNumber.text = (i + 1).ToString();

            // Unlocks indices 0 through CurrentLevelUnlocked inclusive: a value of 2 unlocks the
            // first three. Later entries keep whatever locked value they already have.
            if (i <= PlayerPrefs.GetInt("CurrentLevelUnlocked"))
                levelSetting[i].locked = false;
        }

    }

    /// <summary>
    /// Keys are one-based, LevelStar1 to LevelStarN, and missing ones count as 0. Stars of 3, 2 and
    /// 0 give GameStars 5.
    /// </summary>
    private void LoadGameStars()
    {
        gameStars = 0;
        for (int i = 1; i <= levelSetting.Length; i++)
        {
            gameStars += PlayerPrefs.GetInt("LevelStar" + i, 0);
        }
        PlayerPrefs.SetInt("GameStars", gameStars);
    }

    private void Update()
    {

		// Unity maps the Android back button to Escape as well.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickBackButton();
		}

       
        if (sceneLoadingOperation != null)
        {
            // The bar moves toward progress + 0.2 at 0.5 per second. With progress held at 0.9,
            // the target is 1.1, so an empty bar passes 0.9 after about 1.8 seconds and releases
            // activation.
            menuGUI.loadingBar.fillAmount = Mathf.MoveTowards(menuGUI.loadingBar.fillAmount, sceneLoadingOperation.progress+0.2f, Time.deltaTime * 0.5f);
            if (menuGUI.loadingBar.fillAmount > 0.9f)
                sceneLoadingOperation.allowSceneActivation = true;
        }
       
        menuGUI.VehicleSpeed.text = vehicleSetting[currentVehicleNumber].vehiclePower.speed.ToString();
        menuGUI.VehicleBraking.text = vehicleSetting[currentVehicleNumber].vehiclePower.braking.ToString();
        menuGUI.VehicleNitro.text = vehicleSetting[currentVehicleNumber].vehiclePower.nitro.ToString();

        menuGUI.TxtGameCash.text = gameCash.ToString();
        menuGUI.TxtGameStar.text = gameStars.ToString();
		// For a bought vehicle, the body kit controls show one of three states: an unbought kit
		// shows its price and the buy button, a bought kit shows install, and an installed kit
		// shows remove. Child 0 of the price label is shown only while the kit is unbought.
		if (vehicleSetting [currentVehicleNumber].Bought)//If character is bought
		{
            menuGUI.customizeVehicle.SetActive(true);
			menuGUI.btnPlay.interactable = true;
            menuGUI.buyNewVehicle.SetActive(false);
            menuGUI.VehicleName.text = vehicleSetting [currentVehicleNumber].name; //Display the appropriate name
		
            menuGUI.VehiclePrice.text = "BOUGHT";
            if(vehicleSetting[currentVehicleNumber].bodyKit.Bought)
            {
                menuGUI.btnBKBuy.SetActive(false);
                if(vehicleSetting[currentVehicleNumber].bodyKit.Installed)
                {
                    menuGUI.BodyKitPrice.transform.GetChild(0).gameObject.SetActive(false);
                    menuGUI.BodyKitPrice.text = "INSTALLED";
                    menuGUI.btnBKInstall.SetActive(false);
                    menuGUI.btnBKRemove.SetActive(true);
                }
                else
                {
                    menuGUI.BodyKitPrice.transform.GetChild(0).gameObject.SetActive(false);
                    menuGUI.BodyKitPrice.text = "BOUGHT";
                    menuGUI.btnBKInstall.SetActive(true);
                    menuGUI.btnBKRemove.SetActive(false);
                }
                    
            }
            else
            {
                menuGUI.BodyKitPrice.transform.GetChild(0).gameObject.SetActive(true);
                menuGUI.BodyKitPrice.text = vehicleSetting[currentVehicleNumber].bodyKit.price.ToString(); //Display the price
                menuGUI.btnBKBuy.SetActive(true);
                menuGUI.btnBKInstall.SetActive(false);
                menuGUI.btnBKRemove.SetActive(false);
            }
            // Saved every frame while a bought vehicle is shown. An unbought vehicle is never
            // saved as current, and CurrentPanel later snaps back to the saved one.
            PlayerPrefs.SetInt("CurrentVehicle", currentVehicleNumber); //Save the character
			
		}
		
		else//If character is not bought
		{
			// An unbought vehicle hides customization, shows the buy controls and disables Play.
			menuGUI.customizeVehicle.SetActive(false);
            menuGUI.buyNewVehicle.SetActive(true);
			
			menuGUI.btnPlay.interactable = false;

            menuGUI.VehicleName.text = vehicleSetting[currentVehicleNumber].name; //Display the appropriate name
            menuGUI.VehiclePrice.text = vehicleSetting[currentVehicleNumber].price.ToString(); //Display the price
		}



		// On a one-finger drag, x eases toward the drag clamped to ±2 times the speed: with speed
		// 5, that is between -10 and 10 degrees per frame. The zoom eases toward a field of view
		// of 50. Other touch phases leave x as it was, so the orbit keeps its current rate.
		if (Input.touchCount ==1 && activePanel != Panels.SelectLevel) {//If there is touch it will rotate the camera
			Touch touch = Input.GetTouch (0);

            switch (touch.phase)
            {
                case TouchPhase.Moved:
                    {
                        x = Mathf.Lerp(x, Mathf.Clamp(Input.GetTouch(0).deltaPosition.x, -2, 2) * cameraRotateSpeed, Time.deltaTime * 3f);
                        Camera.main.fieldOfView = Mathf.Clamp(Camera.main.fieldOfView, 50, 60);
                        Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 50, Time.deltaTime);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
		}
		else
		{//Else the camera revolve around the vehicle in menu
			// With no single touch, x eases toward speed × 0.02 (0.1 degrees per frame at speed 5)
			// and the field of view eases back to 60.
			x = Mathf.Lerp(x, cameraRotateSpeed * 0.02f, Time.deltaTime * 3f);
			Camera.main.fieldOfView = Mathf.Lerp (Camera.main.fieldOfView, 60, Time.deltaTime);
		}

        // x is applied per frame and not scaled by deltaTime, so the orbit rate follows the frame
        // rate.
        transform.RotateAround(vehicleRoot.position, Vector3.up, x); //Assiging the menu camera transform

    }

    public void WatchVideo()
    {
        // The panel is activated first because MessageBox sets its Instance in OnEnable, which the
        // calls below depend on.
        menuPanels.MessageBox.SetActive(true);
        MessageBox.Instance.SetTitle("Loading Ad");
        MessageBox.Instance.SetMessage("Loading Ad Please Wait");
        MessageBox.Instance.SetActiveLoading(true);

        if (AdsManager.Instance.IsRewardedRady())
        {
            // The ad manager is handed three callbacks, one for each outcome. When no rewarded ad
            // is ready, the failure message is shown at once.
            AdsManager.Instance.ShowAdRewardedVideo(OnRewardSuccess, OnRewardFailed, OnRewardSkiped);
        }
        else
        {
            OnRewardFailed();
        }
    }

    public void OnRewardSuccess()
    {
        menuPanels.MessageBox.SetActive(true);
        MessageBox.Instance.SetTitle("Congratulations!");
        MessageBox.Instance.SetMessage("You have earned <color=yellow>500</color> game coins.");
        MessageBox.Instance.SetActiveLoading(false);
        MessageBox.Instance.SetActiveButton(true);

        // Adds 500 to the balance. PlayerPrefs.Save then writes it to disk right away; the
        // purchase methods leave that to Unity.
        gameCash += 500;
        PlayerPrefs.SetInt("GameCash", gameCash);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Failed loads and skipped videos both swap the spinner for the OK button, differing only in
    /// the text.
    /// </summary>
    public void OnRewardFailed()
    {
        menuPanels.MessageBox.SetActive(true);
        MessageBox.Instance.SetTitle("Sorry!");
        MessageBox.Instance.SetMessage("Failed to load video. Please try again later");
        MessageBox.Instance.SetActiveLoading(false);
        MessageBox.Instance.SetActiveButton(true);
    }

    public void OnRewardSkiped()
    {
        menuPanels.MessageBox.SetActive(true);
        MessageBox.Instance.SetTitle("Sorry!");
        MessageBox.Instance.SetMessage("You didn't watched the complete video");
        MessageBox.Instance.SetActiveLoading(false);
        MessageBox.Instance.SetActiveButton(true);
    }

    /// <summary>
    /// Panel indices in the order the scene's buttons pass them to CurrentPanel.
    /// </summary>
    public enum Panels
    {
        MainMenu,
        SelectVehicle,
        SelectLevel,
        Settings,
        RewardedVideo,
        ExitGame
    }

    /// <summary>
    /// Inspector references for the labels and buttons that Update refreshes every frame.
    /// </summary>
    [System.Serializable]
    public class MenuGUI
    {
        public Text TxtTitle;
        public Text TxtGameCash;
        public Text TxtGameStar;

        public Text VehicleName;
        public Text VehiclePrice;
        public Text BodyKitPrice;

        public Text VehicleSpeed;
        public Text VehicleBraking;
        public Text VehicleNitro;

        public Image loadingBar;
        public GameObject loading;
        public GameObject customizeVehicle;
        public GameObject buyNewVehicle;

        public GameObject btnBKBuy;
        public GameObject btnBKInstall;
        public GameObject btnBKRemove;

        public Button btnPlay;
    }

    /// <summary>
    /// Inspector references for the panels. The first seven below MainMenu are the overlays
    /// OnClickBackButton closes one at a time.
    /// </summary>
    [System.Serializable]
    public class MenuPanels
    {
        public GameObject MainMenu;
        public GameObject SelectVehicle;
        public GameObject SelectLevel;
        public GameObject EnoughMoney;
        public GameObject Settings;
        public GameObject ExitGame;
        public GameObject RewardedVideo;
        public GameObject MessageBox;
        public GameObject dialogBuyConfirm;
        public GameObject dialogBuyBKConfirm;
        public GameObject RestPanel;
    }

    /// <summary>
    /// Bought is hidden in the Inspector and filled in Awake from BoughtVehicleN by array position.
    /// </summary>
    [System.Serializable]
    public class VehicleSetting
    {
        public string name = "Vehicle 1";

        public GameObject vehicle;
        public BodyKitSetting bodyKit;
        public VehiclePower vehiclePower;
		
        public int price = 20000;
		[HideInInspector]
		public bool Bought;

        [System.Serializable]
        public class VehiclePower
        {
            public float speed = 80;
            public float braking = 1000;
            public float nitro = 10;
        }

        /// <summary>
        /// Bought and Installed come from BoughtBodyKitN (0, 1 or 2). Cabin is optional and
        /// null-checked before use.
        /// </summary>
        [System.Serializable]
        public class BodyKitSetting
        {
            public GameObject kit;
            [HideInInspector]
            public GameObject Cabin;
            [HideInInspector]
            public bool Bought;
            [HideInInspector]
            public bool Installed;
            public int price = 20000;
        }
    }
}
