// Stand-in for UnityEngine: the player loop in fixed steps (messages, coroutines, Invoke, deferred Destroy), its task scheduler, Time and Input; Engine is the host's driver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Engine
	{
		internal const double StepSeconds = 0.02;
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<MethodInfo, object[]> arguments = new Dictionary<MethodInfo, object[]>();
		internal static readonly LoopScheduler scheduler = new LoopScheduler();
		static readonly LoopContext context = new LoopContext();
		internal static Thread loopThread;

		internal sealed class PendingInvoke { public MonoBehaviour owner; public string method; public double due; public float repeat; }

		// ---- the driver
		public static void RegisterScene(string sceneName, params Type[] rootComponents) { SceneManagement.SceneManager.table[sceneName] = rootComponents; }
		public static void SetArrayLength(Type type, string field, int length, Type elementType = null)
		{
			Placeholders.lengths[type.FullName + "." + field] = length;
			if (elementType != null) Placeholders.elementTypes[type.FullName + "." + field] = elementType;
		}
		public static T AddPlaceholder<T>(Component owner, string name) where T : Component { return Placeholders.Add<T>(owner, name); } // a filled child, as a scene would hold
		public static void OnCreated<T>(Action<T> wire) where T : Component { Placeholders.wires.Add(c => { if (c is T t) wire(t); }); }
		public static IEnumerable<GameObject> Objects { get { return GameObject.all.Where(go => !go.destroyed && !go.inAsset).ToArray(); } }

		public static GameObject Find(string nameOrPath)
		{
			for (int i = GameObject.all.Count - 1; i >= 0; i--)
			{
				GameObject go = GameObject.all[i];
				if (!go.destroyed && !go.isAsset && go.activeInHierarchy && go.PathMatches(nameOrPath)) return go;
			}
			return null;
		}

		public static bool Click(string nameOrPath)
		{
			GameObject go = Find(nameOrPath);
			if (go == null) return false;
			Run(() =>
			{
				foreach (string m in new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" }) MouseMessage(go, m);
				EventSystems.PointerClick.Send(go);
			});
			return true;
		}

		// a drag over (dx, dy) from the object's place: its mouse down, the drag handlers' begin, drag and end, its mouse up where the drag ends
		public static bool Drag(string nameOrPath, float dx, float dy)
		{
			GameObject go = Find(nameOrPath);
			if (go == null) return false;
			Vector2 from = go.transform.position, to = from + new Vector2(dx, dy);
			Run(() =>
			{
				Input.mouse = from;
				MouseMessage(go, "OnMouseDown");
				EventSystems.PointerDrag.Send(go, from, to);
				Input.mouse = to;
				MouseMessage(go, "OnMouseUp");
			});
			return true;
		}

		// a mouse message to the object's enabled behaviours
		static void MouseMessage(GameObject go, string name)
		{
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb && mb.isOn) Message(mb, name);
		}

		public static void PressKey(KeyCode key) { Input.pressed.Add(key); }

		public static void Advance(float seconds)
		{
			int frames = (int)Math.Round(seconds / StepSeconds);
			for (int i = 0; i < frames; i++) Step();
		}

		public static void Step()
		{
			Run(() =>
			{
				Time.frameCount++;
				Time.unscaledTimeDouble += StepSeconds;
				Time.timeDouble += StepSeconds * Time.timeScale;
				Input.BeginFrame();
				scheduler.RunQueued();
				SceneManagement.SceneManager.LoadPending();
				RunStarts();
				// FixedUpdate runs exactly once in each step here; in Unity the number of
				// FixedUpdate calls in a frame depends on fixedDeltaTime and the frame's length,
				// and can be zero or several.
				Broadcast("FixedUpdate");
				RunStarts();
				Broadcast("Update");
				RunInvokes();
				RunCoroutines(false);
				RunStarts();
				Broadcast("LateUpdate");
				RunDestroys();
				RunCoroutines(true);
			});
		}

		public static void Reset()
		{
			Run(() =>
			{
				foreach (GameObject go in GameObject.all.ToArray()) if (go.transform.parent == null) Object.DestroyNow(go);
				GameObject.all.Clear();
			});
			coroutines.Clear(); invokes.Clear(); pendingStarts.Clear(); destroyQueue.Clear();
			scheduler.Clear();
			Time.frameCount = 0; Time.timeDouble = 0; Time.unscaledTimeDouble = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
			Input.Clear();
			Random.Reseed();
			SceneManagement.SceneManager.Clear();
			Placeholders.wires.Clear(); // the host registers its wiring again at its next start
		}

		// runs host calls on the loop: TaskScheduler.Current is the loop's scheduler, SynchronizationContext posts to it
		internal static void Run(Action action)
		{
			if (TaskScheduler.Current == scheduler) { action(); return; }
			loopThread = Thread.CurrentThread;
			SynchronizationContext old = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(context);
			try
			{
				Task t = new Task(action);
				t.RunSynchronously(scheduler);
				if (t.IsFaulted) Debug.LogException(t.Exception.InnerException);
			}
			finally { SynchronizationContext.SetSynchronizationContext(old); }
		}

		// ---- messages, found by reflection on any access level
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().All(p => p.IsOptional) && !x.IsGenericMethodDefinition);
			if (m != null) arguments[m] = m.GetParameters().Length == 0 ? null : m.GetParameters().Select(p => p.DefaultValue).ToArray();
			return methods[(type, name)] = m;
		}

		internal static void Message(Object target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			if (m == null) return;
			try
			{
				object r = m.Invoke(target, arguments[m]);
				if (r is IEnumerator e && target is MonoBehaviour mb && mb.gameObjectValue.activeInHierarchy) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
		}

		static void Broadcast(string name)
		{
			foreach (GameObject go in GameObject.all.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.isOn && mb.started && !mb.destroyed) Message(mb, name);
		}

		internal static void QueueStart(MonoBehaviour mb) { pendingStarts.Add(mb); }
		static void RunStarts()
		{
			while (pendingStarts.Count > 0)
			{
				MonoBehaviour[] batch = pendingStarts.ToArray();
				pendingStarts.Clear();
				foreach (MonoBehaviour mb in batch)
				{
					if (mb.started || !mb.isOn || mb.destroyed) continue;
					mb.started = true;
					Message(mb, "Start");
				}
			}
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { owner = owner, root = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Resume(co);
			return co;
		}

		static void Resume(Coroutine co)
		{
			co.wait = null;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.lastFrame = Time.frameCount;
				if (y is WaitForSeconds w) co.waitUntil = Time.timeDouble + w.seconds;
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				object w = co.wait;
				bool ready;
				if (endOfFrame) ready = w is WaitForEndOfFrame;
				else if (w is WaitForEndOfFrame || co.lastFrame >= Time.frameCount) ready = false;
				else if (w is WaitForSeconds) ready = Time.timeDouble >= co.waitUntil - 1e-6;
				else if (w is Coroutine other) ready = other.done;
				else if (w is AsyncOperation op) ready = op.isDone;
				else ready = true;
				if (ready) Resume(co);
			}
		}

		internal static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which = null)
		{
			foreach (Coroutine co in coroutines.ToArray()) if (co.owner == (object)owner && (which == null || which(co))) Finish(co);
		}

		// ---- Invoke
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new PendingInvoke { owner = owner, method = method, due = Time.timeDouble + time, repeat = repeat });
		}
		static void RunInvokes()
		{
			foreach (PendingInvoke i in invokes.OrderBy(x => x.due).ToArray())
			{
				if (!invokes.Contains(i) || Time.timeDouble < i.due - 1e-6) continue;
				if (i.repeat > 0f) i.due += i.repeat; else invokes.Remove(i);
				if (FindMethod(i.owner.GetType(), i.method) == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Message(i.owner, i.method);
			}
		}

		// ---- Destroy at the end of the frame
		internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeDouble + t)); }
		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, double> d in destroyQueue.ToArray())
			{
				if (Time.timeDouble < d.Value - 1e-6) continue;
				destroyQueue.Remove(d);
				Object.DestroyNow(d.Key);
			}
		}

		internal static void Forget(Component c)
		{
			if (c is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(i => i.owner == (object)mb); }
		}

		internal static void Wire(Component c) { foreach (Action<Component> w in Placeholders.wires) w(c); }
	}

	// tasks queued here run at the start of the next frame, on the loop's thread
	internal sealed class LoopScheduler : TaskScheduler
	{
		readonly List<Task> queue = new List<Task>();
		protected override void QueueTask(Task task) { lock (queue) queue.Add(task); }
		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return Thread.CurrentThread == Engine.loopThread && TryExecuteTask(task); }
		protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
		internal void RunQueued()
		{
			Task[] batch;
			lock (queue) { batch = queue.ToArray(); queue.Clear(); }
			foreach (Task t in batch) TryExecuteTask(t);
		}
		internal void Clear() { lock (queue) queue.Clear(); }
	}

	internal sealed class LoopContext : SynchronizationContext
	{
		public override void Post(SendOrPostCallback d, object state)
		{
			Task.Factory.StartNew(() => { try { d(state); } catch (Exception e) { Debug.LogException(e); } }, CancellationToken.None, TaskCreationOptions.None, Engine.scheduler);
		}
		public override void Send(SendOrPostCallback d, object state) { d(state); }
		public override SynchronizationContext CreateCopy() { return this; }
	}

	public static class Time
	{
		internal static double timeDouble, unscaledTimeDouble;
		public static float timeScale { get; set; } = 1f;
		/// <summary>
		/// Kept but never read by the loop, which always advances by StepSeconds; in Unity changing
		/// it changes how often FixedUpdate runs.
		/// </summary>
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float deltaTime { get { return (float)(Engine.StepSeconds * timeScale); } }
		public static float unscaledDeltaTime { get { return (float)Engine.StepSeconds; } }
		/// <summary>
		/// Always StepSeconds, whatever fixedDeltaTime holds; in Unity this follows fixedDeltaTime.
		/// </summary>
		public static float fixedUnscaledDeltaTime { get { return (float)Engine.StepSeconds; } }
		public static float time { get { return (float)timeDouble; } }
		/// <summary>
		/// The same as time here; in Unity it advances only in steps of fixedDeltaTime.
		/// </summary>
		public static float fixedTime { get { return (float)timeDouble; } }
		public static float unscaledTime { get { return (float)unscaledTimeDouble; } }
		/// <summary>
		/// The game time of the steps taken, not the real time since startup that Unity reports.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaledTimeDouble; } }
		public static float timeSinceLevelLoad { get { return (float)(timeDouble - SceneManagement.SceneManager.levelLoadTime); } }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	// keys pressed by the host are down for one frame
	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static void BeginFrame()
		{
			up.Clear(); up.UnionWith(down);
			down.Clear(); down.UnionWith(pressed);
			up.ExceptWith(down);
			pressed.Clear();
		}
		internal static void Clear() { pressed.Clear(); down.Clear(); up.Clear(); mouse = null; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// True only in the frame of a press, just like GetKeyDown; in Unity GetKey stays true for
		/// every frame the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		internal static Vector2? mouse; // where the last drag left it; the screen's middle before
		public static Vector3 mousePosition { get { return mouse ?? new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); } }
		/// <summary>
		/// Always 0 in this stub, whereas Unity reports the touches currently on the screen.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static bool anyKeyDown { get { return down.Count > 0; } }
	}
}
