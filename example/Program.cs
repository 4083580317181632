/*
 * Reads --seed and --prefs from the arguments, starts the game through Start, then hands each line
 * of standard input to Command. Command keeps the held fingers in the shared fingers map from one
 * line to the next. down and move store a finger's position before Frame runs, and up runs its
 * Ended frame before removing the finger. Frame turns the map into Input.touches for exactly one
 * Engine.Step and empties it again afterwards. click and slide reach components by object name
 * through Engine.Send, and screen prints what the active objects show.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game: builds the scene, runs frames of 1/60 s, and acts as the touch
/// screen and the UI buttons, one command a line from standard input.
/// </summary>
public static class Session
{
    /// <summary>
    /// Sorted by finger id, so the touch array Frame builds lists the fingers in fingerId order
    /// every frame.
    /// </summary>
    private static readonly SortedDictionary<int, Vector2> fingers = new SortedDictionary<int, Vector2>();

    public static int Main(string[] args)
    {
        // With the arguments "--seed 42", IndexOf gives 0 and the seed is 42; without the flag,
        // IndexOf gives -1 and the seed falls back to 0.
        int seed = Array.IndexOf(args, "--seed") is int s && s >= 0 ? int.Parse(args[s + 1]) : 0;
        // Without --prefs this is null, and the stub PlayerPrefs then keeps values in memory and
        // writes no file.
        string prefs = Array.IndexOf(args, "--prefs") is int p && p >= 0 ? args[p + 1] : null;
        Start(seed, prefs);
        Run(Console.In);
        return 0;
    }

    /// <summary>Opens the preferences, seeds Random and builds scene 0.</summary>
    public static void Start(int seed, string prefsFile)
    {
        Engine.Reset();
        // Cleared here so that a second Start does not carry fingers still held into the new
        // scene.
        fingers.Clear();
        Input.touches = new Touch[0];
        // The preferences are opened and Random is seeded before the scene is built, so anything
        // the build reads or draws already uses this run's file and seed.
        PlayerPrefs.Open(prefsFile);
        UnityEngine.Random.InitState(seed);
        // The lambda ignores the scene index it is given, so any LoadScene rebuilds the same scene
        // 0.
        Engine.sceneBuilder = scene => Scene.Build();
        Scene.Build();
    }

    public static void Run(TextReader input)
    {
        for (string line; (line = input.ReadLine()) != null;)
        {
            Command(line);
        }
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped before the echo, so they leave no
        // trace in the output.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        Console.WriteLine("> " + line);
        // The invariant culture makes "0.5" parse the same way whatever the machine's locale is.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            case "down":
            case "move":
                // The position is stored before Frame runs, so a finger that has just gone down is
                // already in the touch array with the Began phase.
                fingers[int.Parse(words[1])] = new Vector2(Number(2), Number(3));
                Frame(int.Parse(words[1]), words[0] == "down" ? TouchPhase.Began : TouchPhase.Moved);
                break;
            case "up":
                // The Ended frame must run while the finger is still in the map; if it were
                // removed first, no touch would ever report Ended.
                Frame(int.Parse(words[1]), TouchPhase.Ended);
                fingers.Remove(int.Parse(words[1]));
                break;
            case "wait":
                // The seconds become frames at 60 per second: "wait 0.5" gives 30 frames and "wait
                // 0.01" rounds 0.6 up to 1. Finger -1 matches no finger, so every held finger
                // reports Stationary.
                for (int i = (int)Math.Round(Number(1) * 60); i > 0; i--)
                {
                    Frame(-1, TouchPhase.Stationary);
                }
                break;
            case "click":
                Click(words[1], words[2], words.Length > 3 ? words[3] : null);
                break;
            case "slide":
                // The value is written straight into the Slider, and then SliderVolume is sent to
                // the same object, as the slider's UI callback would be.
                Target(words[1]).GetComponent<Slider>().value = Number(2);
                Click(words[1], "SliderVolume", null);
                break;
            case "screen":
                PrintScreen();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>One frame; the named finger reports the phase, every other finger held reports
    /// Stationary.</summary>
    private static void Frame(int finger, TouchPhase phase)
    {
        // With fingers 0 and 1 held, Frame(1, Moved) gives finger 0 Stationary and finger 1 Moved,
        // each at its stored position.
        Input.touches = fingers.Select(f => new Touch { fingerId = f.Key, phase = f.Key == finger ? phase : TouchPhase.Stationary, position = f.Value }).ToArray();
        Engine.Step();
        Input.touches = new Touch[0];
    }

    /// <summary>The object a command names, with _ for a space.</summary>
    private static GameObject Target(string objectName) => Engine.Find(objectName.Replace('_', ' '));

    /// <summary>What a UI button does: calls the method on the object's components.</summary>
    private static void Click(string objectName, string method, string argument)
    {
        var target = Target(objectName);
        if (target is null)
        {
            Console.WriteLine("no object " + objectName);
            return;
        }
        // "true" or "false" becomes a bool and any other word stays a string; with no argument an
        // empty array is sent.
        Engine.Send(target, method, argument is null ? new object[0] : new object[] { bool.TryParse(argument, out bool b) ? b : argument });
    }

    /// <summary>Each active object that shows something, what it shows and where.</summary>
    public static void PrintScreen()
    {
        foreach (var gameObject in Engine.objects.Where(o => o.activeInHierarchy))
        {
            var parts = new List<string>();
            foreach (var component in gameObject.GetComponents<Component>())
            {
                switch (component)
                {
                    case SpriteRenderer r when r.enabled && r.sprite != null:
                        parts.Add("sprite " + r.sprite.name);
                        break;
                    // Text that is empty is left out, so blank labels do not clutter the printout.
                    case Text t when t.enabled && t.text != string.Empty:
                        parts.Add($"text \"{t.text}\" {t.color}");
                        break;
                    case Image i when i.enabled:
                        // Alpha is printed only below 1, with at most two decimals, so a material
                        // alpha of 0.5 adds " alpha 0.5".
                        parts.Add($"image {i.sprite?.name} size {((RectTransform)i.transform).sizeDelta}" + (i.material.color.a < 1 ? $" alpha {i.material.color.a:0.##}" : ""));
                        break;
                    case LineRenderer l when l.enabled:
                        parts.Add($"line {l.GetPosition(0)} to {l.GetPosition(1)}");
                        break;
                    case TrailRenderer t when t.enabled:
                        parts.Add("trail");
                        break;
                    case ParticleSystem p when p.isPlaying:
                        parts.Add("particles");
                        break;
                    case AudioSource a when a.isPlaying:
                        parts.Add($"playing {a.clip.name} at {a.time:0.0} s volume {a.volume:0.##}");
                        break;
                    case Slider s:
                        parts.Add($"slider {s.value}");
                        break;
                    case Animator a when a.parameters.Count > 0:
                        parts.Add("animator " + string.Join(" ", a.parameters.Select(kv => kv.Key + "=" + kv.Value)));
                        break;
                }
            }
            // Objects that show nothing are left out of the printout altogether.
            if (parts.Count > 0)
            {
                var t = gameObject.transform;
                // A RectTransform marks the object as UI, which is laid out in canvas pixels
                // rather than world units.
                string where = t is RectTransform ? "canvas" : "world";
                // The casts to Vector2 drop z, and the rotation prints only the z angle, rounded
                // to whole degrees.
                Console.WriteLine($"  {gameObject.name}: {where} {(Vector2)t.position} scale {(Vector2)t.lossyScale} rot {t.eulerAngles.z:0} | {string.Join(" | ", parts)}");
            }
        }
    }
}
