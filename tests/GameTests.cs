/*
 * Runs the game's scenes frame by frame through EngineHost and checks GameManager state, UI
 * objects and the lines the game prints to the console. Every test gets a fresh instance whose
 * constructor captures console output, seeds the random generator, loads scene 1 and runs one
 * frame before looking up the GameManager. Helpers advance time, gather live cars and trains, read
 * the four crossing flags and count printed text, which is how sounds, ads and events are
 * observed. Parallel runs are turned off because the console writer and the loaded scene are
 * shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the game does, played on the example's level scene as the engine stand-in runs it.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Console.SetOut installs this writer for the whole process, so each test instance reads only
    /// the text written since its own constructor ran.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly GameManager gm;

    public GameTests()
    {
        Console.SetOut(output);
        // A fixed seed gives every use of UnityEngine.Random the same sequence on each run, which
        // keeps spawn timing and the visible tree repeatable.
        UnityEngine.Random.InitState(7);
        Scenes.Register();
        EngineHost.Load(1);
        // One frame runs before the lookup, so each test starts from a level that has already been
        // through one frame.
        EngineHost.Frame();
        gm = UnityEngine.Object.FindObjectOfType<GameManager>();
    }

    void StartGame()
    {
        gm.StartGame();
        // Half a second of play lets the first spawns happen, and tests such as the train-arrow
        // one expect a train to exist right after this call.
        EngineHost.Run(0.5f);
    }

    static bool RunUntil(Func<bool> done, float seconds)
    {
        // The condition is checked before each frame, so nothing runs if it already holds. At most
        // seconds / FrameTime frames run.
        for (int i = 0; i < seconds / EngineHost.FrameTime && !done(); i++)
            EngineHost.Frame();
        // This checks the condition one last time, so a timeout returns false and fails the
        // caller's Assert.True.
        return done();
    }

    static Car[] Cars() => UnityEngine.Object.FindObjectsOfType<Car>();

    static Train[] Trains() => UnityEngine.Object.FindObjectsOfType<Train>();

    /// <summary>
    /// The flags are listed in crossing order 1 to 4, so new bool[4] stands for all crossings open.
    /// </summary>
    bool[] Closed() => new[] { gm.CrossingClosed_1, gm.CrossingClosed_2, gm.CrossingClosed_3, gm.CrossingClosed_4 };

    /// <summary>
    /// Escaping makes the text match literally. Every occurrence anywhere in the output counts,
    /// even inside a longer line.
    /// </summary>
    int Printed(string text) => Regex.Matches(output.ToString(), Regex.Escape(text)).Count;

    [Fact]
    public void SplashFadesIntoTheLevelPausedOnItsMainMenu()
    {
        // This replaces the level loaded by the constructor. The splash is still showing at 3 s,
        // and the level has taken over by 4 s.
        EngineHost.Load(0);
        EngineHost.Run(3);
        Assert.Equal(0, EngineHost.Scene);
        EngineHost.Run(1);
        GameManager level = UnityEngine.Object.FindObjectOfType<GameManager>();
        Assert.True(level.UI_MainMenu.activeSelf && level.PauseGame);
        // No cars appear while the main menu holds the game paused.
        Assert.Empty(Cars());
    }

    [Fact]
    public void StartGameShowsTheTutorialAndCounterUntilTheTutorialHides()
    {
        StartGame();
        Assert.False(gm.PauseGame);
        Assert.True(gm.UI_InGame.activeSelf && gm.UI_Tutorial.activeSelf);
        Assert.Equal("00/05", gm.CarsLeft.text);
        EngineHost.Run(11);
        Assert.False(gm.UI_Tutorial.activeSelf);
    }

    [Fact]
    public void TapsToggleTheirCrossingsAndTheBellButNotWhilePausedOrOffThem()
    {
        EngineHost.Tap(Scenes.TapPoints[0].x, Scenes.TapPoints[0].y);
        StartGame();
        EngineHost.Tap(0, 0);
        Assert.Equal(new bool[4], Closed());
        // These are the expected flags for each tap point. Point 0 closes crossings 1 and 2
        // together, point 1 closes 3 and 4, and points 2 and 3 close only 3 or only 4. The bell
        // plays at full volume while a crossing is closed and is silent once it reopens.
        bool[][] toggled = { new[] { true, true, false, false }, new[] { false, false, true, true }, new[] { false, false, true, false }, new[] { false, false, false, true } };
        for (int i = 0; i < 4; i++)
        {
            EngineHost.Tap(Scenes.TapPoints[i].x, Scenes.TapPoints[i].y);
            Assert.Equal(toggled[i], Closed());
            Assert.Equal(1, gm.TrainCrossing.volume);
            EngineHost.Tap(Scenes.TapPoints[i].x, Scenes.TapPoints[i].y);
            Assert.Equal(new bool[4], Closed());
            Assert.Equal(0, gm.TrainCrossing.volume);
        }
    }

    [Fact]
    public void CarsWaitBeforeEachClosedCrossingThenFinishTogetherPastTheTarget()
    {
        // With no trains nothing can crash, and a target of 2 for the first level lets the three
        // cars finish it.
        gm.MaxActiveTrains = new[] { 0, 0 };
        gm.CarsCrossedForLevelUp = new[] { 2, 8 };
        StartGame();
        for (int i = 1; i <= 4; i++)
        {
            gm.OpenCloseCrossing(i);
            Assert.True(RunUntil(() => Cars().Length == 3 && Cars().All(c => c.CarStopTrigger == i), 20));
            // Each car must stop before crossing i. For crossing 2 that means x between 30 and 36.
            Assert.All(Cars(), c => Assert.InRange(c.transform.position.x, 20 * i - 10, 20 * i - 4));
            gm.OpenCloseCrossing(i);
        }
        Assert.True(RunUntil(() => gm.UI_LevelFinished.activeSelf, 20));
        // All three cars are counted, so the counter reads 03/02 instead of stopping at the
        // target.
        Assert.Equal("03/02", gm.CarsLeft.text);
    }

    [Fact]
    public void SpawnsSkippedWhileEverySpawnPointIsBlockedLeaveNoPhantoms()
    {
        // Blocking every car and train spawn point for 5 s must create nothing. Three seconds
        // after unblocking there are cars and exactly one train, so the skipped spawns left no
        // extra objects behind.
        var spawns = gm.CarSpawns_Pool.Concat(gm.TrainSpawns_Pool).ToList();
        spawns.ForEach(s => s.Blocked = true);
        StartGame();
        EngineHost.Run(5);
        Assert.Empty(Cars());
        Assert.Empty(Trains());
        spawns.ForEach(s => s.Blocked = false);
        EngineHost.Run(3);
        Assert.NotEmpty(Cars());
        Assert.Single(Trains());
    }

    [Fact]
    public void TrainsShowTheirArrowForFiveSecondsAndLeaveCountedAtTheFarFinish()
    {
        // With no cars, the train cannot hit anything on its way to the finish.
        gm.MaxActiveCars = new[] { 0, 0 };
        StartGame();
        Train train = Trains().Single();
        // The arrow for this train is the one at the same x position.
        GameObject arrow = UnityEngine.Object.FindObjectsOfType<ActivateTrainArrow>()
            .Single(a => a.transform.position.x == train.transform.position.x).Arrow;
        Assert.True(RunUntil(() => arrow.activeSelf, 10));
        // After the arrow first shows, it is still on at 4.9 s and off by 5.1 s.
        EngineHost.Run(4.9f);
        Assert.True(arrow.activeSelf);
        EngineHost.Run(0.2f);
        Assert.False(arrow.activeSelf);
        Assert.True(RunUntil(() => !train.gameObject.activeSelf, 20));
        Assert.Equal(1, gm.TrainsCrossed);
        Assert.True(train.transform.position.z > 30);
    }

    [Fact]
    public void TrainFinishTriggersNearTheSpawnAreIgnored()
    {
        gm.MaxActiveCars = new[] { 0, 0 };
        // Every train finish trigger is moved to z -5, near the spawn. The train must pass z 5 and
        // still be active.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.CompareTag("TrainFinishTrigger")))
            t.position = new Vector3(t.position.x, 0, -5);
        StartGame();
        Train train = Trains().Single();
        Assert.True(RunUntil(() => train.transform.position.z > 5, 20));
        Assert.True(train.gameObject.activeSelf);
    }

    [Fact]
    public void ACrashFailsTheLevelOnceWithSoundsAdAndEvent()
    {
        // The target can't be reached, so only a crash ends the level.
        gm.CarsCrossedForLevelUp = new[] { 99, 99 };
        StartGame();
        Assert.True(RunUntil(() => gm.UI_LevelFailed.activeSelf, 300));
        Car car = Cars().First();
        // A second crash is forced by enabling an idle train on a car. The failure sound, ad and
        // GameOver line must still be printed only once, although at least two crash sounds play.
        gm.Trains_Pool.First(t => !t.gameObject.activeSelf).EnableTrain(car.transform);
        EngineHost.Run(1);
        Assert.True(Printed("sound: Crash") >= 2);
        Assert.Equal(1, Printed("sound: Failed"));
        Assert.Equal(1, Printed("ad: interstitial shown"));
        Assert.Equal(1, Printed("GameOver Level: 1"));
        Assert.True(gm.UI_LevelFailed.activeSelf && !gm.UI_InGame.activeSelf);
    }

    [Fact]
    public void FinishedLevelLeadsToTheNextAndTheLastOneRepeats()
    {
        gm.MaxActiveTrains = new[] { 0, 0 };
        StartGame();
        Assert.True(RunUntil(() => gm.UI_LevelFinished.activeSelf, 60));
        Assert.Equal(2, gm.Level);
        Assert.Equal(1, Printed("sound: Finish"));
        Assert.Equal(1, Printed("ad: interstitial shown"));
        // Pausing is ignored while the level-finished screen is up.
        gm.PauseTheGame();
        Assert.True(gm.UI_LevelFinished.activeSelf && !gm.UI_PauseMenu.activeSelf);
        gm.NextLevel();
        Assert.Equal("00/08", gm.CarsLeft.text);
        Assert.True(gm.UI_InGame.activeSelf && !gm.PauseGame);
        Assert.True(RunUntil(() => gm.UI_LevelFinished.activeSelf, 60));
        // After the second level finishes, Level stays at 2, so the last level is played again.
        Assert.Equal(2, gm.Level);
    }

    [Fact]
    public void PauseResumeReplayAndBackToMenu()
    {
        StartGame();
        gm.PauseTheGame();
        Assert.True(gm.PauseGame && gm.UI_PauseMenu.activeSelf && !gm.UI_InGame.activeSelf);
        gm.PauseTheGame();
        Assert.True(!gm.PauseGame && gm.UI_InGame.activeSelf);
        gm.OpenCloseCrossing(1);
        // The crossing closed just before this call has to be open again after the replay.
        gm.ReplayLevel();
        EngineHost.Run(1);
        Assert.Equal(1, Printed("Replay Level: 1"));
        Assert.Equal(new bool[4], Closed());
        Assert.True(!gm.PauseGame && gm.UI_InGame.activeSelf && gm.CarsCrossed == 0);
        gm.BackToMainMenu();
        Assert.True(gm.PauseGame && gm.UI_MainMenu.activeSelf && !gm.UI_InGame.activeSelf);
        Assert.Empty(Cars());
    }

    [Fact]
    public void MenuButtonsOpenTheirPagesClickAndQuit()
    {
        Socials socials = UnityEngine.Object.FindObjectOfType<Socials>();
        socials.MoreGames();
        socials.RateGame();
        socials.OpenFacebook();
        socials.OpenTwitter();
        gm.SM.ClickSound();
        // Each of the four link buttons prints one "open " line.
        Assert.Equal(4, Printed("open "));
        Assert.Equal(1, Printed("sound: Click"));
        socials.QuitGame();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void FaderClearsTheCoveredStartAndCoversAgainOnRequest()
    {
        ScreenFader fader = UnityEngine.Object.FindObjectOfType<ScreenFader>();
        // The fader starts out covering the screen and clears within 0.2 s. A requested fade-in
        // has not finished at 0.2 s but has by 0.5 s.
        Assert.True(fader.Fader.enabled && fader.Fader.color.a > 0.5f);
        EngineHost.Run(0.2f);
        Assert.True(fader.FadingOutDone && !fader.Fader.enabled);
        fader.StartFadeIn();
        EngineHost.Run(0.2f);
        Assert.False(fader.FadingInDone);
        EngineHost.Run(0.3f);
        Assert.True(fader.FadingInDone && fader.Fader.enabled);
    }

    [Fact]
    public void ImagesPulseWheelsTurnAndOneTreeShows()
    {
        Transform houseAd = UnityEngine.Object.FindObjectOfType<HouseAdsScaler>().transform;
        float scale = houseAd.localScale.x;
        EngineHost.Run(0.1f);
        Assert.NotEqual(scale, houseAd.localScale.x);
        StartGame();
        Transform hand = UnityEngine.Object.FindObjectOfType<ObjectScaler>().transform;
        scale = hand.localScale.x;
        EngineHost.Run(0.1f);
        Assert.NotEqual(scale, hand.localScale.x);
        Assert.NotEqual(0, Cars().First().GetComponentsInChildren<WheelRotation>()[0].transform.eulerAngles.x);
        RandomRotation trees = UnityEngine.Object.FindObjectOfType<RandomRotation>();
        // Leaving out the first entry, exactly one tree in TreeList is active.
        Assert.Single(trees.TreeList.Skip(1), t => t.gameObject.activeSelf);
    }

    [Fact]
    public void CounterPadsToTwoDigitsAndShowsThreeAsTheyAre()
    {
        // Both numbers are padded to two digits, so 7 and 20 give 07/20. A three-digit count such
        // as 123 is shown unchanged next to 05.
        gm.CarsCrossed = 7;
        gm.CarsCrossedForLevelUp = new[] { 20 };
        Assert.Equal("07/20", gm.SetCarsLeftText());
        gm.CarsCrossed = 123;
        gm.CarsCrossedForLevelUp = new[] { 5 };
        Assert.Equal("123/05", gm.SetCarsLeftText());
    }

    [Fact]
    public void IsSameOrSubclassOfHoldsForTheTypeAndItsBasesOnly()
    {
        Assert.True(gm.IsSameOrSubclassOf<GameManager>());
        Assert.True(gm.IsSameOrSubclassOf<MonoBehaviour>());
        Assert.False(gm.IsSameOrSubclassOf<Car>());
        // A null component gives false instead of throwing.
        Assert.False(((Component)null).IsSameOrSubclassOf<GameManager>());
    }
}
