/*
 * Drives the race scene end to end through the shared test host, and checks what players see and
 * what is stored. Most tests enter a level with ToRace, run Countdown when the car must be
 * drivable, and then issue scripted commands through Do. They assert on UI panels, PlayerPrefs
 * values, RCC settings and the ordered log in Output. The stars-and-prize theory skips the
 * countdown and sets the race values directly, so scoring can be checked without driving.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The race scene.
/// </summary>
public class RaceTests : GameTest
{
    [Fact]
    public void SettingUpShowsTheLevelActivatesItAndTheSavedCarAndAppliesTheControlMode()
    {
        // The unlock, purchase and vehicle values are stored before Boot, so the menu and race
        // scenes read them when they start.
        PlayerPrefs.SetInt("CurrentLevelUnlocked", 3);
        PlayerPrefs.SetInt("BoughtVehicle1", 1);
        PlayerPrefs.SetInt("CurrentVehicle", 1);
        PlayerPrefs.SetString("ControlMode", "Accel");
        host.Boot();
        // Choosing level 3 in the menu gives both a label of "Lvl: 4" and the fifth of six level
        // children shown, as the next asserts expect.
        Do("call MainMenu CurrentPanel 2", "call LevelSetting currentLevel 3", "wait 4");
        GameUI.Panels p = Race.panels;
        Assert.Equal("Lvl: 4", p.gamePlay.currentLevel.text);
        Assert.Equal(new[] { false, false, false, false, true, false }, Enumerable.Range(0, 6).Select(i => Shown(p.levelManager.root.GetChild(i).gameObject)));
        Assert.Equal(new[] { false, true, false }, Enumerable.Range(0, 3).Select(i => Shown(p.vehicleManager.root.GetChild(i).gameObject)));
        // The saved car is child 1 of the vehicle root, and the camera is expected to follow that
        // same object, not a copy.
        Assert.Equal(0f, p.vehicleManager.root.localPosition.y);
        Assert.Same(p.vehicleManager.root.GetChild(1).gameObject, Object.FindObjectOfType<RCC_Camera>().playerCar);
        Assert.True(RCC_Settings.Instance.useAccelerometerForSteering && !RCC_Settings.Instance.useSteeringWheelForSteering);
        // Checks the order of the log: the race scene load comes before the banner is hidden.
        Assert.EndsWith("[Scene] 2 loaded" + System.Environment.NewLine + "[AdMob] banner hidden", Output.TrimEnd());

        Countdown();
        Assert.False(Shown(p.gamePlay.help));
    }

    [Fact]
    public void AnUnknownControlModeLeavesTheSettings()
    {
        // "Joystick" matches none of the modes the tests use, so both steering flags are set to
        // true first and must stay true.
        PlayerPrefs.SetString("ControlMode", "Joystick");
        RCC_Settings.Instance.useSteeringWheelForSteering = true;
        RCC_Settings.Instance.useAccelerometerForSteering = true;
        ToRace(1);
        // Index 7 is also outside the controller indexes 0 to 2 used elsewhere, and it too must
        // leave the flags as they were.
        Do("call GameUI ChangeController 7");
        Assert.True(RCC_Settings.Instance.useSteeringWheelForSteering && RCC_Settings.Instance.useAccelerometerForSteering);
    }

    [Fact]
    public void TheCountdownRunsThreeTwoOneGoWithSoundsThenHandsOverTheCar()
    {
        ToRace(1);
        GameUI.Panels p = Race.panels;
        AudioSource beep = p.gameStart.startTimeUI.GetComponent<AudioSource>();
        List<string> seen = new List<string>();
        Animator levelAnim = p.levelManager.root.GetChild(1).GetComponent<Animator>();
        // The level animator stays disabled until the countdown hands over control.
        Assert.False(levelAnim.enabled);
        // 150 samples of 0.04 seconds cover six seconds, which is enough for the whole countdown.
        for (int frame = 0; frame < 150; frame++)
        {
            Do("wait 0.04");
            // Each sample joins the countdown text with the playing clip name, or with nothing
            // when no clip plays, so the first entry is a single space.
            string step = p.gameStart.startTimeUI.text + " " + (beep.isPlaying ? beep.clip.name : "");
            // Only changes are recorded, so the list holds each distinct state once and in order.
            if (seen.LastOrDefault() != step)
            {
                seen.Add(step);
            }
        }
        Assert.Equal(new[] { " ", "3 countDown", "2 countDown", "1 countDown", "GO countStart" }, seen);
        Assert.True(Shown(p.gamePlay.root) && !Shown(p.gameStart.root) && Shown(p.gamePlay.help));
        RCC_CarControllerV3 car = Object.FindObjectOfType<RCC_CarControllerV3>();
        Assert.True(car.canControl && car.engineRunning && levelAnim.enabled);
        // The help panel stays up after GO and is expected to be hidden after another 5.5 seconds.
        Do("wait 5.5");
        Assert.False(Shown(p.gamePlay.help));
    }

    [Fact]
    public void ThePlayPanelShowsTheRaceTimeAndThePower()
    {
        ToRace(1);
        Countdown();
        Do("set GameUI powerAmount 75", "wait 2");
        // The clock may read 2 or 3 seconds, which allows for frame timing after the countdown.
        Assert.Matches(@"^00:0[23]\.\d\d$", Race.panels.gamePlay.currentTime.text);
        Assert.Equal(0.75f, Race.panels.gamePlay.powerBar.fillAmount);
        Assert.Equal("75 / 100", Race.panels.gamePlay.powerText.text);
        // A power of 140 is shown as "100 / 100", so the displayed value stops at the maximum.
        Do("set GameUI powerAmount 140", "wait 0.04");
        Assert.Equal("100 / 100", Race.panels.gamePlay.powerText.text);
    }

    [Fact]
    public void FinishingShowsTimesStarsAndPrizePaysUnlocksShowsAdsAndStopsTime()
    {
        ToRace(1);
        Countdown();
        Do("wait 22", "call GameUI OnLevelComplete");
        GameUI.Panels.GameFinish f = Race.panels.gameFinish;
        Assert.True(Shown(f.root) && !Shown(Race.panels.gamePlay.root));
        Assert.Matches(@"^YOUR TIME: <color=white>00:2[23]\.\d\d</color>$", f.yourTime.text);
        // "YOUR " and "BEST " are both five characters long, so this compares the formatted times
        // only; a first finish makes the best time equal to this run.
        Assert.Equal(f.yourTime.text.Substring(5), f.bestTime.text.Substring(5));
        Assert.Equal(new[] { Color.white, Color.white, Color.white }, new[] { f.stars.Star1.color, f.stars.Star2.color, f.stars.Star3.color });
        Assert.Equal("600", f.totalPrize.text);
        Assert.Equal(600, PlayerPrefs.GetInt("GameCash"));
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStar1"));
        // Finishing level 1 without a stored unlock value leaves the unlock value at 1.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevelUnlocked"));
        Assert.Equal(Race.playerCurrentTime, PlayerPrefs.GetFloat("BestTime1"));
        // A finish logs a banner and then a video, unlike a failure, which logs an interstitial.
        Assert.EndsWith("[AdMob] banner shown" + System.Environment.NewLine + "[Unity Ads] video shown", Output.TrimEnd());
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
    }

    [Theory]
    [InlineData(2, 70, 0, 20, 2, 800)]
    [InlineData(1, 50, 30, 20, 2, 400)]
    [InlineData(5, 40, 0, 95, 1, 1475)]
    [InlineData(5, 10, 0, 20, 0, 1000)]
    public void StarsComeFromPowerAndPenaltyAndThePrizeFromLevelStarsAndTime(int level, float power, float penalty, float seconds, int stars, int prize)
    {
        // The unlock value is set before entering, so every row starts from the same progress.
        PlayerPrefs.SetInt("CurrentLevelUnlocked", 4);
        ToRace(level);
        // The race fields are set directly, without driving, so only the scoring in
        // OnLevelComplete is checked.
        Race.powerAmount = power;
        Race.penaltyTime = penalty;
        Race.playerCurrentTime = seconds;
        Do("call GameUI OnLevelComplete");
        AssertStars(stars);
        Assert.Equal(stars, PlayerPrefs.GetInt("LevelStar" + level));
        Assert.Equal(prize, Race.totalPrize);
    }

    void AssertStars(int stars)
    {
        Image[] images = { Race.panels.gameFinish.stars.Star1, Race.panels.gameFinish.stars.Star2, Race.panels.gameFinish.stars.Star3 };
        // Star i should be white exactly when i is no greater than the earned count; for example,
        // 2 stars means white, white, not white.
        Assert.Equal(Enumerable.Range(1, 3).Select(i => i <= stars), images.Select(i => i.color.Equals(Color.white)));
    }

    [Fact]
    public void StoredStarsOnlyRiseEvenOnAStarlessFinishAndOnlyAFasterTimeIsBest()
    {
        PlayerPrefs.SetInt("CurrentLevelUnlocked", 3);
        PlayerPrefs.SetInt("LevelStar1", 2);
        PlayerPrefs.SetFloat("BestTime1", 20f);
        ToRace(1);
        // A slower 50-second run must keep the stored 20-second best, the shown best time, and the
        // unlock value of 3.
        Race.powerAmount = 40;
        Race.playerCurrentTime = 50;
        Do("call GameUI OnLevelComplete");
        Assert.Equal(2, PlayerPrefs.GetInt("LevelStar1"));
        Assert.Equal(20f, PlayerPrefs.GetFloat("BestTime1"));
        Assert.Equal("BEST TIME: <color=white>00:20.00</color>", Race.panels.gameFinish.bestTime.text);
        Assert.Equal(3, PlayerPrefs.GetInt("CurrentLevelUnlocked"));

        // The second finish, at power 0, must not lower the stored 2 stars, but its 10-second time
        // replaces the best.
        Race.powerAmount = 0;
        Race.playerCurrentTime = 10;
        Do("call GameUI OnLevelComplete");
        Assert.Equal(2, PlayerPrefs.GetInt("LevelStar1"));
        Assert.Equal(10f, PlayerPrefs.GetFloat("BestTime1"));
    }

    [Fact]
    public void FailingShowsTheFailedPanelWithAdsAndStopsTime()
    {
        ToRace(1);
        Countdown();
        Do("wait 22", "call GameUI OnLevelFailed");
        Assert.True(Shown(Race.panels.gameFailed.root) && !Shown(Race.panels.gamePlay.root) && !Shown(Race.panels.gameFinish.root));
        Assert.EndsWith("[AdMob] banner shown" + System.Environment.NewLine + "[AdMob] interstitial shown", Output.TrimEnd());
        Assert.Equal(0f, Time.timeScale);
        // A failure also marks the game as finished, besides freezing time.
        Assert.True(Race.gameFinished);
    }

    [Fact]
    public void PauseStopsTheRaceAndResumeGoesOn()
    {
        ToRace(1);
        // A pause and resume before the countdown ends must return to the start panel, not to the
        // play panel.
        Do("call GameUI PauseGame", "call GameUI ResumeGame");
        Assert.True(Shown(Race.panels.gameStart.root) && !Shown(Race.panels.gamePlay.root));
        Countdown();
        Assert.True(Object.FindObjectOfType<RCC_CarControllerV3>().canControl);
        Do("call GameUI PauseGame");
        float time = Race.playerCurrentTime;
        Do("wait 1");
        // While paused, the race clock must not advance, even across one second of waits.
        Assert.Equal(time, Race.playerCurrentTime);
        Assert.True(Shown(Race.panels.gamePuased.root) && !Shown(Race.panels.gamePlay.root));
        Assert.True(Time.timeScale == 0f && AudioListener.pause);
        Assert.EndsWith("[AdMob] banner shown", Output.TrimEnd());

        Do("call GameUI ResumeGame", "wait 1");
        Assert.True(Race.playerCurrentTime > time);
        Assert.True(Shown(Race.panels.gamePlay.root) && !Shown(Race.panels.gamePuased.root));
        Assert.True(Time.timeScale == 1f && !AudioListener.pause);
        Assert.EndsWith("[AdMob] banner hidden", Output.TrimEnd());
    }

    [Fact]
    public void RestartMainMenuAndNextLevelEachLoadOnceAndSkipLevelOpensItsPanel()
    {
        ToRace(1);
        Do("call GameUI OnLevelFailed", "call GameUI SkipLevel");
        Assert.True(Shown(Race.panels.gameFailed.skipPanel));
        Do("call GameUI RestartGame", "call GameUI MainMenu", "wait 4");
        Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        // Scene 2 is logged twice, once for entering the race and once for the restart; the
        // MainMenu call made right after adds no load.
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Output, @"\[Scene\] 2 loaded").Count);
        Assert.Equal(1f, Time.timeScale);

        Do("call GameUI NextLevel", "call GameUI MainMenu", "wait 4");
        // After NextLevel then MainMenu, the menu opens on level select.
        Assert.Equal("SELECT LEVEL", Menu.menuGUI.TxtTitle.text);
        Assert.True(Shown(Menu.menuPanels.SelectLevel));

        // Starting a race and then leaving it returns to the main menu panel instead.
        Do("call MainMenu StartGame", "wait 4", "call GameUI MainMenu", "wait 4");
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.True(Shown(Menu.menuPanels.MainMenu) && !Shown(Menu.menuPanels.SelectLevel));
    }

    [Fact]
    public void ARewardedVideoOnFailureUnlocksTheLevel()
    {
        PlayerPrefs.SetInt("CurrentLevelUnlocked", 1);
        ToRace(2);
        Do("call GameUI OnLevelFailed", "call GameUI WatchVideo");
        // The message box first shows a loading title, and about 1.2 seconds later shows success
        // with only the Next button.
        Assert.Equal("Loading Ad", MessageBox.Instance.titleTxt.text);
        Do("wait 1.2");
        Assert.Equal("Congratulations!", MessageBox.Instance.titleTxt.text);
        Assert.True(Shown(MessageBox.Instance.btnNext) && !Shown(MessageBox.Instance.btnOk));
        // Watching the video after failing level 2 raises the unlock value from 1 to 2.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevelUnlocked"));
    }

    [Fact]
    public void ControlsAndTheCameraFollowButtonsDragsWithinLimitsAndTheSlider()
    {
        ToRace(1);
        Countdown();
        RCC_Camera cam = Object.FindObjectOfType<RCC_Camera>();
        // Controller 1 clears both steering flags, 2 selects the accelerometer, and 0 selects the
        // steering wheel.
        Do("call GameUI ChangeController 1");
        Assert.False(RCC_Settings.Instance.useSteeringWheelForSteering || RCC_Settings.Instance.useAccelerometerForSteering);
        Do("call GameUI ChangeController 2");
        Assert.True(RCC_Settings.Instance.useAccelerometerForSteering && !RCC_Settings.Instance.useSteeringWheelForSteering);
        Do("call GameUI ChangeController 0");
        Assert.True(RCC_Settings.Instance.useSteeringWheelForSteering && !RCC_Settings.Instance.useAccelerometerForSteering);

        Do("mouse 1 640 500 10", "wait 0.04");
        Assert.Equal(10f, cam.distance);
        // The input made at 100,100 leaves the distance at 10, whereas the same input at 640,500
        // changes it.
        Do("mouse 1 100 100 10", "wait 0.04", "mouse 0 640 500 10", "wait 0.04");
        Assert.Equal(10f, cam.distance);
        Do("mouse 1 640 500 30", "wait 0.04");
        Assert.Equal(30f, cam.distance);
        // The -60 input ends at a distance of 5, so the distance is held at a lower limit.
        Do("mouse 1 640 500 -60", "wait 0.04");
        Assert.Equal(5f, cam.distance);

        // The slider is set to 7 before SetHight reads it, and the camera height takes that value.
        Do("set Slider value 7", "call GameUI SetHight heightSlider");
        Assert.Equal(7f, cam.height);
    }

    [Fact]
    public void IndicatorLightsBlinkInTurn()
    {
        ToRace(1);
        GameObject[] lights = Object.FindObjectOfType<IndicatorLight>().lights;
        Do("wait 1.1");
        // After 1.1 seconds the first pair of lights is on; two seconds later the second pair is
        // on instead.
        Assert.Equal(new[] { true, true, false, false }, lights.Select(l => l.activeSelf));
        Do("wait 2");
        Assert.Equal(new[] { false, false, true, true }, lights.Select(l => l.activeSelf));
    }
}
