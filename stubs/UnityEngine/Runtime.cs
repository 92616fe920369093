// A plain stand-in for Unity (not Unity): time, input, logging, and plain renderer, editor, sound and UI types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float time;
        internal static int frameCount;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static Dictionary<string, KeyCode[]> axes;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        /// <summary>
        /// Reads only the axis's two named keys and gives -1, 0 or 1, with no joystick or alternate
        /// buttons. An axis name missing from the asset throws KeyNotFoundException here, where
        /// Unity throws ArgumentException.
        /// </summary>
        public static float GetAxisRaw(string axisName) => (GetKey(Axis(axisName)[1]) ? 1 : 0) - (GetKey(Axis(axisName)[0]) ? 1 : 0);
        /// <summary>
        /// Checks only the positive button of the named entry, so alternate buttons never count
        /// here.
        /// </summary>
        public static bool GetButton(string buttonName) => GetKey(Axis(buttonName)[1]);

        // The negative and positive button of an axis, as the game's ProjectSettings/InputManager.asset names them
        static KeyCode[] Axis(string name)
        {
            if (axes == null)
            {
                axes = new Dictionary<string, KeyCode[]>();
                KeyCode[] axis = null;
                foreach (string line in File.ReadLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.asset")))
                {
                    string[] pair = line.Trim(' ', '-').Split(':', 2);
                    string value = pair.Length > 1 ? pair[1].Trim() : "";
                    if (pair[0] == "m_Name")
                    {
                        axes[value] = axis = new KeyCode[2];
                    }
                    else if ((pair[0] == "negativeButton" || pair[0] == "positiveButton") && value != "")
                    {
                        axis[pair[0] == "negativeButton" ? 0 : 1] = Enum.Parse<KeyCode>(value, true);
                    }
                }
            }
            return axes[name];
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isPlaying { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) => Host.lines.Add((start, end, 0, color));
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) => Host.gizmos.Add((from, to, 0, color));
        public static void DrawWireSphere(Vector3 center, float radius) => Host.gizmos.Add((center, center, radius, color));
    }

    public class Camera : Component
    {
        public static Camera main => Host.Components<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    // Draws no pixels: it only hands the source to the material and makes dest the active target
    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest) => RenderTexture.active = dest;

        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
            mat.mainTexture = source;
            Blit(source, dest);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        // The clips it was asked to play, in order
        public readonly List<AudioClip> played = new List<AudioClip>();
        /// <summary>
        /// Only records the clip; unlike Unity, no sound is played.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        public float value, maxValue = 1f;
    }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessLayer : MonoBehaviour
    {
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public bool isGlobal;
    }
}
