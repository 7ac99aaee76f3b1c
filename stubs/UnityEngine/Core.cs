// Stand-in for Unity's UnityEngine core (Unity is the host and is not rebuilt here): objects, components,
// message methods, transforms, coroutines, time, input and the frame loop that the start and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = string.Empty;

		public virtual string name { get { return _name; } set { _name = value; } }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) { return World.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return World.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			World.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		/// <summary>
		/// A child passed here makes its whole root tree survive a level load, unlike Unity, which
		/// accepts only root objects or components on root objects.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			while (go != null && go.transform.parent != null) go = go.transform.parent.gameObject;
			if (go != null) go.keep = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in World.Objects.ToArray())
			{
				if (type == typeof(GameObject) && go.activeInHierarchy) return go;
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}
	}

	/// <summary>
	/// This stub takes only one or two required types, while Unity's attribute also takes a third.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keep;
		internal bool prefab;
		string _tag = "Untagged";

		public Transform transform { get; private set; }
		public string tag { get { return _tag; } set { _tag = value ?? "Untagged"; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			this.components.Add(transform);
			World.Objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		/// <summary>
		/// Deactivating never calls OnDisable in this stub, unlike Unity. Only a change from
		/// inactive to active in the hierarchy wakes the tree. A component that was already woken
		/// gets no second OnEnable when its object comes back, whereas Unity calls OnEnable on each
		/// activation.
		/// </summary>
		public void SetActive(bool value)
		{
			if (value == activeSelfFlag) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (!was && activeInHierarchy) World.WakeTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { rc.m_Type0, rc.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			Component c = World.Create(type, this);
			c.OnAdded();
			World.WakeComponent(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
			foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, found);
		}

		/// <summary>
		/// A method name that no component defines is skipped silently here, whereas Unity's
		/// SendMessage by default logs an error when nothing receives it.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			World.Message(this, methodName, value);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in World.Objects.ToArray()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken;

		/// <summary>Called when the component's object first stands active in the scene (Unity's playOnAwake).</summary>
		internal virtual void OnAwake() { }
		/// <summary>Called right after the component is added or copied, before Awake.</summary>
		internal virtual void OnAdded() { }
		/// <summary>Called on a copy made by Instantiate, to unshare what must not be shared.</summary>
		internal virtual void OnCopied() { }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }

		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			// Turning a behaviour off never calls OnDisable here, unlike Unity. OnEnable follows
			// only a change from off to on, and only once the behaviour has been woken on an
			// object that is active in the hierarchy.
			set
			{
				bool was = _enabled;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (value && !was && mb != null && mb.awoken && go.activeInHierarchy) World.Call(mb, "OnEnable");
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal float resumeAt;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			World.Advance(co);
			if (!co.done) World.coroutines.Add(co);
			return co;
		}
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return StartCoroutine((IEnumerator)World.Call(this, methodName, value));
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = Clean(value); } }

		static Quaternion Clean(Quaternion q)
		{
			float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			if (n < 1e-6f) return Quaternion.identity;
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
		static Vector3 Div(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Vector3 position
		{
			get { return parentT == null ? _localPosition : parentT.TransformPoint(_localPosition); }
			set { _localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? _localRotation : parentT.rotation * _localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * Clean(value); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = _localPosition + _localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? r : parentT.TransformPoint(r);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = parentT == null ? p : parentT.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(_localRotation) * (q - _localPosition), localScale);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}
		public void Rotate(Vector3 eulerAngles, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = _localRotation * Quaternion.Euler(eulerAngles);
			else rotation = Quaternion.Euler(eulerAngles) * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentT != null) parentT.children.Remove(this);
			parentT = newParent;
			if (newParent != null) newParent.children.Add(this);
			if (!worldPositionStays) return;
			position = pos;
			rotation = rot;
			localScale = parentT == null ? scale : Div(scale, parentT.lossyScale);
		}
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name && !c.destroyed); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/')) { t = t.FindChild(part); if (t == null) return null; }
			return t;
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public static class Time
	{
		internal static bool inFixedStep;
		static float _deltaTime;

		public static float time;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float unscaledDeltaTime;
		public static int frameCount;
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : _deltaTime; } internal set { _deltaTime = value; } }
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool isPlaying = true;
		public static string loadedLevelName = string.Empty;

		public static void LoadLevel(string name) { World.pendingLevel = name; }
		/// <summary>
		/// Quitting only raises a flag that Host.Run checks before each frame. The current frame
		/// and any later direct Step calls still run, whereas Unity's player shuts down.
		/// </summary>
		public static void Quit() { Host.QuitRequested = true; }

		/// <summary>Writes a blank PNG of the screen size times superSize (no picture is drawn here).</summary>
		public static void CaptureScreenshot(string filename, int superSize = 0)
		{
			int k = Math.Max(1, superSize), w = Screen.width * k, h = Screen.height * k;
			using (var file = File.Create(filename))
			{
				file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				var ihdr = new MemoryStream();
				WriteBigEndian(ihdr, w);
				WriteBigEndian(ihdr, h);
				ihdr.Write(new byte[] { 8, 2, 0, 0, 0 });
				WriteChunk(file, "IHDR", ihdr.ToArray());
				var data = new MemoryStream();
				using (var z = new ZLibStream(data, CompressionLevel.Fastest, true))
				{
					var row = new byte[w * 3 + 1];
					for (int y = 0; y < h; y++) z.Write(row);
				}
				WriteChunk(file, "IDAT", data.ToArray());
				WriteChunk(file, "IEND", new byte[0]);
			}
			Host.Print("[screenshot] " + filename + " " + w + "x" + h);
		}
		static void WriteBigEndian(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
		static void WriteChunk(Stream s, string type, byte[] body)
		{
			WriteBigEndian(s, body.Length);
			byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
			s.Write(typed);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in typed)
			{
				crc ^= b;
				for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			WriteBigEndian(s, (int)~crc);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print(Convert.ToString(message)); }
		/// <summary>
		/// Warnings and errors go out exactly like plain logs, with no level and no stack trace, so
		/// output from the three cannot be told apart, unlike Unity's console.
		/// </summary>
		public static void LogWarning(object message) { Host.Print(Convert.ToString(message)); }
		public static void LogError(object message) { Host.Print(Convert.ToString(message)); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] mouse = new bool[3], mouseBefore = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			down.UnionWith(held.Except(before));
			up.UnionWith(before.Except(held));
			before.Clear(); before.UnionWith(held);
			for (int i = 0; i < 3; i++)
			{
				mouseDown[i] = mouse[i] && !mouseBefore[i];
				mouseUp[i] = !mouse[i] && mouseBefore[i];
				mouseBefore[i] = mouse[i];
			}
		}

		public static bool GetKey(KeyCode key) { return before.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
		public static bool GetMouseButton(int button) { return mouseBefore[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
		/// <summary>
		/// An axis that was never set gives 0 here, unlike Unity, which throws for an axis name
		/// that is not set up. Values come only from SetAxis, with no smoothing or dead zone.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }

		// The host's side: the start and the tests are the keyboard and the mouse.
		public static void SetKey(KeyCode key, bool pressed) { if (pressed) held.Add(key); else held.Remove(key); }
		public static void SetKey(string name, bool pressed) { SetKey(KeyFromName(name), pressed); }
		public static void SetMouseButton(int button, bool pressed) { mouse[button] = pressed; }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static KeyCode KeyFromName(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			switch (n)
			{
				case "space": return KeyCode.Space;
				case "escape": return KeyCode.Escape;
				case "return": case "enter": return KeyCode.Return;
				case "tab": return KeyCode.Tab;
				case "backspace": return KeyCode.Backspace;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
			}
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	/// <summary>The scene objects and what Unity does with them each frame.</summary>
	internal static class World
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static bool building;
		internal static float FrameTime;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<T> Active<T>() where T : Component
		{
			foreach (GameObject go in Objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) if (c is T t && !c.destroyed) yield return t;
			}
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (MonoBehaviour mb in Active<MonoBehaviour>())
				if (mb.enabled && mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy) yield return mb;
		}

		internal static Component Create(Type type, GameObject go)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			return c;
		}

		/// <summary>Awake and OnEnable, now or, while a scene is being built or on a prefab, later.</summary>
		internal static void WakeComponent(Component c)
		{
			if (c.awoken || building || c.go.prefab || !c.go.activeInHierarchy || !Objects.Contains(c.go)) return;
			c.awoken = true;
			var mb = c as MonoBehaviour;
			if (mb == null) { c.OnAwake(); return; }
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable");
		}

		internal static void WakeTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) WakeComponent(c);
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) WakeTree(child.gameObject);
		}

		static MethodInfo Method(Type type, string name)
		{
			lock (methods)
			{
				MethodInfo m;
				if (methods.TryGetValue((type, name), out m)) return m;
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
				return m;
			}
		}

		/// <summary>Calls a message method by name, public or private, the most derived first; an exception is printed.</summary>
		internal static object Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Method(mb.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				PrintException(e.InnerException);
				return null;
			}
		}

		internal static void PrintException(Exception e)
		{
			string at = (e.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim();
			Host.Print(e.GetType().Name + ": " + e.Message + (string.IsNullOrEmpty(at) ? string.Empty : " (" + at + ")"));
		}

		internal static void Message(GameObject go, string method, object arg)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
				if (!mb.destroyed) Call(mb, method, arg);
		}

		internal static void Advance(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e)
			{
				PrintException(e);
				co.done = true;
				return;
			}
			co.waitFor = co.routine.Current;
			if (co.waitFor is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
			if (co.waitFor is IEnumerator nested) co.waitFor = co.owner.StartCoroutine(nested);
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (co.waitFor is WaitForSeconds && Time.time < co.resumeAt) continue;
				if (co.waitFor is Coroutine inner && !inner.done) continue;
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var copies = new List<Component>();
			bool wasBuilding = building;
			building = true;
			GameObject copy = CloneTree(source, null, map, copies);
			building = wasBuilding;
			copy.name = source.name + "(Clone)";
			foreach (Component c in copies) CopyFields((Component)map.First(p => p.Value == c).Key, c, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (Component c in copies) { c.OnAdded(); c.OnCopied(); }
			WakeTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
		{
			var dst = new GameObject(src.name) { tag = src.tag, activeSelfFlag = src.activeSelfFlag };
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			if (parent != null) dst.transform.SetParent(parent, false);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = Create(c.GetType(), dst);
				map[c] = n;
				copies.Add(n);
			}
			foreach (Transform child in src.transform.children.ToArray()) CloneTree(child.gameObject, dst.transform, map, copies);
			return dst;
		}

		/// <summary>
		/// Unlike Unity, which copies only serialized fields, this copies every writable field
		/// declared by the component's types below Component, private and non-serialized ones too.
		/// Readonly fields are skipped. Object references into the copied tree are redirected to
		/// the copies. Arrays of objects are cloned and remapped, while other arrays and lists stay
		/// shared with the original unless OnCopied separates them.
		/// </summary>
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					object v = f.GetValue(src);
					if (v is Object o && map.TryGetValue(o, out Object m)) v = m;
					else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					{
						var b = (Array)a.Clone();
						for (int i = 0; i < b.Length; i++)
							if (b.GetValue(i) is Object e && map.TryGetValue(e, out Object me)) b.SetValue(me, i);
						v = b;
					}
					f.SetValue(dst, v);
				}
			}
			dst.awoken = false;
			if (dst is MonoBehaviour mb) mb.started = false;
		}

		/// <summary>
		/// No OnDisable or OnDestroy message is sent when an object or component is removed here,
		/// unlike Unity, which calls both.
		/// </summary>
		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				Objects.Remove(go);
			}
			else if (obj is Component c)
			{
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		internal static void Frame()
		{
			// Each frame advances game time by a fixed step of 1/targetFrameRate seconds, or 1/50
			// when none is set, instead of the measured frame time Unity uses; vSyncCount plays no
			// part. For example, a targetFrameRate of 60 at timeScale 1 gives a deltaTime of about
			// 0.0167.
			float frame = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 50);
			Time.unscaledDeltaTime = frame;
			Time.deltaTime = frame * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			FrameTime += frame;
			Input.BeginFrame();

			foreach (MonoBehaviour mb in Active<MonoBehaviour>())
			{
				if (mb.started || !mb.enabled || !mb.awoken || mb.destroyed) continue;
				mb.started = true;
				if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
			}

			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				foreach (MonoBehaviour mb in Running()) Call(mb, "FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}

			foreach (MonoBehaviour mb in Running()) Call(mb, "Update");
			StepCoroutines();
			foreach (MonoBehaviour mb in Running()) Call(mb, "LateUpdate");

			if (Input.GetMouseButtonDown(0) && Camera.main != null)
			{
				RaycastHit hit;
				if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) Message(hit.collider.gameObject, "OnMouseDown", null);
			}

			// OnGUI runs exactly once per frame here, after LateUpdate, whereas Unity may call it
			// several times per frame, once for each GUI event such as layout and repaint.
			foreach (MonoBehaviour mb in Running()) Call(mb, "OnGUI");

			foreach (var d in pendingDestroys.ToArray())
			{
				if (d.Value > Time.time) continue;
				pendingDestroys.Remove(d);
				DestroyNow(d.Key);
			}

			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				Load(level);
				// The old scene's GUI is gone; the new one shows from its first frame on.
				ScreenOutput.overlays.Clear();
				ScreenOutput.labels.Clear();
				return;
			}
			ScreenOutput.EndFrame();
		}
		static double fixedAccumulator;

		static void Load(string level)
		{
			Action build;
			if (!scenes.TryGetValue(level, out build))
			{
				Host.Print("Level '" + level + "' (-1) couldn't be loaded");
				return;
			}
			foreach (GameObject go in Objects.ToArray()) if (go.transform.parentT == null && !go.keep) DestroyNow(go);
			pendingDestroys.Clear();
			coroutines.RemoveAll(c => c.owner.destroyed);
			Application.loadedLevelName = level;
			Host.Print("[scene] " + level);
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject go in Objects.ToArray()) if (go.transform.parentT == null && go.activeSelf) WakeTree(go);
		}
	}

	/// <summary>The host's side of the stand-in: the start and the tests build scenes, feed input and run frames.</summary>
	public static class Host
	{
		static readonly object printLock = new object();
		static readonly Stopwatch clock = new Stopwatch();
		static double due;

		public static TextWriter Out = Console.Out;
		public static bool QuitRequested { get; internal set; }

		public static void Print(string line)
		{
			lock (printLock) { Out.WriteLine(line); Out.Flush(); }
		}

		public static void RegisterScene(string name, Action build) { World.scenes[name] = build; }

		/// <summary>Takes an object and its children out of the scene: not found, not updated, no physics.</summary>
		public static void MakePrefab(GameObject go)
		{
			go.prefab = true;
			World.Objects.Remove(go);
			foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
		}

		/// <summary>One frame, paced so that game time keeps up with real time (Syrinex.Timer sleeps real milliseconds).</summary>
		public static void Step()
		{
			if (!clock.IsRunning) clock.Start();
			double wait = due - clock.Elapsed.TotalSeconds;
			if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
			else if (wait < -0.25) due = clock.Elapsed.TotalSeconds;
			due += 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 50);
			World.Frame();
		}

		/// <summary>Frames for that many seconds of game time, or until the program quits.</summary>
		public static void Run(float seconds)
		{
			float end = World.FrameTime + seconds - 0.0001f;
			while (World.FrameTime < end && !QuitRequested) Step();
		}
	}
}
