// Stand-in for Unity's rendering, GUI and audio (Unity is the host and is not rebuilt here): no picture is drawn; what would be on screen is printed as a [screen] line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    // ---------------------------------------------------------------- renderers and materials

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        Material _material;
        bool _ownsMaterial;

        public Material sharedMaterial
        {
            get { return _material; }
            set { _material = value; _ownsMaterial = false; }
        }

        // As in Unity, the first access gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!_ownsMaterial)
                {
                    _material = _material != null ? new Material(_material) : new Material();
                    _ownsMaterial = true;
                }
                return _material;
            }
            set { _material = value; _ownsMaterial = true; }
        }

        // A copy made by Instantiate shares the material until it asks for its own.
        internal override void OnCopied()
        {
            _ownsMaterial = false;
        }

        /// <summary>
        /// Unity takes these bounds from the rendered mesh. Here a renderer without a TextMesh gets
        /// a box the size of its absolute lossy scale, centred on its position. One with a TextMesh
        /// gets a box estimated from its line count and its longest line.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = Abs(t.lossyScale);
                TextMesh text = GetComponent<TextMesh>();
                if (text == null)
                    return new Bounds(t.position, scale);

                // Fixed-width glyphs: width by the longest line, height by the number of lines.
                float size = text.characterSize * (text.fontSize == 0 ? 1f : text.fontSize / (float)TextMesh.DefaultFontSize);
                string[] lines = TextMesh.Lines(text.text);
                int longest = lines.Length == 0 ? 0 : lines.Max(l => l.Length);
                float w = longest * 0.1f * size * scale.x;
                float h = lines.Length * 0.2f * size * scale.y;

                // The anchor is the point of the text box that sits at the object's position.
                int anchor = (int)text.anchor;
                float ox = anchor % 3 == 0 ? w / 2 : anchor % 3 == 2 ? -w / 2 : 0;
                float oy = anchor / 3 == 0 ? -h / 2 : anchor / 3 == 2 ? h / 2 : 0;
                Vector3 right = t.right, up = t.up;
                Vector3 center = t.position + right * ox + up * oy;
                Vector3 size3 = Abs(right) * w + Abs(up) * h;
                return new Bounds(center, size3);
            }
        }

        static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        internal Material()
        {
            name = "Default-Material";
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            _offsets = new Dictionary<string, Vector2>(source._offsets);
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            _offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 offset;
            return _offsets.TryGetValue(propertyName, out offset) ? offset : Vector2.zero;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    // ---------------------------------------------------------------- text

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight
    }


    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        internal const int DefaultFontSize = 16;

        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1f;
        public int fontSize;
        public TextAnchor anchor = TextAnchor.UpperLeft;
        public Font font;

        // The text's lines; a trailing newline adds none, empty text has none.
        internal static string[] Lines(string text)
        {
            if (string.IsNullOrEmpty(text))
                return new string[0];
            text = text.Replace("\r", "");
            if (text.EndsWith("\n"))
                text = text.Substring(0, text.Length - 1);
            return text.Split('\n');
        }
    }

    // ---------------------------------------------------------------- camera and screen

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and height are read-only and follow the display. Here both are
        /// settable and start at 1920 by 1080.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        float _aspect;

        public float aspect
        {
            get { return _aspect > 0 ? _aspect : Screen.width / (float)Screen.height; }
            set { _aspect = value; }
        }

        public static Camera main
        {
            get { return World.Active<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        float TanHalfFov
        {
            get { return (float)Math.Tan(fieldOfView * Math.PI / 360.0); }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            float tan = TanHalfFov;
            float x = (2f * position.x / Screen.width - 1f) * tan * aspect;
            float y = (2f * position.y / Screen.height - 1f) * tan;
            Vector3 dir = t.right * x + t.up * y + t.forward;
            return new Ray(t.position + dir * nearClipPlane, dir);
        }

        // x and y from 0 to 1 across the view, z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float z = Vector3.Dot(d, t.forward);
            float tan = TanHalfFov;
            float x = Vector3.Dot(d, t.right) / (z * tan * aspect);
            float y = Vector3.Dot(d, t.up) / (z * tan);
            return new Vector3((x + 1f) / 2f, (y + 1f) / 2f, z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        internal bool InView(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return v.z > nearClipPlane && v.z < farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
        }
    }

    // ---------------------------------------------------------------- immediate-mode GUI

    public class GUIStyle
    {
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public Font font;
        public int fontSize;
    }

    public class GUISkin
    {
        readonly Dictionary<string, GUIStyle> _styles = new Dictionary<string, GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle style;
            if (!_styles.TryGetValue(styleName, out style))
                _styles[styleName] = style = new GUIStyle();
            return style;
        }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        public static GUISkin skin = new GUISkin();

        /// <summary>
        /// Unity draws the label. Here position and style are ignored, and only non-empty text
        /// under a GUI.color with alpha above zero is recorded.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            if (!string.IsNullOrEmpty(text) && color.a > 0)
                ScreenOutput.labels.Add(text);
        }

        /// <summary>
        /// Unity draws any texture at the rectangle. Here only a non-null texture covering the
        /// whole screen counts, and it is recorded as a fade of GUI.color.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image)
        {
            bool fullScreen = position.x <= 0 && position.y <= 0
                && position.x + position.width >= Screen.width && position.y + position.height >= Screen.height;
            if (image != null && fullScreen)
                ScreenOutput.Overlay(color);
        }
    }

    // Collects what is drawn in a frame and prints it as one [screen] line when it changes.
    internal static class ScreenOutput
    {
        internal static readonly List<string> overlays = new List<string>();
        internal static readonly List<string> labels = new List<string>();
        static string _last;

        internal static void Overlay(Color c)
        {
            string a = Channel(c.a);
            if (a != "0.0")
                overlays.Add("fade(" + Channel(c.r) + "," + Channel(c.g) + "," + Channel(c.b) + "," + a + ")");
        }

        static string Channel(float v)
        {
            return (Math.Clamp(v, 0f, 1f) + 0f).ToString("0.0", CultureInfo.InvariantCulture);
        }

        internal static void EndFrame()
        {
            List<string> parts = new List<string>(overlays);
            parts.AddRange(labels);
            Camera cam = Camera.main;
            if (cam != null)
            {
                foreach (Renderer r in World.Active<Renderer>())
                {
                    if (!r.enabled || !cam.InView(r.bounds.center))
                        continue;
                    string shown;
                    TextMesh text = r.GetComponent<TextMesh>();
                    if (text != null)
                        shown = string.Join(" / ", TextMesh.Lines((text.text ?? "").Trim()).Select(l => l.Trim()).Where(l => l != ""));
                    else
                        shown = r.sharedMaterial != null && r.sharedMaterial.mainTexture != null ? r.sharedMaterial.mainTexture.name : null;
                    if (!string.IsNullOrEmpty(shown))
                        parts.Add(shown);
                }
            }

            string line = parts.Count == 0 ? "[screen]" : "[screen] " + string.Join(" | ", parts);
            if (line != _last)
            {
                Host.Print(line);
                _last = line;
            }
            overlays.Clear();
            labels.Clear();
            // GUI state does not carry over into the next frame's OnGUI calls.
            GUI.color = Color.white;
            GUI.depth = 0;
        }
    }

    // ---------------------------------------------------------------- audio (silent)

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }

        public float length
        {
            get { return frequency > 0 ? samples / (float)frequency : 0f; }
        }

        /// <summary>
        /// The stream flag is ignored and only the counts are kept. Unity's clip from Create holds
        /// samples for GetData and SetData.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public static class AudioListener
    {
        static bool _pause;
        static float _pausedAt, _pausedTotal;

        // While paused no audio time passes.
        public static bool pause
        {
            get { return _pause; }
            set
            {
                if (value == _pause)
                    return;
                if (value)
                    _pausedAt = World.FrameTime;
                else
                    _pausedTotal += World.FrameTime - _pausedAt;
                _pause = value;
            }
        }

        // Game time less the time spent paused.
        internal static float Clock
        {
            get { return (_pause ? _pausedAt : World.FrameTime) - _pausedTotal; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        /// <summary>
        /// volume, pitch and minDistance are only stored. The time below runs at one clip second
        /// per clock second, while in Unity time follows the pitch.
        /// </summary>
        public float pitch = 1f;
        public float minDistance = 1f;
        public bool loop;
        public bool playOnAwake = true;

        bool _playing;
        float _startClock;   // audio clock when playback (re)started
        float _startTime;    // clip position at that moment
        float _time;         // clip position while not playing

        // A copy made by Instantiate starts silent.
        internal override void OnCopied()
        {
            _playing = false;
            _time = 0;
        }

        // Unity starts a playOnAwake source when its object first stands active in the scene.
        internal override void OnAwake()
        {
            if (playOnAwake && clip != null && enabled)
                Play();
        }

        float ClipLength
        {
            get { return clip != null ? clip.length : 0f; }
        }

        // Ends playback once the clip's length has passed (a looping clip goes on).
        void Refresh()
        {
            if (!_playing)
                return;
            float len = ClipLength;
            if (_startTime + AudioListener.Clock - _startClock >= len && !(loop && len > 0))
            {
                _playing = false;
                _time = 0;
            }
        }

        public bool isPlaying
        {
            get { Refresh(); return _playing; }
        }

        public float time
        {
            get
            {
                Refresh();
                if (!_playing)
                    return _time;
                float t = _startTime + AudioListener.Clock - _startClock;
                return loop && ClipLength > 0 ? t % ClipLength : t;
            }
            set
            {
                Refresh();
                if (_playing)
                {
                    _startTime = value;
                    _startClock = AudioListener.Clock;
                }
                else
                    _time = value;
            }
        }

        public int timeSamples
        {
            get { return clip != null ? (int)(time * clip.frequency) : 0; }
            set { time = clip != null && clip.frequency > 0 ? value / (float)clip.frequency : 0f; }
        }

        // Starts at the set time (0 after Stop); a source already playing starts over.
        public void Play()
        {
            Refresh();
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            // Unlike Unity, no sound is made: a [sound] line with the object's name is printed
            // instead.
            Host.Print("[sound] " + gameObject.name);
            _startTime = _playing ? 0 : _time;
            _startClock = AudioListener.Clock;
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
            _time = 0;
        }
    }

    /// <summary>
    /// Unity's echo filter has delay and decay settings and changes the sound; this one is empty.
    /// </summary>
    public class AudioEchoFilter : Behaviour
    {
    }

    // ---------------------------------------------------------------- animation and particles

    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>
        /// Unlike Unity's, no controller or state machine runs: parameters are only kept here, and
        /// speed has no effect.
        /// </summary>
        Dictionary<string, object> _parameters = new Dictionary<string, object>();

        internal override void OnCopied()
        {
            _parameters = new Dictionary<string, object>(_parameters);
        }

        T Get<T>(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }

        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetInteger(string name, int value) { _parameters[name] = value; }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public float startSize = 1f;
        public float startLifetime = 5f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Unity's Play and Stop start and stop emitting particles; here they only set isPlaying.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
