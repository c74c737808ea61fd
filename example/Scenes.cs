/*
 * Builds the splash and level scenes in code and registers them under indexes 0 and 1. Each build
 * runs inside EngineHost.Load while Loading is set, so Awake waits until every object stands;
 * fields wired after AddComponent are therefore already set in Awake. Small helpers make named
 * objects at world positions, trigger or solid boxes, rotated spawn boxes and hidden pooled
 * bodies.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two scenes, built in code and wired as the editor would wire them; blank objects stand for
/// the art. The camera looks down from above the origin, so a tap at (x, y) lands on the world
/// point (x, z = y). The road runs along +X from the car spawns at x 0 to the finish at x 100;
/// track i crosses it at x 20·i, its trains running +Z from z -40 to a finish at z 40.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Raycasts use the mask 1 &lt;&lt; 8 = 256, so a tap can hit only the boxes on this layer.
    /// </summary>
    public const int TapLayer = 8;

    /// <summary>
    /// Where a tap hits the boxes tagged TrainCrossing_1 to _4, beside the road.
    /// </summary>
    public static readonly (float x, float y)[] TapPoints = { (30, 10), (70, 10), (65, -10), (85, -10) };

    public static void Register()
    {
        // Every load reruns the build action, so each load of the level starts from new objects.
        EngineHost.Register(0, Splash);
        EngineHost.Register(1, Level);
    }

    static void Splash()
    {
        Fader(null);
        Make("Splash").AddComponent<MoveToGameScene>();
    }

    static void Level()
    {
        // Camera.main looks for this tag. From height 50, a ray starts at (x, 50, y) and meets a
        // tap box's top, at 0.5, after 49.5.
        Make("Main Camera", new Vector3(0, 50, 0), tag: "MainCamera").AddComponent<Camera>();
        GameManager gm = Make("GameManager").AddComponent<GameManager>();
        gm.MaxActiveTrains = new[] { 1, 2 };
        gm.MaxActiveCars = new[] { 3, 4 };
        gm.CarsCrossedForLevelUp = new[] { 5, 8 };
        gm.Mask = 1 << TapLayer;
        gm.TrainCrossing = Make("Bell").AddComponent<AudioSource>();

        Transform canvas = Make("Canvas").transform;
        gm.UI_MainMenu = Make("MainMenu", parent: canvas);
        Make("HouseAd", parent: gm.UI_MainMenu.transform).AddComponent<Image>().gameObject.AddComponent<HouseAdsScaler>();
        gm.UI_InGame = Make("InGame", parent: canvas);
        gm.CarsLeft = Make("CarsLeft", parent: gm.UI_InGame.transform).AddComponent<Text>();
        gm.UI_PauseMenu = Make("PauseMenu", parent: canvas);
        gm.UI_LevelFinished = Make("LevelFinished", parent: canvas);
        gm.UI_LevelFailed = Make("LevelFailed", parent: canvas);
        gm.UI_Tutorial = Make("Tutorial", parent: canvas);
        Make("TutorialHand", parent: gm.UI_Tutorial.transform).AddComponent<Image>().gameObject.AddComponent<ObjectScaler>();
        // The tutorial is inactive during load, so neither it nor its hand is woken; their Awake
        // runs at its first SetActive(true).
        gm.UI_Tutorial.SetActive(false);
        Fader(canvas);

        GameObject sound = Make("SoundManager");
        sound.AddComponent<AudioSource>();
        gm.SM = sound.AddComponent<SoundManager>();
        // PlayOneShot prints the clip's name, e.g. "sound: Crash".
        gm.SM.Crash = new AudioClip { name = "Crash" };
        gm.SM.Click = new AudioClip { name = "Click" };
        gm.SM.Finish = new AudioClip { name = "Finish" };
        gm.SM.Failed = new AudioClip { name = "Failed" };
        Make("AdsHandler").AddComponent<AdsHandler>();
        Make("GoogleAnalyticsV4").AddComponent<GoogleAnalyticsV4>();
        Make("Socials").AddComponent<Socials>();

        // Each spawn area covers both lanes, so a car that has just left one lane's spawn blocks
        // the other lane's too.
        gm.CarSpawns_Pool = new[] { -2, 2 }.Select(z => Spawn("CarSpawn", 0, z, 90, new Vector3(4, 2, 8))).ToArray();
        gm.TrainSpawns_Pool = new CarSpawn[4];
        var barriers = new Animator[4];
        // Stop trigger i takes suffix stopTags[i - 1]: the trigger at x 34 (i = 2) is tagged _3
        // and the one at x 54 (i = 3) is tagged _2, while barriers, spawns and tap boxes keep
        // number i.
        string[] stopTags = { "_1", "_3", "_2", "_4" };
        for (int i = 1; i <= 4; i++)
        {
            float x = 20 * i;
            // Six units before track i, e.g. x 14 for i = 1, spanning z -4 to 4.
            Box("CarStopTrigger " + i, x - 6, 0, new Vector3(1, 2, 8), "CarStopTrigger_TrainCrossing" + stopTags[i - 1]);
            barriers[i - 1] = Make("Barrier " + i, new Vector3(x, 0, -4)).AddComponent<Animator>();
            gm.TrainSpawns_Pool[i - 1] = Spawn("TrainSpawn " + i, x, -40, 0, new Vector3(2, 2, 10));
            Box("TrainFinishTrigger " + i, x, 40, new Vector3(2, 2, 1), "TrainFinishTrigger");
            Box("TrainsCrossedCheck " + i, x, 0, new Vector3(2, 2, 8)).AddComponent<TrainsCrossedCheck>();
            ActivateTrainArrow arrow = Box("ArrowTrigger " + i, x, -20, new Vector3(2, 2, 1)).AddComponent<ActivateTrainArrow>();
            arrow.Arrow = Make("Arrow " + i, new Vector3(x, 0, -8), arrow.transform);
            // Tap boxes are solid and 4 by 4: a tap within 2 units of (30, 10) in x and y hits
            // TrainCrossing_1.
            GameObject tap = Box("Tap " + i, TapPoints[i - 1].x, TapPoints[i - 1].y, new Vector3(4, 1, 4), "TrainCrossing_" + i, false);
            tap.layer = TapLayer;
        }
        gm.TrainCrossingObject_1 = barriers[0];
        gm.TrainCrossingObject_2 = barriers[1];
        gm.TrainCrossingObject_3 = barriers[2];
        gm.TrainCrossingObject_4 = barriers[3];
        Box("CarFinishTrigger", 100, 0, new Vector3(1, 2, 8), "CarFinishTrigger");

        // Six cars, 4 long in X, and four trains, 10 long in Z, are built once and kept hidden at
        // z -100.
        gm.Cars_Pool = Enumerable.Range(1, 6).Select(i => Pooled<Car>("Car " + i, new Vector3(4, 2, 2), "Untagged")).ToArray();
        foreach (Car car in gm.Cars_Pool)
            Make("Wheel", parent: car.transform).AddComponent<WheelRotation>().RB = car.GetComponent<Rigidbody>();
        gm.Trains_Pool = Enumerable.Range(1, 4).Select(i => Pooled<Train>("Train " + i, new Vector3(2, 2, 10), "Train")).ToArray();

        GameObject trees = Make("Trees", new Vector3(50, 0, 30));
        foreach (string variant in new[] { "Pine", "Oak", "Birch" })
            Make(variant, new Vector3(50, 0, 30), trees.transform);
        trees.AddComponent<RandomRotation>();
    }

    static GameObject Make(string name, Vector3 position = default, Transform parent = null, string tag = "Untagged")
    {
        // SetParent runs before the position is set, so the given position is always in world
        // coordinates.
        var o = new GameObject(name) { tag = tag };
        o.transform.SetParent(parent);
        o.transform.position = position;
        return o;
    }

    static GameObject Box(string name, float x, float z, Vector3 size, string tag = "Untagged", bool trigger = true)
    {
        // Every box stands at height 0, so only x and z decide whether two boxes overlap.
        GameObject o = Make(name, new Vector3(x, 0, z), tag: tag);
        BoxCollider box = o.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return o;
    }

    static CarSpawn Spawn(string name, float x, float z, float angle, Vector3 size)
    {
        CarSpawn spawn = Box(name, x, z, size).AddComponent<CarSpawn>();
        // The collider stays aligned to world axes; only the Y angle turns a relative force, so 90
        // points along +X and 0 along +Z.
        spawn.transform.eulerAngles = new Vector3(0, angle, 0);
        return spawn;
    }

    static T Pooled<T>(string name, Vector3 size, string tag) where T : Component, new()
    {
        // The object is deactivated before its script is added, so it stays out of physics and
        // searches, and its Awake waits for its first activation.
        GameObject o = Box(name, 0, -100, size, tag, false);
        o.AddComponent<Rigidbody>();
        o.SetActive(false);
        return o.AddComponent<T>();
    }

    static void Fader(Transform canvas)
    {
        GameObject o = Make("Fader", parent: canvas);
        ScreenFader fader = o.AddComponent<ScreenFader>();
        fader.Fader = o.AddComponent<Image>();
        // Opaque black, so each scene starts fully covered.
        fader.Fader.color = new Color(0, 0, 0, 1);
    }
}
