/*
 * Drives the menu scene through the host's text commands and checks MainMenu's panels, purchases,
 * level list, ads, colours and camera against PlayerPrefs and on-screen text. Prefs written before
 * Boot act as the saved game the menu reads when it opens, so each test seeds its own cash,
 * purchases or level progress. Many commands are followed by a short wait so frame-driven updates
 * run before the asserts. Private colour state is read by reflection through Field.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scene.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Colour of an unearned star on a level tile.
    /// </summary>
    static readonly Color Dim = new Color(0.3f, 0.3f, 0.3f);

    [Fact]
    public void OpeningTheMenuShowsCashStarsAndTheSavedCarWithFirstRunDefaults()
    {
        // With MusicActive 1 the menu music ends up muted, while the listener volume stays 1.
        PlayerPrefs.SetInt("MusicActive", 1);
        host.Boot();

        MainMenu.MenuGUI gui = Menu.menuGUI;
        // First-run defaults: 0 cash, 0 stars, title PARKING, and car 0 already owned so its price
        // reads BOUGHT.
        Assert.Equal(new[] { "0", "0", "PARKING" }, new[] { gui.TxtGameCash.text, gui.TxtGameStar.text, gui.TxtTitle.text });
        Assert.Equal(new[] { "Vehicle 1", "BOUGHT", "80", "500" }, new[] { gui.VehicleName.text, gui.VehiclePrice.text, gui.VehicleSpeed.text, gui.BodyKitPrice.text });
        Assert.True(Shown(gui.btnBKBuy) && !Shown(Menu.vehicleSetting[0].bodyKit.kit));
        // The default control mode Steering is written and switches on steering-wheel steering.
        Assert.Equal("Steering", PlayerPrefs.GetString("ControlMode"));
        Assert.True(RCC_Settings.Instance.useSteeringWheelForSteering);
        Assert.Equal(1, PlayerPrefs.GetInt("BoughtVehicle0"));
        // The cash key is written on first run even while its value is zero.
        Assert.True(PlayerPrefs.HasKey("GameCash"));
        Assert.True(Menu.menuMusic.mute);
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void PanelsOpenWithTheirTitlesAndAdsAndEscapeOnTheMainMenuOffersExit()
    {
        host.Boot();
        Do("call MainMenu CurrentPanel 1");
        Assert.Equal("SELECT YOUR CAR", Menu.menuGUI.TxtTitle.text);
        Assert.True(Shown(Menu.menuPanels.SelectVehicle) && !Shown(Menu.menuPanels.MainMenu));

        Do("call MainMenu CurrentPanel 2");
        Assert.Equal("SELECT LEVEL", Menu.menuGUI.TxtTitle.text);
        Assert.EndsWith("[AdMob] banner shown", Output.TrimEnd());

        // After 31 s the interstitial gate is open; panels 3 and 4 open on top of the level list,
        // which stays visible.
        Do("wait 31", "call MainMenu CurrentPanel 3", "call MainMenu CurrentPanel 4");
        Assert.True(Shown(Menu.menuPanels.Settings) && Shown(Menu.menuPanels.RewardedVideo) && Shown(Menu.menuPanels.SelectLevel));
        Assert.Contains("[AdMob] interstitial shown", Output);

        // Escape is handled in a frame, hence the waits: the first press closes the rewarded
        // panel, the second hides the banner and opens the exit dialog.
        Do("call MainMenu CurrentPanel 0", "key Escape", "wait 0.04");
        Assert.Equal("PARKING", Menu.menuGUI.TxtTitle.text);
        Assert.False(Shown(Menu.menuPanels.RewardedVideo));
        Do("key Escape", "wait 0.04");
        Assert.EndsWith("[AdMob] banner hidden", Output.TrimEnd());
        Assert.True(Shown(Menu.menuPanels.ExitGame));
    }

    [Fact]
    public void TheBackButtonClosesTheTopmostDialogFirstThenStepsBack()
    {
        host.Boot();
        MainMenu.MenuPanels p = Menu.menuPanels;
        Do("call MainMenu CurrentPanel 2");
        // Listed topmost first, in the order back presses must close them.
        GameObject[] dialogs = { p.RestPanel, p.MessageBox, p.EnoughMoney, p.Settings, p.RewardedVideo, p.dialogBuyConfirm, p.dialogBuyBKConfirm };
        foreach (GameObject dialog in dialogs)
        {
            dialog.SetActive(true);
        }
        for (int i = 0; i < dialogs.Length; i++)
        {
            Do("call MainMenu OnClickBackButton");
            // After press i, dialogs with index above i are still open and those at or below it
            // are closed.
            Assert.Equal(dialogs.Select((d, j) => j > i), dialogs.Select(d => d.activeSelf));
        }

        // With no dialog left, back steps from level list to car select to main menu, opens the
        // exit dialog there, then closes it again.
        foreach ((string title, bool exit) in new[] { ("SELECT YOUR CAR", false), ("PARKING", false), ("PARKING", true), ("PARKING", false) })
        {
            Do("call MainMenu OnClickBackButton");
            Assert.Equal(title, Menu.menuGUI.TxtTitle.text);
            Assert.Equal(exit, p.ExitGame.activeSelf);
        }
    }

    [Fact]
    public void BrowsingCarsWrapsShowsKitAndCabinAndAPanelChangeReturnsToTheSavedCar()
    {
        host.Boot();
        MainMenu.VehicleSetting[] cars = Menu.vehicleSetting;
        // Going back from car 0 wraps to the last car, 2, which is not owned, so Play is disabled
        // and its price of 20000 is shown.
        Do("call MainMenu PreviousVehicle", "wait 0.04");
        Assert.Equal(2, Menu.currentVehicleNumber);
        Assert.True(Shown(cars[2].vehicle) && !Shown(cars[0].vehicle));
        Assert.False(Menu.menuGUI.btnPlay.interactable);
        Assert.Equal("20000", Menu.menuGUI.VehiclePrice.text);

        // Two steps forward wrap from 2 to 0 and then 1; browsing alone leaves CurrentVehicle at
        // 0.
        Do("call MainMenu NextVehicle", "call MainMenu NextVehicle", "wait 0.04");
        Assert.True(Shown(cars[1].vehicle) && Shown(cars[1].bodyKit.Cabin) && !Shown(cars[1].bodyKit.kit));
        Assert.True(Shown(Menu.menuGUI.buyNewVehicle));
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentVehicle"));

        // Reopening panel 0 restores the saved car 0 and enables Play again.
        Do("call MainMenu CurrentPanel 0", "wait 0.04");
        Assert.Equal(0, Menu.currentVehicleNumber);
        Assert.True(Shown(cars[0].vehicle) && !Shown(cars[1].vehicle));
        Assert.True(Menu.menuGUI.btnPlay.interactable);
    }

    [Fact]
    public void BuyingACarTakesItsPriceAndSavesElseOpensEnoughMoney()
    {
        // Car 1 costs 1000 (1500 - 1000 = 500), is marked bought and becomes the current car.
        PlayerPrefs.SetInt("GameCash", 1500);
        host.Boot();
        Do("call MainMenu NextVehicle", "call MainMenu BuyVehicle", "wait 0.04");
        Assert.Equal(500, PlayerPrefs.GetInt("GameCash"));
        Assert.Equal(1, PlayerPrefs.GetInt("BoughtVehicle1"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentVehicle"));
        Assert.Equal("BOUGHT", Menu.menuGUI.VehiclePrice.text);
        Assert.False(Shown(Menu.menuPanels.EnoughMoney));

        // Car 2 costs more than the 500 left, so the enough-money panel opens and cash is
        // unchanged.
        Do("call MainMenu NextVehicle", "call MainMenu BuyVehicle");
        Assert.True(Shown(Menu.menuPanels.EnoughMoney));
        Assert.Equal(500, PlayerPrefs.GetInt("GameCash"));
    }

    [Fact]
    public void CashIsNeverStoredAsZeroAfterAPurchaseAndAnOwnedCarIsNotSoldAgain()
    {
        // Car 0's kit costs exactly the 500 held, yet the stored cash is 1, not 0; buying the
        // owned car 0 then charges nothing, and the next kit purchase opens enough-money.
        PlayerPrefs.SetInt("GameCash", 500);
        host.Boot();
        Do("call MainMenu BuyBodyKit");
        Assert.Equal(1, PlayerPrefs.GetInt("GameCash"));
        Do("call MainMenu BuyVehicle", "call MainMenu BuyBodyKit");
        Assert.Equal(1, PlayerPrefs.GetInt("GameCash"));
        Assert.True(Shown(Menu.menuPanels.EnoughMoney));
    }

    [Fact]
    public void BodyKitsAreBoughtInstalledAndRemovedAndShownAsSaved()
    {
        // As the asserts show, BoughtBodyKit 2 means installed and 1 means bought but removed.
        PlayerPrefs.SetInt("GameCash", 800);
        PlayerPrefs.SetInt("BoughtVehicle1", 1);
        PlayerPrefs.SetInt("BoughtBodyKit1", 2);
        PlayerPrefs.SetInt("CurrentVehicle", 1);
        host.Boot();
        MainMenu.VehicleSetting.BodyKitSetting kit = Menu.vehicleSetting[1].bodyKit;
        Assert.True(Shown(kit.kit) && !Shown(kit.Cabin));
        Assert.Equal("INSTALLED", Menu.menuGUI.BodyKitPrice.text);

        Do("call MainMenu RemoveBodyKit", "wait 0.04");
        Assert.Equal(1, PlayerPrefs.GetInt("BoughtBodyKit1"));
        Assert.True(!Shown(kit.kit) && Shown(kit.Cabin) && Shown(Menu.menuGUI.btnBKInstall));

        // Car 0's kit costs 500, so 800 - 500 = 300; installing it stores 2 and offers Remove.
        Do("call MainMenu PreviousVehicle", "call MainMenu BuyBodyKit", "call MainMenu InstallBodyKit", "wait 0.04");
        Assert.Equal(300, PlayerPrefs.GetInt("GameCash"));
        Assert.Equal(2, PlayerPrefs.GetInt("BoughtBodyKit0"));
        Assert.True(Shown(Menu.vehicleSetting[0].bodyKit.kit) && Shown(Menu.menuGUI.btnBKRemove));
    }

    [Fact]
    public void TheLevelListShowsNumbersLocksTheCurrentTileStarsAndBestTimes()
    {
        // With CurrentLevelUnlocked 1, tile 1 is tinted and open while tile 2 is locked with its
        // best time hidden.
        PlayerPrefs.SetInt("CurrentLevelUnlocked", 1);
        PlayerPrefs.SetFloat("BestTime1", 75.25f);
        PlayerPrefs.SetInt("LevelStar1", 2);
        host.Boot();
        LevelSetting[] tiles = Menu.levelSetting;
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }, tiles.Select(t => t.levelNumber.text));
        // 75.25 s is shown as minutes, seconds and hundredths: 1 min 15.25 s gives 01:15.25.
        Assert.Equal("BEST : 01:15.25", tiles[0].bestTime.text);
        // Two saved stars light the first two images white and dim the third.
        Assert.Equal(new[] { Color.white, Color.white, Dim }, new[] { tiles[0].stars.Star1.color, tiles[0].stars.Star2.color, tiles[0].stars.Star3.color });
        Assert.Equal(new Color(1f, 0.5f, 0.5f), tiles[1].panel.image.color);
        Assert.True(tiles[1].panel.enabled && !Shown(tiles[1].lockImage.gameObject));
        Assert.True(!tiles[2].panel.enabled && Shown(tiles[2].lockImage.gameObject) && !Shown(tiles[2].bestTime.gameObject));
        // The header star total here is 2, the stars saved for level 1.
        Assert.Equal("2", Menu.menuGUI.TxtGameStar.text);
    }

    [Fact]
    public void StartingALevelFadesFillsTheLoadingBarAndLoadsTheRaceOnce()
    {
        host.Boot();
        // currentLevel 2 makes the race label read Lvl: 3.
        Do("call LevelSetting currentLevel 2", "call MainMenu StartGame");
        Assert.True(Menu.FadeBackGround.GetBool("FadeOut"));
        // After 3 s the loading bar is partway filled; one more second finishes the load, and the
        // scene-2 log appears exactly once.
        Do("wait 3");
        Assert.True(Shown(Menu.menuGUI.loading));
        Assert.InRange(Menu.menuGUI.loadingBar.fillAmount, 0.1f, 0.9f);
        Do("wait 1");
        Assert.Equal("Lvl: 3", Race.panels.gamePlay.currentLevel.text);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Output, @"\[Scene\] 2 loaded"));
    }

    [Fact]
    public void ARewardedVideoInTheMenuAddsFiveHundredCoins()
    {
        host.Boot();
        // The message box reads Loading Ad first; 1.2 s later it congratulates, and 500 cash is
        // saved and displayed.
        Do("call MainMenu WatchVideo");
        Assert.Equal("Loading Ad", MessageBox.Instance.titleTxt.text);
        Do("wait 1.2");
        Assert.Equal("Congratulations!", MessageBox.Instance.titleTxt.text);
        Assert.True(Shown(MessageBox.Instance.btnOk));
        Assert.Equal(500, PlayerPrefs.GetInt("GameCash"));
        Assert.Equal("500", Menu.menuGUI.TxtGameCash.text);
    }

    [Fact]
    public void SettingsAndCustomizingOpenPanelsAndPickColours()
    {
        host.Boot();
        // Picking red and then RandomColor sets the random flag; choosing a wheel or smoke colour
        // clears it, and after leaving the customize view it is false.
        Do("call MainMenu SettingActive true");
        Assert.True(Shown(Menu.menuPanels.Settings));
        Do("call MainMenu SettingActive false", "call MainMenu ActiveCurrentColor ColorRed", "call MainMenu RandomColor");
        Assert.False(Shown(Menu.menuPanels.Settings));
        Assert.Equal(new Color(1f, 0f, 0f), Field<Color>("mainColor"));
        Assert.True(Field<bool>("randomColorActive"));
        Do("call MainMenu ActiveWheelColor WheelColor", "call MainMenu ActiveSmokeColor SmokeColor");
        Assert.False(Field<bool>("randomColorActive"));
        Assert.True(Named("WheelColor").activeSelf && Named("SmokeColor").activeSelf);
        Do("call MainMenu RandomColor", "call MainMenu OutCustomizeVehicle");
        Assert.False(Field<bool>("randomColorActive"));
    }

    T Field<T>(string name)
    {
        // GetField returns null for an unknown name, so a misspelt field throws here.
        return (T)typeof(MainMenu).GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Menu);
    }

    [Fact]
    public void LeavingQuitsAndOpenURLOpensItsAddress()
    {
        host.Boot();
        // The link is printed with a Browser prefix without quitting; the exit button sets the
        // host's quit flag.
        Do("call OpenURL OpenTab https://example.com/more-games");
        Assert.Contains("[Browser] https://example.com/more-games", Output);
        Assert.False(host.Quit);
        Do("call MainMenu ClickExitButton");
        Assert.True(host.Quit);
    }

    [Fact]
    public void TheMenuCameraCirclesTheCarAndZoomsOnADragExceptOnTheLevelList()
    {
        host.Boot();
        Transform cam = Camera.main.transform;
        Vector3 before = cam.position;
        Do("wait 1");
        Assert.NotEqual(before.x, cam.position.x);
        // x changes while the distance from the origin holds to three decimals, so the camera
        // orbits the car.
        Assert.Equal(Vector3.Dot(before, before), Vector3.Dot(cam.position, cam.position), 3);

        // A drag narrows the field of view below 60; on the level list the same drag leaves it
        // wider than the zoomed value.
        Do("touch 20", "wait 0.04");
        float zoomed = Camera.main.fieldOfView;
        Assert.True(zoomed < 60f);

        Do("call MainMenu CurrentPanel 2", "touch 20", "wait 0.04");
        Assert.True(Camera.main.fieldOfView > zoomed);
    }
}
