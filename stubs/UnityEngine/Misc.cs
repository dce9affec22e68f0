// Stand-in for UnityEngine: Debug, Application, Screen, Camera, renderers, colliders, animation holders, Canvas, attributes and small enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Debug writes each message to standard error and hands it to Application.logMessageReceived.
	/// Application, Screen and Camera answer with fixed values for a portrait Linux player, and the
	/// renderer, collider, animation and attribute types mostly just keep what is set on them.
	/// </summary>
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	// everything goes to the standard error stream, so standard output stays the host's
	public static class Debug
	{
		/// <summary>
		/// Always false here, where Unity gives true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		static void Write(LogType type, string message, string stackTrace)
		{
			Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
			Application.Report(message, stackTrace, type);
		}
		public static void Log(object message) { Write(LogType.Log, Text(message), ""); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message), ""); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, Text(message), Environment.StackTrace); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? ""); Console.Error.WriteLine(exception.StackTrace); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", Environment.StackTrace); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Text(message), Environment.StackTrace); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() { return Environment.StackTrace; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { Afrikaans = 0, Chinese = 6, Danish = 8, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Swedish = 35, Unknown = 42 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Report(string message, string stackTrace, LogType type) { logMessageReceived?.Invoke(message, stackTrace, type); }

		public static string persistentDataPath { get { Directory.CreateDirectory(HostSettings.DataFolder); return HostSettings.DataFolder; } }
		public static string streamingAssetsPath { get { return HostSettings.ShippedDataFolder; } }
		/// <summary>
		/// The folder the program runs from, not a game data folder as in a Unity player.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string version { get { return "1.0"; } }
		public static string identifier { get { return "com.example.bingogame"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		// the online stand-ins answer on this machine
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		/// <summary>
		/// Only logs the address; nothing is opened, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		/// <summary>
		/// The process keeps running after the OnApplicationQuit messages, where a Unity player
		/// would exit.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			foreach (GameObject go in GameObject.all.ToArray())
				foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.isOn) Engine.Message(mb, "OnApplicationQuit");
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at a 1080 by 1920 portrait screen and 320 dpi until SetResolution, instead of the
		/// real display.
		/// </summary>
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		public static float dpi { get { return 320f; } }
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	// Camera.main makes a camera tagged MainCamera when the scene has none
	public class Camera : Behaviour
	{
		public float depth { get; set; }
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public Color backgroundColor { get; set; }
		public RenderTexture targetTexture { get; set; }
		public void Render() { }

		public static Camera main
		{
			get
			{
				Camera cam = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
				if (cam != null) return cam;
				GameObject go = new GameObject("Main Camera") { tag = "MainCamera" };
				Object.DontDestroyOnLoad(go);
				return go.AddComponent<Camera>();
			}
		}

		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }
		/// <summary>
		/// Treats every camera as orthographic and unrotated, using orthographicSize even when
		/// orthographic is false, whereas Unity projects perspective cameras through the field of
		/// view. With size 5 and a 1920-high screen a pixel is 10/1920 units, so the corner (1080,
		/// 1920) lands 2.8125 right of and 5 above the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}
	}

	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
		public float planeDistance { get; set; } = 100f;
		public float scaleFactor { get; set; } = 1f;
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Means enabled on an active object here, whereas Unity's isVisible asks whether any
		/// camera sees the renderer.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
		public Material material
		{
			// Hands back the shared material itself, so changes reach every renderer sharing it.
			// Unity gives each renderer its own copy on first access.
			get { if (m_Material == null) m_Material = new Material((Shader)null); return m_Material; }
			set { m_Material = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component { public bool enabled { get; set; } = true; public bool isTrigger { get; set; } }
	public class Collider2D : Behaviour { public bool isTrigger { get; set; } public Vector2 offset { get; set; } }
	public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; }

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	// no physics here: rays hit nothing
	public static class Physics2D
	{
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return new RaycastHit2D[0]; }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		/// <summary>
		/// Nothing is emitted, and isPlaying stays true until Stop, where Unity ends a non-looping
		/// system after its duration.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Clear() { }
		public void Emit(int count) { }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float time { get; set; }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	// a plain holder: it keeps its states and when each was played; nothing is animated
	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Animation;
		readonly List<AnimationState> states = new List<AnimationState>();
		float playedAt = -1f;
		AnimationState current;
		public bool playAutomatically = true;
		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

		List<AnimationState> States
		{
			get
			{
				// With no clip set, a default clip of length 1 is made here. Play() then succeeds
				// and isPlaying holds for about a second at speed 1, while Unity's Play() fails
				// without a clip.
				if (m_Animation == null) m_Animation = new AnimationClip { name = "default" };
				if (!states.Exists(s => s.clip == m_Animation)) states.Insert(0, new AnimationState { clip = m_Animation, name = m_Animation.name });
				return states;
			}
		}
		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }
		public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }
		public int GetClipCount() { return States.Count; }
		public void AddClip(AnimationClip clip, string newName) { States.Add(new AnimationState { clip = clip, name = newName }); }
		public bool Play() { return Play(States[0].name); }
		public bool Play(string animation)
		{
			current = this[animation];
			if (current == null) return false;
			current.time = 0f;
			current.enabled = true;
			playedAt = Time.time;
			return true;
		}
		public void Stop() { if (current != null) current.enabled = false; current = null; }
		public void Stop(string name) { if (current != null && current.name == name) Stop(); }
		public bool isPlaying
		{
			get
			{
				if (current == null || !current.enabled) return false;
				WrapMode mode = current.wrapMode != WrapMode.Default ? current.wrapMode : wrapMode;
				return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever || (Time.time - playedAt) * Mathf.Abs(current.speed) < current.length;
			}
		}
		public bool IsPlaying(string name) { return isPlaying && current.name == name; }
	}

	// a plain holder for the parameters set on it and the states played
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public float speed { get; set; } = 1f;
		public string lastPlayed { get; private set; }
		public void Play(string stateName) { lastPlayed = stateName; }
		public void Play(string stateName, int layer) { lastPlayed = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { lastPlayed = stateName; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
	}

	// ---- attributes
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}
