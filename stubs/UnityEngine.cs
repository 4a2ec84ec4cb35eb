// Stand-in for the Unity engine, the game's host: only the types and members that the scripts,
// the example and the tests call. No physics, rendering or sound runs here; FrameLoop runs the
// scripts, and the host (example/) builds each level's objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => N.Vector3.Add(a, b);
        public static Vector3 operator -(Vector3 a, Vector3 b) => N.Vector3.Subtract(a, b);
        public static Vector3 operator *(Vector3 a, float d) => N.Vector3.Multiply(a, d);
        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a, b);
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        public static Quaternion identity => N.Quaternion.Identity;
        public static implicit operator Quaternion(N.Quaternion q) => new Quaternion { q = q };
        // Unity's order: z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad);
        public static Quaternion operator *(Quaternion a, Quaternion b) => a.q * b.q;
        public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v, a.q);
        // Equal when they turn alike, within float error.
        public static bool operator ==(Quaternion a, Quaternion b) => Math.Abs(N.Quaternion.Dot(a.q, b.q)) > 0.99999f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
        public override bool Equals(object other) => other is Quaternion b && this == b;
        public override int GetHashCode() => 0;
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI, Deg2Rad = MathF.PI / 180;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Abs(float f) => Math.Abs(f);
        /// <summary>
        /// Math.Clamp throws when min is above max; Unity's Mathf.Clamp does not throw and checks
        /// against min first, then against max.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>
        /// Here Destroy takes effect at once, and a destroyed GameObject stays in FrameLoop's list,
        /// where GameObject.Find still finds it. Unity destroys after the current Update loop and
        /// no longer finds a destroyed object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component)
                component.gameObject.components.Remove(component);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            FrameLoop.objects.Add(this);
        }

        /// <summary>
        /// Only this object's own flag changes, so its children stay findable and their scripts
        /// keep running. In Unity an inactive parent makes its children inactive in the hierarchy.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Awake and OnEnable are not called here, while Unity calls them at once; Start comes
        /// later from FrameLoop.StartNew.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => FrameLoop.objects.Find(o => o.activeSelf && o.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) => FrameLoop.objects.FindAll(o => o.activeSelf && o.tag == tag).ToArray();

        // Calls the method on every script of this object, as Unity's SendMessage does.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                received |= FrameLoop.Invoke(behaviour, methodName, value);
            if (!received)
                Console.WriteLine("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => FrameLoop.StartCoroutine(this, routine);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => FrameLoop.InvokeRepeating(this, methodName, time, repeatRate);
    }

    // No scale: a child is moved and turned with its parent.
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : N.Vector3.Transform(value - parent.position, N.Quaternion.Inverse(parent.rotation.q));
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : N.Quaternion.Inverse(parent.rotation.q) * value.q;
        }

        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
    }

    // Orthographic along +z: one screen unit is one world unit from the camera's position.
    public class Camera : Component
    {
        public Ray ScreenPointToRay(Vector2 position) => new Ray { origin = transform.position + position, direction = Vector3.forward };
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        // Only sphere colliders are met: the nearest one that the ray enters.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            foreach (GameObject o in FrameLoop.objects.Where(o => o.activeSelf))
            {
                SphereCollider sphere = o.GetComponent<SphereCollider>();
                if (sphere == null)
                    continue;
                N.Vector3 toCentre = sphere.transform.position - ray.origin;
                float along = N.Vector3.Dot(toCentre, ray.direction);
                float inside = sphere.radius * sphere.radius - (toCentre.LengthSquared() - along * along);
                float distance = along - MathF.Sqrt(inside);
                if (inside < 0 || distance < 0 || distance >= nearest)
                    continue;
                nearest = distance;
                hitInfo.point = ray.origin + ray.direction * distance;
                hitInfo.collider = sphere;
            }
            return hitInfo.collider != null;
        }
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    // Holds what the scripts set and read; rpm changes only where a test sets it.
    public class WheelCollider : Collider
    {
        public float steerAngle, motorTorque, brakeTorque, rpm;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 centerOfMass;
    }

    public struct SoftJointLimit
    {
        public float limit;
    }

    public class CharacterJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 connectedAnchor;
        public SoftJointLimit swing1Limit, swing2Limit;
    }

    public class AudioClip : Object { }

    // No sound: a clip played prints one line.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("AudioSource.PlayOneShot " + clip.name);
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    // The art is not here: the host sets a clip's length.
    public class AnimationClip : Object
    {
        public float length;
    }

    // Nothing is animated: the clip last played counts as playing.
    public class Animation : Component
    {
        public AnimationClip clip;
        string playing;
        public void Play(string animation) => playing = animation;
        public bool IsPlaying(string name) => playing == name;
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // Reads Resources/PATH.* beside the program.
        public static Object Load(string path)
        {
            // When no Resources folder sits beside the program, Directory.GetFiles throws; Unity's
            // Resources.Load gives null instead.
            string file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    // The host sets the fingers held on the screen.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime, timeSinceLevelLoad;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        // The build's scene list, in build index order, set by the host.
        public static string[] scenesInBuild = new string[0];
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int sceneBuildIndex) => LoadScene(scenesInBuild[sceneBuildIndex]);

        // Every object goes; the host builds the new scene's objects on sceneLoaded.
        public static void LoadScene(string sceneName)
        {
            FrameLoop.Clear();
            active = new Scene { name = sceneName, buildIndex = Array.IndexOf(scenesInBuild, sceneName) };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
    }
}
