/*
 * Makes each scene's objects in code when the engine loads it by build index. Index 0 holds only
 * the AdsManager, 1 the menu and 2 the race. Small helpers create named GameObjects under a
 * parent, optionally inactive, and add UI components. The Build methods store these in the game
 * scripts' public fields as a saved scene would. Engine sets its building flag around Build, so no
 * Awake or OnEnable runs while the helpers work. Those messages arrive only after the whole scene
 * is in place, when every field is already filled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's scenes, by build index as Unity's build settings would list them: 0 boot, 1 menu,
/// 2 race. Objects are named after the field that holds them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The grey of a star not yet earned, used for level-tile and finish-panel stars.
    /// </summary>
    static readonly Color Dim = new Color(0.3f, 0.3f, 0.3f);

    public static void Build(int index)
    {
        System.Console.WriteLine("[Scene] " + index + " loaded");
        // Any other index builds nothing, yet LoadScene still makes it the active scene.
        switch (index)
        {
            case 0:
                Node("AdsManager", null).AddComponent<AdsManager>();
                break;
            case 1:
                BuildMenu();
                break;
            case 2:
                BuildRace();
                break;
        }
    }

    static GameObject Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set before SetActive, so the object's activity in the hierarchy already
        // counts its parent.
        go.transform.parent = parent;
        // An object built active under an inactive parent stays hidden until that parent is shown.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The new() constraint is carried over from AddComponent&lt;T&gt;, which needs it.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Node(name, parent, active).AddComponent<T>();
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, Color color, bool active = true)
    {
        Image image = Add<Image>(name, parent, active);
        image.color = color;
        return image;
    }

    static Image Bar(string name, Transform parent)
    {
        Image bar = Picture(name, parent, Color.white);
        // Starts empty, so show prints "fill 0.00" until a script fills it.
        bar.fillAmount = 0f;
        return bar;
    }

    static Button Clickable(string name, Transform parent)
    {
        Button button = Add<Button>(name, parent);
        // Button.image reads the Image on its own object, so each clickable object gets one.
        button.gameObject.AddComponent<Image>();
        return button;
    }

    static MessageBox Dialog(Transform parent, bool withNext)
    {
        // The box starts hidden. Its children are active themselves and appear once the box is
        // activated.
        MessageBox box = Add<MessageBox>("MessageBox", parent, false);
        Transform t = box.transform;
        box.titleTxt = Label("titleTxt", t);
        box.messageTxt = Label("messageTxt", t);
        box.loadingObj = Node("loadingObj", t);
        box.btnOk = Node("btnOk", t);
        // Only the race's failed panel has a Next button; the menu's box leaves btnNext null.
        box.btnNext = withNext ? Node("btnNext", t) : null;
        return box;
    }

    static void BuildMenu()
    {
        // Camera, FormatSecondsScript and MainMenu all share this one object at (0, 2, -6).
        GameObject cam = Node("Main Camera", null);
        cam.transform.position = new Vector3(0f, 2f, -6f);
        cam.AddComponent<Camera>();
        cam.AddComponent<FormatSecondsScript>();
        MainMenu menu = cam.AddComponent<MainMenu>();
        menu.menuMusic = Add<AudioSource>("menuMusic", null);
        menu.vehicleRoot = Node("vehicleRoot", null).transform;
        // The arguments are name, price, speed, braking, nitro and cabin: Vehicle 1 is free,
        // Vehicle 3 costs 20000, and only Vehicle 2 gets a Cabin.
        menu.vehicleSetting = new[]
        {
            Vehicle(menu.vehicleRoot, "Vehicle 1", 0, 80, 1000, 10, false),
            Vehicle(menu.vehicleRoot, "Vehicle 2", 1000, 100, 1200, 15, true),
            Vehicle(menu.vehicleRoot, "Vehicle 3", 20000, 140, 1500, 25, false),
        };

        Transform canvas = Node("Canvas", null).transform;
        menu.FadeBackGround = Add<Animator>("FadeBackGround", canvas);
        // The chained assignment stores the new MenuGUI both in the menu and in the local used
        // below.
        MainMenu.MenuGUI gui = menu.menuGUI = new MainMenu.MenuGUI();
        gui.TxtTitle = Label("TxtTitle", canvas);
        gui.TxtGameCash = Label("TxtGameCash", canvas);
        gui.TxtGameStar = Label("TxtGameStar", canvas);

        MainMenu.MenuPanels panels = menu.menuPanels = new MainMenu.MenuPanels();
        panels.MainMenu = Node("MainMenu", canvas);
        panels.SelectVehicle = Node("SelectVehicle", canvas);
        Transform select = panels.SelectVehicle.transform;
        gui.VehicleName = Label("VehicleName", select);
        gui.VehiclePrice = Label("VehiclePrice", select);
        gui.BodyKitPrice = Label("BodyKitPrice", select);
        // A child of the body-kit price label, so it shows and hides with that label.
        Node("coinIcon", gui.BodyKitPrice.transform);
        gui.VehicleSpeed = Label("VehicleSpeed", select);
        gui.VehicleBraking = Label("VehicleBraking", select);
        gui.VehicleNitro = Label("VehicleNitro", select);
        gui.customizeVehicle = Node("customizeVehicle", select);
        // Only the red swatch starts visible; the wheel and smoke swatches start inactive.
        Picture("ColorRed", gui.customizeVehicle.transform, new Color(1f, 0f, 0f));
        Picture("WheelColor", gui.customizeVehicle.transform, new Color(0f, 0f, 1f), false);
        Picture("SmokeColor", gui.customizeVehicle.transform, new Color(0.5f, 0.5f, 0.5f), false);
        gui.buyNewVehicle = Node("buyNewVehicle", select);
        gui.btnBKBuy = Node("btnBKBuy", select);
        gui.btnBKInstall = Node("btnBKInstall", select);
        gui.btnBKRemove = Node("btnBKRemove", select);
        gui.btnPlay = Clickable("btnPlay", select);

        panels.SelectLevel = Node("SelectLevel", canvas);
        menu.levelRoot = Node("levelRoot", canvas).transform;
        // Makes five tiles, Level1 to Level5, each a clickable object under levelRoot.
        for (int i = 1; i <= 5; i++)
        {
            Tile(menu.levelRoot, i);
        }

        // Every panel from here down starts hidden, unlike MainMenu and SelectVehicle above.
        panels.EnoughMoney = Node("EnoughMoney", canvas, false);
        panels.Settings = Node("Settings", canvas, false);
        panels.ExitGame = Node("ExitGame", canvas, false);
        panels.RewardedVideo = Node("RewardedVideo", canvas, false);
        panels.MessageBox = Dialog(canvas, false).gameObject;
        panels.dialogBuyConfirm = Node("dialogBuyConfirm", canvas, false);
        panels.dialogBuyBKConfirm = Node("dialogBuyBKConfirm", canvas, false);
        panels.RestPanel = Node("RestPanel", canvas, false);
        gui.loading = Node("loading", canvas, false);
        // The bar sits under the inactive loading object, so it is hidden until loading is shown.
        gui.loadingBar = Bar("loadingBar", gui.loading.transform);

        Node("OpenURL", null).AddComponent<OpenURL>();
    }

    static MainMenu.VehicleSetting Vehicle(Transform root, string name, int price, float speed, float braking, float nitro, bool cabin)
    {
        // Every vehicle's body kit costs 500. The kit object starts inactive, while a Cabin, when
        // there is one, starts active.
        MainMenu.VehicleSetting setting = new MainMenu.VehicleSetting { name = name, price = price };
        setting.vehicle = Node(name, root, false);
        setting.vehiclePower = new MainMenu.VehicleSetting.VehiclePower { speed = speed, braking = braking, nitro = nitro };
        setting.bodyKit = new MainMenu.VehicleSetting.BodyKitSetting { price = 500 };
        setting.bodyKit.kit = Node("BodyKit", setting.vehicle.transform, false);
        setting.bodyKit.Cabin = cabin ? Node("Cabin", setting.vehicle.transform) : null;
        return setting;
    }

    static void Tile(Transform root, int number)
    {
        // The tile's own Button is its panel, and its labels and pictures are children of that
        // same object.
        Button button = Clickable("Level" + number, root);
        LevelSetting tile = button.gameObject.AddComponent<LevelSetting>();
        Transform t = tile.transform;
        tile.panel = button;
        tile.levelNumber = Label("levelNumber", t);
        tile.bestTime = Label("bestTime", t);
        tile.lockImage = Picture("lockImage", t, Color.white);
        tile.stars = new LevelSetting.StarClass { Star1 = Picture("Star1", t, Dim), Star2 = Picture("Star2", t, Dim), Star3 = Picture("Star3", t, Dim) };
    }

    static void BuildRace()
    {
        GameUI game = Node("GameUI", null).AddComponent<GameUI>();
        // The two clips are bare named AudioClips with no sound data.
        game.sounds = new GameUI.Sounds { music = Add<AudioSource>("music", null), countDown = new AudioClip("countDown"), countStart = new AudioClip("countStart") };
        GameUI.Panels panels = game.panels = new GameUI.Panels();
        Transform canvas = Node("Canvas", null).transform;

        GameObject start = Node("GameStart", canvas);
        panels.gameStart = new GameUI.Panels.GameStart { root = start, startTimeUI = Label("startTimeUI", start.transform) };
        // The countdown's AudioSource sits on the startTimeUI label's object.
        panels.gameStart.startTimeUI.gameObject.AddComponent<AudioSource>();

        // GamePlay starts hidden. Its children are active themselves, so they appear with it.
        GameObject play = Node("GamePlay", canvas, false);
        panels.gamePlay = new GameUI.Panels.GamePlay
        {
            root = play,
            help = Node("help", play.transform, false),
            powerBar = Bar("powerBar", play.transform),
            currentTime = Label("currentTime", play.transform),
            currentLevel = Label("currentLevel", play.transform),
            powerText = Label("powerText", play.transform),
        };
        // The Slider here has no range, so 2 is kept as it is.
        Add<Slider>("heightSlider", play.transform).value = 2f;

        panels.gamePuased = new GameUI.Panels.GamePuased { root = Node("GamePuased", canvas, false) };
        GameObject failed = Node("GameFailed", canvas, false);
        // The failed panel's dialog is built with a Next button, and its skipPanel starts hidden.
        panels.gameFailed = new GameUI.Panels.GameFailed { root = failed, skipPanel = Node("skipPanel", failed.transform, false), MessageBox = Dialog(failed.transform, true).gameObject };

        Transform finish = Node("GameFinish", canvas, false).transform;
        // The star times are 30, 60 and 90; all three star pictures start grey.
        panels.gameFinish = new GameUI.Panels.GameFinish
        {
            root = finish.gameObject,
            yourTime = Label("yourTime", finish),
            bestTime = Label("bestTime", finish),
            totalPrize = Label("totalPrize", finish),
            stars = new GameUI.Panels.StarClass { Star1Time = 30, Star2Time = 60, Star3Time = 90, Star1 = Picture("Star1", finish, Dim), Star2 = Picture("Star2", finish, Dim), Star3 = Picture("Star3", finish, Dim) },
        };

        panels.gameStart.FadeBackGround = Add<Animator>("FadeBackGround", canvas);
        panels.gameStart.loading = Node("loading", canvas, false);
        panels.gameStart.loadingBar = Bar("loadingBar", panels.gameStart.loading.transform);

        panels.levelManager = new GameUI.LevelManager { root = Node("levelRoot", null).transform };
        // Makes six level objects, named "0" to "5", all inactive and each holding an Animator.
        for (int i = 0; i <= 5; i++)
        {
            Add<Animator>(i.ToString(), panels.levelManager.root, false);
        }
        panels.vehicleManager = new GameUI.VehicleManager { root = Node("vehicleRoot", null).transform };
        for (int i = 1; i <= 3; i++)
        {
            // Named "Vehicle 1" to "Vehicle 3", the same names the menu's vehicles use. All start
            // inactive.
            GameObject car = Node("Vehicle " + i, panels.vehicleManager.root, false);
            car.AddComponent<RCC_CarControllerV3>();
            // Each car gets four light child objects, handed to IndicatorLight in this order.
            car.AddComponent<IndicatorLight>().lights = new[] { Node("light1", car.transform), Node("light2", car.transform), Node("light3", car.transform), Node("light4", car.transform) };
        }

        Node("RCC_Camera", null).AddComponent<RCC_Camera>();
        MiniMap map = Node("MiniMap", null).AddComponent<MiniMap>();
        map.mapPlane = Node("mapPlane", map.transform).transform;
        map.miniMapCamera = Node("miniMapCamera", map.transform).transform;
        Node("MobileControl", null).AddComponent<MobileControl>();
        // The screenshot script is given the race canvas as its gUI object.
        Node("CaptureScreenshot", null).AddComponent<CaptureScreenshot>().gUI = canvas.gameObject;
    }
}
