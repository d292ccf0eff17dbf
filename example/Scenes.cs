/*
 * Builds the game's three scenes in code and registers their builders, in the order MainMenu,
 * Play, Help, which gives their build indices 0 to 2. Obj makes a named, positioned object; Add
 * attaches a component and fills its fields by name through reflection. Prefab objects are built
 * like scene objects, then removed from the scene with Engine.MakePrefab. Play repeats one block
 * per lane, with the lane index picking the name, yaw, vehicle prefixes and layer, and hands the
 * collected arrays to GameManager and PlaySceneUIEvents.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

/// <summary>
/// The scenes that Unity would load, built in code with the serialized fields set as the inspector would.
/// Art and sounds are blank named placeholders.
/// </summary>
public static class Scenes
{
    // Lanes in GameManager's signal order. The crossing lies at the origin; each lane's objects are
    // children of its generator: x across the road (its incoming side at +3), z along its traffic.
    public static readonly string[] Lanes = { "Up", "Left", "Right", "Bottom" };
    /// <summary>
    /// Road rotation per lane, in Lanes order: Up 180, Left 90, Right 270, Bottom 0 degrees about
    /// the vertical axis.
    /// </summary>
    static readonly float[] Yaws = { 180, 90, 270, 0 };
    static readonly string[] Prefixes = { "CarUp", "CarLeft", "CarRyt", "CarDown" };
    /// <summary>
    /// Lane i uses layer 8 + i, so Up is 8 and Bottom 11; its signal bar, pedestrians and generator
    /// use it, as do the destructors in other roads named for this lane.
    /// </summary>
    const int FirstLaneLayer = 8;

    public static void Register()
    {
        SceneManager.AddScene("MainMenu", MainMenu);
        SceneManager.AddScene("Play", Play);
        SceneManager.AddScene("Help", Help);
    }

    /// <summary>
    /// SetParent(parent, false) makes the position and yaw local to the parent, or world values
    /// when parent is null; the active state is set last.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, float yaw = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// fields holds name and value pairs, as in Add&lt;Text&gt;(go, "text", "+1"). Each name is
    /// looked up, public or not, on T and then on each base type in turn; a name no type declares
    /// runs out of base types and throws, and a wrongly typed value throws in SetValue.
    /// </summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            FieldInfo field = null;
            for (Type t = typeof(T); field == null; t = t.BaseType)
                field = t.GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            field.SetValue(component, fields[i + 1]);
        }
        return component;
    }

    /// <summary>
    /// Size is the full width, height and length; centreY raises the centre, so a box 1.5 high
    /// centred at 0.5 spans -0.25 to 1.25.
    /// </summary>
    static void Box(GameObject go, float x, float y, float z, float centreY = 0, bool trigger = false) =>
        Add<Collider>(go, "size", new Vector3(x, y, z), "center", new Vector3(0, centreY, 0), "isTrigger", trigger);

    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite(n)).ToArray();
    static AudioClip Clip(string name) => new AudioClip(name);
    static Image Img(string name, string sprite, Transform parent = null, bool active = true) => Add<Image>(Obj(name, parent, active: active), "sprite", new Sprite(sprite));
    static Text Txt(string name, string text, Transform parent = null) => Add<Text>(Obj(name, parent), "text", text);

    /// <summary>
    /// Panels start inactive; each Animator gets a "Go" clip naming DisablePanel, and panels that
    /// stop time also name StopTime for their opening clip.
    /// </summary>
    static GameObject Panel(string name, bool stopsTime)
    {
        GameObject panel = Obj(name, active: false);
        Animator animator = panel.AddComponent<Animator>();
        animator.AddClip("Go", true, "DisablePanel");
        if (stopsTime) animator.openingClip = new[] { "StopTime" };
        panel.AddComponent<PanelAnimationsEvents>();
        return panel;
    }

    /// <summary>
    /// Three tabs in the order consume, upgrade, tickets, with only consume active at first; both
    /// scenes index them that way.
    /// </summary>
    static GameObject[] Tabs(Transform parent) => new[] { Obj("ConsumeTab", parent), Obj("UpgradeTab", parent, active: false), Obj("TicketsTab", parent, active: false) };

    static void MainMenu()
    {
        GameObject camera = Obj("Camera");
        camera.tag = "MainCamera";
        GameObject[] tabs = Tabs(null);
        Add<MainUIEventMenumanager>(camera, "tabPanels", tabs);
        GameObject onePlus = Engine.MakePrefab(Obj("OnePlus"));
        Add<Text>(onePlus, "text", "+1");
        foreach (string item in new[] { "AutoSignal", "NoPedestrian", "NoTram", "NoFrustration", "DoubleTickets" })
            Img("Buy" + item, item, tabs[0].transform);
        var upgrades = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            upgrades[i] = Img("Upgrade" + (i + 1), "upgrade" + (i + 1), tabs[1].transform).gameObject;
            Txt("Upgrade" + (i + 1) + "Name", "Upgrade " + (i + 1), upgrades[i].transform);
            // Prices double per upgrade: 2000 << i gives 2000, 4000 and 8000.
            Txt("Upgrade" + (i + 1) + "Price", (2000 << i).ToString(), upgrades[i].transform);
        }
        GameObject store = Obj("Store");
        Add<StoreUIEvents>(store, "ticketPanel", tabs[2], "onePlus", onePlus);
        Add<StoreUIUpdates>(store, "upgrades", upgrades, "upgradeImeges", Sprites("upgrade1_bought", "upgrade2_bought", "upgrade3_bought"), "ticketPanel", tabs[2]);
    }

    static void Help()
    {
        GameObject page = Obj("Help");
        Sprite[] pages = Sprites("page0", "page1", "page2", "page3", "page4");
        SpriteRenderer image = Add<SpriteRenderer>(page, "sprite", pages[0]);
        page.AddComponent<Animator>().AddClip("Play", true, "SwitchImage", "SwitchAnimation");
        Add<HelpEvents>(page, "images", pages, "image", image);
    }

    /// <summary>
    /// A solid box, and around it a trigger box one unit wider and longer, so a 2 by 4 car gets a 3
    /// by 5 trigger; only that trigger is on the car-tagged object itself. One front detector per x
    /// offset sits at z = length / 2 + 0.2, i.e. 2.2 for a length of 4.
    /// </summary>
    static GameObject Vehicle(string name, float speed, float length, float width, params float[] detectors)
    {
        GameObject vehicle = Obj(name);
        vehicle.tag = "car";
        Box(vehicle, width, 1.5f, length, 0.5f);
        Box(vehicle, width + 1, 2, length + 1, 0.6f, true);
        GameObject floor = Obj("FloorDetector", vehicle.transform, 0, -0.5f);
        Box(floor, 1, 0.5f, 1, 0, true);
        floor.AddComponent<GroundDetection>();
        Add<vehicleMovements>(vehicle, "speed", speed, "floorDetector", floor,
            "frontDetector", detectors.Select(x => Obj("FrontDetector", vehicle.transform, x, 0.5f, length / 2 + 0.2f).transform).ToArray(),
            "carCrash", Clip("crash"), "tireSkidClip", Clip("tireskid"), "ambulanceHornClip", Clip("horn"),
            "truckStopClip", Clip("truckstop"), "truckRunClip", Clip("truckrun"));
        return Engine.MakePrefab(vehicle);
    }

    static void Play()
    {
        GameObject camera = Obj("Camera", null, 0, 60, -30);
        camera.tag = "MainCamera";
        camera.AddComponent<SmoothFollow>().enabled = false;
        // The floor's top is at y -0.5, so a vehicle at y 0 has its floor detector, spanning -0.75
        // to -0.25, overlapping it.
        Add<Collider>(Obj("Floor", null, 0, -1), "size", new Vector3(1000, 1, 1000)).tag = "floor";
        Sprite[] lightSprites = Sprites("red", "yellow", "green");

        var bars = new GameObject[4];
        var triggers = new GameObject[4];
        var lights = new Light[4];
        var buttons = new Image[4];
        var generators = new GameObject[4];
        var points = new GameObject[4];
        var smiles = new GameObject[4];
        for (int i = 0; i < Lanes.Length; i++)
        {
            string lane = Lanes[i];
            // The road object is both the lane's parent and its generator; its yaw turns the
            // lane's local layout around the crossing.
            GameObject road = Obj(lane, null, yaw: Yaws[i]);
            Transform t = road.transform;
            road.AddComponent<AudioSource>();
            // The signal bar is a solid box on the incoming side, 10 before the crossing, on the
            // lane's layer.
            bars[i] = Obj("Signal" + lane, t, 3, 0.5f, -10);
            bars[i].layer = FirstLaneLayer + i;
            Box(bars[i], 3, 2, 1);
            bars[i].AddComponent<Signalbars>();
            // Starts inactive; its box, z -9.5 to -7.5, begins where the bar's box, -10.5 to -9.5,
            // ends.
            triggers[i] = Obj("Trigger" + lane, t, 3, 0.5f, -8.5f, active: false);
            Box(triggers[i], 3, 2, 2, 0, true);
            triggers[i].AddComponent<MakeSignalSmooth>();
            lights[i] = Add<Light>(Obj("Light" + lane, t, 6, 4, -10), "color", Color.red);
            buttons[i] = Img("Button" + lane, "red");
            // One destructor per other lane, on the outgoing side at x -3, 40 from the crossing,
            // each on the layer of the lane it is named for.
            for (int j = 0; j < Lanes.Length; j++)
                if (j != i)
                {
                    GameObject destructor = Obj("Distructor" + lane + Lanes[j], t, -3, 0.5f, -40);
                    destructor.layer = FirstLaneLayer + j;
                    Box(destructor, 3, 2, 1);
                }

            string p = Prefixes[i];
            // Six prefabs per lane, all alike: speed 8, length 4, width 2, with front detectors at
            // x -0.6 and 0.6.
            GameObject[] prefabs = new[] { p + "Car", p + "Car1", p + "Car2", p + "Truck", p + "Bus", p + "carAmb" }
                .Select(n => Vehicle(n, 8, 4, 2, -0.6f, 0.6f)).ToArray();
            generators[i] = road;
            // Vehicles spawn 90 back on the incoming side; the turn points lie at z 4 and 10,
            // turned 90 and -90 degrees; Range(1, 7) gives progress1 to progress7.
            Add<GenrateVehicle>(road, "frustrationDetector", Obj("Frustrated" + lane, active: false), "layer", FirstLaneLayer + i,
                "frustratedClip", Clip("frustrated"), "truckRunClip", Clip("truckrun"),
                "progressBar", Img("Progress" + lane, "progress0"), "progressBarSprites", Sprites(Enumerable.Range(1, 7).Select(n => "progress" + n).ToArray()),
                "frusTexts", Txt("Frustration" + lane, "0%"), "delay", 2f, "prefab", prefabs, "totalObjectsTocreate", 7,
                "pos", Obj("Spawn" + lane, t, 3, 0, -90).transform, "rytTurnpoint", Obj("RytTurn" + lane, t, 3, 0, 4, 90).transform,
                "leftTurnPoint", Obj("LeftTurn" + lane, t, 3, 0, 10, -90).transform, "blinkLight", Add<Light>(Obj("Blink" + lane, t), "color", Color.red));

            // Pedestrians cross this lane's road just past its signal, on the lane's layer.
            var models = new GameObject[3];
            // Each model's 1.8 high box is centred at 0.9, so it stands on y 0.
            for (int k = 0; k < 3; k++)
            {
                models[k] = Obj("Man" + lane + k);
                models[k].tag = "man";
                models[k].layer = FirstLaneLayer + i;
                Box(models[k], 0.6f, 1.8f, 0.6f, 0.9f);
                models[k].AddComponent<HumanWalk>();
                Engine.MakePrefab(models[k]);
            }
            // With yaw -90 the point faces -x, so pedestrians from x 12 head toward the curb at x
            // 7 and the turn points at x -8 and -10.
            points[i] = Obj("Ped" + lane, t, 12, 0, -8, -90);
            HumanCreations creations = Add<HumanCreations>(points[i], "leftTurnPoint", Obj("PedLeftTurn" + lane, t, -8, 0, -8, 180).transform,
                "rytTurnpoint", Obj("PedRytTurn" + lane, t, -10, 0, -8, 225).transform, "signalBar", Obj("Curb" + lane, t, 7, 0, -8).transform,
                "models", models, "signelSprite", Sprites("walk", "wait"), "signelbutton", Img("PedButton" + lane, "wait"));
            smiles[i] = Obj("Smile" + lane);
            Add<AngerySmile>(smiles[i], "humanCreations", creations);
        }

        // The tram enters from x -100 at speed 15, with a 10 long, 1.5 wide body and no front
        // detectors.
        GameObject tramGenerator = Obj("Tramgenrator", null, yaw: 90);
        Add<GenrateVehicle>(tramGenerator, "tramClip", Clip("tram"), "prefab", new[] { Vehicle("Tram", 15, 10, 1.5f) },
            "pos", Obj("TramSpawn", null, -100).transform);

        GameObject result = Obj("Result", active: false);
        GameObject consumables = Obj("ConsumablesPanel");
        consumables.AddComponent<Animator>();
        string[] items = { "NoTram", "NoPedestrian", "AutoSignal", "NoFrustration", "DoubleTickets" };
        // consumeableSprites holds each item's off then on sprite, so item k's are at 2k and 2k +
        // 1; carGenraters is reordered Up, Bottom, Left, Right.
        Add<GameManager>(camera, "agerySmils", smiles, "pedestrainPoints", points, "signalBarsTriggers", triggers, "signalBars", bars,
            "lifgts", lights, "resultPopUp", result, "buttonsimages", lightSprites, "buttons", buttons,
            "resultTexts", new[] { Txt("Passed", "", result.transform), Txt("Bonus", "", result.transform), Txt("TicketsWon", "", result.transform) },
            "txtTimerTriumph", Obj("TramTime").AddComponent<TextMesh>(), "txtTimeTriumph", Obj("Time").AddComponent<TextMesh>(),
            "txtScoreTriumph", Obj("Score").AddComponent<TextMesh>(), "warning", Obj("Warning", active: false).transform,
            "consumeables", items.Select(n => Img(n, n, consumables.transform)).ToArray(),
            "consumeableSprites", Sprites(items.SelectMany(n => new[] { n + "_off", n + "_on" }).ToArray()),
            "consumeAbelsTexts", items.Select(n => Txt(n + "Count", "0", consumables.transform)).ToArray(),
            "txttotalTickets", Txt("TotalTickets", ""), "tramAlarm", Clip("tramalarm"), "backgroundClip", Clip("background"),
            "carGenraters", new[] { generators[0], generators[3], generators[1], generators[2] }, "FMvalus", new int[4]);

        // The icon of a running consumable, with its timer.
        GameObject[] icons = items.Select(n => Obj(n + "Icon", active: false)).ToArray();
        Text[] iconTexts = icons.Select(icon => Txt(icon.name.Replace("Icon", "Timer"), "", icon.transform)).ToArray();
        GameObject tickets = Panel("TicketsPanel", true);
        // Icons follow the items order, so icons[2], AutoSignal, becomes imgSignal and icons[0],
        // NoTram, becomes imgTram; the timer texts pair the same way.
        Add<PlaySceneUIEvents>(Obj("UI"), "tramPanel", Panel("TramPanel", false), "pedestrianPanel", Panel("PedestrianPanel", false),
            "pausePanel", Panel("PausePanel", true), "pauseButton", Obj("PauseButton"), "resultPanel", result,
            "ticketsPurchasePanel", tickets, "consumeAblePanel", consumables, "go", new Sprite("arrow_go"), "back", new Sprite("arrow_back"),
            "button", Img("Arrow", "arrow_back"), "tabPanels", Tabs(tickets.transform),
            "ticketButton", Img("TicketsTabButton", "tab_off", tickets.transform), "upgradeButton", Img("UpgradeTabButton", "tab_off", tickets.transform),
            "consumeableTabButton", Img("ConsumeTabButton", "tab_on", tickets.transform),
            "ticketButtonSprite", Sprites("tab_off", "tab_on"), "upgradeButtonSprite", Sprites("tab_off", "tab_on"), "consumeableButtonSprite", Sprites("tab_off", "tab_on"),
            "mainCamera", camera, "imgSignal", icons[2], "imgTram", icons[0], "imgpedstrain", icons[1], "imgFrustration", icons[3],
            "imgDoubleticket", icons[4], "txtSignal", iconTexts[2], "txtTram", iconTexts[0], "txtpedstrain", iconTexts[1],
            "txtFrustration", iconTexts[3], "txtDoubleTicket", iconTexts[4]);
    }
}
