/*
 * Runs the level loop of a crossing game: while not paused, each frame reads clicks on crossing
 * colliders to toggle barriers, spawns pooled cars every 1.5 s and trains every 3 s at free spawn
 * points within per-level caps, and starts the level-finished sequence once CarsCrossed reaches
 * the level's target. PauseGame is the shared switch: Update here and Train.FixedUpdate both do
 * nothing while it is set, and the menu and transition methods set or clear it. Level indexes the
 * per-level arrays as Level-1, so MaxActiveCars and MaxActiveTrains need at least as many entries
 * as CarsCrossedForLevelUp. Transitions run as coroutines that pause, wait for the ScreenFader to
 * cover the screen, swap UI panels, then fade back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;

using UnityEngine.SceneManagement;
using System;

public class GameManager : MonoBehaviour
{
    //* UI
    public GameObject UI_LevelFinished, UI_LevelFailed, UI_PauseMenu, UI_MainMenu, UI_InGame, UI_Tutorial;

    //* TrainCrossing
    public AudioSource TrainCrossing;


    /// <summary>
    /// Animators for the four barriers, driven by the Open and Close triggers and read through
    /// their IsClosed bool; ResetGameObjects allows unassigned ones, but OpenCloseCrossing expects
    /// the one for its ID to be assigned.
    /// </summary>
    public Animator TrainCrossingObject_1, TrainCrossingObject_2, TrainCrossingObject_3, TrainCrossingObject_4;

    /// <summary>
    /// Fixed pools reused round robin by SpawnCar and SpawnTrain.
    /// </summary>
    public Car[] Cars_Pool;
    public CarSpawn[] CarSpawns_Pool;
    /// <summary>
    /// Spawn points are chosen at random, and any point whose Blocked flag is set is passed over.
    /// </summary>
    public CarSpawn[] TrainSpawns_Pool;
    public Train[] Trains_Pool;

    public int Level = 1;
    public bool PauseGame;

    /// <summary>
    /// Both start above their thresholds (1.5 s and 3 s), so the first car and train are attempted
    /// on the first unpaused frame.
    /// </summary>
    private float CarSpawnTimer = 10, TrainSpawnTimer = 10;

    /// <summary>
    /// True while that barrier is closed; flipped only by OpenCloseCrossing and cleared by
    /// ResetGameObjects, and any true flag turns the crossing sound on in Update.
    /// </summary>
    public bool CrossingClosed_1, CrossingClosed_2, CrossingClosed_3, CrossingClosed_4;
    public Text CarsLeft;
    /// <summary>
    /// Per-level tables indexed by Level-1, so on Level 2 the car cap is MaxActiveCars[1].
    /// </summary>
    public int[] MaxActiveTrains, MaxActiveCars;
    public int[] CarsCrossedForLevelUp;
    /// <summary>
    /// ActiveCars and ActiveTrains count pooled objects in play and are raised by the spawn
    /// methods; ActiveTrains is lowered by Train.DisableTrain, and TrainsCrossed is raised by
    /// TrainsCrossedCheck.
    /// </summary>
    public int TrainsCrossed, CarsCrossed, ActiveTrains, ActiveCars;
    /// <summary>
    /// TutorialTimer is 0 when no tutorial is running; StartgameIE sets it to 1, which arms the
    /// countdown in Update.
    /// </summary>
    private float GameTimer, TutorialTimer;
    /// <summary>
    /// Next pool slot to try; advanced only after a successful spawn and wrapped to 0 at the pool
    /// length.
    /// </summary>
    private int CarInPool, TrainInPool;

    public LayerMask Mask;

    public SoundManager SM;

    void Start()
    {
        // Begins paused on the main menu with the crossing sound muted, so Update does no spawning
        // until StartGame runs.
        CloseAllMenus_UI();
        UI_MainMenu.SetActive(true);
        PauseGame = true;
        TrainCrossing.volume = 0;
    }

    void Update()
    {
        // Returning here stops input, spawning, the level check, the tutorial countdown and the
        // sound update, so every timer below counts only unpaused time and the last volume is kept
        // while paused.
        if (PauseGame)
            return;

        #region CheckTrainCrossing
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only colliders on Mask layers within 500 units are hit, and the nearest one decides
            // which tag branch runs.
            if (Physics.Raycast(ray, out hit,500f,Mask))
            {
                Debug.DrawLine(ray.origin, hit.point);
                // The first two tags toggle a pair of barriers, the last two a single one;
                // barriers 3 and 4 can be reached both ways, so if they are out of step a pair
                // click swaps them, for example 3 closed and 4 open become 3 open and 4 closed.
                if (hit.transform.CompareTag("TrainCrossing_1"))
                {
                    OpenCloseCrossing(1);
                    OpenCloseCrossing(2);
                }
                if (hit.transform.CompareTag("TrainCrossing_2"))
                {
                    OpenCloseCrossing(3);
                    OpenCloseCrossing(4);
                }
                if (hit.transform.CompareTag("TrainCrossing_3"))
                {
                    OpenCloseCrossing(3);
                }
                if (hit.transform.CompareTag("TrainCrossing_4"))
                {
                    OpenCloseCrossing(4);
                }
            }
        }
        #endregion

        CarSpawnTimer += Time.deltaTime;
        TrainSpawnTimer += Time.deltaTime;

        GameTimer += Time.deltaTime;


        #region Spawn
        // The timer resets even when SpawnCar returns early, so a capped or blocked attempt waits
        // a full 1.5 s before the next try; trains follow the same pattern every 3 s.
        if (CarSpawnTimer > 1.5f)
        {
            CarSpawnTimer = 0;
            SpawnCar();
        }
        if (TrainSpawnTimer > 3)
        {
            TrainSpawnTimer = 0;
            SpawnTrain();
        }
        #endregion

        #region CheckLevelEnd

        // At or past the target, as two cars can finish in one frame. PauseGame is set inside the
        // coroutine right away, which stops this from starting it again next frame.
        if (CarsCrossed >= CarsCrossedForLevelUp[Level-1])
        {
            StartCoroutine(LevelFinished());
        }
        #endregion

        #region Tutorial
        // Counts up from 1 only while armed; after about 11 s of unpaused play, from 1 to past 12,
        // it drops to 0 and hides the tutorial panel.
        if(TutorialTimer>=1)
        {
            TutorialTimer += Time.deltaTime;
            if(TutorialTimer > 12)
            {
                TutorialTimer = 0;
                UI_Tutorial.SetActive(false);
            }
        }
        #endregion

        // Volume is set every unpaused frame rather than on each toggle, so it also follows
        // ResetGameObjects clearing the flags.
        if (CrossingClosed_1 || CrossingClosed_2 || CrossingClosed_3 || CrossingClosed_4)
        {
            TrainCrossing.volume = 1;
        }
        else
        {
            TrainCrossing.volume = 0;
        }
    }

    /// <summary>
    /// Hides every panel except UI_Tutorial, which runs on its own timer; callers then show the one
    /// panel they need.
    /// </summary>
    private void CloseAllMenus_UI()
    {
        UI_LevelFinished.SetActive(false);
        UI_LevelFailed.SetActive(false);
        UI_PauseMenu.SetActive(false);
        UI_MainMenu.SetActive(false);
        UI_InGame.SetActive(false);
    }

    /// <summary>
    /// Returns the scene to a fresh level state without changing Level.
    /// </summary>
    private void ResetGameObjects()
    {
        // Each DisableTrain call also lowers ActiveTrains, which is why the counters are zeroed
        // after these loops rather than before.
        for(int i =0; i<Cars_Pool.Length;i++)
        {
            Cars_Pool[i].DisableCar();
        }

        for (int i = 0; i < Trains_Pool.Length; i++)
        {
            Trains_Pool[i].DisableTrain();
        }

        // This local hides the field and collects every active CarSpawn in the scene, whether or
        // not it is listed in CarSpawns_Pool.
        CarSpawn[] CarSpawns_Pool = FindObjectsOfType<CarSpawn>();

        TrainsCrossedCheck[] Check_1_Pool = FindObjectsOfType<TrainsCrossedCheck>();

        ActivateTrainArrow[] Arrows = FindObjectsOfType<ActivateTrainArrow>();

        for(int i=0; i<CarSpawns_Pool.Length;i++)
        {
            CarSpawns_Pool[i].Reset();
        }

        for(int i=0; i<Check_1_Pool.Length;i++)
        {
            Check_1_Pool[i].Reset();
        }

        for(int i=0; i<Arrows.Length;i++)
        {
            Arrows[i].Reset();
        }

        // Zeroing CarsCrossed is what restarts the level target check in Update.
        ActiveCars = 0;
        ActiveTrains = 0;
        TrainsCrossed = 0;
        CarsCrossed = 0;

        CrossingClosed_1 = false;

        // The null checks let a scene use fewer than four barriers, and Open is sent only when the
        // animator reports IsClosed, so an already open barrier gets no extra trigger.
        if(TrainCrossingObject_1 != null)
        if (TrainCrossingObject_1.GetBool("IsClosed"))
        {
            TrainCrossingObject_1.SetTrigger("Open");
        }

        CrossingClosed_2 = false;
        if (TrainCrossingObject_2 != null)
            if (TrainCrossingObject_2.GetBool("IsClosed"))
            {
                TrainCrossingObject_2.SetTrigger("Open");
            }

        CrossingClosed_3 = false;
        if (TrainCrossingObject_3 != null)
            if (TrainCrossingObject_3.GetBool("IsClosed"))
            {
                TrainCrossingObject_3.SetTrigger("Open");
            }
        CrossingClosed_4 = false;
        if (TrainCrossingObject_4 != null)
            if (TrainCrossingObject_4.GetBool("IsClosed"))
            {
                TrainCrossingObject_4.SetTrigger("Open");
            }


        // Refreshed after CarsCrossed is zeroed, so it shows 00 over the current level's target.
        CarsLeft.text = SetCarsLeftText();
    }

    /// <summary>
    /// Level was already advanced by LevelFinished, so the reset and the counter text use the new
    /// level's target.
    /// </summary>
    public void NextLevel()
    {
        PauseGame = false;

        ResetGameObjects();

        CloseAllMenus_UI();

        UI_InGame.SetActive(true);
    }

    /// <summary>
    /// Flips the flag first, then fires the trigger that matches the new state, so flag and
    /// animation stay paired; an ID outside 1 to 4 only logs.
    /// </summary>
    public void OpenCloseCrossing(int ID)
    {
        Debug.Log("OpenClose ID: " + ID);
        if (ID == 1)
        {
            CrossingClosed_1 = !CrossingClosed_1;
            if (!CrossingClosed_1)
            {
                TrainCrossingObject_1.SetTrigger("Open");
            }

            if (CrossingClosed_1)
            {
                TrainCrossingObject_1.SetTrigger("Close");
            }
        }

        if (ID == 2)
        {
            CrossingClosed_2 = !CrossingClosed_2;
            if (!CrossingClosed_2)
            {
                TrainCrossingObject_2.SetTrigger("Open");
            }

            if (CrossingClosed_2)
            {
                TrainCrossingObject_2.SetTrigger("Close");
            }
        }

        if (ID == 3)
        {
            CrossingClosed_3 = !CrossingClosed_3;
            if (!CrossingClosed_3)
            {
                TrainCrossingObject_3.SetTrigger("Open");
            }

            if (CrossingClosed_3)
            {
                TrainCrossingObject_3.SetTrigger("Close");
            }
        }

        if (ID == 4)
        {
            CrossingClosed_4 = !CrossingClosed_4;
            if (!CrossingClosed_4)
            {
                TrainCrossingObject_4.SetTrigger("Open");
            }

            if (CrossingClosed_4)
            {
                TrainCrossingObject_4.SetTrigger("Close");
            }
        }

    }

    private void SpawnCar()
    {
        // ActiveCars is raised only once a spawn point and pool slot are confirmed.
        if (ActiveCars >= MaxActiveCars[Level-1])
            return;

        bool skip = false;

        // Tries a random point and retries once if it is blocked, then falls back to the first
        // unblocked point in array order; if every point is blocked, skip stays true. With three
        // points where 0 and 2 are blocked, two rolls landing on 2 lead the scan to pick 1.
        int SpawnRandom = UnityEngine.Random.Range(0, CarSpawns_Pool.Length);

        if(CarSpawns_Pool[SpawnRandom].Blocked)
        {
            SpawnRandom = UnityEngine.Random.Range(0, CarSpawns_Pool.Length);
        }

        if(CarSpawns_Pool[SpawnRandom].Blocked)
        {
            skip = true;
            for(int i =0; i <CarSpawns_Pool.Length; i++)
            {
                if(!CarSpawns_Pool[i].Blocked)
                {
                    SpawnRandom = i;
                    skip = false;
                    break;
                }
            }
        }

        // The slot at CarInPool must be free; if its car is still active nothing spawns and the
        // index stays, so later attempts wait for that same car.
        if (skip || Cars_Pool[CarInPool].gameObject.activeSelf)
            return;

        ActiveCars++;

        Cars_Pool[CarInPool].EnableCar(CarSpawns_Pool[SpawnRandom].transform);

        // With a pool of 4, index 3 becomes 4 and wraps to 0.
        CarInPool++;

        if (CarInPool >= Cars_Pool.Length)
            CarInPool = 0;

    }

    /// <summary>
    /// Uses the same selection as SpawnCar, applied to train spawn points, Trains_Pool, TrainInPool
    /// and the MaxActiveTrains cap.
    /// </summary>
    private void SpawnTrain()
    {
        if (ActiveTrains >= MaxActiveTrains[Level-1])
            return;

        bool skip = false;

        int SpawnRandom = UnityEngine.Random.Range(0, TrainSpawns_Pool.Length);

        if (TrainSpawns_Pool[SpawnRandom].Blocked)
        {
            SpawnRandom = UnityEngine.Random.Range(0, TrainSpawns_Pool.Length);
        }

        if (TrainSpawns_Pool[SpawnRandom].Blocked)
        {
            skip = true;
            for (int i = 0; i < TrainSpawns_Pool.Length; i++)
            {
                if (!TrainSpawns_Pool[i].Blocked)
                {
                    SpawnRandom = i;
                    skip = false;
                    break;
                }
            }
        }

        if (skip || Trains_Pool[TrainInPool].gameObject.activeSelf)
            return;

        ActiveTrains++;

        Trains_Pool[TrainInPool].EnableTrain(TrainSpawns_Pool[SpawnRandom].transform);

        TrainInPool++;

        if (TrainInPool >= Trains_Pool.Length)
            TrainInPool = 0;
    }


    /// <summary>
    /// Level is not changed, so a later StartGame continues at the current level.
    /// </summary>
    public void BackToMainMenu()
    {
        PauseGame = true;

        CloseAllMenus_UI();

        UI_MainMenu.SetActive(true);

        ResetGameObjects();
    }

    /// <summary>
    /// Ignored while the failed or finished panel is shown, so a pause call cannot resume play
    /// behind those screens; otherwise it toggles and shows the pause menu or the in-game UI.
    /// </summary>
    public void PauseTheGame()
    {
        if (UI_LevelFailed.activeSelf || UI_LevelFinished.activeSelf)
            return;

        PauseGame = !PauseGame;

        CloseAllMenus_UI();

        if (PauseGame)
        {
            UI_PauseMenu.SetActive(true);
        }

        if (!PauseGame)
        {
            UI_InGame.SetActive(true);
        }
    }

    public void StartGame()
    {
        StartCoroutine(StartgameIE());
    }

    /// <summary>
    /// Stays paused for the whole fade so nothing spawns under the cover; panels swap only once
    /// FadingInDone is set, then play resumes as the fader clears, and ResetGameObjects is not
    /// called here.
    /// </summary>
    public IEnumerator StartgameIE()
    {
        PauseGame = true;

        ScreenFader Sf = FindObjectOfType<ScreenFader>();

        Sf.StartFadeIn();

        while (!Sf.FadingInDone)
        {
            yield return null;
        }

        UI_Tutorial.SetActive(true);
        TutorialTimer = 1;

        CarsLeft.text = SetCarsLeftText();

        CloseAllMenus_UI();

        UI_InGame.SetActive(true);


        PauseGame = false;
        Sf.StartFadeOut();
    }

    public void ReplayLevel()
    {
        StartCoroutine(ReplayIE());
    }

    /// <summary>
    /// Follows StartgameIE's pattern but requests an ad while the screen is covered and resets the
    /// board, keeping Level, before fading back.
    /// </summary>
    public IEnumerator ReplayIE()
    {
        PauseGame = true;

        ScreenFader Sf = FindObjectOfType<ScreenFader>();

        Sf.StartFadeIn();

        while (!Sf.FadingInDone)
        {
            yield return null;
        }

        Sf.ShowAdvertisement();
        yield return new WaitForSeconds(0.1f);

        PauseGame = false;
        ResetGameObjects();
        CloseAllMenus_UI();
        UI_InGame.SetActive(true);

        // Analytics is logged only when its singleton exists, so play goes on without it.
        if(GoogleAnalyticsV4.instance!=null)
        {
            GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Level", "Replay Level: " + Level, 1);
        }

        Sf.StartFadeOut();
    }

    /// <summary>
    /// Must be run with StartCoroutine and is not started anywhere in this class; it leaves the
    /// game paused on the failed panel, during which PauseTheGame ignores calls.
    /// </summary>
    public IEnumerator GameOver()
    {
        SM.GameOverSound();
        PauseGame = true;

        ScreenFader Sf = FindObjectOfType<ScreenFader>();

        Sf.StartFadeIn();

        while (!Sf.FadingInDone)
        {
            yield return null;
        }

        Sf.ShowAdvertisement();
        yield return new WaitForSeconds(0.1f);

        CloseAllMenus_UI();

        UI_LevelFailed.SetActive(true);

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Level", "GameOver Level: " + Level, 1);
        }

        Sf.StartFadeOut();
    }

    public IEnumerator LevelFinished()
    {
        SM.FinishSound();
        PauseGame = true;

        // Logged before Level++, so the event names the level just completed.
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Level", "Finished Level: " + Level, 1);
        }

        // Clamped so Level-1 stays a valid index: with five targets, finishing level 5 gives 6,
        // which is set back to 5 and replays the last level.
        Level++;

        if(Level> CarsCrossedForLevelUp.Length)
        {
            Level = CarsCrossedForLevelUp.Length;
        }


        ScreenFader Sf = FindObjectOfType<ScreenFader>();

        Sf.StartFadeIn();

        while (!Sf.FadingInDone)
        {
            yield return null;
        }

        Sf.ShowAdvertisement();
        yield return new WaitForSeconds(0.1f);

        CloseAllMenus_UI();

        UI_LevelFinished.SetActive(true);

        Sf.StartFadeOut();
    }

    /// <summary>
    /// Pads each side to two digits: 7 crossed of 15 gives 07/15, 12 of 20 gives 12/20, and
    /// three-digit values print in full.
    /// </summary>
    public string SetCarsLeftText()
    {
        string result = string.Empty;
        if(CarsCrossed<10)
        {
            result += "0" + CarsCrossed;
        }

        if(CarsCrossed >= 10)
        {
            result += CarsCrossed;
        }

        result += "/";

        if (CarsCrossedForLevelUp[Level - 1] < 10)
        {
            result += "0"+ CarsCrossedForLevelUp[Level-1];
        }

        if (CarsCrossedForLevelUp[Level - 1] >= 10)
        {
            result += CarsCrossedForLevelUp[Level - 1];
        }

        return result;
    }
}
