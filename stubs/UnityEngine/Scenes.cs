// Stand-in for UnityEngine.SceneManagement: scenes built from the host's table (each root component on its own GameObject, placeholders filled).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal int handleValue;
		internal string nameValue;
		public string name { get { return nameValue; } }
		public int handle { get { return handleValue; } }
		public int buildIndex { get { return SceneManager.table.Keys.ToList().IndexOf(nameValue); } }
		public bool isLoaded { get { return SceneManager.loaded.Contains(this); } }
		public bool IsValid() { return handleValue != 0; }
		public GameObject[] GetRootGameObjects()
		{
			Scene me = this;
			return GameObject.all.Where(go => !go.destroyed && go.transform.parent == null && go.sceneValue == me).ToArray();
		}
		public int rootCount { get { return GetRootGameObjects().Length; } }
		public static bool operator ==(Scene a, Scene b) { return a.handleValue == b.handleValue; }
		public static bool operator !=(Scene a, Scene b) { return a.handleValue != b.handleValue; }
		public override bool Equals(object o) { return o is Scene s && s.handleValue == handleValue; }
		public override int GetHashCode() { return handleValue; }
	}

	// a load asked for during a frame is done at the start of the next one, as in Unity
	public static class SceneManager
	{
		internal static readonly Dictionary<string, Type[]> table = new Dictionary<string, Type[]>();
		internal static readonly List<Scene> loaded = new List<Scene>();
		static readonly List<Tuple<string, LoadSceneMode, AsyncOperation>> pending = new List<Tuple<string, LoadSceneMode, AsyncOperation>>();
		internal static readonly Scene DontDestroyOnLoadScene = new Scene { handleValue = -1, nameValue = "DontDestroyOnLoad" };
		internal static readonly Scene AssetScene = new Scene { handleValue = -2, nameValue = "" };
		static Scene active, building;
		static int lastHandle;
		internal static double levelLoadTime;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;

		internal static Scene SceneForNewObjects { get { return building.IsValid() ? building : active; } }

		public static int sceneCount { get { return loaded.Count; } }
		public static Scene GetActiveScene() { return active; }
		public static Scene GetSceneAt(int index) { return loaded[index]; }
		public static Scene GetSceneByName(string name) { return loaded.FirstOrDefault(s => s.name == name); }
		public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; active = scene; return true; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		/// <summary>
		/// The load waits in the same queue as LoadScene and is done whole at the next LoadPending,
		/// not spread over several frames as in Unity.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }

		static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
		{
			if (sceneName == null || !table.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			pending.Add(Tuple.Create(sceneName, mode, op));
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (!scene.isLoaded) { Debug.LogError("Scene to unload is invalid"); return null; }
			Unload(scene);
			// The scene is unloaded at once and the returned operation is already done, where
			// Unity finishes the unload over later frames; unloading the last loaded scene is also
			// not refused here, as Unity refuses it.
			if (active == scene) active = loaded.FirstOrDefault();
			AsyncOperation op = new AsyncOperation();
			op.Finish();
			return op;
		}

		static void Unload(Scene scene)
		{
			foreach (GameObject go in scene.GetRootGameObjects()) Object.DestroyNow(go);
			ReleasePlaceholders();
			loaded.Remove(scene);
			sceneUnloaded?.Invoke(scene);
		}

		// the prefab placeholders of the objects unloaded go with them (in the order made, so a placeholder's own go too)
		static void ReleasePlaceholders()
		{
			foreach (GameObject go in GameObject.all.ToArray()) if (go.holder?.destroyed == true) Object.DestroyNow(go);
		}

		internal static void LoadPending()
		{
			while (pending.Count > 0)
			{
				Tuple<string, LoadSceneMode, AsyncOperation> p = pending[0];
				pending.RemoveAt(0);
				Load(p.Item1, p.Item2);
				p.Item3.Finish();
			}
		}

		static void Load(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in GameObject.all.ToArray())
					if (!go.destroyed && go.transform.parent == null && go.sceneValue != DontDestroyOnLoadScene && go.sceneValue != AssetScene) Object.DestroyNow(go);
				ReleasePlaceholders();
				foreach (Scene s in loaded.ToArray()) { loaded.Remove(s); sceneUnloaded?.Invoke(s); }
			}
			Scene scene = new Scene { handleValue = ++lastHandle, nameValue = sceneName };
			loaded.Add(scene);
			if (mode == LoadSceneMode.Single || !active.IsValid()) { active = scene; levelLoadTime = Time.timeDouble; }
			List<GameObject> roots = new List<GameObject>();
			building = scene;
			try
			{
				foreach (Type type in table[sceneName])
				{
					GameObject go = new GameObject(type.Name, false);
					roots.Add(go);
					Component c = go.AddComponent(type);
					foreach (Component each in go.components.ToArray()) if (!(each is Transform)) Placeholders.FillRoot(each);
				}
			}
			finally { building = default(Scene); }
			foreach (GameObject go in roots) go.activeSelfValue = true;
			foreach (GameObject go in roots) go.UpdateActive();
			sceneLoaded?.Invoke(scene, mode);
		}

		internal static void Clear()
		{
			loaded.Clear();
			pending.Clear();
			active = building = default(Scene);
			levelLoadTime = 0;
		}
	}
}
