// Not Unity's API: the host's part of the stand-in for Unity. It holds the one scene, runs frames in Unity's order,
// presses keys and mouse buttons, and draws the scene view. The example and the tests use it; the game's scripts do not.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static float fixedTime;

        // What Debug.DrawLine drew in the last frame, and what the gizmos drew in the last scene view (a sphere has a radius)
        public static readonly List<(Vector3 from, Vector3 to, float radius, Color color)> lines = new List<(Vector3, Vector3, float, Color)>();
        public static readonly List<(Vector3 from, Vector3 to, float radius, Color color)> gizmos = new List<(Vector3, Vector3, float, Color)>();

        internal static List<T> Components<T>() => scene.SelectMany(g => g.components).OfType<T>().ToList();

        // An empty scene at time 0, with nothing pressed
        public static void Clear()
        {
            scene.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            lines.Clear();
            gizmos.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Physics2D.contacts.Clear();
            Time.time = fixedTime = 0;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Application.targetFrameRate = -1;
            Application.isPlaying = false;
            RenderTexture.active = null;
        }

        // Takes the object and its children out of the scene, as a prefab asset: not updated, simulated or found
        public static void MakePrefab(GameObject prefab)
        {
            scene.Remove(prefab);
            foreach (Transform child in prefab.transform)
            {
                MakePrefab(child.gameObject);
            }
        }

        public static void Press(KeyCode key)
        {
            Input.held.Add(key);
            Input.down.Add(key);
        }

        public static void Release(KeyCode key) => Input.held.Remove(key);

        // Runs frames for this many seconds of real time
        public static void Run(double seconds)
        {
            for (double t = 0; t < seconds - 1e-6; t += Time.unscaledDeltaTime)
            {
                Frame();
            }
        }

        // One frame: Start, fixed steps, Update, due Invokes and coroutines, LateUpdate, cameras' OnRenderImage, destroys
        public static void Frame()
        {
            Application.isPlaying = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            lines.Clear();
            foreach (MonoBehaviour behaviour in Components<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            for (; fixedTime + Time.fixedDeltaTime <= Time.time; fixedTime += Time.fixedDeltaTime)
            {
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Send("Update");
            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner != null)
                {
                    invoke.owner.Send(invoke.method);
                }
            }
            foreach (Coroutine c in routines.ToList())
            {
                if (routines.Contains(c) && c.frame <= Time.frameCount && c.time <= Time.time && (c.owner == null || !c.Step()))
                {
                    routines.Remove(c);
                }
            }
            Send("LateUpdate");
            foreach (Camera camera in Components<Camera>())
            {
                RenderTexture source = new RenderTexture();
                RenderTexture.active = source;
                camera.gameObject.Send("OnRenderImage", source, null);
            }
            foreach (var destroy in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(destroy);
                Remove(destroy.obj);
            }
            Input.down.Clear();
        }

        static void Send(string message) => Components<MonoBehaviour>().Where(b => b.started).ToList().ForEach(b => b.Send(message));

        static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform)
                {
                    Remove(child.gameObject);
                }
                gameObject.transform.parent = null;
                scene.Remove(gameObject);
                gameObject.components.ForEach(c => c.destroyed = true);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        // The scene view: OnDrawGizmos of every behaviour, OnDrawGizmosSelected of the selected object's
        public static void DrawSceneView(GameObject selected)
        {
            gizmos.Clear();
            Components<MonoBehaviour>().ForEach(b => b.Send("OnDrawGizmos"));
            selected.Send("OnDrawGizmosSelected");
        }
    }
}
