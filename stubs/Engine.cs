// Stand-in of the engine (see README.md): the frame loop and scenes, input, time, files, physics,
// the camera and the rendering types, which only keep the values that the scripts set and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    // Drives the game as the engine's player loop would; the start registers the scenes.
    public static class Engine {
        public static readonly List<Action> scenes = new List<Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int? requestedScene;
        public static int frame;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void LoadScene(int index) {
            foreach (GameObject obj in objects.ToList()) Object.Destroy(obj);
            coroutines.Clear();
            scenes[index]();
            // The new scene starts before anything of it is seen.
            StartNew(Active().ToList());
        }

        public static void Frame() {
            frame++;
            Input.NextFrame();
            List<MonoBehaviour> behaviours = Active().ToList();
            StartNew(behaviours);
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b && b.gameObject.activeInHierarchy))
                Call(behaviour, "Update");
            foreach (Coroutine coroutine in coroutines.ToList()) {
                if (coroutine.stopped || !coroutine.owner || coroutine.frame == frame) continue;
                coroutine.wait -= Time.deltaTime;
                if (coroutine.wait <= 0) coroutine.Resume();
            }
            coroutines.RemoveAll(c => c.stopped || !c.owner);
            if (requestedScene is int scene) {
                requestedScene = null;
                LoadScene(scene);
            }
        }

        private static void StartNew(List<MonoBehaviour> behaviours) {
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started)) {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
        }

        private static IEnumerable<MonoBehaviour> Active() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled);

        // Finds the message by name, private or not, as the engine does.
        private static void Call(MonoBehaviour behaviour, string message) {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method)) {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, message)] = method;
            }
            try {
                method?.Invoke(behaviour, null);
            } catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public enum KeyCode { Space, Escape, Alpha1, Alpha2, Alpha3, Alpha4 }

    // The start's commands set what happens in the next frame.
    public static class Input {
        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        private static readonly bool[] held = new bool[3], down = new bool[3];
        private static readonly Queue<(bool move, Action apply)> events = new Queue<(bool, Action)>();

        public static void PressKey(KeyCode key) => events.Enqueue((false, () => keys.Add(key)));
        public static void Scroll(float delta) => events.Enqueue((false, () => mouseScrollDelta += new Vector2(0, delta)));
        public static void SetMouseButton(int button, bool isDown) => events.Enqueue((false, () => {
            down[button] |= isDown && !held[button];
            held[button] = isDown;
        }));

        // The pointer moves at once, unless a press waits for the next frame: then it moves after.
        public static void MoveMouse(Vector3 position) {
            if (events.Count == 0) mousePosition = position;
            else events.Enqueue((true, () => mousePosition = position));
        }

        internal static void NextFrame() {
            keys.Clear();
            mouseScrollDelta = Vector2.zero;
            Array.Clear(down, 0, down.Length);
            bool pressed = false;
            while (events.Count > 0 && !(pressed && events.Peek().move)) {
                (bool move, Action apply) = events.Dequeue();
                apply();
                pressed |= !move;
            }
        }

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButton(int button) => held[button] || down[button];
    }

    public static class Time {
        public const float deltaTime = 1f / 60;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application {
        public static string dataPath = Path.Combine(Environment.CurrentDirectory, "Data");
        // Where a player may write; here the same folder.
        public static string persistentDataPath => dataPath;
    }

    // Prefabs are assets: outside every scene, never updated nor destroyed by a scene change.
    public static class Resources {
        private static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        public static void Add(GameObject prefab) {
            foreach (GameObject obj in prefab.Tree()) Engine.objects.Remove(obj);
            assets[prefab.name] = prefab;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out GameObject prefab) ? prefab : null;
    }

    public static class LayerMask {
        public static readonly string[] layers = new string[32];

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(name => Array.IndexOf(layers, name)).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
    }

    public static class Physics {
        // The nearest hit of the ray on the triangles of the active mesh colliders in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) {
            hit = new RaycastHit { distance = maxDistance };
            bool found = false;
            foreach (GameObject obj in Engine.objects.Where(o => (layerMask & 1 << o.layer) != 0 && o.activeInHierarchy)) {
                MeshCollider collider = obj.GetComponent<MeshCollider>();
                if (!collider || collider.sharedMesh == null) continue;
                // The ray is taken into the mesh's space; its direction keeps the world's length unit.
                Transform t = obj.transform;
                Ray local = new Ray { origin = t.InverseTransformPoint(ray.origin), direction = t.InverseTransformVector(ray.direction) };
                Vector3[] verts = collider.sharedMesh.vertices;
                int[] tris = collider.sharedMesh.triangles;
                bool closer = false;
                for (int i = 0; i + 2 < tris.Length; i += 3)
                    closer |= Intersect(local, verts[tris[i]], verts[tris[i + 1]], verts[tris[i + 2]], ref hit);
                if (closer) hit.point = t.TransformPoint(hit.point);
                found |= closer;
            }
            return found;
        }

        private static bool Intersect(Ray ray, Vector3 a, Vector3 b, Vector3 c, ref RaycastHit hit) {
            Vector3 ab = b - a, ac = c - a, p = Vector3.Cross(ray.direction, ac);
            float det = Vector3.Dot(ab, p);
            if (Math.Abs(det) < 1e-9f) return false;
            Vector3 s = ray.origin - a, q = Vector3.Cross(s, ab);
            float u = Vector3.Dot(s, p) / det, v = Vector3.Dot(ray.direction, q) / det, distance = Vector3.Dot(ac, q) / det;
            // A ray through an edge or a corner hits, whatever the rounding.
            const float edge = 1e-5f;
            if (u < -edge || v < -edge || u + v > 1 + edge || distance < 0 || distance >= hit.distance) return false;
            // The point comes from the corners, so a flat triangle gives their height exactly.
            hit.point = a * (1 - u - v) + b * u + c * v;
            hit.distance = distance;
            return true;
        }
    }

    public class Camera : Behaviour {
        public const float fieldOfView = 60;
        public const int pixelWidth = 1280, pixelHeight = 720;

        public static Camera main =>
            Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);

        // Pixel 0, 0 is the bottom left of the screen.
        public Ray ScreenPointToRay(Vector3 pixel) {
            float height = (float)Math.Tan(fieldOfView * Math.PI / 360);
            Vector3 direction = new Vector3((2 * pixel.x / pixelWidth - 1) * height * pixelWidth / pixelHeight, (2 * pixel.y / pixelHeight - 1) * height, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public class Mesh : Object {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];

        // Normals only serve drawing, which the stand-in leaves out.
        public void RecalculateNormals() { }
    }

    public class Material : Object {
        public Color color = Color.white;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1, 1);
    }

    public class Texture2D : Object { }
    public class Sprite : Object { }

    public class MeshRenderer : Component {
        public Material[] materials = new Material[0];
        public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
    }

    public class MeshFilter : Component {
        public Mesh mesh;
    }

    public class MeshCollider : Component {
        public Mesh sharedMesh;
    }

    public class BoxCollider : Component {
        public Vector3 center, size = Vector3.one;
        public Bounds bounds => new Bounds(transform.position + Vector3.Scale(transform.lossyScale, center), Vector3.Scale(transform.lossyScale, size));
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // The scene changes at the end of the frame.
        public static void LoadScene(int index) => Engine.requestedScene = index;
    }
}
