// Stand-in for the Unity engine: sound, animation, renderers, camera, screen, touch input, saved
// preferences and scene loading, as the game's scripts and its host use them. Not Unity itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip myClip;
        public float pitch = 1f;
        public float volume = 1f;
        public float time;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>Setting the clip rewinds it.</summary>
        public AudioClip clip
        {
            get => myClip;
            set
            {
                myClip = value;
                time = 0;
            }
        }

        /// <summary>Plays from time.</summary>
        public void Play()
        {
            isPlaying = myClip != null;
        }

        internal void Advance()
        {
            if (!isPlaying || !enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            time += Time.deltaTime * pitch;
            if (time >= myClip.length)
            {
                time = loop ? time - myClip.length : 0;
                isPlaying = loop;
            }
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>What a host gives an Animator to play: a length, looping, and events.</summary>
    public class AnimationClip : Object
    {
        public float length;
        public bool loop;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public AnimationClip(string name, float length, bool loop, params (float time, string functionName)[] events)
        {
            this.name = name;
            this.length = length;
            this.loop = loop;
            this.events.AddRange(events.Select(e => new AnimationEvent { time = e.time, functionName = e.functionName }));
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public AnimationClip clip;
        public float time;
        public readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        /// <summary>
        /// A trigger stays true here until ResetTrigger is called; in Unity a trigger is also
        /// cleared when a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;

        /// <summary>Moves the clip on by the frame times speed, calling the events it passes on the
        /// object's behaviours.</summary>
        internal void Advance()
        {
            if (clip is null || !enabled || !gameObject.activeInHierarchy || speed <= 0 || (!clip.loop && time >= clip.length))
            {
                return;
            }
            float from = time, to = time + Time.deltaTime * speed;
            Fire(from, to);
            if (to >= clip.length && clip.loop)
            {
                to -= clip.length;
                Fire(0, to);
            }
            time = clip.loop ? to : Math.Min(to, clip.length);
        }

        private void Fire(float from, float to)
        {
            bool end = !clip.loop && to >= clip.length;
            foreach (var e in clip.events.Where(e => e.time >= from && (e.time < to || end)))
            {
                Engine.Send(gameObject, e.functionName);
            }
        }
    }

    public class Renderer : Behaviour
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;

        public void Stop() => isPlaying = false;
    }

    /// <summary>An orthographic camera; the host sets the screen's size.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Engine.FindAll<Camera>().FirstOrDefault(c => c.tag == "MainCamera" && c.enabled && c.gameObject.activeInHierarchy);

        private float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - Screen.width / 2f) * UnitsPerPixel, p.y + (screen.y - Screen.height / 2f) * UnitsPerPixel, p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3((world.x - p.x) / UnitsPerPixel + Screen.width / 2f, (world.y - p.y) / UnitsPerPixel + Screen.height / 2f, world.z - p.z);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 800 by 480 pixels here and can be changed by assignment; in
        /// Unity, width and height are read-only and come from the device or window.
        /// </summary>
        public static int width = 800;
        public static int height = 480;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
    }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>What the host's touch screen reports in this frame.</summary>
        public static Touch[] touches = new Touch[0];

        /// <summary>There is no keyboard.</summary>
        public static float GetAxisRaw(string axisName) => 0;
    }

    /// <summary>Saved preferences, kept in the host's file when it names one.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string file;

        public static void Open(string path)
        {
            file = path;
            values.Clear();
            if (path != null && File.Exists(path))
            {
                foreach (var line in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(l => l.Length == 2))
                {
                    values[line[0]] = line[1];
                }
            }
        }

        public static int GetInt(string key) => values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out var v) ? v : string.Empty;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            values[key] = value;
            // Every change is written to the file at once here, whereas Unity keeps changes in
            // memory until PlayerPrefs.Save or a normal quit.
            if (file != null)
            {
                File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame every object is destroyed and the host builds the scene again.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Material material = new Material("UI Default");
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
