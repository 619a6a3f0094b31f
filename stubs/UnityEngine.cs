// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the members
// the game calls, plus the frame loop (Engine) that stubs/Player.cs drives. A scene is a list of GameObjects;
// frames run on simulated time, 1/60 s each.
#pragma warning disable 660, 661
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null || a.destroyed)
                return b is null || b.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Unlike Unity, only a GameObject can be copied, the rotation is ignored, and Awake is not
        /// called on the copy's scripts.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            return copy as T;
        }

        /// <summary>
        /// Unlike Unity, which destroys at the end of the frame and also accepts a component, this
        /// removes a GameObject at once and throws InvalidCastException for anything else.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject go = (GameObject)obj;
            scene.Remove(go);
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        // The components of type T on the active objects of the scene, in the order they were added.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return scene.ToArray().Where(go => go.activeSelf).SelectMany(go => go.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public Transform transform;

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Returns nothing, where Unity returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(this, routine);
        }

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    // What the Unity player's loop does: Start, Update, coroutines and scene loads, a frame at a time.
    public static class Engine
    {
        private static List<(MonoBehaviour owner, IEnumerator routine, float due)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        private static float time;

        public static bool Busy
        {
            get { return coroutines.Count > 0 || SceneManager.loading != null || Object.FindObjectsOfType<MonoBehaviour>().Any(b => !b.started); }
        }

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
        }

        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.destroyed))
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                behaviour.Call("Update");
            }
            Input.down = false;
            time += 1f / 60f;
            foreach (var coroutine in coroutines.ToArray().Where(c => c.owner.destroyed || c.due <= time))
            {
                coroutines.Remove(coroutine);
                if (!coroutine.owner.destroyed)
                    Step(coroutine.owner, coroutine.routine);
            }
            string loading = SceneManager.loading;
            if (loading != null)
            {
                SceneManager.loading = null;
                Object.scene.Where(go => !go.kept).ToList().ForEach(Object.Destroy);
                SceneManager.scenes[loading]();
            }
        }

        // A new launch of the program: nothing of the last one is left but the saved PlayerPrefs.
        public static void Reset()
        {
            Object.scene.ToList().ForEach(Object.Destroy);
            coroutines.Clear();
            SceneManager.loading = null;
            PlayerPrefs.Load();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// Unlike Unity, which looks for a camera tagged MainCamera, this takes the first camera on
        /// an active object, whatever its tag.
        /// </summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(); }
        }

        /// <summary>
        /// Unlike Unity, both conversions ignore the camera's own position: the camera is treated
        /// as orthographic and centred on the world origin.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / Screen.height;
            return new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, 0f);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / Screen.height;
            return new Vector3(position.x / unit + Screen.width / 2f, position.y / unit + Screen.height / 2f, 0f);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public int sortingOrder;
    }

    // A blank placeholder sprite: 100 x 100 pixels at 100 pixels a unit.
    public class Sprite : Object
    {
        public Rect rect = new Rect { width = 100f, height = 100f };
    }

    public struct Rect
    {
        public float width;
        public float height;
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
    }

    public struct RaycastHit2D
    {
        public Transform transform;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.transform != null;
        }
    }

    public static class Physics2D
    {
        // The collider whose sprite, scaled, covers the point; the direction is always zero here.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled))
            {
                Transform t = collider.transform;
                Rect rect = collider.GetComponent<SpriteRenderer>().sprite.rect;
                if (Math.Abs(origin.x - t.position.x) <= rect.width / 200f * t.localScale.x && Math.Abs(origin.y - t.position.y) <= rect.height / 200f * t.localScale.y)
                    return new RaycastHit2D { transform = t };
            }
            return new RaycastHit2D();
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class TextAsset : Object
    {
        public string text;

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public struct Vector2
    {
        public static Vector2 zero;

        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 x 1920, where Unity gives the real window's size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void OpenURL(string url)
        {
            Console.WriteLine("open " + url);
        }
    }

    public static class Input
    {
        internal static bool down;

        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Ints kept in a small text file beside the program, a "key=value" line each.
    public static class PlayerPrefs
    {
        private static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, int> prefs;

        internal static void Load()
        {
            prefs = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static int GetInt(string key)
        {
            return prefs.GetValueOrDefault(key);
        }

        public static bool HasKey(string key)
        {
            return prefs.ContainsKey(key);
        }

        /// <summary>
        /// Unlike Unity, which also writes the values out when the application quits, anything set
        /// without Save is lost at the next Engine.Reset.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            prefs = new Dictionary<string, int>();
            File.Delete(path);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Each scene's builder, registered by the player.
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string loading;

        /// <summary>
        /// An unregistered name throws KeyNotFoundException at the end of the frame, where Unity
        /// logs an error instead.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            loading = sceneName;
        }
    }
}
