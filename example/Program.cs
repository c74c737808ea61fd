/*
 * Drives the game from text input. It registers both scenes and loads the splash scene. Each input
 * line then becomes one engine action: running frames, tapping a screen point, printing the
 * scene's state, or calling a public method of a scene script by name. Game time moves only in
 * whole frames of 0.02 seconds, and look only reads. The loop ends at end of input or once a
 * script asks the application to quit.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads the splash scene, then plays one command a line from standard input until it
/// ends or the game quits. The commands are in the README.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Load finds each scene's build action by index, so registration must come first.
        Scenes.Register();
        EngineHost.Load(0);
        string line;
        // QuitRequested is checked before each read, so a quit set by the last command ends the
        // loop without waiting for another line.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Repeated spaces yield no empty words, so "tap  30  10" is three words; a blank line
            // yields none and is skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (words.Length > 0)
                    Command(words);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                // A missing argument, as in "tap 30", indexes past the array, and a word that is
                // not a number fails to parse; both land here and the loop goes on.
                Console.WriteLine("cannot read: " + line);
            }
        }
        if (EngineHost.QuitRequested)
            Console.WriteLine("quit");
    }

    /// <summary>
    /// The invariant culture keeps the dot as decimal point whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Command(string[] words)
    {
        // wait takes seconds: "wait 1" runs Round(1 / 0.02) = 50 frames. Any other first word is a
        // button, and its remaining words must parse as ints.
        if (words[0] == "wait")
            EngineHost.Run(Number(words[1]));
        else if (words[0] == "tap")
            EngineHost.Tap(Number(words[1]), Number(words[2]));
        else if (words[0] == "look")
            Look();
        else
            Press(words[0], words.Skip(1).Select(w => (object)int.Parse(w)).ToArray());
    }

    /// <summary>
    /// A button: the public method of that name that the scene's own scripts declare.
    /// </summary>
    static void Press(string name, object[] args)
    {
        // Only scripts on active objects are searched. The first one whose own type declares a
        // public instance method of that name, with as many parameters as given words, is called.
        foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            // DeclaredOnly keeps inherited public methods such as StartCoroutine from counting as
            // buttons.
            MethodInfo method = script.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (method != null && method.GetParameters().Length == args.Length)
            {
                method.Invoke(script, args);
                // One frame follows the call, so its effects, a requested scene change included,
                // take hold before the next line.
                EngineHost.Frame();
                return;
            }
        }
        Console.WriteLine("unknown command: " + name);
    }

    static void Look()
    {
        // Time.time is frames run times 0.02.
        Console.WriteLine($"time {Time.time:0.00} s, scene {EngineHost.Scene}");
        ScreenFader fader = UnityEngine.Object.FindObjectOfType<ScreenFader>();
        if (fader != null && fader.Fader.enabled)
            Console.WriteLine($"screen covered {fader.Fader.color.a:0.00}");
        GameManager gm = UnityEngine.Object.FindObjectOfType<GameManager>();
        // The splash scene has no GameManager, so there only time, scene and fader are printed.
        if (gm == null)
            return;
        GameObject[] panels = { gm.UI_MainMenu, gm.UI_InGame, gm.UI_Tutorial, gm.UI_PauseMenu, gm.UI_LevelFinished, gm.UI_LevelFailed };
        Console.WriteLine("UI: " + string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            Console.WriteLine($"  {text.name}: \"{text.text}\"");
        // When there is no fader, fader?.Fader is null, so every Image is listed.
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i != fader?.Fader))
            Console.WriteLine($"  image {image.name}, scale {image.transform.localScale.x:0.000}");
        Console.WriteLine($"level {gm.Level}, trains crossed {gm.TrainsCrossed}");
        foreach (Car car in UnityEngine.Object.FindObjectsOfType<Car>())
            Console.WriteLine($"{car.name} at {car.transform.position}, speed {car.GetComponent<Rigidbody>().velocity.magnitude:0.0}, "
                + $"wheel at {car.GetComponentsInChildren<WheelRotation>()[0].transform.eulerAngles.x:0}°"
                + (car.CarStopTrigger > 0 ? ", waiting at crossing " + car.CarStopTrigger : ""));
        foreach (Train train in UnityEngine.Object.FindObjectsOfType<Train>())
            Console.WriteLine($"{train.name} at {train.transform.position}, speed {train.GetComponent<Rigidbody>().velocity.magnitude:0.0}");
        bool[] flags = { gm.CrossingClosed_1, gm.CrossingClosed_2, gm.CrossingClosed_3, gm.CrossingClosed_4 };
        // Flags map to crossing numbers: {false, true, false, true} prints "2 4".
        var closed = Enumerable.Range(1, 4).Where(i => flags[i - 1]).ToList();
        Console.WriteLine("crossings closed: " + (closed.Any() ? string.Join(" ", closed) : "none") + $", bell volume {gm.TrainCrossing.volume}");
        var arrows = UnityEngine.Object.FindObjectsOfType<ActivateTrainArrow>().Where(a => a.Arrow.activeSelf).Select(a => a.Arrow.name).ToList();
        Console.WriteLine("arrows showing: " + (arrows.Any() ? string.Join(", ", arrows) : "none"));
        foreach (RandomRotation trees in UnityEngine.Object.FindObjectsOfType<RandomRotation>())
            Console.WriteLine($"{trees.name}: {string.Join(", ", trees.TreeList.Skip(1).Where(t => t.gameObject.activeSelf).Select(t => t.name))}, "
                + $"turned {trees.transform.eulerAngles.y:0}°");
    }
}
