// Stand-in of the Unity engine (not Unity): time, input, camera, application, scenes, and the plain
// renderer, UI, light and text components that the scripts set. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>The frame time times timeScale; inside FixedUpdate the fixed step.</summary>
        public static float deltaTime => Host.inFixedUpdate ? Host.Step : Host.Step * timeScale;
    }

    public enum KeyCode { A, D, E, M, V, W, Space, Escape, LeftShift, UpArrow, LeftArrow, RightArrow, Mouse0, Mouse1 }

    /// <summary>Reads what the host holds; Down and Up compare with the frame before.</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        internal static Vector3 mouse;

        public static Vector3 mousePosition => mouse;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => !held.Contains(KeyCode.Mouse0 + button) && before.Contains(KeyCode.Mouse0 + button);

        /// <summary>"Horizontal" is -1, 0 or 1 from A/LeftArrow and D/RightArrow.</summary>
        public static float GetAxis(string axisName)
            => axisName != "Horizontal" ? 0 : (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
    }

    /// <summary>Orthographic, on a screen of pixelWidth by pixelHeight pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        public static Camera main => Host.FindAll<Camera>().Find(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>Keeps the camera's z.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float unit = orthographicSize * 2 / pixelHeight;
            return new Vector3(c.x + (position.x - pixelWidth / 2f) * unit, c.y + (position.y - pixelHeight / 2f) * unit, c.z);
        }
    }

    public static class Application
    {
        /// <summary>Records that the game asked to quit; the host ends on Host.quitAsked.</summary>
        public static void Quit() => Host.quitAsked = true;
    }

    public class AsyncOperation
    {
        public bool isDone;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public bool flipX;
    }

    public class LineRenderer : Behaviour
    {
        readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    /// <summary>Keeps its parameters so they can be read back; there is no state machine, so a
    /// trigger stays set.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) => parameters[name] = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    /// <summary>Loads at the end of the frame; see Host.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.RequestLoad(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.RequestLoad(sceneName);
        public static Scene GetActiveScene() => Host.activeScene;
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float pointLightInnerRadius;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;

        public void SetText(string sourceText) => text = sourceText;
    }
}
